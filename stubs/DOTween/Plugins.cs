// Stand-in for DOTween's value plugins (DG.Tweening.Plugins and .Plugins.Core): how each value type is interpolated.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        internal abstract T2 Add(T2 a, T2 b);

        internal abstract T2 Change(TweenerCore<T1, T2, TPlugOptions> t, T2 start, T2 end);

        // Writes start + change * eased through the setter.
        internal abstract void Apply(TweenerCore<T1, T2, TPlugOptions> t, float eased);
    }
}

namespace DG.Tweening.Plugins
{
    public sealed class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float ConvertToStartValue(TweenerCore<float, float, FloatOptions> t, float value)
        {
            return value;
        }

        internal override float Add(float a, float b)
        {
            return a + b;
        }

        internal override float Change(TweenerCore<float, float, FloatOptions> t, float start, float end)
        {
            return end - start;
        }

        internal override void Apply(TweenerCore<float, float, FloatOptions> t, float eased)
        {
            float v = t.startValue + t.changeValue * eased;
            if (t.plugOptions.snapping)
            {
                v = Mathf.Round(v);
            }
            t.setter(v);
        }
    }

    public sealed class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 ConvertToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value)
        {
            return value;
        }

        internal override Vector2 Add(Vector2 a, Vector2 b)
        {
            return a + b;
        }

        internal override Vector2 Change(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 start, Vector2 end)
        {
            return end - start;
        }

        internal override void Apply(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased)
        {
            Vector2 v = t.startValue + t.changeValue * eased;
            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector2 current = t.getter();
                if (axis == AxisConstraint.X)
                {
                    current.x = v.x;
                }
                else if (axis == AxisConstraint.Y)
                {
                    current.y = v.y;
                }
                v = current;
            }
            if (t.plugOptions.snapping)
            {
                v = new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
            }
            t.setter(v);
        }
    }

    public sealed class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        internal override Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        internal override Vector3 Change(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 start, Vector3 end)
        {
            return end - start;
        }

        internal override void Apply(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased)
        {
            Vector3 v = t.startValue + t.changeValue * eased;
            AxisConstraint axis = t.plugOptions.axisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector3 current = t.getter();
                if (axis == AxisConstraint.X)
                {
                    current.x = v.x;
                }
                else if (axis == AxisConstraint.Y)
                {
                    current.y = v.y;
                }
                else if (axis == AxisConstraint.Z)
                {
                    current.z = v.z;
                }
                v = current;
            }
            if (t.plugOptions.snapping)
            {
                v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            }
            t.setter(v);
        }
    }

    public sealed class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();

        internal override Color ConvertToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value)
        {
            return value;
        }

        internal override Color Add(Color a, Color b)
        {
            return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        }

        internal override Color Change(TweenerCore<Color, Color, ColorOptions> t, Color start, Color end)
        {
            return new Color(end.r - start.r, end.g - start.g, end.b - start.b, end.a - start.a);
        }

        internal override void Apply(TweenerCore<Color, Color, ColorOptions> t, float eased)
        {
            Color s = t.startValue;
            Color c = t.changeValue;
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                current.a = s.a + c.a * eased;
                t.setter(current);
                return;
            }
            t.setter(new Color(s.r + c.r * eased, s.g + c.g * eased, s.b + c.b * eased, s.a + c.a * eased));
        }
    }

    // Rotations are tweened as Euler angles.
    public sealed class QuaternionPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            return value.eulerAngles;
        }

        internal override Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        internal override Vector3 Change(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Vector3 start, Vector3 end)
        {
            switch (t.plugOptions.rotateMode)
            {
                case RotateMode.FastBeyond360:
                    return end - start;
                case RotateMode.WorldAxisAdd:
                case RotateMode.LocalAxisAdd:
                    return t.isRelative ? end - start : end;
                default:
                    return new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
            }
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        /// <summary>
        /// This stub applies every rotate mode as the Euler sum start + change × eased. DOTween
        /// applies WorldAxisAdd and LocalAxisAdd as a rotation about world or local axes on top of
        /// the start rotation, which can give a different orientation.
        /// </summary>
        internal override void Apply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float eased)
        {
            t.setter(Quaternion.Euler(t.startValue + t.changeValue * eased));
        }
    }
}
