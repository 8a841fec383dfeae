// Stand-in for Unity's AnimationCurve and Keyframe: Evaluate interpolates linearly between keys (tangents are kept, not used).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            // Keeps and sorts the caller's own array; Unity copies the keys, and its keys getter
            // also returns a copy.
            this.keys = keys ?? new Keyframe[0];
            SortKeys();
        }

        // Clamped at both ends; linear between neighbouring keys.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            int last = keys.Length - 1;
            if (time >= keys[last].time)
            {
                return keys[last].value;
            }
            for (int i = 0; i < last; i++)
            {
                Keyframe a = keys[i];
                Keyframe b = keys[i + 1];
                if (time >= a.time && time <= b.time)
                {
                    float span = b.time - a.time;
                    if (span <= 0f)
                    {
                        return b.value;
                    }
                    float t = (time - a.time) / span;
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[last].value;
        }

        private void SortKeys()
        {
            Array.Sort(keys, (x, y) => x.time.CompareTo(y.time));
        }
    }
}
