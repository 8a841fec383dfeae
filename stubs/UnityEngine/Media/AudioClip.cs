// Stand-in for Unity's AudioClip: a silent clip with a name and a length (placeholders get one second unless told).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Stand-in's own: the length a placeholder clip gets when none is given.
        public const float DefaultLength = 1f;

        private AudioClip()
        {
        }

        public float length { get; private set; }

        // Stand-in's own: a silent clip of the given length in seconds.
        public static AudioClip Create(string name, float lengthSeconds = DefaultLength)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSeconds < 0f ? 0f : lengthSeconds;
            return clip;
        }
    }
}
