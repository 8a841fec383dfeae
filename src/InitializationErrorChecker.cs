/*
 * Tracks whether an owning object has been initialized: Init sets a flag and Destory clears it.
 * The check methods log an error to the Unity console when the flag is in the wrong state, and
 * return that result.
 */
using UnityEngine;

public class InitializationErrorChecker
{
    private bool inited;
    private string className;

    public InitializationErrorChecker(string _className)
    {
        this.className = _className;
    }

    public void Init()
    {
        this.inited = true;
    }

    public void Destory()
    {
        this.inited = false;
    }

    public bool InitedLogError()
    {
        // In the editor outside play mode, this check returns false and logs nothing, even after a
        // repeated Init.
        if (Application.isEditor && !Application.isPlaying)
        {
            return false;
        }
        if (this.inited)
        {
            Debug.LogError(string.Format("[{0} Init] Has already initialized, please check.", this.className));
        }
        return this.inited;
    }

    public bool NotInitedLogError(string _functionName = "SomeFunction")
    {
        if (this.inited == false)
        {
            Debug.LogError(string.Format("[{0} {1}] has not initialized, please check.", this.className, _functionName));
        }
        return !this.inited;
    }

    public bool Inited()
    {
        return this.inited;
    }

    public bool NotInited()
    {
        return !this.inited;
    }
}
