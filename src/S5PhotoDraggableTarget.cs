/*
 * Concrete scene-five target for the whole photo, with only its base behaviour.
 */
using UnityEngine;
using Zenject;
using UniRx;
using TMPro;
using DG.Tweening;
using I2.Loc;
using Fungus;

public class S5PhotoDraggableTarget : S5DraggableTarget
{
    
}
