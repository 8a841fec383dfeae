using UnityEngine;

/// <summary>
/// Holds the sheep of the stage under its own transform; DestroyAllSheep clears them.
/// </summary>
public class StageOneSheepGenerator : MonoBehaviour
{
    public void DestroyAllSheep()
    {
        foreach (Transform sheep in transform)
        {
            Destroy(sheep.gameObject);
        }
    }
}
