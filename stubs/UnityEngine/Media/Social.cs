// Stand-in for Unity's Social API: the default platform signs in at once with the install's local id (made once, kept in its prefs).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    public class Local : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            // Each install (its persistent/ folder) is its own player: its id is made at the first sign-in and kept in its prefs.
            public string id
            {
                get
                {
                    string id = PlayerPrefs.GetString("local_user_id");
                    if (id.Length == 0) PlayerPrefs.SetString("local_user_id", id = "local_" + Guid.NewGuid().ToString("N"));
                    return id;
                }
            }
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }
        }

        readonly LocalUser mUser = new LocalUser();

        public ILocalUser localUser { get { return mUser; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(true);
        }

        // There is no achievements screen to show.
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active = new Local();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
