/*
 * Runs the prologue's lamp interaction and the elf's tips sequence. The player either clicks the
 * lamp shade or reaches End through the lamp line. Whichever comes first starts
 * Prologue_TipsAnimStart once and records its path in a script variable. That path also decides
 * what OnElfTipsAnimFinished does later. The two paths lock each other out through lineClicked and
 * isElfStartAnim. Script events freeze, free or hide the elf's physics body and fade in its eyes.
 */
using DG.Tweening;
using NORVATEC;
using NORVATEC.SpriteObject;
using UnityEngine;
using Zenject;

public class PrologueGameController : MonoBehaviour
{
    public SpriteObject elfEyes;
    public GameObject lampShadeGO;
    public GameObject elfGo;

    public AudioSource lampOnAudioSource;
    public AudioSource lampOffAudioSource;

    private bool _isTipsTriggered = false;
    private bool _isTriggeredFromLampLine = false;
    private Vector2 _savedVelocity;

    private bool lineClicked = false;
    private bool isElfStartAnim= false;

    [Inject] SoundMgr soundMgr = default;
    [Inject] VarMgr varMgr = default;
    [Inject] ScriptMgr scriptMgr = default;

    private void OnEnable()
    {
        elfEyes.Alpha = 0;
    }

    public void ScriptEvt_FreeElf()
    {
        FreeElf();
    }

    public void ScriptEvt_FreezeElf()
    {
        FreezeElf();
    }

    public void ScriptEvt_DisableElf()
    {
        elfGo.SetActive(false);
        isElfStartAnim = false;
    }

    public void End()
    {
        // The first call starts the tips with the lamp-line path marked, so OnElfTipsAnimFinished
        // will end the gameplay. Any later call ends the gameplay directly.
        if (_isTipsTriggered == false)
        {
            _isTipsTriggered = true;
            _isTriggeredFromLampLine = true;
            varMgr.Get<bool>(TipsMsg.SCRIPTKEY_TRIGGEREDFROMLAMPSHADE).Value = false;
            scriptMgr.TriggerEvent("Prologue_TipsAnimStart");
        }
        else
        {
            GamePlayFinished();
        }
    }

    public void OnLampShadeClicked()
    {
        // Once the lamp line has been clicked, clicks on the shade do nothing.
        if (lineClicked)
        {
            return;
        }

        if (_isTipsTriggered == false)
        {
            _isTipsTriggered = true;
            varMgr.Get<bool>(TipsMsg.SCRIPTKEY_TRIGGEREDFROMLAMPSHADE).Value = true;
            scriptMgr.TriggerEvent("Prologue_TipsAnimStart");
            isElfStartAnim = true;
        }

        // The sound reflects the state before the toggle: an active shade plays the off clip and
        // is then hidden.
        if (lampShadeGO.activeInHierarchy) lampOffAudioSource.Play();
        else lampOnAudioSource.Play();
        lampShadeGO.SetActive(!lampShadeGO.activeSelf);
        
    }

    public void OnElfTipsAnimFinished()
    {
        // On the lamp-line path, gameplay ends after the tips. On the shade path, the elf is shown
        // instead.
        if (_isTriggeredFromLampLine)
        {
            GamePlayFinished();
        }
        else
        {
            elfGo.SetActive(true);
        }
    }

    public void GamePlayFinished()
    {
        scriptMgr.TriggerEvent("PrologueGamePlayEnd");
    }

    public void ScriptEvt_FadeInElfEyes(StringObjectDictionary paramDict)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(()=>{
            elfEyes.gameObject.SetActive(true);
            elfEyes.Alpha = 0;
        });
        seq.Append(elfEyes.DOAlpha(1, 1).SetEase(Ease.Linear));
        seq.AppendCallback(()=>{
            paramDict.Get<System.Action>("continue")?.Invoke();
        });
    }

    private void FreezeElf()
    {
        Rigidbody2D rigid = elfGo.GetComponent<Rigidbody2D>();
        // Velocity is read before the position constraints stop the body.
        _savedVelocity = rigid.velocity;
        rigid.constraints = RigidbodyConstraints2D.FreezePositionX |
        RigidbodyConstraints2D.FreezePositionY;
        elfGo.GetComponent<Animator>().speed =0;
    }

    private void FreeElf()
    {
        Rigidbody2D rigid = elfGo.GetComponent<Rigidbody2D>();
        // Unlike FreezeElf, this leaves Y free, so the saved velocity can be reapplied as a force.
        // Before any freeze, that saved value is zero.
        rigid.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        rigid.AddForce(_savedVelocity);
        elfGo.GetComponent<Animator>().speed = 1;
    }

    public void OnLampLineClicked()
    {
        if(isElfStartAnim)
        {
            return;
        }
        lineClicked = true;
        soundMgr.PlaySfx("scene0_lamp_chain", 0.8f);
    }
}
