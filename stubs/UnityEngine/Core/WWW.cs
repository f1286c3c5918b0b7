// Stand-in for Unity's WWW: real HTTP through HttpClient on a background task (hosts mapped by HostMap); file:// reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient sClient = new HttpClient();

        readonly string mUrl;
        volatile bool mDone;
        byte[] mBytes;
        string mError;
        AssetBundle mBundle;

        public WWW(string url) : this(url, null, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            mUrl = url;
            if (cacheFile != null && File.Exists(cacheFile)) { Finish(File.ReadAllBytes(cacheFile), null); return; }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
            {
                string path = url.Contains("://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
                if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
                else Finish(null, "Couldn't open file " + path);
                return;
            }
            HostMap.Begin();
            Task.Run(() => { try { Send(postData, headers, cacheFile); } finally { HostMap.End(); } });
        }

        void Send(byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, HostMap.Apply(mUrl));
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage response = sClient.SendAsync(request).Result)
                {
                    byte[] data = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) { Finish(data, (int)response.StatusCode + " " + response.ReasonPhrase); return; }
                    if (cacheFile != null) File.WriteAllBytes(cacheFile, data);
                    Finish(data, null);
                }
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                Finish(null, inner.Message);
            }
        }

        void Finish(byte[] data, string error)
        {
            mBytes = data;
            mError = error;
            mDone = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, null, Caching.PathFor(url, version.ToString())); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, null, null, Caching.PathFor(url, hash.ToString())); }

        public string url { get { return mUrl; } }
        public bool isDone { get { return mDone; } }
        /// <summary>
        /// Progress is 0 until the request ends and then 1; Unity reports fractional progress while
        /// downloading.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone && mBytes != null ? mBytes : new byte[0]; } }
        public override bool keepWaiting { get { return !mDone; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (mBundle == null && mDone && mError == null && mBytes != null) mBundle = AssetBundle.LoadFromMemory(mBytes);
                return mBundle;
            }
        }

        // Images are not decoded: the downloaded picture is a blank texture (missing art is a blank placeholder).
        public Texture2D texture { get { return mDone ? new Texture2D(0, 0) : null; } }

        /// <summary>
        /// Only drops the results: the request keeps running on its task and Finish still stores
        /// the data later, whereas Unity's Dispose aborts a download in progress.
        /// </summary>
        public void Dispose() { mBytes = null; mBundle = null; }
    }
}
