/*
 * Moves this body to the mouse position from the right camera while the left button is held, and
 * plays the particle trail while it does. On each physics step it casts a ray from the previous
 * position along the horizontal movement only. When that ray hits the collider named "绳子" faster
 * than triggerVelX, it calls actionOnTrigger. lastFramePos is updated on every step, pressed or
 * not, so a new press measures from where the cursor last was.
 */
using System;
using UnityEngine;
using Zenject;

public class S4P0CursorRopeWipe : MonoBehaviour
{
    public float triggerVelX;
    public ParticleSystem particleSystem;
    Rigidbody2D rigid;
    Vector3 lastFramePos;
    public Action actionOnTrigger;
    float speedX;
    [Inject] SceneObjectManager sceneObjMgr;
    [Inject] TimeMgr timeMgr;
    [Inject] CursorMgr cursorMgr;
    [Inject] TwoCameraControl twoCameraControl;
    [Inject(Id = "右摄像机")] LazyInject<Camera> rightCamera;

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        particleSystem.Stop();
    }

    void FixedUpdate()
    {
        var rightCameraMouse=twoCameraControl.GetRightCameraMouseWorldPos();
        var pos = rightCameraMouse.Item2;
        var cursorPos = new Vector3(pos.x, pos.y, transform.position.z);
        if (Input.GetMouseButton(0))
        {
            if (!particleSystem.isPlaying)
            {
                particleSystem.Play();
            }
            transform.position = cursorPos;
            var distX = cursorPos.x - lastFramePos.x;
            var direction = new Vector2(Mathf.Sign(distX), 0);
            // A zero deltaTime leaves speedX at its previous value instead of dividing by zero.
            if (timeMgr.deltaTime != 0)
            {
                speedX = Mathf.Abs(distX) / timeMgr.deltaTime;
            }

            var len = Mathf.Abs(distX);
            var raycastHit2D = Physics2D.Raycast(lastFramePos, direction, len);
            var colliderHit = raycastHit2D.collider;
            if (colliderHit != null && colliderHit.name == "绳子" && speedX > triggerVelX)
            {
                actionOnTrigger?.Invoke();
            }
        }
        else if(particleSystem.isPlaying)
        {
            particleSystem.Stop();
        }

        lastFramePos = cursorPos;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
       
    }

}
