// Stand-in for com.draritec.lib (a native helper library): dev panel, system language and country, child lookup.
using System;
using UnityEngine;

namespace com.draritec.lib
{
    public static class DevPanel
    {
        public static void SetWidthFraction(float fraction) { }

        public static void Log(string text) { Debug.Log("DevPanel: " + text); }
    }

    /// <summary>From the LANG setting: fr_FR.UTF-8 gives fr and FR.</summary>
    public static class Native
    {
        static string Locale() { return (Environment.GetEnvironmentVariable("LANG") ?? "").Split('.')[0]; }

        public static string GetLanguageCode() { return Locale().Split('_')[0]; }

        public static string GetCountryCode()
        {
            string[] parts = Locale().Split('_');
            return parts.Length > 1 ? parts[1] : "";
        }
    }

    public static class ExtendGameObject
    {
        /// <summary>The first object of that name below go, inactive ones too.</summary>
        public static GameObject FindChild(GameObject go, string name)
        {
            foreach (Transform child in go.transform)
            {
                if (child.name == name) return child.gameObject;
                GameObject found = FindChild(child.gameObject, name);
                if (found) return found;
            }
            return null;
        }
    }
}
