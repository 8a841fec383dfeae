using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class S4P0BallCollide : MonoBehaviour
{
    [Inject] SoundMgr soundMgr;
    bool collisionDisabled;

    readonly List<string> sfxList = new List<string>()
    {
        "scene4_ball_clink01",
        "scene4_ball_clink02",
        "scene4_ball_clink03",
    };

    /// <summary>
    /// Sets the flag that mutes the clink sounds once the ball is out.
    /// </summary>
    public void SetDisable()
    {
        collisionDisabled = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collisionDisabled)
        {
            return;
        }

        // Only hits against a child of the bottle object make a sound, and the hit object must
        // have a parent.
        if (collision.gameObject.transform.parent.name != "瓶子")
        {
            return;
        }
        soundMgr.PlaySfxRandom("S4P0Collide", sfxList);
    }
}
