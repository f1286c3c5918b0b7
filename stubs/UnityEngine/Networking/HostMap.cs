// Host setting of the stand-in: every http(s) address is sent to the host named by GAME_HOST_MAP (default http://127.0.0.1:18080).
using System;

namespace UnityEngine.Networking
{
    public static class HostMap
    {
        static int sPending;

        // How many requests are on their way now (a test's frame loop waits for them in real time).
        public static int Pending { get { return sPending; } }
        public static void Begin() { System.Threading.Interlocked.Increment(ref sPending); }
        public static void End() { System.Threading.Interlocked.Decrement(ref sPending); }

        // Replaces the scheme://host:port of an http(s) URL; other URLs are returned as they are.
        public static string Apply(string url)
        {
            if (url == null || !(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
                return url;
            string target = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
            if (string.IsNullOrEmpty(target)) target = "http://127.0.0.1:18080";
            int start = url.IndexOf("://", StringComparison.Ordinal) + 3;
            int end = url.IndexOfAny(new[] { '/', '?', '#' }, start);
            return target.TrimEnd('/') + (end < 0 ? "" : url.Substring(end));
        }
    }
}
