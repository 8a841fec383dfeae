// Stand-in for Unity UI's Graphic, MaskableGraphic, Image, RawImage and Text: the state the game sets (colour,
// raycast target, material, sprite, texture, text); nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static Material defaultGraphicMaterialValue;
        private Material materialValue;

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            // Gives null when the object's transform is not a RectTransform, unlike Unity, where
            // Graphic requires a RectTransform and this is never null.
            get { return transform as RectTransform; }
        }

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (defaultGraphicMaterialValue == null)
                {
                    // The stub builds this material itself from Shader.Create on first use, unlike
                    // Unity, which takes the canvas's built-in default material.
                    defaultGraphicMaterialValue = new Material(Shader.Create("UI/Default", "_MainTex", "_Color"));
                    defaultGraphicMaterialValue.name = "Default UI Material";
                }
                return defaultGraphicMaterialValue;
            }
        }

        // The material set on it, else the shared default UI material.
        public virtual Material material
        {
            get { return materialValue != null ? materialValue : defaultGraphicMaterial; }
            set { materialValue = value; }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is Graphic other)
            {
                color = other.color;
                raycastTarget = other.raycastTarget;
                materialValue = other.materialValue;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is MaskableGraphic other)
            {
                maskable = other.maskable;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is Image other)
            {
                sprite = other.sprite;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is RawImage other)
            {
                texture = other.texture;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is Text other)
            {
                text = other.text;
            }
        }
    }
}
