using UnityEngine;
using Zenject;

/// <summary>
/// Asks CursorMgr for its state while enabled.
/// </summary>
public class CursorSetter : MonoBehaviour
{
    public CursorState cursorState;
    public int priority = 5;

    [Inject]
    CursorMgr cursorMgr;

    void OnEnable()
    {
        cursorMgr.AddState(this, cursorState, priority);
    }

    void OnDisable()
    {
        cursorMgr.RemoveState(this);
    }
}
