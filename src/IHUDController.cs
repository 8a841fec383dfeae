/*
 * Interfaces for HUD controllers that initialise from a parameter dictionary and send named
 * messages, plus a callback-based Show contract.
 */
using System;
using UnityEngine;
public interface IHUDController : ISendMsg
{
    void Init(StringObjectDictionary paramDict);
}

public interface ISendMsg
{
    public const string SCRIPT_EVT_PREFIX = "ScriptEvt_";
    void SendMsg(string methodName, StringObjectDictionary paramDict = null);
}

public interface IShowable {
    void Show(Action _onShowFinished);
}
