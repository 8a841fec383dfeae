/*
 * Runs the disappear effect when this object collides with a collider whose name equals the given
 * string.
 */
using UnityEngine;

public class StageOneSheepLight : MonoBehaviour
{
    public DisappearEffectComponent disppearEffectComp;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.name == "羊头")
        {
            disppearEffectComp.OnClick();

        }
    }
}
