// Stand-in for I2 Localization (localization plug-in): LocalizationManager, the languages and the current one.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly string[] languages = { "English (United States)", "Chinese (Simplified)" };
        static string current = languages[0];

        // as I2 (AllowDiscartingRegion): "English" also names "English (United States)"
        public static bool HasLanguage(string language)
        {
            return Find(language) != null;
        }

        // an unknown name leaves the current language unchanged
        public static string CurrentLanguage
        {
            get => current;
            set => current = Find(value) ?? current;
        }

        static string Find(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            foreach (var l in languages)
                if (l == language) return l;
            foreach (var l in languages)
                if (WithoutRegion(l) == WithoutRegion(language)) return l;
            return null;
        }

        static string WithoutRegion(string language)
        {
            var i = language.IndexOf(" (", StringComparison.Ordinal);
            return i < 0 ? language : language.Substring(0, i);
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnReset += () => current = languages[0];
        }
    }
}
