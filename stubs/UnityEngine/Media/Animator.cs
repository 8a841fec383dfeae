// Stand-in for Unity's Animator: keeps its parameters, speed and the last state asked to play; plays no clips
// (clip events reach the game through the project's AnimEventHandler, called as a clip would).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, int> ints = new Dictionary<string, int>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private HashSet<string> triggers = new HashSet<string>();
        private float speedValue = 1f;

        public float speed
        {
            get { return speedValue; }
            set { speedValue = value; }
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bools.TryGetValue(name, out bool value);
            return value;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            ints.TryGetValue(name, out int value);
            return value;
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

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            LastPlayedState = stateName;
            LastPlayedLayer = layer;
            LastPlayedNormalizedTime = normalizedTime;
        }

        // Stand-in's own: the state, layer and normalized time of the last Play call (null state before any).
        public string LastPlayedState { get; private set; }

        public int LastPlayedLayer { get; private set; }

        public float LastPlayedNormalizedTime { get; private set; }

        // Stand-in's own: whether a trigger is set (it stays set until ResetTrigger or ConsumeTrigger).
        public bool IsTriggerSet(string name)
        {
            return triggers.Contains(name);
        }

        // Stand-in's own: reads and clears a trigger, as a transition taking it would.
        public bool ConsumeTrigger(string name)
        {
            return triggers.Remove(name);
        }

        // Stand-in's own: every trigger set at the moment.
        public IReadOnlyCollection<string> SetTriggers
        {
            get { return triggers; }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            if (source is Animator other)
            {
                bools = new Dictionary<string, bool>(other.bools);
                ints = new Dictionary<string, int>(other.ints);
                floats = new Dictionary<string, float>(other.floats);
                triggers = new HashSet<string>(other.triggers);
                speedValue = other.speedValue;
                LastPlayedState = other.LastPlayedState;
                LastPlayedLayer = other.LastPlayedLayer;
                LastPlayedNormalizedTime = other.LastPlayedNormalizedTime;
            }
        }
    }
}
