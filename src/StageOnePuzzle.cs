/*
 * Base for the clickable animals: a click raises OnAnimalClickEvent with this animal's type and
 * then plays the subclass's animation. The stage controller toggles the collider through
 * EnableAnimalClick and DisableAnimalClick.
 */
using System;
using UnityEngine;
using Zenject;

public abstract class StageOnePuzzle : MonoBehaviour
{
    public StageOneAnimalEnum animalType;
    public Collider2D animalCollider;

    [Inject]
    protected SoundMgr soundMgr;

    public event Action<StageOneAnimalEnum> OnAnimalClickEvent;

    public void EnableAnimalClick()
    {
        animalCollider.enabled = true;
    }

    public void DisableAnimalClick()
    {
        animalCollider.enabled = false;
    }

    public void UIEvt_OnAnimalClick()
    {
        // Listeners handle the click before the animation starts.
        OnAnimalClickEvent?.Invoke(animalType);
        PlayAnim();
    }

    public abstract void PlayAnim();  
}
