// Stand-in for the Google Play Games sign-in service: a local user signs in, and the achievements
// reported are kept for LoadAchievements.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder RequestEmail() => this;
			public Builder RequestServerAuthCode(bool forceRefresh) => this;
			public Builder RequestIdToken() => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		private readonly HashSet<string> achievements = new HashSet<string>();

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Debug.Log("PlayGamesPlatform initialized");

		public static PlayGamesPlatform Activate()
		{
			var platform = new PlayGamesPlatform();
			Social.Active = platform;
			return platform;
		}

		public ILocalUser localUser => this;

		/// <summary>
		/// Sign-in always succeeds here and at once; the real platform may fail or answer later.
		/// </summary>
		public void Authenticate(Action<bool> callback) => callback(true);

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements.Add(achievementID);
			callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback) =>
			callback(achievements.Select(id => (IAchievement)new Achievement(id)).ToArray());

		private class Achievement : IAchievement
		{
			public Achievement(string id)
			{
				this.id = id;
			}

			public string id { get; }
		}
	}
}
