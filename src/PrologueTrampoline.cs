/*
 * Makes a trampoline bounce when the collider named ke精灵 hits it. The 弹跳 trigger starts the
 * animation, and that animation's event plays the bounce sound. The animator is looked up once, in
 * Awake.
 */
using UnityEngine;

public class PrologueTrampoline : MonoBehaviour
{
    public AudioSource audioSource;

    private Animator animator;
    private void Awake()
    {
        GetAnimator();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.name == "ke精灵")
        {
            animator.SetTrigger("弹跳");
        }
    }

    private void GetAnimator()
    {
        if(animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    public void AnimEvt_PlaySound()
    {
        audioSource.Play();
    }
}
