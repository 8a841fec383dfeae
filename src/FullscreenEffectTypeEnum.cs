/*
 * Names two fullscreen effect kinds: OrigImageFadeOut is 0, OrigImageCrossFade is 1.
 */
using UnityEngine;

public enum FullscreenEffectTypeEnum
{
    OrigImageFadeOut,
    OrigImageCrossFade,
}
