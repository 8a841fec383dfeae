// Stand-in for Unity's RenderTexture, RenderTextureDescriptor, RenderTextureFormat and
// UnityEngine.Experimental.Rendering.GraphicsFormat: blank pixels in memory (nothing renders into them), the static active
// target and a pool of temporary textures.
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine.Experimental.Rendering
{
    /// <summary>
    /// Holds blank colour buffers in memory that no camera renders into; Fill is the only way to
    /// give them content, and ReadPixel gives transparent black where none is set. Temporaries are
    /// reused from a static pool that the loop's reset hook empties, along with the active target.
    /// </summary>
    public enum GraphicsFormat
    {
        None = 0,
        D24_UNorm_S8_UInt = 92,
        D32_SFloat_S8_UInt = 94,
    }
}

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7,
    }

    public struct RenderTextureDescriptor
    {
        public int width;
        public int height;
        public RenderTextureFormat colorFormat;
        public int depthBufferBits;
        public GraphicsFormat depthStencilFormat;

        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits)
        {
            this.width = width;
            this.height = height;
            this.colorFormat = colorFormat;
            this.depthBufferBits = depthBufferBits;
            depthStencilFormat = RenderTexture.DepthFormatFor(depthBufferBits);
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> FreeTemporaries = new List<RenderTexture>();
        private static RenderTexture activeTexture;

        static RenderTexture()
        {
            PlayerLoop.ResetHook += () =>
            {
                FreeTemporaries.Clear();
                activeTexture = null;
            };
        }

        private Color[] pixels;
        private bool created;
        private bool temporary;
        private bool inPool;

        public RenderTexture(int width, int height, int depth) : this(new RenderTextureDescriptor(width, height, RenderTextureFormat.Default, depth))
        {
        }

        public RenderTexture(RenderTextureDescriptor desc)
        {
            base.width = desc.width;
            base.height = desc.height;
            format = desc.colorFormat;
            depth = desc.depthBufferBits;
            depthStencilFormat = desc.depthStencilFormat;
        }

        public static RenderTexture active
        {
            get { return activeTexture; }
            set { activeTexture = value; }
        }

        public RenderTextureFormat format { get; set; }

        public int depth { get; set; }

        public GraphicsFormat depthStencilFormat { get; set; }

        /// <summary>
        /// Only sets the flag; nothing is allocated on a GPU, unlike Unity.
        /// </summary>
        public bool Create()
        {
            created = true;
            return true;
        }

        public bool IsCreated()
        {
            return created;
        }

        public void Release()
        {
            created = false;
            pixels = null;
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, RenderTextureFormat.Default, 0));
        }

        // A free pooled texture of the same size, format and depth is handed out again; else a new one.
        public static RenderTexture GetTemporary(RenderTextureDescriptor desc)
        {
            for (int i = 0; i < FreeTemporaries.Count; i++)
            {
                RenderTexture candidate = FreeTemporaries[i];
                if (candidate != null && candidate.width == desc.width && candidate.height == desc.height
                    && candidate.format == desc.colorFormat && candidate.depth == desc.depthBufferBits)
                {
                    FreeTemporaries.RemoveAt(i);
                    candidate.inPool = false;
                    candidate.depthStencilFormat = desc.depthStencilFormat;
                    candidate.pixels = null;
                    return candidate;
                }
            }
            var texture = new RenderTexture(desc);
            texture.name = "TempBuffer " + desc.width + "x" + desc.height;
            texture.temporary = true;
            texture.created = true;
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null || !temp.temporary || temp.inPool)
            {
                return;
            }
            temp.inPool = true;
            FreeTemporaries.Add(temp);
        }

        // Stand-in's own: fills the texture with one colour (nothing renders here; a test can stand in for a render).
        public void Fill(Color color)
        {
            EnsurePixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
        }

        internal Color ReadPixel(int x, int y)
        {
            if (pixels == null || x < 0 || y < 0 || x >= width || y >= height)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            return pixels[y * width + x];
        }

        internal static GraphicsFormat DepthFormatFor(int depthBits)
        {
            if (depthBits >= 32)
            {
                return GraphicsFormat.D32_SFloat_S8_UInt;
            }
            return depthBits > 0 ? GraphicsFormat.D24_UNorm_S8_UInt : GraphicsFormat.None;
        }

        private void EnsurePixels()
        {
            if (pixels == null)
            {
                pixels = new Color[Math.Max(0, width * height)];
            }
        }
    }
}
