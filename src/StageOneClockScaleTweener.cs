/*
 * Squashes and stretches a clock once, then swaps it for an animated version.
 */
using DG.Tweening;
using UnityEngine;

public class StageOneClockScaleTweener: MonoBehaviour
{
    public GameObject replacedSprite;
    public GameObject animationGO;

    public float duration = 0.3f;
    public float scaleX = 0.5f;
    public float scaleY = 1.2f;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DoClockScaleBounce()
    {
        Sequence sequenceX = DOTween.Sequence();
        Sequence sequenceY = DOTween.Sequence();

        // X and Y run as two parallel sequences, each made of two half-duration steps. With the
        // defaults, X goes to 0.5 and Y to 1.2 in 0.15 s, then both return to 1 in another 0.15 s.
        sequenceX.Append(transform.DOScaleX(this.scaleX, duration / 2));
        sequenceX.Append(transform.DOScaleX(1, duration / 2));

        sequenceY.Append(transform.DOScaleY(this.scaleY, duration / 2));
        sequenceY.Append(transform.DOScaleY(1, duration / 2));
        sequenceY.OnComplete(()=>{
            // After the bounce, the optional replacement sprite and the animation object appear,
            // and this object hides itself.
            if(replacedSprite != null)
            {
                replacedSprite.SetActive(true);
            }
            animationGO.SetActive(true);
            gameObject.SetActive(false);
        });
    }
}
