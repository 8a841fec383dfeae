/*
 * Tweens a hovered object's scale toward scaleTo and its Image alpha to 1 on pointer enter, then
 * reverses on exit. The target is overrideGO when set, otherwise this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine.UI;

public class HoverScaler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public Vector3 scaleTo = Vector3.one * 1.1f;
    public bool isRect = true;
    public float duration = 0.2f;
    public bool isImg = true;
    public bool isTransform = false;
    RectTransform _rectTransform;
    Image _image;
    public GameObject overrideGO;
    GameObject targetGO;
    Vector3 origScale;
    // Use this for initialization
    void Awake () {
        // The scale of the object the tweens act on (overrideGO when set), restored on exit.
        if (isTransform) {
            origScale = (overrideGO != null ? overrideGO.transform : transform).localScale;
        }

        if(overrideGO != null) {
            targetGO = overrideGO;
        } else {
            targetGO = gameObject;
        }
    }

    void OnEnable() {
        // OnEnable runs after Awake, so targetGO is set here. The components are looked up again
        // on each enable and only when their flag is set.
        if (isRect) {
            _rectTransform = targetGO.GetComponent<RectTransform>();
        }
        if (isImg) {
            _image = targetGO.GetComponent<Image>();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // A found RectTransform takes priority. The isTransform path is used only when there is no
        // RectTransform.
        if (_rectTransform != null) {
            _rectTransform.DOScale(scaleTo, duration);
        } else if (isTransform) {
            targetGO.transform.DOScale(scaleTo, duration);
        }

        if (_image != null) {
            _image.DOFade(1f, duration);
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (_rectTransform != null) {
            // The rect path returns to Vector3.one rather than to a saved scale. Only the
            // isTransform path restores origScale.
            _rectTransform.DOScale(Vector3.one, duration);
        }
        else if (isTransform) {
            targetGO.transform.DOScale(origScale, duration);
        }

        if (_image != null) {
            // Exit fades to 0.6 alpha, not back to any earlier alpha.
            _image.DOFade(0.6f, duration);
        }
    }
}
