using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A volume slider of the options menu: RatioVar (0 to 1) moves by one step per arrow button,
/// and the handle sits at the ratio along the bar.
/// </summary>
public class ESCSliderController : MonoBehaviour
{
    public Button leftBtn;
    public Button rightBtn;
    public RectTransform handleTrans;
    public float step = 0.1f;

    public IVariable<float> RatioVar => ratioVar;
    NoKeyVar<float> ratioVar = new NoKeyVar<float>(1f);

    void Awake()
    {
        ratioVar.RegValueChange(this, (key, oldValue, newValue) => Refresh());
        // Added before the menu subscribes to the same buttons, so the menu reads the moved ratio.
        leftBtn.onClick.AddListener(() => ratioVar.Value = Mathf.Clamp01(ratioVar.Value - step));
        rightBtn.onClick.AddListener(() => ratioVar.Value = Mathf.Clamp01(ratioVar.Value + step));
        Refresh();
    }

    void Refresh()
    {
        if (handleTrans == null)
            return;
        handleTrans.anchorMin = new Vector2(ratioVar.Value, handleTrans.anchorMin.y);
        handleTrans.anchorMax = new Vector2(ratioVar.Value, handleTrans.anchorMax.y);
    }
}
