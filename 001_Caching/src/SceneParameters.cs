using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values handed from one scene to the next. The scene that loads another sets them first; the
/// loaded scene reads them on start.
/// </summary>
public static class SceneParameters
{
	public static class Beginner
	{
		// Step the beginner scene starts from; 0 means the first step.
		public static int startFromStep;
	}

	public static class Game
	{
		public static Song song;
		public static AudioClip audioClip;
		public static Sprite[] backgroundSprites;
		public static float backgroundFocus;
		public static string[] storyContents;
		// The match panel's state, written by MenuSceneMatchPanel for GameSceneMatchPanel.
		public static Dictionary<string, object> matchPanelStates;
	}

	public static class Menu
	{
		public static MenuScene.State state;
		public static bool isArenaMode;
		public static Recommendation pendingRecommendation;
		public static List<ProfitSummary> profitSummaries;
		public static CreditList creditList;
	}

	public static class Result
	{
		public static Verdict verdict;
		public static bool showAddFriendButton;
		public static bool showAd;
		public static List<ProfitSummary> profitSummaries;
		public static Sprite backgroundSprite;
		public static Sprite largeNameSprite;
	}

	public static class Title
	{
		// 99999 or more means the beginner scene has been completed.
		public static int beginnerSceneProgressStep;
	}
}
