/*
 * Exposes a 0–1 slider that moves this object along its parent's local x between origX and
 * targetX, reading and writing its position through a world-position setter.
 */
using DG.Tweening;
using NORVATEC.CompValueSetter;
using UnityEngine;

public class S7P2LerpToPosX : MonoBehaviour
{
    public float origX, targetX;
    public TransWorldPos transWorldPos;

    public float Lerp
    {
        get
        {
            // The world position is converted into the parent's space so that origX and targetX
            // are read as local x values.
            var localPos = transform.parent.InverseTransformPoint(transWorldPos.Value);
            return Mathf.InverseLerp(origX, targetX, localPos.x);
        }
        set
        {
            // Only x changes, and y and z stay as they are. Mathf.Lerp clamps the value, so 1.5
            // still lands on targetX.
            var localPos = transform.localPosition.Change(x: Mathf.Lerp(origX, targetX, value));
            transWorldPos.Value = transform.parent.TransformPoint(localPos);
        }
    }
}
