// The start program's stand-in for the scene files: for each scene name, the root objects with the
// game's components that the scene's code uses, and the prefabs its code loads from Resources.
// Each scene's builder stands in its own file under Scenes/.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneFiles
{
	static Dictionary<string, Action> builders;

	static bool Register(string name, Action build)
	{
		(builders ?? (builders = new Dictionary<string, Action>()))[name] = build;
		return true;
	}

	/// Prefabs the game instantiates from Resources, shared by every scene.
	static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
	{
		{ "Dialog/OkDialog", typeof(OkDialog) },
		{ "Dialog/MinorLoadingDialog", typeof(MinorLoadingDialog) },
		{ "Dialog/ConfirmDialog", typeof(ConfirmDialog) },
		{ "Dialog/DownloadDialog", typeof(DownloadDialog) },
		{ "Dialog/ProfitSummaryDialog", typeof(ProfitSummaryDialog) },
	};

	public static void Build(string name)
	{
		Wiring.Roots.Clear();
		Wiring.Values.Clear();
		Wiring.StartInactive.Clear();
		foreach (var prefab in prefabs) Wiring.Prefab(prefab.Key, prefab.Value);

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
		Wiring.Finish();
	}

	static void Roots(params Type[] types)
	{
		foreach (var type in types) Wiring.Root(type);
	}
}
