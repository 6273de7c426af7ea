// The start program's stand-in for the dialog and screen prefabs' own parts: the prefabs on
// DialogCreator's fields, the values the prefab files hold, and their Animator clips' events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class SceneFiles
{
	/// Components a prefab holds on its root beside its dialog's.
	static readonly Dictionary<Type, Type[]> companions = new Dictionary<Type, Type[]>
	{
		{ typeof(ProfitSummaryDialog), new[] { typeof(ProfitSummaryDialogAnimator) } },
	};

	/// The clips whose events the code waits for: (type, parameter, value, event). A null parameter
	/// is the enter clip, played when the object is enabled; a null value is a trigger.
	static readonly (Type type, string parameter, bool? value, string message)[] clips =
	{
		(typeof(Dialog), "show", false, "OnDismissAnimationCompleted"),
		(typeof(MissionDialog), StringTable.Get(161356), false, "OnDismissAnimationCompleted"),
		(typeof(StoryDialog), StringTable.Get(161356), false, "OnDismissAnimationCompleted"),
		(typeof(ArenaRewardDialog), "dismiss", null, "OnDismissAnimationCompleted"),
		(typeof(ItemUnlockDialog), "dismissW", null, "OnDismissAnimationCompleted"),
		(typeof(LoadingDialog), null, null, "OnEnterAnimationCompleted"),
		(typeof(LoadingDialog), StringTable.Get(283364), true, "OnDismissRetainMaskAnimationCompleted"),
		(typeof(MinorLoadingDialog), null, null, "OnEnterAnimationCompleted"),
		(typeof(AwardScreen), null, null, "OnEnterAnimationCompleted"),
		(typeof(AwardScreen), "isReady", false, "OnDismissAnimationCompleted"),
		(typeof(EmptyGachaScreen), null, null, "OnEnterAnimationCompleted"),
		(typeof(EmptyGachaScreen), StringTable.Get(161356), false, "OnDismissAnimationCompleted"),
		(typeof(CollectionEventAwardScreen), null, null, "OnEnterAnimationCompleted"),
		(typeof(CollectionEventAwardScreen), "isTouched", true, "OnDismissAnimationCompleted"),
		(typeof(ArenaAwardScreen), null, null, "StartSpawningCrownTokens"),
		(typeof(ArenaAwardScreen), Constants.STR_63, false, "OnDismissAnimationCompleted"),
		(typeof(CalibratorScreen), null, null, "OnReady"),
		(typeof(CalibratorScreen), "isTransparent", false, "OnDismissAnimationCompletedDelayed"),
		(typeof(ProfitSummaryDialogCurrencyView), "coin_gained", true, "OnAnimationCompleted"),
		(typeof(ProfitSummaryDialogCoinView), "coin_gained", true, "OnAnimationCompleted"),
		(typeof(ProfitSummaryDialogExpView), "level_up_appear", false, null),
		(typeof(ProfitSummaryDialogExpView), "level_up_appear", true, "OnLevelUpAnimationStarted"),
		(typeof(ProfitSummaryDialogExpView), "level_up_appear", true, "OnLevelUpAnimationEnded"),
		(typeof(ProfitSummaryDialogMissionView), "animationStarted", true, null),
		(typeof(ProfitSummaryDialogSongView), "animationStarted", true, "OnAnimationCompleted"),
		(typeof(ProfitSummaryDialogCollectibleView), "coin_gained", true, "OnAnimationCompleted"),
		(typeof(ProfitSummaryDialogExtremeUnlockPointView), "animationStarted", true, null),
	};

	/// Fields a view's clip (type.parameter=value) moves from 0 to 1 while it plays: the exp bar fills
	/// whenever no level-up shows (again after each level-up), the mission counter and unlock gauge once.
	static readonly Dictionary<string, string[]> curves = new Dictionary<string, string[]>
	{
		{ "ProfitSummaryDialogCurrencyView.coin_gained=True", new[] { "mainTickProgress", "incrementTickProgress" } },
		{ "ProfitSummaryDialogCoinView.coin_gained=True", new[] { "coinTickProgress", "incrementTickProgress" } },
		{ "ProfitSummaryDialogExpView.level_up_appear=False", new[] { "playProgress" } },
		{ "ProfitSummaryDialogMissionView.animationStarted=True", new[] { "playProgress" } },
		{ "ProfitSummaryDialogCollectibleView.coin_gained=True", new[] { "coinTickProgress", "incrementTickProgress" } },
		{ "ProfitSummaryDialogExtremeUnlockPointView.animationStarted=True", new[] { "playProgress" } },
	};

	static void DialogValues()
	{
		Wiring.Values["ClipEvent.duration"] = 0.3f;
		Wiring.Values["DialogContentAnimator.target"] = 1f;
		Wiring.Values["DialogCreatorClickBlocker.dialogCreatorTransform"] = (Func<object>)(() => Wiring.Roots[typeof(DialogCreator)].transform);
		Wiring.Values["DialogCreator.countdownDialogPrefab"] = DialogPrefab(null, typeof(CountdownDialog));
		Wiring.Values["DialogCreator.loadingDialogPrefab"] = DialogPrefab(null, typeof(LoadingDialog));
		Wiring.Values["DialogCreator.arenaRewardDialog"] = DialogPrefab(null, typeof(ArenaRewardDialog));
		Wiring.Values["DialogCreator.itemUnlockDialog"] = DialogPrefab(null, typeof(ItemUnlockDialog));
		Wiring.Values["DialogCreator.costDialog"] = DialogPrefab(null, typeof(CostDialog));
		Wiring.Values["DialogCreator.languageDialog"] = DialogPrefab(null, typeof(LanguageDialog));
		Wiring.Values["DialogCreator.storyDialog"] = DialogPrefab(null, typeof(StoryDialog));
		// The song view's award screen is assigned by nothing: no live screen inside the summary.
		Wiring.Values["ProfitSummaryDialogSongView.awardScreen"] = null;
		Wiring.Values["PlayRecommendationDialog.difficultySprites"] = Sprites(4);
	}

	/// The prefabs' parts their code reaches beyond the filled references: the OK dialog's button
	/// sprite (swapped for retry), the reward info's four slots, the arena award's crown tokens.
	static void DialogParts()
	{
		((GameObject)Resources.Load("Dialog/OkDialog")).GetComponent<OkDialog>().dismissButton.gameObject.AddComponent<UI2DSprite>();
		var rewardInfo = (GameObject)Resources.Load("Dialog/ArenaRewardInfoDialog");
		rewardInfo.GetComponent<ArenaRewardInfoDialog>().rewardItems = Children<ArenaRewardInfoDialogRewardItem>(rewardInfo, 4);
		var arenaAward = (GameObject)Resources.Load("UIScreen/ArenaAwardScreen");
		var tokens = Children<ArenaAwardScreenCrownToken>(arenaAward, 12);
		foreach (var token in tokens) token.gameObject.SetActive(false);
		arenaAward.GetComponent<ArenaAwardScreen>().crownTokens = tokens;
	}

	/// A dialog's or screen's prefab with its companions and the clips of its objects.
	static GameObject DialogPrefab(string path, Type type)
	{
		Type[] more;
		var go = Wiring.Prefab(path, new[] { type }.Concat(companions.TryGetValue(type, out more) ? more : new Type[0]).ToArray());
		foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>())
		{
			foreach (var clip in clips.Where(c => c.type.IsInstanceOfType(behaviour)))
			{
				if (clips.Any(c => c.type != clip.type && c.message == clip.message && c.type.IsInstanceOfType(behaviour) && clip.type.IsAssignableFrom(c.type))) continue;
				string[] fields;
				ClipEvent.On(behaviour, clip.parameter, clip.value, clip.message, (float)Wiring.Values["ClipEvent.duration"],
					curves.TryGetValue(behaviour.GetType().Name + "." + clip.parameter + "=" + clip.value, out fields) ? fields : null);
			}
		}
		// The profit views and their holder start hidden; the dialog's animator shows them one by one.
		var dialog = go.GetComponent<ProfitSummaryDialog>();
		if (dialog != null)
		{
			foreach (var view in go.GetComponentsInChildren<ProfitSummaryDialogView>()) view.gameObject.SetActive(false);
			dialog.animator.contentHolder.SetActive(false);
		}
		return go;
	}
}
