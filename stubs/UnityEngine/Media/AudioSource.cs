// Stand-in for Unity's AudioSource: plays nothing, but keeps the playback state: isPlaying until the clip's length has
// passed (in unscaled time times pitch, as audio ignores Time.timeScale), loop wraps, one-shots overlap, the listener's
// pause holds sources that don't ignore it.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private static readonly HashSet<AudioSource> Active = new HashSet<AudioSource>();

        static AudioSource()
        {
            PlayerLoop.UpdateHook += AdvanceAll;
            PlayerLoop.ResetHook += Active.Clear;
        }

        private AudioClip clipValue;
        private float volumeValue = 1f;
        private float pitchValue = 1f;
        private float position;
        private bool playing;
        private bool paused;
        private float startDelay;
        private List<float> oneShots = new List<float>();

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                if (!ReferenceEquals(clipValue, value))
                {
                    playing = false;
                    paused = false;
                    position = 0f;
                }
                clipValue = value;
            }
        }

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return pitchValue; }
            set { pitchValue = value; }
        }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public bool ignoreListenerPause { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Seconds into the clip.
        public float time
        {
            get { return position; }
            set
            {
                float length = clipValue != null ? clipValue.length : 0f;
                position = value < 0f ? 0f : (value > length ? length : value);
            }
        }

        // False while paused (by Pause or by the listener's pause); true while waiting for a delayed start.
        public bool isPlaying
        {
            get
            {
                if (HeldByListener)
                {
                    return false;
                }
                return (playing && !paused) || oneShots.Count > 0;
            }
        }

        private bool HeldByListener
        {
            get { return AudioListener.pause && !ignoreListenerPause; }
        }

        public void Play()
        {
            Play(0f);
        }

        public void PlayDelayed(float delay)
        {
            Play(delay < 0f ? 0f : delay);
        }

        // Here the audio clock is taken to be Time.realtimeSinceStartup, so the start waits until then.
        public void PlayScheduled(double time)
        {
            double wait = time - Time.realtimeSinceStartup;
            Play(wait > 0 ? (float)wait : 0f);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// The volumeScale argument is ignored and only the clip's length is tracked, unlike Unity,
        /// which plays the one-shot at volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            oneShots.Add(clip.length);
            Active.Add(this);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            startDelay = 0f;
            oneShots.Clear();
        }

        public void Pause()
        {
            if (playing)
            {
                paused = true;
            }
        }

        public void UnPause()
        {
            paused = false;
        }

        private void Play(float delay)
        {
            if (clipValue == null || !isActiveAndEnabled)
            {
                return;
            }
            if (playing && !paused)
            {
                position = 0f;
            }
            playing = true;
            paused = false;
            startDelay = delay;
            Active.Add(this);
        }

        private void OnEnable()
        {
            if (playOnAwake && clipValue != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Advance(float dt)
        {
            if (HeldByListener)
            {
                return;
            }
            // The absolute pitch is used, so a negative pitch moves the clip forward here at the
            // same rate, unlike Unity, which plays it in reverse.
            float step = dt * System.Math.Abs(pitchValue);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= step;
                if (oneShots[i] <= 0f)
                {
                    oneShots.RemoveAt(i);
                }
            }
            if (!playing || paused)
            {
                return;
            }
            if (startDelay > 0f)
            {
                // The delay runs in real time; what is left of the frame goes into the clip.
                startDelay -= dt;
                if (startDelay > 0f)
                {
                    return;
                }
                step = -startDelay * System.Math.Abs(pitchValue);
                startDelay = 0f;
            }
            float length = clipValue != null ? clipValue.length : 0f;
            position += step;
            if (position < length)
            {
                return;
            }
            if (loop && length > 0f)
            {
                position %= length;
            }
            else
            {
                playing = false;
                position = 0f;
            }
        }

        private bool Idle
        {
            get { return !playing && oneShots.Count == 0; }
        }

        private static void AdvanceAll()
        {
            if (Active.Count == 0)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            var sources = new List<AudioSource>(Active);
            foreach (AudioSource source in sources)
            {
                if (source == null)
                {
                    Active.Remove(source);
                    continue;
                }
                source.Advance(dt);
                if (source.Idle)
                {
                    Active.Remove(source);
                }
            }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is AudioSource other)
            {
                clipValue = other.clipValue;
                volumeValue = other.volumeValue;
                pitchValue = other.pitchValue;
                loop = other.loop;
                mute = other.mute;
                playOnAwake = other.playOnAwake;
                spatialBlend = other.spatialBlend;
                ignoreListenerPause = other.ignoreListenerPause;
                outputAudioMixerGroup = other.outputAudioMixerGroup;
            }
        }
    }
}
