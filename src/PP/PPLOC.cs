/*
 * Loads localized strings from a text resource into a shared dictionary and looks them up by key.
 * STR and GUI both reload the default English file when the dictionary is empty, so lookups work
 * without an explicit Reload. STR falls back to returning the key itself, and GUI falls back to
 * empty content.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace PP
{
    public static class PPLOC
    {
        public enum ELanguages
        {
            English,
            Japanese,
            Chinese
        }

        /// <summary>
        /// Caches current selected Language loc strings in a Dictionary data.
        /// </summary>
        public static Dictionary<string, string> Data = new Dictionary<string, string>();

        /// <summary>
        /// Load the specific file's contents into Data.
        /// </summary>
        public static void Reload(string fileName = "PP_English")
        {
            // If the resource is missing, Resources.Load returns null and reading loader.text
            // throws before Data is cleared, so the previous strings remain.
            TextAsset loader = Resources.Load<TextAsset>(fileName);

            Data.Clear();
            using (StringReader reader = new StringReader(loader.text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A usable line is key|value with exactly one '|'. Lines with any other count,
                    // or containing '#' anywhere, are skipped. When a key appears twice, the first
                    // value wins.
                    string[] sep = line.Split(new char[] { '|' });
                    if (sep == null || sep.Length != 2 || line.Contains("#")) continue;

                    if (Data.ContainsKey(sep[0]) == false)
                    {
                        Data.Add(sep[0], sep[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Get the loc string for the specific key.
        /// </summary>
        public static string STR(string key)
        {
            if (Data == null || Data.Count == 0)
            {
                PPLOC.Reload();
            }

            if (Data.ContainsKey(key) == false)
            {
                return key;
            }

            return Data[key];
        }

        /// <summary>
        /// Get GUIContent from key.
        /// </summary>
        public static GUIContent GUI(string key)
        {
            if (Data == null || Data.Count == 0)
            {
                PPLOC.Reload();
            }

            if (Data.ContainsKey(key) == false)
            {
                return new GUIContent(string.Empty);
            }

            string text = Data[key];
            // A value such as "Save@Writes the file" becomes text "Save" with tooltip "Writes the
            // file". A value with no '@', or with more than one, keeps the whole string as text.
            string[] sep = text.Split(new char[] { '@' });
            if (sep == null || sep.Length != 2)
            {
                return new GUIContent(text);
            }

            return new GUIContent(sep[0], sep[1]);
        }
    }   
}
