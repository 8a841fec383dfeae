using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cursor (HUD "CursorManager"). Each owner asks for a state with a priority; the highest
/// priority wins, the latest among equals. None hides the cursor; with no request it is Normal.
/// </summary>
public class CursorMgr : MonoBehaviour
{
    [Serializable]
    public class CursorInfo
    {
        public CursorState state;
        public Texture2D texture;
        public Vector2 hotspot;
    }

    public List<CursorInfo> cursorInfoList = new List<CursorInfo>();

    List<(object owner, CursorState state, int priority)> stateList = new List<(object, CursorState, int)>();


    void Start()
    {
        Apply();
    }

    public void AddState(object owner, CursorState cursorState, int priority = 5)
    {
        stateList.RemoveAll(x => x.owner == owner);
        stateList.Add((owner, cursorState, priority));
        Apply();
    }

    public void RemoveState(object owner)
    {
        if (stateList.RemoveAll(x => x.owner == owner) > 0)
        {
            Apply();
        }
    }

    void Apply()
    {
        var curState = CursorState.Normal;
        int best = int.MinValue;
        foreach (var item in stateList)
        {
            if (item.priority >= best)
            {
                best = item.priority;
                curState = item.state;
            }
        }

        Cursor.visible = curState != CursorState.None;
        var info = cursorInfoList.Find(x => x.state == curState);
        if (info != null)
        {
            Cursor.SetCursor(info.texture, info.hotspot, CursorMode.Auto);
        }
    }
}
