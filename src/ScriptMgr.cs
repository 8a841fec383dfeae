using System;
using System.Collections.Generic;
using UnityEngine;
using Fungus;

/// <summary>
/// Bridge from the game's code to its Fungus scripts: runs a block by flowchart and block name,
/// and raises the script events that blocks wait on.
/// </summary>
public class ScriptMgr : Manager
{
    private Dictionary<string, List<Block>> eventBlockDict = new Dictionary<string, List<Block>>();

    /// <summary>
    /// Runs block method of the flowchart named className; a missing flowchart is logged and
    /// nothing runs.
    /// </summary>
    public void Execute(string className, string method)
    {
        Debug.Log($"[ScriptMgr Execute] {className}.{method}");
        var flowchart = Flowchart.GetFlowchart(className);
        if (flowchart == null)
        {
            Debug.LogWarning($"[ScriptMgr Execute] flowchart {className} is not in the scene, block {method} not executed");
            return;
        }
        flowchart.ExecuteBlock(method);
    }

    /// <summary>
    /// The block runs each time the event is triggered, until it is unregistered or destroyed.
    /// </summary>
    public void RegisterEventBlock(string eventName, Block block)
    {
        if (!eventBlockDict.TryGetValue(eventName, out var blocks))
        {
            blocks = new List<Block>();
            eventBlockDict[eventName] = blocks;
        }
        if (!blocks.Contains(block))
        {
            blocks.Add(block);
        }
    }

    public void UnregisterEventBlock(string eventName, Block block)
    {
        if (eventBlockDict.TryGetValue(eventName, out var blocks))
        {
            blocks.Remove(block);
        }
    }

    public void TriggerEvent(string eventName)
    {
        TriggerEvent(eventName, null);
    }

    /// <summary>
    /// Runs every block waiting on the event; onDone runs once all of them have ended (at once
    /// when none waits). A block that does not start is not waited for.
    /// </summary>
    public void TriggerEvent(string eventName, Action onDone)
    {
        var blocks = new List<Block>();
        if (eventBlockDict.TryGetValue(eventName, out var registered))
        {
            registered.RemoveAll(block => block == null);
            blocks.AddRange(registered);
        }
        var pending = blocks.Count + 1;
        Action onBlockEnd = () =>
        {
            pending--;
            if (pending == 0)
            {
                onDone?.Invoke();
            }
        };
        foreach (var block in blocks)
        {
            if (!block.GetFlowchart().ExecuteBlock(block, 0, onBlockEnd))
            {
                onBlockEnd();
            }
        }
        onBlockEnd();
    }

    public override void OnDestroy()
    {
        eventBlockDict.Clear();
    }
}
