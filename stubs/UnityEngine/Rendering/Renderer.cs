// Stand-in for Unity's Renderer, SpriteRenderer and MeshRenderer: the drawing state the game sets (enabled, sorting,
// material, sprite, colour, flips); nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Keeps the drawing state as plain properties and draws nothing; the material getter copies
    /// the shared material on first read.
    /// </summary>
    public class Renderer : Component
    {
        private Material shared;
        private Material instance;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        /// <summary>
        /// Kept apart from sortingLayerName here; in Unity, setting either one changes the other.
        /// </summary>
        public int sortingLayerID { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        // The renderer's own copy of the shared material, made on first use (as Unity does).
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    Material source = sharedMaterial;
                    instance = source != null ? new Material(source) : null;
                    if (instance != null)
                    {
                        instance.name = source.name + " (Instance)";
                        shared = instance;
                    }
                }
                return instance;
            }
            set
            {
                instance = value;
                shared = value;
            }
        }

        public Material sharedMaterial
        {
            get
            {
                if (shared == null)
                {
                    shared = DefaultMaterial;
                }
                return shared;
            }
            set
            {
                shared = value;
                instance = null;
            }
        }

        private static Material defaultMaterial;

        // The one default material every renderer shares until given its own.
        internal static Material DefaultMaterial
        {
            get
            {
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Default);
                    defaultMaterial.name = "Sprites-Default";
                }
                return defaultMaterial;
            }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is Renderer other)
            {
                enabled = other.enabled;
                sortingOrder = other.sortingOrder;
                sortingLayerID = other.sortingLayerID;
                sortingLayerName = other.sortingLayerName;
                shared = other.shared;
                instance = null;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public bool flipX { get; set; }

        public bool flipY { get; set; }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is SpriteRenderer other)
            {
                sprite = other.sprite;
                color = other.color;
                flipX = other.flipX;
                flipY = other.flipY;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
