// The start program's stand-in for the scene files: for each scene name, the root objects with the
// game's components that the scene's code uses, and the prefabs its code loads from Resources.
// Each scene's builder stands in its own file under SceneFiles/.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneFiles
{
	static Dictionary<string, Action> builders;
	static Dictionary<string, List<Action>> parts;

	static bool Register(string name, Action build)
	{
		(builders ?? (builders = new Dictionary<string, Action>()))[name] = build;
		return true;
	}

	/// A further part of a scene's file (e.g. the prefabs of the menu's panels), built after its roots.
	static bool RegisterPart(string name, Action build)
	{
		if (parts == null) parts = new Dictionary<string, List<Action>>();
		if (!parts.ContainsKey(name)) parts[name] = new List<Action>();
		parts[name].Add(build);
		return true;
	}

	/// Prefabs the game instantiates from Resources, shared by every scene: every path DialogCreator
	/// and SpecialScreenCreator load, each with its dialog's or screen's component.
	static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
	{
		{ "Dialog/OkDialog", typeof(OkDialog) },
		{ "Dialog/MinorLoadingDialog", typeof(MinorLoadingDialog) },
		{ "Dialog/ConfirmDialog", typeof(ConfirmDialog) },
		{ "Dialog/DownloadDialog", typeof(DownloadDialog) },
		{ "Dialog/TutorialDisplayingDownloadDialog", typeof(TutorialDisplayingDownloadDialog) },
		{ "Dialog/ProfitSummaryDialog", typeof(ProfitSummaryDialog) },
		{ "Dialog/CostDialog2", typeof(CostDialog2) },
		{ "Dialog/SongUnlockDialog", typeof(SongUnlockDialog) },
		{ "Dialog/ArenaRewardInfoDialog", typeof(ArenaRewardInfoDialog) },
		{ "Dialog/MissionDialog", typeof(MissionDialog) },
		{ "Dialog/ArenaPurchaseTicketDialog", typeof(PurchaseArenaTicketDialog) },
		{ "Dialog/FacebookLoginConfirmDialog", typeof(FacebookLoginConfirmDialog) },
		{ "Dialog/ReplenishStaminaRecommendationDialog", typeof(ReplenishStaminaRecommendationDialog) },
		{ "Dialog/SongTokenHintRecommendationDialog", typeof(SongTokenHintRecommendationDialog) },
		{ "Dialog/BillingDialog", typeof(BillingRecommendationDialog) },
		{ "Dialog/PlayRecommendationDialog", typeof(PlayRecommendationDialog) },
		{ "Dialog/NumberInputDialog", typeof(NumberInputDialog) },
		{ "Dialog/CollectionMultiplierDialog", typeof(CollectionMultiplierDialog) },
		{ "UIScreen/AwardScreen", typeof(AwardScreen) },
		{ "UIScreen/EmptyGachaScreen", typeof(EmptyGachaScreen) },
		{ "UIScreen/CollectionEventAwardScreen", typeof(CollectionEventAwardScreen) },
		{ "UIScreen/ArenaAwardScreen", typeof(ArenaAwardScreen) },
		{ "UIScreen/WebViewScreen", typeof(WebViewScreen) },
		{ "UIScreen/CalibratorScreen", typeof(CalibratorScreen) },
	};

	public static void Build(string name)
	{
		Wiring.Roots.Clear();
		Wiring.Values.Clear();
		Wiring.StartInactive.Clear();
		DialogValues();
		foreach (var prefab in prefabs) DialogPrefab(prefab.Key, prefab.Value);
		DialogParts();

		Action build;
		if (builders == null || !builders.TryGetValue(name, out build))
		{
			Debug.LogError("start: no scene named " + name);
			return;
		}
		// Shared by every scene: the dialog and special-screen creators, the sound player and the
		// icon holders the dialogs and player cards read.
		Wiring.Root<DialogCreator>();
		Wiring.Root<SpecialScreenCreator>();
		Wiring.Root<SoundEffectPlayer>();
		Wiring.Root<CurrencyIconHolder>();
		Wiring.Root<BadgeIconHolder>();
		Wiring.Values["ExitingMask.duration"] = 0.5f;
		Wiring.StartInactive.Add(typeof(ExitingMask));
		build();
		List<Action> more;
		if (parts != null && parts.TryGetValue(name, out more)) foreach (var part in more) part();
		Wiring.Finish();
	}

	static void Roots(params Type[] types)
	{
		foreach (var type in types) Wiring.Root(type);
	}
}
