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
		(typeof(CollectionEventAwardScreen), "isTouched", false, "OnDismissAnimationCompleted"),
		(typeof(ArenaAwardScreen), Constants.STR_63, false, "OnDismissAnimationCompleted"),
		(typeof(CalibratorScreen), null, null, "OnReady"),
		(typeof(CalibratorScreen), "isTransparent", false, "OnDismissAnimationCompletedDelayed"),
		(typeof(ProfitSummaryDialogCurrencyView), "coin_gained", true, "OnAnimationCompleted"),
		(typeof(ProfitSummaryDialogCoinView), "coin_gained", true, "OnAnimationCompleted"),
	};

	/// Fields a view's clip moves from 0 to 1 while it plays.
	static readonly Dictionary<Type, string[]> curves = new Dictionary<Type, string[]>
	{
		{ typeof(ProfitSummaryDialogCurrencyView), new[] { "mainTickProgress", "incrementTickProgress" } },
		{ typeof(ProfitSummaryDialogCoinView), new[] { "coinTickProgress", "incrementTickProgress" } },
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
				var added = behaviour.gameObject.AddComponent<ClipEvent>();
				added.receiver = behaviour;
				added.parameter = clip.parameter;
				added.mode = clip.parameter == null ? 0 : clip.value == null ? 1 : clip.value.Value ? 3 : 2;
				added.message = clip.message;
				added.duration = (float)Wiring.Values["ClipEvent.duration"];
				string[] fields;
				added.curves = curves.TryGetValue(behaviour.GetType(), out fields) ? fields : new string[0];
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

/// Stands in for an Animator clip of a prefab: once its parameter reaches the value (a trigger is
/// fired; or, with no parameter, once the object is enabled), it runs for duration seconds of game
/// time, moving its curves' fields from 0 to 1, then calls its event on the receiver.
public class ClipEvent : MonoBehaviour
{
	public MonoBehaviour receiver;
	public string parameter;
	/// 0: the enter clip; 1: a trigger; 2: the bool set false; 3: the bool set true.
	public int mode;
	public string message;
	public float duration;
	public string[] curves;
	float elapsed = -1f;

	void OnEnable()
	{
		elapsed = -1f;
	}

	void Update()
	{
		if (elapsed < 0f)
		{
			var animator = GetComponent<Animator>();
			bool on;
			bool reached = mode == 0 || (mode == 1 ? animator.Triggers.ContainsKey(parameter) : animator.Bools.TryGetValue(parameter, out on) && on == (mode == 3));
			if (!reached) return;
			elapsed = 0f;
		}
		if (elapsed > duration) return;
		elapsed += Time.deltaTime;
		foreach (var curve in curves) receiver.GetType().GetField(curve).SetValue(receiver, Mathf.Clamp01(elapsed / duration));
		if (elapsed > duration) receiver.Invoke(message, 0f);
	}
}
