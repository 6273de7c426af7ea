// The start program's stand-in for the scene files: for each scene name, the root objects with the
// game's components that the scene's code uses, and the prefabs its code loads from Resources.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, Type[]> roots = new Dictionary<string, Type[]>
	{
		{ "TitleScene", new[] {
			typeof(TitleScene), typeof(TitleSceneUI), typeof(TitleSceneInitManager), typeof(TitleSceneTapToPlayPanel),
			typeof(TitleSceneLoginPanel), typeof(TitleSceneServerIpManager), typeof(ExitingMask), typeof(SceneDestroyer),
		} },
	};

	/// Prefabs the game instantiates, by Resources path and by the creator fields that point at them.
	static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
	{
		{ "Dialog/OkDialog", typeof(OkDialog) },
		{ "Dialog/MinorLoadingDialog", typeof(MinorLoadingDialog) },
		{ "Dialog/ConfirmDialog", typeof(ConfirmDialog) },
		{ "Dialog/DownloadDialog", typeof(DownloadDialog) },
		{ "Dialog/ProfitSummaryDialog", typeof(ProfitSummaryDialog) },
	};

	static readonly Dictionary<string, string> creatorFields = new Dictionary<string, string>
	{
		{ "DialogCreator.countdownDialogPrefab", "Dialog/CountdownDialog" },
		{ "DialogCreator.loadingDialogPrefab", "Dialog/LoadingDialog" },
	};

	public static void Build(string name)
	{
		Wiring.Roots.Clear();
		Wiring.Values.Clear();
		Wiring.StartInactive.Clear();
		foreach (var prefab in prefabs) Wiring.Prefab(prefab.Key, prefab.Value);

		// Shared by every scene: the dialog and special-screen creators and the sound player.
		Wiring.Root<DialogCreator>();
		Wiring.Root<SpecialScreenCreator>();
		Wiring.Root<SoundEffectPlayer>();
		Wiring.Values["ExitingMask.duration"] = 0.5f;
		Wiring.StartInactive.Add(typeof(ExitingMask));

		Type[] types;
		if (!roots.TryGetValue(name, out types))
		{
			Debug.LogError("start: no scene named " + name);
			return;
		}
		switch (name)
		{
			case "TitleScene":
				Wiring.StartInactive.Add(typeof(TitleSceneLoginPanel));
				break;
		}
		foreach (var type in types) Wiring.Root(type);
		Wiring.Finish();
	}
}
