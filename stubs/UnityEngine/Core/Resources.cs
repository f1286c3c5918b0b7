// Stand-in for Unity's Resources and TextAsset: prefabs come from the scene table, text files from <dataPath>/Resources, other art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        string mText;

        public TextAsset() : this("") { }
        public TextAsset(string text) { mText = text; mBytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] bytes) { mName = name; mBytes = bytes; }

        public byte[] bytes { get { return mBytes; } }

        public string text
        {
            get
            {
                if (mText == null)
                {
                    int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
                    mText = Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
                }
                return mText;
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] sTextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", "" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object cached;
            if (sCache.TryGetValue(key, out cached) && cached != null) return cached;
            string file = null;
            foreach (string ext in sTextExtensions)
            {
                string candidate = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (File.Exists(candidate)) { file = candidate; break; }
            }
            Object asset = MakeAsset(path, file == null ? null : Path.GetExtension(file), file == null ? null : File.ReadAllBytes(file), systemTypeInstance);
            if (asset != null) sCache[key] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Clears every cached asset, used or not, and returns an operation that is already
            // done; Unity unloads only assets nothing references and finishes the operation later.
            sCache.Clear();
            return new AsyncOperation(true);
        }

        /// <summary>
        /// Only the cache entry is dropped, whatever the object is; Unity logs an error when asked
        /// to unload a GameObject or Component this way.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(sCache))
                if (ReferenceEquals(pair.Value, assetToUnload)) sCache.Remove(pair.Key);
        }

        // Turns a found asset (data may be null when no file is there) into an object of the requested type:
        // a table prefab or blank GameObject, a TextAsset, an AssetBundleManifest, or a blank placeholder of an art type.
        internal static Object MakeAsset(string path, string ext, byte[] data, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            bool untyped = type == typeof(Object);
            bool component = typeof(Component).IsAssignableFrom(type);
            Type[] components;
            string key = SceneManagement.SceneTable.TryGet(path, out components) ? path : SceneManagement.SceneTable.TryGet(name, out components) ? name : null;
            if ((untyped || type == typeof(GameObject) || component) && key != null)
            {
                GameObject prefab = SceneManagement.SceneTable.Build(name, components, true, key);
                return component ? (Object)prefab.GetComponent(type) : prefab;
            }
            if (type.IsAssignableFrom(typeof(AssetBundleManifest)) && string.Equals(name, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase) && data != null)
                return new AssetBundleManifest(Encoding.UTF8.GetString(data));
            bool textFile = data != null && Array.IndexOf(sTextExtensions, ext.ToLowerInvariant()) >= 0;
            if (type.IsAssignableFrom(typeof(TextAsset)) && textFile) return new TextAsset(name, data);
            if (type == typeof(AnimationClip) && data != null && data.Length > 0) return AnimationClip.Read(name, data);
            if (untyped || type == typeof(TextAsset) || type.IsAbstract) return null;
            // A path with no matching prefab or file still gives a blank GameObject, component or
            // art placeholder here, where Unity's Resources.Load returns null for a missing asset.
            if (type == typeof(GameObject) || component)
            {
                GameObject blank = SceneManagement.SceneTable.Build(name, component ? new[] { type } : new Type[0], true);
                return component ? (Object)blank.GetComponent(type) : blank;
            }
            return typeof(Object).IsAssignableFrom(type) ? Placeholder(type, name) : null;
        }

        // A blank instance of an art type, made with its smallest constructor and default arguments.
        static Object Placeholder(Type type, string name)
        {
            List<ConstructorInfo> ctors = new List<ConstructorInfo>(type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
            ctors.Sort((a, b) => a.GetParameters().Length - b.GetParameters().Length);
            foreach (ConstructorInfo c in ctors)
            {
                ParameterInfo[] ps = c.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    if (ps[i].ParameterType.IsValueType) args[i] = Activator.CreateInstance(ps[i].ParameterType);
                try
                {
                    Object o = (Object)c.Invoke(args);
                    o.mName = name;
                    return o;
                }
                catch (TargetInvocationException) { }
            }
            return null;
        }
    }
}
