using DG.Tweening;
using UnityEngine;
using Zenject;

/// <summary>
/// The left screen: a picture of the sleeper (Set(picture)), or a content prefab
/// Resources/LeftScreen/&lt;content&gt; driven by a param (Set(content, param)).
/// </summary>
public class LeftScreenController : MonoBehaviour
{
    public const string PICTURE_PATH = "LeftScreen/";

    public SpriteRenderer picture;
    public Transform contentParent;
    /// <summary>
    /// Where the left screen goes in stage 8.
    /// </summary>
    public Vector3 s8LocalPosition;

    [Inject]
    DiContainer container;

    LeftScreenContent curContent;
    Vector3 defaultLocalPosition;

    void Awake()
    {
        defaultLocalPosition = transform.localPosition;
    }

    public void Set(string _picture)
    {
        ClearContent();
        picture.gameObject.SetActive(true);
        picture.sprite = Resources.Load<Sprite>(PICTURE_PATH + _picture);
        if (picture.sprite == null)
        {
            Debug.LogError("[LeftScreenController Set] no picture: " + _picture);
        }
    }

    /// <summary>
    /// Makes the content if another one (or none) is showing, then hands it the param.
    /// </summary>
    public void Set(string _content, string _param)
    {
        if (curContent == null || curContent.name != _content)
        {
            ClearContent();
            var prefab = Resources.Load<GameObject>(PICTURE_PATH + _content);
            if (prefab == null)
            {
                Debug.LogError("[LeftScreenController Set] no content: " + _content);
                return;
            }
            var go = container.InstantiatePrefab(prefab, contentParent);
            go.name = _content;
            curContent = go.GetComponent<LeftScreenContent>();
        }
        curContent.SetParam(_param);
    }

    void ClearContent()
    {
        if (curContent != null)
        {
            Destroy(curContent.gameObject);
            curContent = null;
        }
    }

    public Tween MoveToS8(float duration)
    {
        return transform.DOLocalMove(s8LocalPosition, duration).SetId(this);
    }

    public void MoveToDefault()
    {
        DOTween.Kill(this);
        transform.localPosition = defaultLocalPosition;
    }

    void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
