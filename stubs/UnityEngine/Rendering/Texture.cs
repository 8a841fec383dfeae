// Stand-in for Unity's Texture and Texture2D: blank pixels in memory (row 0 at the bottom, as in Unity); ReadPixels copies
// from RenderTexture.active; EncodeToPNG writes a real PNG of the pixels.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Pixels are plain Color arrays with nothing on a GPU; Texture2D copies from the active
    /// RenderTexture in ReadPixels and encodes through PngEncoder.
    /// </summary>
    public class Texture : Object
    {
        private int widthValue;
        private int heightValue;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return widthValue; }
            set { widthValue = value; }
        }

        public virtual int height
        {
            get { return heightValue; }
            set { heightValue = value; }
        }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture2D size must not be negative.");
            }
            base.width = width;
            base.height = height;
            pixels = new Color[width * height];
        }

        public override int width
        {
            get { return base.width; }
            set { throw new InvalidOperationException("Texture2D width can't be set; use Reinitialize."); }
        }

        public override int height
        {
            get { return base.height; }
            set { throw new InvalidOperationException("Texture2D height can't be set; use Reinitialize."); }
        }

        internal Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        internal void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels needs exactly width * height colours.");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Copies the rect of RenderTexture.active (blank when none is active) to (destX, destY) of this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sx = (int)source.x;
            int sy = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = from != null ? from.ReadPixel(sx + x, sy + y) : new Color(0f, 0f, 0f, 0f);
                    SetPixel(destX + x, destY + y, c);
                }
            }
        }

        // There is no GPU copy to upload to.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return PngEncoder.Encode(width, height, pixels);
        }
    }
}
