using System.Reflection;
using UnityEngine;

/// <summary>
/// A HUD piece shown by HUDMgr. Script messages run its ScriptEvt_ methods.
/// </summary>
public abstract class BaseHUDController : MonoBehaviour, IHUDController
{
    public virtual void Init(StringObjectDictionary paramDict)
    {
    }

    /// <summary>
    /// Runs ScriptEvt_&lt;methodName&gt; (the prefix may be given or not) with the params, if it
    /// takes them.
    /// </summary>
    public void SendMsg(string methodName, StringObjectDictionary paramDict = null)
    {
        var name = methodName.StartsWith(ISendMsg.SCRIPT_EVT_PREFIX) ? methodName : ISendMsg.SCRIPT_EVT_PREFIX + methodName;
        var method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public);
        if (method == null)
        {
            Debug.LogError($"[{GetType().Name} SendMsg] no handler: {name}");
            return;
        }
        var args = method.GetParameters().Length == 0 ? null : new object[] { paramDict ?? new StringObjectDictionary() };
        method.Invoke(this, args);
    }
}
