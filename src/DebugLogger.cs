/*
 * Wraps Unity console logging with an on/off switch and an optional bracketed prefix, built from a
 * class name fixed at construction and a function name passed with each call. Log and LogWarning
 * print only while the switch is on. LogError ignores the switch and prints whenever its runtimeOn
 * argument is true. All three drop null or empty messages.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DebugLogger
{
    private bool IsOn { get; set; }

    // which class debug log was called from
    private string ClassName { get; set; }

    public DebugLogger(bool isOn, string className = null)
    {
        this.IsOn = isOn;
        this.ClassName = className;
    }

    public void Log(string log, string _functionName = null)
    {
        if (this.IsOn)
        {
            if (String.IsNullOrEmpty(log)) return;
            Debug.Log(GetLog(log, _functionName));
        }
    }

    public void LogWarning(string log, string _functionName = null)
    {
        if (this.IsOn)
        {
            if (String.IsNullOrEmpty(log)) return;
            Debug.LogWarning(GetLog(log, _functionName));
        }
    }

    public void LogError(string log, string _functionName = null, bool runtimeOn = true)
    {
        void Log()
        {
            Debug.LogError(GetLog(log, _functionName));
        }

        if (String.IsNullOrEmpty(log)) return;
        if (runtimeOn)
        {
            Log();
        }
    }

    /// <summary>
    /// Builds the prefix from whichever names are non-empty. For example, ClassName "Player",
    /// function "Move" and log "hit" give "[Player Move] hit"; with only the function name it gives
    /// "[Move] hit".
    /// </summary>
    private string GetLog(string log, string _functionName)
    {
        bool noClassName = String.IsNullOrEmpty(this.ClassName);
        bool noFunctionName = String.IsNullOrEmpty(_functionName);

        if (noClassName && noFunctionName)
        {
            return log;
        }
        else if (noClassName)
        {
            return "[" + _functionName + "] " + log;
        }
        else if (noFunctionName)
        {
            return "[" + ClassName + "] " + log;
        }
        else
        {
            return "[" + ClassName + " " + _functionName + "] " + log;
        }
    }
}
