using UnityEngine;

/// <summary>
/// An eye that follows its target: each frame its local position is set to TargetLocalPos.
/// </summary>
public abstract class BaseEyeController : MonoBehaviour
{
    protected abstract Vector3 TargetLocalPos { get; }

    protected virtual void Update()
    {
        transform.localPosition = TargetLocalPos;
    }
}
