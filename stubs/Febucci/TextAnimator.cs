// Stand-in for Febucci's TextAnimator: reads the TMP text on its GameObject, finds the behaviour tags in it (<tag a=1>..</tag>, behaviours found by their EffectInfo tag) and applies them every frame to placeholder character quads (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Reflection;
using Febucci.UI.Core;
using TMPro;
using UnityEngine;

namespace Febucci.UI
{
    public class TextAnimator : MonoBehaviour
    {
        private class Region
        {
            public string tag;
            public BehaviorBase behavior;
            public int start;
            public int end = -1;
        }

        private static Dictionary<string, Type> behaviorTypes;
        private static int scannedAssemblies;

        private TMP_Text textComponent;
        private string parsedSource;
        private string visibleText = string.Empty;
        private readonly List<Region> regions = new List<Region>();
        private Vector3[][] characterVertices = new Vector3[0][];

        // The stand-in's own: the text without its tags.
        public string VisibleText
        {
            get { return visibleText; }
        }

        // The stand-in's own: character index's four vertices after this frame's behaviours (unit quads at x = index).
        public Vector3[] GetCharacterVertices(int index)
        {
            return characterVertices[index];
        }

        // The stand-in's own: the behaviours now applied (one per tagged region).
        public IEnumerable<BehaviorBase> Behaviors
        {
            get
            {
                foreach (Region region in regions)
                {
                    yield return region.behavior;
                }
            }
        }

        private void LateUpdate()
        {
            if (textComponent == null)
            {
                textComponent = GetComponent<TMP_Text>();
                if (textComponent == null)
                {
                    return;
                }
            }
            string source = textComponent.text ?? string.Empty;
            if (source != parsedSource)
            {
                Parse(source);
            }
            for (int i = 0; i < characterVertices.Length; i++)
            {
                characterVertices[i] = BaseQuad(i);
            }
            foreach (Region region in regions)
            {
                region.behavior.time.deltaTime = Time.deltaTime;
                region.behavior.time.timeSinceStart += Time.deltaTime;
                int end = region.end < 0 ? visibleText.Length : region.end;
                for (int i = region.start; i < end; i++)
                {
                    if (char.IsWhiteSpace(visibleText[i]))
                    {
                        continue;
                    }
                    CharacterData data = new CharacterData { vertices = characterVertices[i] };
                    region.behavior.ApplyEffect(ref data, i);
                    characterVertices[i] = data.vertices;
                }
            }
        }

        private void Parse(string source)
        {
            parsedSource = source;
            regions.Clear();
            System.Text.StringBuilder visible = new System.Text.StringBuilder();
            List<(Region region, List<(string, string)> modifiers)> opened = new List<(Region, List<(string, string)>)>();
            int i = 0;
            while (i < source.Length)
            {
                int close = source[i] == '<' ? source.IndexOf('>', i) : -1;
                if (close < 0)
                {
                    visible.Append(source[i]);
                    i++;
                    continue;
                }
                string inner = source.Substring(i + 1, close - i - 1).Trim();
                i = close + 1;
                if (inner.StartsWith("/", StringComparison.Ordinal))
                {
                    string closing = inner.Substring(1).Trim();
                    for (int r = regions.Count - 1; r >= 0; r--)
                    {
                        if (regions[r].end < 0 && (closing.Length == 0 || regions[r].tag == closing))
                        {
                            regions[r].end = visible.Length;
                            break;
                        }
                    }
                    continue;
                }
                string[] parts = inner.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Type type;
                if (parts.Length == 0 || !BehaviorTypes().TryGetValue(parts[0], out type))
                {
                    continue;
                }
                Region region = new Region
                {
                    tag = parts[0],
                    behavior = (BehaviorBase)Activator.CreateInstance(type, true),
                    start = visible.Length,
                };
                List<(string, string)> modifiers = new List<(string, string)>();
                for (int p = 1; p < parts.Length; p++)
                {
                    int equals = parts[p].IndexOf('=');
                    if (equals > 0)
                    {
                        modifiers.Add((parts[p].Substring(0, equals), parts[p].Substring(equals + 1).Trim('"')));
                    }
                }
                regions.Add(region);
                opened.Add((region, modifiers));
            }
            visibleText = visible.ToString();
            characterVertices = new Vector3[visibleText.Length][];
            foreach ((Region region, List<(string, string)> modifiers) in opened)
            {
                // Every behaviour gets a new BehaviorDefaultValues holding its fixed numbers. The
                // real TextAnimator passes the default values set up on it, so defaults set in the
                // inspector never reach behaviours here.
                region.behavior.SetDefaultValues(new BehaviorDefaultValues());
                foreach ((string name, string value) in modifiers)
                {
                    region.behavior.SetModifier(name, value);
                }
                int end = region.end < 0 ? visibleText.Length : region.end;
                region.behavior.Initialize(end - region.start);
            }
        }

        private static Vector3[] BaseQuad(int index)
        {
            return new Vector3[]
            {
                new Vector3(index, 0f, 0f),
                new Vector3(index, 1f, 0f),
                new Vector3(index + 1, 1f, 0f),
                new Vector3(index + 1, 0f, 0f),
            };
        }

        private static Dictionary<string, Type> BehaviorTypes()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (behaviorTypes != null && scannedAssemblies == assemblies.Length)
            {
                return behaviorTypes;
            }
            behaviorTypes = new Dictionary<string, Type>();
            scannedAssemblies = assemblies.Length;
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type type in types)
                {
                    if (type.IsAbstract || !typeof(BehaviorBase).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    EffectInfoAttribute info = type.GetCustomAttribute<EffectInfoAttribute>();
                    if (info != null && !string.IsNullOrEmpty(info.tag))
                    {
                        behaviorTypes[info.tag] = type;
                    }
                }
            }
            return behaviorTypes;
        }
    }
}
