// Stand-in for Unity's Resources loading of art and media: a blank Sprite, Texture2D, AudioClip, VideoClip or AudioMixer from a placeholder file.
using System;
using System.Globalization;
using System.IO;
using UnityEngine.Video;

namespace UnityEngine
{
    /// <summary>
    /// The placeholder file may be empty. A short text in it sets the blank asset's size: "WxH"
    /// (pixels) for a Sprite or Texture2D (default 100x100, so a sprite is 1 unit at 100 pixels per
    /// unit), or seconds for an AudioClip or VideoClip (default their stand-ins' length);
    /// for an AudioMixer, its group paths separated by commas ("BGM,SFX"; Master is always there).
    /// </summary>
    public static partial class Resources
    {
        private const int DefaultPixels = 100;

        static partial void CreateMediaAsset(Type type, string assetName, string file, ref Object result)
        {
            string hint = ReadHint(file);
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                int width = DefaultPixels;
                int height = DefaultPixels;
                string[] parts = hint.Split('x', 'X');
                int w;
                int h;
                if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out w) && int.TryParse(parts[1].Trim(), out h) && w > 0 && h > 0)
                {
                    width = w;
                    height = h;
                }
                var texture = new Texture2D(width, height);
                texture.name = assetName;
                if (type == typeof(Sprite))
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
                    sprite.name = assetName;
                    result = sprite;
                }
                else
                {
                    result = texture;
                }
                return;
            }
            float seconds;
            bool hasLength = float.TryParse(hint, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds > 0f;
            if (type == typeof(AudioClip))
            {
                result = hasLength ? AudioClip.Create(assetName, seconds) : AudioClip.Create(assetName);
                return;
            }
            if (type == typeof(VideoClip))
            {
                result = hasLength ? VideoClip.Create(assetName, seconds) : VideoClip.Create(assetName);
            }
            if (type == typeof(UnityEngine.Audio.AudioMixer))
            {
                result = UnityEngine.Audio.AudioMixer.Create(assetName, hint.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            }
        }

        private static string ReadHint(string file)
        {
            try
            {
                var info = new FileInfo(file);
                if (info.Length == 0 || info.Length > 64)
                {
                    return string.Empty;
                }
                return File.ReadAllText(file).Trim();
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}
