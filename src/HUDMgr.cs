using UnityEngine;
using Zenject;

/// <summary>
/// Shows and hides the HUD pieces of the scene, found by their scene-object id (HUDName).
/// </summary>
public class HUDMgr : Manager
{
    [Inject]
    SceneObjectManager sceneObjMgr;

    /// <summary>
    /// Activates the piece, shown again if Deactivate hid it through its transition, and hands the
    /// params to its IHUDController.
    /// </summary>
    public void Activate(string _name, StringObjectDictionary _param = null)
    {
        var go = sceneObjMgr.Get(_name);
        if (go == null)
        {
            Debug.LogError("[HUDMgr Activate] no HUD: " + _name);
            return;
        }
        go.SetActive(true);
        go.GetComponent<BaseUITransitionComp>()?.SetShowed();
        go.GetComponent<IHUDController>()?.Init(_param ?? new StringObjectDictionary());
    }

    /// <summary>
    /// A piece that is IHidable plays its hide first, then is deactivated.
    /// </summary>
    public void Deactivate(string _name)
    {
        var go = sceneObjMgr.Get(_name);
        if (go == null)
        {
            Debug.LogError("[HUDMgr Deactivate] no HUD: " + _name);
            return;
        }
        var hidable = go.GetComponent<IHidable>();
        if (hidable != null)
        {
            hidable.Hide(() => go.SetActive(false));
        }
        else
        {
            go.SetActive(false);
        }
    }
}
