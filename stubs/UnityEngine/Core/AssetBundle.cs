// Stand-in for Unity's AssetBundle: a folder on disk, or a zip archive (a file or bytes) whose entries are the assets.
// The manifest bundle holds an asset named AssetBundleManifest whose lines are "<bundle name> [<hash>]".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> mEntries = new Dictionary<string, byte[]>();   // lower-case asset path -> data
        readonly List<Object> mLoaded = new List<Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            // Unity reads only its own bundle file format, but this stub also takes a folder and
            // keys every file beneath it by its lower-case relative path with '/' separators.
            if (Directory.Exists(path))
            {
                AssetBundle folder = new AssetBundle();
                folder.mName = Path.GetFileNameWithoutExtension(path);
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                    folder.mEntries[Path.GetRelativePath(path, file).Replace('\\', '/').ToLowerInvariant()] = File.ReadAllBytes(file);
                return folder;
            }
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle bundle = LoadFromMemory(File.ReadAllBytes(path));
            if (bundle != null) bundle.mName = Path.GetFileNameWithoutExtension(path);
            return bundle;
        }

        /// <summary>
        /// The bytes are read as a zip archive here, not as Unity's bundle format; bytes that are
        /// not a valid zip give null after logging an error.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        MemoryStream data = new MemoryStream();
                        using (Stream s = entry.Open()) s.CopyTo(data);
                        bundle.mEntries[entry.FullName.Replace('\\', '/').ToLowerInvariant()] = data.ToArray();
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            return bundle;
        }

        // Unity finds an asset by its full path, or by its file name with or without the extension.
        string Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string key = name.Replace('\\', '/').ToLowerInvariant();
            if (mEntries.ContainsKey(key)) return key;
            foreach (string path in mEntries.Keys)
                if (Path.GetFileName(path) == key || Path.GetFileNameWithoutExtension(path) == key) return path;
            return null;
        }

        public bool Contains(string name) { return Find(name) != null; }
        public string[] GetAllAssetNames() { return new List<string>(mEntries.Keys).ToArray(); }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            string path = Find(name);
            if (path == null) return null;
            Object asset = Resources.MakeAsset(path, Path.GetExtension(path), mEntries[path], type);
            if (asset != null) mLoaded.Add(asset);
            return asset;
        }

        /// <summary>
        /// The entry returned is the first key the dictionary enumerates, whereas Unity returns the
        /// asset the bundle marks as its main one.
        /// </summary>
        public Object mainAsset
        {
            get
            {
                foreach (string path in mEntries.Keys) return LoadAsset(path);
                return null;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in mLoaded) DestroyNow(o);
            mLoaded.Clear();
            mEntries.Clear();
            mDestroyed = true;
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly List<string> mNames = new List<string>();
        readonly Dictionary<string, Hash128> mHashes = new Dictionary<string, Hash128>();

        internal AssetBundleManifest(string text)
        {
            mName = "AssetBundleManifest";
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                mNames.Add(parts[0]);
                mHashes[parts[0]] = new Hash128(parts.Length > 1 ? parts[1] : "");
            }
        }

        public string[] GetAllAssetBundles() { return mNames.ToArray(); }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 hash;
            return mHashes.TryGetValue(assetBundleName, out hash) ? hash : default(Hash128);
        }
    }

    public struct Hash128
    {
        readonly string mHex;
        /// <summary>
        /// The text is only lower-cased, with no check that it is 32 hex digits, unlike Unity's
        /// Hash128, which holds a parsed 128-bit value.
        /// </summary>
        internal Hash128(string hex) { mHex = hex.ToLowerInvariant(); }
        public override string ToString() { return string.IsNullOrEmpty(mHex) ? "00000000000000000000000000000000" : mHex; }
    }

    // Downloaded bundles are kept under <persistentDataPath>/cache, one file per address and version.
    public static class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }

        public static bool MarkAsUsed(string url, int version) { return File.Exists(PathFor(url, version.ToString())); }
        public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(PathFor(url, hash.ToString())); }

        internal static string PathFor(string url, string version)
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url));
            string dir = Path.Combine(Application.persistentDataPath, "cache");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, Convert.ToHexString(hash) + "_" + version);
        }
    }
}
