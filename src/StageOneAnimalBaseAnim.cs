/*
 * Shared animal behaviour for stage one. While enabled, each animal listens for the stage
 * controller's tree-grown and start-to-bark events and fires the matching animator trigger.
 * Unsubscribing in OnDisable keeps disabled animals from reacting.
 */
using System.Collections;
using System.Collections.Generic;
using NORVATEC;
using UnityEngine;
using Zenject;

public class StageOneAnimalBaseAnim : MonoBehaviour
{
    private string toTreeTriggerStr = "ToTree";
    private string barkTriggerStr = "Bark";

    private Animator m_Animator;
    
    protected bool isMoving;
    public List<string> barkAudioFiles;
    
    [Inject]
    protected SoundMgr soundMgr;
    [Inject]
    protected StageOneGameController stageOneGameController;

    private void OnEnable() 
    {
        m_Animator = gameObject.GetComponent<Animator>();
        stageOneGameController.OnTreeGrowFinishedAction += OnTreeGrowFinished;
        stageOneGameController.OnAnimalsStartToBarkAction += OnAnimalsStartToBark;
    }
    private void OnDisable() 
    {
        stageOneGameController.OnTreeGrowFinishedAction -= OnTreeGrowFinished;
        stageOneGameController.OnAnimalsStartToBarkAction -= OnAnimalsStartToBark;
    }

    private void OnTreeGrowFinished()
    {
        m_Animator.SetTrigger(toTreeTriggerStr);
    }

    private void OnAnimalsStartToBark()
    {
        m_Animator.SetTrigger(barkTriggerStr);
    }

    private void AnimEvt_OnAnimalStartToMove()
    {
        // Repeated move events while already moving start no second sound loop. A subclass's
        // jump-finished event clears isMoving, which ends the loop after its current one-second
        // wait.
        if(isMoving)
        {
            return;
        }
        isMoving = true;
        StartCoroutine(PlayAnimalSFX());
    }

    private IEnumerator PlayAnimalSFX() 
    {
        while(isMoving)
        {
            soundMgr.PlaySfxRandom(this.name, barkAudioFiles, 0.8f , true );
            yield return new WaitForSeconds(1);
        }
    }
}
