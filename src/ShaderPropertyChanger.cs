/*
 * Keeps one float shader property on this object's own material copy in step with the serialized
 * name and value: Awake makes the copy, and Refresh writes the value from either setter, on enable
 * and every frame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShaderPropertyChanger : MonoBehaviour
{
    [SerializeField]
    protected string propertyName;
    [SerializeField]
    protected float floatPropertyValue;

    Material mat;

    public string PropertyName
    {
        get
        {
            return propertyName;
        }
        set
        {
            propertyName = value;
            Refresh();
        }
    }

    public float FloatPropertyValue
    {
        get
        {
            return floatPropertyValue;
        }
        set
        {
            floatPropertyValue = value;
            Refresh();
        }
    }

    void Awake()
    {
        if (GetComponent<Image>() != null)
        {
            var origin = GetComponent<Image>().material;
            GetComponent<Image>().material = new Material(origin);
            mat = GetComponent<Image>().material;
        }
        else if (GetComponent<SpriteRenderer>() != null || GetComponent<MeshRenderer>() != null)
        {
            // The Image branch is tried first; with neither an Image nor one of these renderers,
            // mat stays null and Refresh does nothing.
            var origin = GetComponent<Renderer>().sharedMaterial;
            GetComponent<Renderer>().material = new Material(origin);
            mat = GetComponent<Renderer>().material;
        }
    }

    private void OnDestroy()
    {
        // The copy made in Awake belongs to this object alone.
        Destroy(mat);
    }

    private void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Writing every frame lets edits to the serialized fields that skip the setters still reach
    /// the material.
    /// </summary>
    private void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        // A name the shader lacks is skipped silently.
        if (mat != null && mat.HasProperty(propertyName))
        {
            mat.SetFloat(propertyName, floatPropertyValue);
        }
    }
}
