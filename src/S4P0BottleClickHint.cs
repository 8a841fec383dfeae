/*
 * Rocks the bottle body as a click hint. After firstWaitDuration it swings to 190 and 170 degrees
 * twice, settles at 180, and then repeats after each continueWaitDuration. Every tween uses this
 * component as its id, so disabling or destroying the component kills the loop.
 */
using DG.Tweening;
using UnityEngine;

public class S4P0BottleClickHint : MonoBehaviour
{
    public float firstWaitDuration;
    public float continueWaitDuration;
    public Rigidbody2D bottleRigid;

    void Start()
    {
        Shake(firstWaitDuration);
    }

    void OnDisable()
    {
        DOTween.Kill(this);
    }

    void Shake(float duration)
    {
        Sequence seq = DOTween.Sequence().SetId(this).
        AppendInterval(duration);

        for (int i = 0; i < 2; i++)
        {
            seq.Append(bottleRigid.DORotate(190f, 0.4f).
            SetEase(Ease.InQuad));

            seq.Append(bottleRigid.DORotate(170f, 0.4f).
            SetEase(Ease.OutQuad));
        }
        seq.Append(bottleRigid.DORotate(180f, 0.2f).
        SetEase(Ease.InOutQuad));

        // The loop restarts itself on completion, so only Kill by this id stops it.
        seq.OnComplete(() => Shake(continueWaitDuration));
    }

    void OnDestroy()
    {
        DOTween.Kill(this);
    }

}
