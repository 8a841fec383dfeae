// Stand-in for Unity's UnityEngine.Audio mixer assets (AudioMixer, AudioMixerGroup, AudioMixerSnapshot): named float
// parameters, groups found by path, snapshots that record the transition asked for. Nothing is mixed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        private readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        private AudioMixer()
        {
        }

        // Stand-in's own: a mixer asset with the given group paths ("Master" is always there, "BGM" becomes
        // "Master/BGM") and snapshot names ("Snapshot" when none are given).
        public static AudioMixer Create(string name, IEnumerable<string> groupPaths = null, IEnumerable<string> snapshotNames = null)
        {
            var mixer = new AudioMixer();
            mixer.name = name;
            mixer.AddGroup("Master");
            if (groupPaths != null)
            {
                foreach (string path in groupPaths)
                {
                    mixer.AddGroup(path);
                }
            }
            if (snapshotNames != null)
            {
                foreach (string snapshotName in snapshotNames)
                {
                    mixer.snapshots.Add(new AudioMixerSnapshot(mixer, snapshotName));
                }
            }
            if (mixer.snapshots.Count == 0)
            {
                mixer.snapshots.Add(new AudioMixerSnapshot(mixer, "Snapshot"));
            }
            return mixer;
        }

        // Stand-in's own: the snapshot the last TransitionTo went to (null before any).
        public AudioMixerSnapshot CurrentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            parameters[name] = value;
            return true;
        }

        // False (and 0) for a parameter never set.
        public bool GetFloat(string name, out float value)
        {
            if (name != null && parameters.TryGetValue(name, out value))
            {
                return true;
            }
            value = 0f;
            return false;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (AudioMixerSnapshot snapshot in snapshots)
            {
                if (string.Equals(snapshot.name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return snapshot;
                }
            }
            return null;
        }

        // Groups whose path ("Master/SFX/UI") contains subPath, ignoring case; every group for an empty subPath.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup group in groups)
            {
                if (string.IsNullOrEmpty(subPath) || group.Path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    found.Add(group);
                }
            }
            return found.ToArray();
        }

        private void AddGroup(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            string full = path.StartsWith("Master", StringComparison.OrdinalIgnoreCase) ? path : "Master/" + path;
            string[] parts = full.Split('/');
            string prefix = null;
            foreach (string part in parts)
            {
                prefix = prefix == null ? part : prefix + "/" + part;
                bool exists = false;
                foreach (AudioMixerGroup group in groups)
                {
                    if (string.Equals(group.Path, prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    groups.Add(new AudioMixerGroup(this, prefix));
                }
            }
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            Path = path;
            int slash = path.LastIndexOf('/');
            name = slash >= 0 ? path.Substring(slash + 1) : path;
        }

        public AudioMixer audioMixer { get; private set; }

        // Stand-in's own: the group's path from the master group, e.g. "Master/SFX".
        public string Path { get; private set; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; private set; }

        // Stand-in's own: the time asked for by the last TransitionTo to this snapshot.
        public float LastTransitionTime { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            LastTransitionTime = timeToReach;
            audioMixer.CurrentSnapshot = this;
        }
    }
}
