/*
 * Drives the prologue elf's sprite and singing from its physics state. FixedUpdate watches the
 * sign of the vertical velocity and calls FlyingUp or FlyingDown when it flips. A collision with
 * the object named 地板 ends flight through HitGround. Evt_BangRemoved and HitGround may arrive in
 * either order. Sprites are swapped by hand only while flying after the bang is removed. Singing
 * starts once the elf has both landed and lost the bang.
 */
using System.Collections;
using System.Collections.Generic;
using NORVATEC;
using UnityEngine;
using Zenject;

public class PrologueKeElfController : MonoBehaviour
{
    public Sprite spriteFlyingUp;
    public Sprite spriteFallingDown;
    public AudioSource bangAS;

    private bool isBangRemoved;
    private bool isFlying = true;
    private bool isFlyingUp;

    private bool isElfSinging;

    private Animator animtor;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigid;

    [Inject] ObjectPool objPool = default;

    [Inject] SoundMgr soundMgr = default;


    List<string> sfx = new List<string>() {
        "scene0_elf_voice01",
        "scene0_elf_voice02",
        "scene0_elf_voice03",
        "scene0_elf_voice04" };

    private void Awake()
    {
        animtor = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rigid = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // A vertical speed of exactly 0 calls neither method, so the current sprite stays.
        if (isFlyingUp && rigid.velocity.y < 0)
        {
            FlyingDown();
        }
        else if (!isFlyingUp && rigid.velocity.y > 0)
        {
            FlyingUp();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.name == "地板")
        {
            HitGround();
        }
    }

    public void Evt_BangRemoved()
    {
        isBangRemoved = true;

        if(isFlying)
        {
            animtor.SetTrigger("StartJump");
            // With the animator disabled it no longer drives the sprite. The sprite assignments
            // below and in FlyingUp and FlyingDown stay visible until HitGround turns the animator
            // back on.
            animtor.enabled = false;
            if (isFlyingUp)
            {
                spriteRenderer.sprite = spriteFlyingUp;
            }
            else
            {
                spriteRenderer.sprite = spriteFallingDown;
            }
        }
        else
        {
            animtor.SetTrigger("StartSing");
            isElfSinging = true;
            StartCoroutine(OnElfSing());
        }
    }

    public void FlyingUp()
    {
        // The direction flag is updated even after landing, so it stays in step with the checks in
        // FixedUpdate.
        isFlyingUp = true;

        if(!isFlying)
        {
            return;
        }

        if(isBangRemoved)
        {
            spriteRenderer.sprite = spriteFlyingUp;
        }
    }

    public void FlyingDown()
    {
        isFlyingUp = false;

        if(!isFlying)
        {
            return;
        }

        if(isBangRemoved)
        {
            spriteRenderer.sprite = spriteFallingDown;
        }
    }

    public void HitGround()
    {
        isFlying = false;

        if(isBangRemoved)
        {
            animtor.enabled = true;
            animtor.SetTrigger("StartSing");
            isElfSinging = true;
            StartCoroutine(OnElfSing());
        }
    }

    private IEnumerator OnElfSing()
    {
        // Plays one random voice clip per second for as long as isElfSinging stays true.
        while (isElfSinging)
        {
            soundMgr.PlaySfxRandom(this.name, sfx, 0.8f, true);
            yield return new WaitForSeconds(1);
        }
    }

    public void OnElfClicked()
    {
        soundMgr.PlaySfxRandom(this.name, sfx, 0.8f , true);
    }

    public void AnimEvt_PlayBangSound()
    {
        bangAS.Play();
    }

    public void StopAnim()
    {
        // Pausing makes the body kinematic, stops the animator and mutes the bang source.
        // ResumeAnim reverses all three.
        rigid.isKinematic = true;
        animtor.speed = 0;
        bangAS.volume = 0;
    }

    public void ResumeAnim()
    {
        rigid.isKinematic = false;
        animtor.speed = 1;
        bangAS.volume = 1;
    }

    public void OnDisappearEffect()
    {

        objPool.GetObjectForType("DisappearEffect", null, false).transform.position = transform.position;
    }
}
