// Stand-in for Unity's ParticleSystem: only whether it is playing; no particles.
namespace UnityEngine
{
    /// <summary>
    /// Keeps just a playing flag; Play and Stop emit or halt no particles, unlike Unity's.
    /// </summary>
    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is ParticleSystem other)
            {
                playing = other.playing;
            }
        }
    }
}
