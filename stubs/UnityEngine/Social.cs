// Stand-in for Unity's engine (UnityEngine.SocialPlatforms): ISocialPlatform, ILocalUser, IUserProfile, and Social forwarding to Social.Active.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	using System.Collections.Generic;
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		// Settable: the GooglePlayGames stand-in activates its platform here.
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();

		// Engine.Reset puts the first platform back.
		internal static void Restore() => Active = new LocalPlatform();

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

		// The platform before any other is activated: no sign-in service, so authentication answers false.
		sealed class LocalPlatform : ISocialPlatform
		{
			readonly LocalUser user = new LocalUser();
			readonly Dictionary<string, double> progress = new Dictionary<string, double>();

			public ILocalUser localUser => user;

			public void ReportProgress(string achievementID, double value, Action<bool> callback)
			{
				progress[achievementID] = value;
				callback?.Invoke(true);
			}

			public void ShowAchievementsUI() => Debug.Log("ShowAchievementsUI");
		}

		sealed class LocalUser : ILocalUser
		{
			public string id => "0";
			public string userName => "";
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}
	}
}
