using UnityEngine;

/// <summary>
/// Hides its object when a sibling ClickableCollider2D reports a click.
/// </summary>
public class ClickAndDeactive : MonoBehaviour, IClickEventHandler
{
    public void OnClick()
    {
        gameObject.SetActive(false);
    }
}
