// Stand-in for Unity's CanvasGroup (namespace UnityEngine) and UI's CanvasScaler: group alpha and interaction flags, and
// the scaler's reference resolution.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's CanvasGroup, this stub does not implement ICanvasRaycastFilter, so it has no
    /// IsRaycastLocationValid.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is CanvasGroup other)
            {
                alphaValue = other.alphaValue;
                interactable = other.interactable;
                blocksRaycasts = other.blocksRaycasts;
                ignoreParentGroups = other.ignoreParentGroups;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is CanvasScaler other)
            {
                referenceResolution = other.referenceResolution;
            }
        }
    }
}
