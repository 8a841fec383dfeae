/*
 * On click, only an Emoji lamb plays a random clip from the three names through the sound manager,
 * keyed by its object name. A Normal lamb stays silent.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class LambSoudEffectController : MonoBehaviour, IClickEventHandler {
    [Inject]
    private SoundMgr soundMgr;

    public LambType lambType = LambType.Normal;

    List<string> sfx = new List<string> { "scene2_noise_emojisheep01", "scene2_noise_emojisheep02", "scene2_noise_emojisheep03" };

    public void OnClick() {
        switch (lambType) {
        case LambType.Normal:
            break;
        case LambType.Emoji:
            soundMgr.PlaySfxRandom(gameObject.name, sfx, 0.8f);
            break;
        }
    }
}
