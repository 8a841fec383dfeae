/*
 * Dispatches named events to lists of handlers that take an object argument, with a separate event
 * table per type argument T acting as a channel. Handlers are added and removed singly or, through
 * MsgRegistHelper, as lists of name-handler pairs, and Call invokes every handler registered under
 * a name.
 */
using System.Collections.Generic;
using System; 
using UnityEngine;

[Obsolete]
public class MsgMgr<T>
{
    private static Dictionary<string, List<System.Action<object>>> eventDic = new Dictionary<string, List<Action<object>>>();

    public static void Register(string eventType, System.Action<object> handler)
    {
        if (!eventDic.ContainsKey(eventType))
        {
            eventDic[eventType] = new List<Action<object>>();
        }
        // The same handler added twice is stored twice and runs twice per Call.
        eventDic[eventType].Add(handler);
    }

    public static void Remove(string eventType, System.Action<object> handler)
    {
        if (!eventDic.ContainsKey(eventType)) 
            return;
        // Drops only the first matching entry by delegate equality, and an emptied list stays in
        // the table.
        eventDic[eventType].Remove(handler);
    }

    public static void Call(string eventType, object arg = null)
    {
        if (!eventDic.ContainsKey(eventType))
            return; 

        // A copy is walked, so a handler can register or remove handlers during Call; every
        // handler registered when Call began runs once, newest first.
        var list = new List<Action<object>>(eventDic[eventType]);
        for (var i = list.Count - 1; i >= 0; i--)
        {
            // An exception from a handler propagates and skips the handlers not yet run.
            list[i](arg);
        }
    }

    public static void Clear(string eventType)
    {
        eventDic.Remove(eventType);
    }

    public static void ClearAll()
    {
        eventDic.Clear();
    }
}

[Obsolete]
public class MsgRegistHelper
{
    public static void RegisterList<T>(List<(string, System.Action<object>)> list)
    {
        if (list == null)
            return;
        foreach (var tuple in list)
        {
            var eventType = tuple.Item1;
            var handler = tuple.Item2;
            MsgMgr<T>.Register(eventType, handler);
        }
    }

    /// <summary>
    /// Passing the same list that was given to RegisterList undoes it, one entry per tuple.
    /// </summary>
    public static void RemoveList<T>(List<(string, System.Action<object>)> list)
    {
        if (list == null)
            return;
        foreach (var tuple in list)
        {
            var eventType = tuple.Item1;
            var handler = tuple.Item2;
            MsgMgr<T>.Remove(eventType, handler);
        }
    }
}
