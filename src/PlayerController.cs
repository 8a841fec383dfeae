/*
 * Moves the player's 2D body. Update latches held A and D keys into flags, and each FixedUpdate
 * applies a constant fall plus that step's horizontal speed, then clears the flags.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Random = UnityEngine.Random;

public class PlayerController : MonoBehaviour
{
   
    public float speed;
    public float fallSpeed;

    private Rigidbody2D rigid;
    private bool moveLeft;
    private bool moveRight;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // Flags are cleared only in FixedUpdate, so a key seen in any frame counts once at the
        // next physics step.
        if(Input.GetKey(KeyCode.A))
        {
            moveLeft = true;
        }
        if(Input.GetKey(KeyCode.D))
        {
            moveRight = true;
        }  
    }

    private void FixedUpdate()
    {
        Vector2 movement = new Vector2(0, -fallSpeed*Time.deltaTime);
        if (moveLeft)
        {
            movement += new Vector2(-speed * Time.deltaTime,0);
            moveLeft = false;
        }
        if (moveRight)
        {
            movement += new Vector2(speed * Time.deltaTime, 0);
            moveRight = false;
        }
        if (movement != Vector2.zero)
        {
            rigid.MovePosition(rigid.position + movement);
        } 
           
    }
}
