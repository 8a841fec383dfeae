// Stand-in for Unity's AudioListener: the static pause and volume every AudioSource obeys.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        private static bool paused;
        private static float masterVolume = 1f;

        static AudioListener()
        {
            PlayerLoop.ResetHook += () =>
            {
                paused = false;
                masterVolume = 1f;
            };
        }

        // While true, sources that don't ignore the listener's pause stand still and report isPlaying false.
        public static bool pause
        {
            get { return paused; }
            set { paused = value; }
        }

        public static float volume
        {
            get { return masterVolume; }
            set { masterVolume = value; }
        }
    }
}
