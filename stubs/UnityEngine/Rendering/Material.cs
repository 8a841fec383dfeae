// Stand-in for Unity's Shader and Material: a material keeps named float and colour properties; HasProperty is true
// for the properties its shader declares and the ones set on it. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();

        private readonly HashSet<string> properties;

        private Shader(string name, IEnumerable<string> propertyNames)
        {
            this.name = name;
            properties = new HashSet<string>(propertyNames);
        }

        // Stand-in's own: the shader of that name, made with the given property names the first time it is asked for.
        public static Shader Create(string name, params string[] propertyNames)
        {
            if (!Known.TryGetValue(name, out Shader shader) || shader == null)
            {
                shader = new Shader(name, propertyNames ?? new string[0]);
                Known[name] = shader;
            }
            return shader;
        }

        internal bool Declares(string propertyName)
        {
            return properties.Contains(propertyName);
        }

        internal static Shader Default
        {
            get { return Create("Sprites/Default", "_MainTex", "_Color"); }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public Material(Material source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(nameof(source));
            }
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string name)
        {
            if (name == null)
            {
                return false;
            }
            return (shader != null && shader.Declares(name)) || floats.ContainsKey(name) || colors.ContainsKey(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            floats.TryGetValue(name, out float value);
            return value;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        // Unset colours read as white, the usual default of a colour property.
        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : new Color(1f, 1f, 1f, 1f);
        }
    }
}
