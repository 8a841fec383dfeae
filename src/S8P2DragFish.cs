/*
 * Turns a sprite to face the way it is being moved. Each physics step it compares its position
 * with the previous step's, eases a heading toward the movement direction when the move exceeds
 * deadZone, then eases its z rotation toward that heading and flips the sprite through
 * S8MoveObject.FlipYByAngle.
 */
using UnityEngine;

public class S8P2DragFish : MonoBehaviour
{
    public float deadZone;
    public float smooth;

    private SpriteRenderer spriteRenderer;
    private Vector3 lastPosition;
    /// <summary>
    /// Kept while movement stays below deadZone, so a resting object holds its last heading; it
    /// starts facing left.
    /// </summary>
    private Vector2 targetDirection = Vector2.left;

    private void Awake()
    {
        this.spriteRenderer = GetComponent<SpriteRenderer>();
        this.lastPosition = transform.position;
    }

    private void FixedUpdate()
    {
        var curPos = transform.position;
        float curZRotAngle = transform.rotation.eulerAngles.z;

        var delta = curPos - this.lastPosition;
        float magnitude = delta.magnitude;
        var deltaDirection = delta.normalized;
        if (magnitude > this.deadZone)
        {
            Vector2 newVelocity = default(Vector2);
            targetDirection = Vector2.SmoothDamp(targetDirection, deltaDirection, ref newVelocity, this.smooth);
        }
        // Velocities start at zero each step, so each step covers only part of the turn, as set by
        // smooth; SignedAngle from right gives, for example, 180 for a left heading.
        float angleVelocity = 0;
        float targetZRotAngle = Mathf.SmoothDampAngle(curZRotAngle, Vector2.SignedAngle(Vector3.right, targetDirection), ref angleVelocity, this.smooth);
        transform.rotation = Quaternion.Euler(0, 0, targetZRotAngle);
        S8MoveObject.FlipYByAngle(this.spriteRenderer, curZRotAngle);

        this.lastPosition = transform.position;
    }
}
