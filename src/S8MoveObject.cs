/*
 * Pulls a 2D rigidbody toward a target transform each physics step by adding a force taken from a
 * SmoothDamp velocity. When forceDirectionToForce is set, it also turns the object toward the
 * target and flips the sprite vertically depending on the resulting angle.
 */
using UnityEngine;

public class S8MoveObject : MonoBehaviour
{
    public float maxDistanceForForce;
    public float maxForce;
    public float deadZone;
    public float smooth;
    public bool forceDirectionToForce;
    public Transform target;
    public AnimationCurve forceRatio;

    Rigidbody2D rigid;
    SpriteRenderer spriteRenderer;
    float angleSmooth;

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        if(forceDirectionToForce)
        {
            // Physics rotation is frozen because the rotation is written directly every step
            // below.
            rigid.constraints = RigidbodyConstraints2D.FreezeRotation;
            // Maps smooth from the range 0.08 to 0.2 onto a turning time of 0.08 to 0.16, clamped
            // at both ends; for example, smooth 0.14 gives t = 0.5 and angleSmooth = 0.12.
            angleSmooth = Mathf.Lerp(0.08f, 0.16f, Mathf.InverseLerp(0.08f, 0.2f, smooth));
        }
    }

    void FixedUpdate()
    {
        if (target == null)
            return;

        var currTargetPos = target.position;
        var currSelfPos = transform.position;
        var dirForce = currTargetPos - currSelfPos;
        var currNormalizeDirForce = dirForce.normalized;

        // The velocity starts at zero every step, so the position SmoothDamp returns is discarded
        // and only the velocity it writes back, which points toward the target, is applied as the
        // force.
        Vector3 currForce = default;
        Vector3.SmoothDamp(currSelfPos, currTargetPos, ref currForce, smooth);

        rigid.AddForce(currForce);

        if(forceDirectionToForce)
        {
            var currAngle = transform.rotation.eulerAngles.z;
            // The angle is measured from Vector3.left, so a target straight to the left gives 0
            // and one straight up gives -90.
            var setAngle = Vector2.SignedAngle(Vector3.left, currNormalizeDirForce);
            // The angular velocity is also reset every step, so each step smooths from rest toward
            // setAngle.
            float angleVelocity = 0;
            var newAngle = Mathf.SmoothDampAngle(currAngle, setAngle, ref angleVelocity, angleSmooth);

            transform.rotation = Quaternion.Euler(0, 0, newAngle);
            FlipYByAngle(spriteRenderer, newAngle);
        }
    }

    public static void FlipYByAngle(SpriteRenderer spriteRenderer, float angle)
    {
        // Flips when the angle lies outside (-90, 90) but within [-180, 270]; for example, 120 and
        // -150 flip, while 45 and 300 do not.
        var currSetValue = !(angle > -90 && angle < 90) && !(angle < -180) && !(angle > 270);
        spriteRenderer.flipY = currSetValue;
    }
}
