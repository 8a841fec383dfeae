// Stand-in for I2 Localization's LocalizationManager: the current language and term lookup from a term table in Resources (Resources/I2Languages.json), falling back to the term.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        // The stand-in's own: the term table's Resources path. Its form:
        // {"languages":["Chinese (Simplified)","English (United States)"],"codes":["zh-CN","en-US"],
        //  "terms":{"UI_Language_English":["英语","English"]}}
        // "codes" may be left out; each term lists one translation per language, in the same order.
        public const string TermTablePath = "I2Languages";

        private static readonly Dictionary<string, string> KnownCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Chinese (Simplified)", "zh-CN" },
            { "Chinese (Traditional)", "zh-TW" },
            { "Chinese", "zh" },
            { "English (United States)", "en-US" },
            { "English", "en" },
            { "Russian", "ru" },
            { "Japanese", "ja" },
            { "Korean", "ko" },
            { "Turkish", "tr" },
            { "Ukrainian", "uk" },
        };

        private static bool loaded;
        private static List<string> languages = new List<string>();
        private static List<string> codes = new List<string>();
        private static Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        private static string currentLanguage;

        static LocalizationManager()
        {
            PlayerLoop.ResetHook += ResetState;
        }

        public static event OnLocalizeCallback OnLocalizeEvent;

        // The table's first language until one is set; empty when there is no table.
        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                return currentLanguage;
            }
            set
            {
                EnsureLoaded();
                string supported = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(supported) || supported == currentLanguage)
                {
                    return;
                }
                currentLanguage = supported;
                OnLocalizeEvent?.Invoke();
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                return GetLanguageCode(CurrentLanguage);
            }
            set
            {
                EnsureLoaded();
                for (int i = 0; i < languages.Count; i++)
                {
                    if (string.Equals(GetLanguageCode(languages[i]), value, StringComparison.OrdinalIgnoreCase))
                    {
                        CurrentLanguage = languages[i];
                        return;
                    }
                }
            }
        }

        // The table's spelling of a language given by name or code: an exact match, else the first with the
        // same base name (before " ("), else the name unchanged (so that unknown names stay distinct).
        public static string GetSupportedLanguage(string Language, bool ignoreDisabled = false)
        {
            if (string.IsNullOrEmpty(Language))
            {
                return string.Empty;
            }
            EnsureLoaded();
            foreach (string language in languages)
            {
                if (string.Equals(language, Language, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(GetLanguageCode(language), Language, StringComparison.OrdinalIgnoreCase))
                {
                    return language;
                }
            }
            string wantedBase = BaseName(Language);
            foreach (string language in languages)
            {
                if (string.Equals(BaseName(language), wantedBase, StringComparison.OrdinalIgnoreCase))
                {
                    return language;
                }
            }
            return Language;
        }

        public static string GetLanguageCode(string Language)
        {
            EnsureLoaded();
            int index = languages.IndexOf(Language);
            if (index >= 0 && index < codes.Count && !string.IsNullOrEmpty(codes[index]))
            {
                return codes[index];
            }
            string code;
            if (Language != null && KnownCodes.TryGetValue(Language, out code))
            {
                return code;
            }
            return Language ?? string.Empty;
        }

        /// <summary>
        /// SkipDisabled is ignored, since this table has no way to turn a language off, whereas I2
        /// leaves disabled languages out of the list when it is true.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            EnsureLoaded();
            return new List<string>(languages);
        }

        // The translation in the current (or given) language; the term itself when the table has none.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            string translation;
            if (TryGetTranslation(Term, out translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers,
                applyParameters, localParametersRoot, overrideLanguage))
            {
                return translation;
            }
            return Term;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true,
            int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false,
            GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            // Only Term and overrideLanguage are used here, so text comes back exactly as stored.
            // I2 can also reorder right-to-left text (FixForRTL and the line-length and number
            // options) and fill in parameter placeholders when applyParameters is set.
            Translation = null;
            if (string.IsNullOrEmpty(Term))
            {
                return false;
            }
            EnsureLoaded();
            string language = string.IsNullOrEmpty(overrideLanguage) ? currentLanguage : GetSupportedLanguage(overrideLanguage);
            int index = languages.IndexOf(language);
            string[] row;
            if (index < 0 || !terms.TryGetValue(Term, out row) || index >= row.Length || string.IsNullOrEmpty(row[index]))
            {
                return false;
            }
            Translation = row[index];
            return true;
        }

        private static string BaseName(string language)
        {
            int paren = language.IndexOf(" (", StringComparison.Ordinal);
            return paren >= 0 ? language.Substring(0, paren) : language;
        }

        private static void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            // The table is read as a JSON TextAsset. I2 itself loads a language source asset from
            // this Resources path instead, so a real I2 asset placed here will not parse as a
            // table.
            TextAsset table = Resources.Load<TextAsset>(TermTablePath);
            if (table != null)
            {
                try
                {
                    ReadTable(table.text);
                }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException)
                {
                    Debug.LogError("I2 term table " + TermTablePath + " is malformed: " + e.Message);
                    languages.Clear();
                    codes.Clear();
                    terms.Clear();
                }
            }
            currentLanguage = languages.Count > 0 ? languages[0] : string.Empty;
        }

        private static void ReadTable(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement root = document.RootElement;
                JsonElement element;
                if (root.TryGetProperty("languages", out element))
                {
                    foreach (JsonElement language in element.EnumerateArray())
                    {
                        languages.Add(language.GetString());
                    }
                }
                if (root.TryGetProperty("codes", out element))
                {
                    foreach (JsonElement code in element.EnumerateArray())
                    {
                        codes.Add(code.GetString());
                    }
                }
                if (root.TryGetProperty("terms", out element))
                {
                    foreach (JsonProperty term in element.EnumerateObject())
                    {
                        List<string> row = new List<string>();
                        foreach (JsonElement translation in term.Value.EnumerateArray())
                        {
                            row.Add(translation.ValueKind == JsonValueKind.String ? translation.GetString() : null);
                        }
                        terms[term.Name] = row.ToArray();
                    }
                }
            }
        }

        private static void ResetState()
        {
            loaded = false;
            languages = new List<string>();
            codes = new List<string>();
            terms = new Dictionary<string, string[]>();
            currentLanguage = null;
            OnLocalizeEvent = null;
        }
    }

    // Implemented by the game's loader of localisation assets from its bundles.
    public interface IResourceManager_Bundles
    {
        UnityEngine.Object LoadFromBundle(string path, Type assetType);
    }
}
