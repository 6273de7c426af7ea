// Stand-in for Google Play Games for Unity (GooglePlayGames, GooglePlayGames.BasicApi): a Social
// platform with one stand-in player (id and name from the static StandInUser* settings). Activate
// makes it Social.Active; localUser.Authenticate signs the player in and answers true on the main
// thread (Engine.Post); ReportProgress records the achievement for a signed-in player.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	// The stand-in has no client options: Google+ is neither needed nor offered.
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder RequireGooglePlus()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static string StandInUserId = "g01234567890123456789";
		public static string StandInUserName = "Stand-in Player";

		/// <summary>Progress reported per achievement id while signed in.</summary>
		public static readonly Dictionary<string, double> ReportedAchievements = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance { get; private set; }

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (Instance == null)
				Instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
				Instance = new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public bool IsAuthenticated()
		{
			return user.authenticated;
		}

		public void SignOut()
		{
			user.SignOut();
		}

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			bool done = user.authenticated;
			if (done)
				ReportedAchievements[id] = progress;
			Debug.Log("PlayGames report progress " + id + " " + progress + (done ? "" : " refused: not signed in"));
			if (callback != null)
				Engine.Post(() => callback(done));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGames show achievements UI (" + ReportedAchievements.Count + " reported)");
		}

		class PlayGamesLocalUser : ILocalUser
		{
			public string id { get; private set; }
			public string userName { get; private set; }
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				Engine.Post(() =>
				{
					id = StandInUserId;
					userName = StandInUserName;
					authenticated = true;
					if (callback != null)
						callback(true);
				});
			}

			public void SignOut()
			{
				id = "";
				userName = "";
				authenticated = false;
			}
		}
	}
}
