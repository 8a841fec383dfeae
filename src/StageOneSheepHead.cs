/*
 * Shows the clicked sprite on a sheep's head for 0.5 s, then restores the default sprite.
 */
using System.Collections;
using UnityEngine;

public class StageOneSheepHead : MonoBehaviour
{
    public SimpleAnim anim;

    public SpriteRenderer spriteRenderer;

    public Sprite clickedSprite;

    public Sprite defaultSprite;

    public void OnSheepClicked()
    {
        // Each click starts its own coroutine, so an earlier one can restore the default before
        // the latest click's 0.5 s has passed.
        StartCoroutine(OnSheepHeadSpriteSwap());
    }

    public IEnumerator OnSheepHeadSpriteSwap()
    {
        spriteRenderer.sprite = clickedSprite;
        yield return new WaitForSeconds(0.5f);
        spriteRenderer.sprite = defaultSprite;
    }
}
