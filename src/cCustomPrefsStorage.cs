/*
 * Holds preference values in memory as two PrefData sets, one for the current user and one global,
 * behind a lazily created singleton. Each PrefData keeps separate int, float and string maps, so
 * one key can hold a value of each type at the same time. SetWithJsonData refills the maps from
 * the JSON object that cCustomPrefExporter writes, and Delete removes a key from all three maps.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class cCustomPrefsStorage
{
    #region singleton.
    static cCustomPrefsStorage gInstance;

    public PrefData UserPrefData = null;
    public PrefData GlobalPrefData = null;
    public static cCustomPrefsStorage Instance
    {
        get
        {
            // Init runs right after construction, so both PrefData sets exist before any caller
            // receives the instance.
            if (gInstance == null)
            {
                gInstance = new cCustomPrefsStorage();
                gInstance.Init();
            }
            return gInstance;
        }
    }
    private void Init()
    {
        UserPrefData = new PrefData();
        GlobalPrefData = new PrefData();
    }
    #endregion

    public class PrefData
    {
        public Dictionary<string, int> IntData = new Dictionary<string, int>();
        public Dictionary<string, float> FloatData = new Dictionary<string, float>();
        public Dictionary<string, string> StringData = new Dictionary<string, string>();

        public PrefData()
        {

        }

        public void Clear()
        {
            IntData.Clear();
            FloatData.Clear();
            StringData.Clear();
        }

        /// <summary>
        /// Replaces every value with those in json_data, and each section is optional, so a missing
        /// one leaves its map empty. INT values are cast straight to int, while FLOAT values are
        /// read as strings and parsed, matching how the exporter writes them.
        /// </summary>
        public void SetWithJsonData(JsonData json_data)
        {
            Clear();

            string key;
            string temp_str;
            JsonData data;
            if (((System.Collections.IDictionary)json_data).Contains(cCustomPrefExporter.PREF_TYPE.INT.ToString()))
            {
                data = json_data[cCustomPrefExporter.PREF_TYPE.INT.ToString()];
                // JsonData implements IOrderedDictionary, so the section can be walked as
                // key-value entries.
                System.Collections.Specialized.IOrderedDictionary dic = data;

                foreach (System.Collections.DictionaryEntry item in dic)
                {
                    key = item.Key as string;
                    // Clear at the start means Add only meets keys from this one JSON object,
                    // whose keys are distinct.
                    IntData.Add(key, (int)data[key]);
                }
            }
            if (((System.Collections.IDictionary)json_data).Contains(cCustomPrefExporter.PREF_TYPE.FLOAT.ToString()))
            {
                data = json_data[cCustomPrefExporter.PREF_TYPE.FLOAT.ToString()];
                System.Collections.Specialized.IOrderedDictionary dic = data;
                foreach (System.Collections.DictionaryEntry item in dic)
                {
                    key = item.Key as string;
                    temp_str = (string)data[key];
                    FloatData.Add(key, float.Parse(temp_str));
                }
            }
            if (((System.Collections.IDictionary)json_data).Contains(cCustomPrefExporter.PREF_TYPE.STRING.ToString()))
            {
                data = json_data[cCustomPrefExporter.PREF_TYPE.STRING.ToString()];
                System.Collections.Specialized.IOrderedDictionary dic = data;
                foreach (System.Collections.DictionaryEntry item in dic)
                {
                    key = item.Key as string;
                    StringData.Add(key, (string)data[key]);
                }
            }
        }

        /// <summary>
        /// True when the key exists in any of the three maps, checked float, then int, then string.
        /// </summary>
        public bool HasKey(string key)
        {
            bool found = false;
            found = ContainsFloat(key);
            if (found) return true;
            found = ContainsInt(key);
            if (found) return true;
            found = ContainsString(key);
            if (found) return true;

            return false;
        }

        public bool ContainsFloat(string key)
        {
            return FloatData.ContainsKey(key);
        }

        public float GetFloat(string key, float default_value = 0f)
        {
            return ContainsFloat(key) == true ? FloatData[key] : default_value;
        }
        /// <summary>
        /// Adds the key or overwrites its value; only the float map changes, so an int or string
        /// under the same key is kept.
        /// </summary>
        public void SetFloat(string key, float value)
        {
            if (ContainsFloat(key))
            {
                FloatData[key] = value;
            }
            else
            {
                FloatData.Add(key, value);
            }
        }

        public bool ContainsInt(string key)
        {
            return IntData.ContainsKey(key);
        }

        public int GetInt(string key, int default_value = 0)
        {
            return ContainsInt(key) == true ? IntData[key] : default_value;
        }

        public void SetInt(string key, int value)
        {
            if (ContainsInt(key))
            {
                IntData[key] = value;
            }
            else
            {
                IntData.Add(key, value);
            }
        }

        public bool ContainsString(string key)
        {
            return StringData.ContainsKey(key);
        }

        public string GetString(string key, string default_value = "")
        {
            return ContainsString(key) == true ? StringData[key] : default_value;

        }

        public void SetString(string key, string value)
        {
            if (ContainsString(key))
            {
                StringData[key] = value;
            }
            else
            {
                StringData.Add(key, value);
            }
        }

        /// <summary>
        /// Removes the key from each map that holds it; an unknown key changes nothing.
        /// </summary>
        public void Delete(string key)
        {
            if (ContainsInt(key)) IntData.Remove(key);
            if (ContainsFloat(key)) FloatData.Remove(key);
            if (ContainsString(key)) StringData.Remove(key);
        }
    }
}
