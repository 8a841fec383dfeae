/*
 * Gives the base eye controller its target local position, chosen by followingTargetType: a fixed
 * right-side marker, the mouse cursor projected through the injected main camera, or a custom
 * transform. Mouse and custom targets are converted into the parent's local space and clamped to
 * the rectangle spanned by the minTrans and maxTrans markers. The right marker's position is used
 * without clamping.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class S8EyeControlller : BaseEyeController
{
    public enum FollowingTarget
    {
        Right,
        Mouse,
        CustomTarget
    }

    public Transform minTrans;
    public Transform maxTrans;
    public Transform rightTrans;
    /// <summary>
    /// Hidden from the inspector, so it holds its default, Right (the first member), until other
    /// code assigns it.
    /// </summary>
    [HideInInspector]
    public FollowingTarget followingTargetType;
    [HideInInspector]
    public Transform customFollowingTarget;

    [Inject(Id = "MainCamera")]
    LazyInject<Camera> mainCamera;
    [Inject]
    TwoCameraControl twoCameraControl;

    /// <summary>
    /// The bounds are read from the markers every time they are used, so moving a marker in the
    /// scene moves the clamp rectangle immediately.
    /// </summary>
    protected Vector2 MinPos => minTrans.localPosition;
    protected Vector2 MaxPos => maxTrans.localPosition;

    protected override Vector3 TargetLocalPos
    {
        get
        {
            Vector3 targetLocalPos;
            switch(followingTargetType)
            {
                case FollowingTarget.Right:
                    targetLocalPos = rightTrans.localPosition;
                    break;
                case FollowingTarget.CustomTarget:
                    targetLocalPos = transform.parent.InverseTransformPoint(customFollowingTarget.position);
                    targetLocalPos = ClampPos(targetLocalPos);
                    break;
                case FollowingTarget.Mouse:
                // Any value not handled above falls back to following the mouse.
                default:
                    var targetWorldPos = mainCamera.Value.ScreenToWorldPoint(Input.mousePosition);
                    targetLocalPos = transform.parent.InverseTransformPoint(targetWorldPos);
                    targetLocalPos = ClampPos(targetLocalPos);
                    break;
            }

            // Every branch passes through KeepZ with the eye's own current local position before
            // being returned.
            return targetLocalPos.KeepZ(transform.localPosition);
        }
    }

    /// <summary>
    /// Clamps each axis on its own; for example, (5, -3) with bounds (-1, -1) to (1, 1) becomes (1,
    /// -1). The Vector3 argument is converted to Vector2 here, so its z is dropped and comes back
    /// as 0.
    /// </summary>
    Vector2 ClampPos(Vector2 targetLocalPos)
    {
        targetLocalPos.x = Mathf.Clamp(targetLocalPos.x, MinPos.x, MaxPos.x);
        targetLocalPos.y = Mathf.Clamp(targetLocalPos.y, MinPos.y, MaxPos.y);

        return targetLocalPos;
    }
}
