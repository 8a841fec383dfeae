// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip): decodes nothing; keeps the playback state, advances
// time on the loop (unscaled, as the video clock ignores Time.timeScale), raises prepareCompleted, started and
// loopPointReached, and wraps when looping.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        // Stand-in's own: the length a placeholder clip gets when none is given.
        public const double DefaultLength = 1.0;

        private VideoClip()
        {
        }

        public double length { get; private set; }

        public double frameRate { get; private set; }

        // Stand-in's own: a blank clip of the given length in seconds at the given frame rate.
        public static VideoClip Create(string name, double lengthSeconds = DefaultLength, double frameRate = 30.0)
        {
            var clip = new VideoClip();
            clip.name = name;
            clip.length = lengthSeconds < 0 ? 0 : lengthSeconds;
            clip.frameRate = frameRate > 0 ? frameRate : 30.0;
            return clip;
        }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private static readonly List<VideoPlayer> Active = new List<VideoPlayer>();

        static VideoPlayer()
        {
            PlayerLoop.UpdateHook += AdvanceAll;
            PlayerLoop.ResetHook += Active.Clear;
        }

        private double position;
        private bool playing;
        private bool prepared;
        private bool startedRaised;

        public event EventHandler loopPointReached;

        public event EventHandler prepareCompleted;

        public event EventHandler started;

        public event ErrorEventHandler errorReceived;

        public VideoClip clip { get; set; }

        public string url { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isLooping { get; set; }

        public RenderTexture targetTexture { get; set; }

        public bool isPlaying
        {
            get { return playing; }
        }

        public double time
        {
            get { return position; }
            set { position = value < 0 ? 0 : value; }
        }

        public long frame
        {
            get { return (long)System.Math.Floor(position * FrameRate); }
            set { position = value / FrameRate; }
        }

        // The clip's length; a url has no length to read here, so it plays as VideoClip.DefaultLength seconds.
        private double Length
        {
            get
            {
                if (clip != null)
                {
                    return clip.length;
                }
                return string.IsNullOrEmpty(url) ? 0 : VideoClip.DefaultLength;
            }
        }

        private double FrameRate
        {
            get { return clip != null ? clip.frameRate : 30.0; }
        }

        private bool HasContent
        {
            get { return clip != null || !string.IsNullOrEmpty(url); }
        }

        /// <summary>
        /// Here prepareCompleted is raised inside this call, before it returns, whereas Unity
        /// prepares asynchronously and raises prepareCompleted on a later frame; a handler
        /// subscribed only after calling Prepare therefore never sees it here.
        /// </summary>
        public void Prepare()
        {
            if (prepared)
            {
                return;
            }
            if (!HasContent)
            {
                errorReceived?.Invoke(this, "No video content set.");
                return;
            }
            prepared = true;
            prepareCompleted?.Invoke(this);
        }

        // The first frame is shown during the next frame's update, which raises started.
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (!HasContent)
            {
                errorReceived?.Invoke(this, "No video content set.");
                return;
            }
            Prepare();
            if (!playing)
            {
                playing = true;
                startedRaised = false;
                if (!Active.Contains(this))
                {
                    Active.Add(this);
                }
            }
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            prepared = false;
            startedRaised = false;
            position = 0;
        }

        private void OnEnable()
        {
            if (playOnAwake && HasContent)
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
            if (!playing)
            {
                return;
            }
            if (!startedRaised)
            {
                startedRaised = true;
                started?.Invoke(this);
                return;
            }
            position += dt;
            double length = Length;
            if (position < length)
            {
                return;
            }
            if (isLooping && length > 0)
            {
                position %= length;
            }
            else
            {
                position = length;
                playing = false;
            }
            loopPointReached?.Invoke(this);
        }

        private static void AdvanceAll()
        {
            if (Active.Count == 0)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            foreach (VideoPlayer player in Active.ToArray())
            {
                if (player == null)
                {
                    Active.Remove(player);
                    continue;
                }
                player.Advance(dt);
                if (!player.playing)
                {
                    Active.Remove(player);
                }
            }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is VideoPlayer other)
            {
                clip = other.clip;
                url = other.url;
                playOnAwake = other.playOnAwake;
                isLooping = other.isLooping;
                targetTexture = other.targetTexture;
            }
        }
    }
}
