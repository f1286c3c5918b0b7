// Stand-in for Google Play Games sign-in: once activated, Social's local user is the engine's local user (signs in with a local id); achievements are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform sInstance;

		public static bool DebugLogEnabled;

		ISocialPlatform mLocal = new Local();
		readonly Dictionary<string, double> mProgress = new Dictionary<string, double>();
		readonly Dictionary<string, int> mSteps = new Dictionary<string, int>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new PlayGamesPlatform();
				return sInstance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return mLocal.localUser; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			mProgress[achievementID] = progress;
			if (callback != null) callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			int done;
			mSteps.TryGetValue(achievementID, out done);
			mSteps[achievementID] = done + steps;
			if (callback != null) callback(true);
		}

		// There is no achievements screen to show.
		public void ShowAchievementsUI()
		{
		}

		/// <summary>
		/// Drops the signed-in user; the next Authenticate signs in again.
		/// </summary>
		public void SignOut()
		{
			mLocal = new Local();
		}
	}
}
