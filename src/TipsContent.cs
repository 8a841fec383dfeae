using UnityEngine;

/// <summary>
/// A stage's tip, loaded into the Tips bubble; duration is the seconds the bubble takes to refill.
/// </summary>
public class TipsContent : MonoBehaviour
{
    public float duration = 10f;
}
