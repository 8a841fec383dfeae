using System;

/// <summary>
/// The full-screen black curtain (HUD "BlackCurtain"): "state" Show or Hide on Init, and script
/// events that fade it in or out and then run "continue".
/// </summary>
public class BlackCurtainController : BaseHUDController
{
    public BaseUITransitionComp transit;

    public override void Init(StringObjectDictionary paramDict)
    {
        base.Init(paramDict);
        if (paramDict.Get("state", "Hide") == "Show")
        {
            transit.SetShowed();
        }
        else
        {
            transit.SetHided();
        }
    }

    public void ScriptEvt_Show(StringObjectDictionary paramDict)
    {
        transit.StartShow(() => paramDict.Get<Action>("continue", null)?.Invoke());
    }

    public void ScriptEvt_Hide(StringObjectDictionary paramDict)
    {
        transit.StartHide(() => paramDict.Get<Action>("continue", null)?.Invoke());
    }
}
