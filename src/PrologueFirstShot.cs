/*
 * Reveals the prologue's opening shot. Start hides the lamp and the rest of the scene. The StartHi
 * script event runs Show and then the script's continue callback. The other script events only set
 * triggers on the animator.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PrologueFirstShot : MonoBehaviour
{
    public GameObject lamp;
    public GameObject everythingElse;
    
    public Animator animator;

    void Start()
    {
        lamp.SetActive(false);
        everythingElse.SetActive(false);
    }

    public void ScriptEvt_StartHi(StringObjectDictionary paramDict)
    {
        Show().OnComplete(()=>{
            paramDict.Get<System.Action>("continue")?.Invoke();
        });
    }

    public void ScriptEvt_WaveHand()
    {
        animator.SetTrigger("Wave");
    }

    public void ScriptEvt_StopWaveHand()
    {
        animator.SetTrigger("Stop");
    }

    public void ScriptEvt_StartPlay()
    {
        animator.SetTrigger("StartPlay");
    }

    public Sequence Show()
    {
        Sequence sequence = DOTween.Sequence();
        // Timeline: the lamp appears after 1 s and everything else 0.5 s later, so the sequence
        // lasts 1.5 s in all.
        sequence.AppendInterval(1);
        sequence.AppendCallback(()=>{
            lamp.SetActive(true);
        });
        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(()=>{
            everythingElse.SetActive(true);
        });
        return sequence;
    }
}
