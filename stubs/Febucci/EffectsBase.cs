// Stand-in for Febucci Text Animator's effect base types (EffectsBase, BehaviorBase, CharacterData, BehaviorDefaultValues, TimeData, TextUtilities, EffectInfoAttribute) that custom text behaviours override.
using System;
using System.Globalization;
using UnityEngine;

namespace Febucci.UI.Core
{
    // Names the rich-text tag that switches a behaviour on, e.g. [EffectInfo("wordwig")] for <wordwig>...</wordwig>.
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class EffectInfoAttribute : Attribute
    {
        public readonly string tag;

        public EffectInfoAttribute(string tag)
        {
            this.tag = tag;
        }
    }

    public abstract class EffectsBase
    {
        // Scales every effect's strength (1 = as authored).
        public float uniformIntensity = 1f;

        // How many characters the effect covers.
        protected int charactersCount;

        public virtual void Initialize(int charactersCount)
        {
            this.charactersCount = charactersCount;
        }

        // A tag attribute such as a=0.3: sets the value when the text is a number, otherwise leaves it.
        public static void ApplyModifierTo(ref float value, string modifierValue)
        {
            float parsed;
            if (float.TryParse(modifierValue, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                value = parsed;
            }
        }

        public abstract void SetModifier(string modifierName, string modifierValue);

        public override string ToString()
        {
            return "intensity: " + uniformIntensity.ToString(CultureInfo.InvariantCulture)
                + "\ncharacters: " + charactersCount;
        }
    }

    public class TimeData
    {
        // Seconds since the behaviour's text started animating.
        public float timeSinceStart { get; internal set; }

        public float deltaTime { get; internal set; }
    }

    public class PresetDefaults
    {
        public float wiggleAmplitude = 0.15f;
        public float wiggleFrequency = 7.67f;
    }

    public class BehaviorDefaultValues
    {
        public PresetDefaults defaults = new PresetDefaults();
    }

    // One character's quad: vertices 0..3 are bottom-left, top-left, top-right, bottom-right.
    public struct CharacterData
    {
        public Vector3[] vertices;
    }

    public abstract class BehaviorBase : EffectsBase
    {
        public TimeData time = new TimeData();

        public abstract void SetDefaultValues(BehaviorDefaultValues data);

        public abstract void ApplyEffect(ref CharacterData data, int charIndex);
    }

    public static class TextUtilities
    {
        public static void MoveChar(Vector3[] vertices, Vector3 movement)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] += movement;
            }
        }
    }
}
