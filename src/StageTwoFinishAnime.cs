/*
 * Forwards the final animation's end to OnAnimationComplete and switches the left-screen sprite at
 * the phone-light fade-out.
 */
using System;
using Fungus;
using UnityEngine;
using Zenject;

public class StageTwoFinishAnime : MonoBehaviour {
    [Inject] private LeftScreenController leftScreenSprite;

    public Action OnAnimationComplete;

    void OnAnimationFinished() {
        OnAnimationComplete?.Invoke();
    }
    
    void OnPhoneLigntFadeOut()
    {
        leftScreenSprite.Set("23_趴着搭着手机");
    }
}
