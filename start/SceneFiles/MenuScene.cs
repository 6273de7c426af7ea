// The start program's stand-in for the menu scene's file: its root objects, the values its file
// holds, and the panel prefabs the menu loads from Resources (the spending panels' prefabs are in
// MenuPanels.cs).
using System;
using System.Linq;
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool menuScene = Register("MenuScene", () =>
	{
		Wiring.StartInactive.Add(typeof(MenuSceneCasualUISet));
		Roots(typeof(MenuScene), typeof(MenuSceneUI), typeof(MenuScenePanelManager), typeof(MenuSceneUISetManager),
			typeof(MenuSceneModeUISet), typeof(MenuSceneCasualUISet), typeof(MenuSceneDialogChainOnEnter),
			typeof(MenuSceneHeartbeatManager), typeof(MenuSceneMailButtonHolder), typeof(MenuSceneBottomPanel),
			typeof(MenuSceneLeftPanel), typeof(StaminaDisplay), typeof(MarqueeBar), typeof(MenuSceneCreditList),
			typeof(MenuSceneRecommendationManager), typeof(MenuSceneIntentManager), typeof(MenuSceneNotificationManager),
			typeof(MenuScenePhotonManager2), typeof(MenuSceneGameStarter), typeof(MenuSceneMusicPlayer),
			typeof(MenuSceneNewsImageManager), typeof(MenuSceneNewsBar), typeof(RankingPanel), typeof(MenuSceneNoteManager),
			typeof(MenuSceneFadingBackground), typeof(BillingManager), typeof(MenuSceneAdChestManager), typeof(ExitingMask),
			typeof(SceneDestroyer), typeof(CollectibleIconCache), typeof(ItemIconCache), typeof(ItemImageCache), typeof(SpriteHelper));

		// The casual set's animator is on its object, its references filled like the roots'.
		Wiring.Roots[typeof(MenuSceneCasualUISetAnimator)] = Wiring.Roots[typeof(MenuSceneCasualUISet)].GetComponent<MenuSceneCasualUISetAnimator>();

		// The mode set opens each time it is shown (its controller's default); its closing clip (which
		// asks for the chosen set: MenuPanels.cs) ends with the set going out.
		var modeSet = Wiring.Roots[typeof(MenuSceneModeUISet)];
		modeSet.GetComponent<Animator>().SetBool("is_open", true);
		MenuClip(modeSet, "is_open", false, "OnDismissAnimationCompleted");
		Wiring.Values["MenuSceneModeUISet.casualPanelObject"] = (Func<object>)(() => Wiring.Roots[typeof(MenuSceneCasualUISet)].gameObject);

		// Loaded from Resources on first use, or held by other parts of the scene file.
		foreach (var field in new[] { "MenuScenePanelManager.shopPanel", "MenuScenePanelManager.difficultyPanel",
			"MenuScenePanelManager.profilePanel", "MenuScenePanelManager.gachaPanel", "MenuScenePanelManager.missionPanel",
			"MenuScenePanelManager.matchPanel", "MenuScenePanelManager.settingsPanel", "MenuScenePanelManager.collectionEventPanel",
			"MenuScenePanelManager.friendDetailPanel", "MenuSceneUISetManager.arenaUISet", "MenuScene.arenaPanel",
			"MenuSceneGameStarter.matchingDialog", "MenuSceneDifficultyPanelButton.difficultyPanel" })
			Wiring.Values[field] = null;

		Wiring.Values["MenuScene.remainingArenaFileTasks"] = (Func<object>)(() => new System.Collections.Generic.List<FileDownloader.Task>());
		var songItem = Wiring.Prefab(null, typeof(MenuSceneSongItem));
		songItem.GetComponent<MenuSceneSongItem>().signalLights = Children<UI2DSprite>(songItem, 4);
		Wiring.Values["MenuSceneCasualUISet.songItemPrefab"] = songItem;
		Wiring.Values["MenuSceneCreditList.categoryTemplate"] = Wiring.Prefab(null, typeof(UILabel));
		Wiring.Values["MenuSceneCreditList.contentTemplate"] = Wiring.Prefab(null, typeof(UILabel));
		Wiring.Values["RankingPanel.items"] = Many<RankingPanelItem>(3);
		Wiring.Values["MenuSceneFadingBackground.sprites"] = Sprites(4);
		Wiring.Values["MenuSceneUI.nameCardObject"] = Made(typeof(UICard), typeof(Collider));
		Wiring.Values["MenuSceneUI.collectionEventButton"] = Made<UIButton>(typeof(UIButton), typeof(UI2DSprite));
		Wiring.Values["StaminaDisplay.fiveSlotFills"] = Enumerable.Range(0, 6).Select(i => i / 5f).ToArray();
		Wiring.Values["StaminaDisplay.sixSlotFills"] = Enumerable.Range(0, 7).Select(i => i / 6f).ToArray();

		DifficultyPanel();
		MatchPanel();
		SettingsPanel();
	});

	/// The song's difficulty panel: four difficulty buttons, the preview downloader and its view.
	static void DifficultyPanel()
	{
		var go = Wiring.Prefab("Prefabs/UI/DifficultySceneV2/Pivot_DifficultyPanel", typeof(MenuSceneDifficultyPanel), typeof(ResultSceneRankSpriteHolder));
		var panel = go.GetComponent<MenuSceneDifficultyPanel>();
		panel.buttons = Children<MenuSceneDifficultyPanelButton>(go, 4);
		foreach (var button in panel.buttons) button.difficultyColors = new[] { Color.white, Color.white, Color.white, Color.white };
		panel.previewDownloader.viewObject.AddComponent<Animator>();
		MenuClip(panel, null, null, "OnReady");
		MenuClip(panel, "dismiss", true, "OnDismissAnimationCompleted");
	}

	/// The matching panel with its animators (enabled by the panel as its state moves on) and the
	/// alpha changers of its views.
	static void MatchPanel()
	{
		var animators = new[] { typeof(MenuSceneMatchPanelAppearingAnimator), typeof(MenuSceneMatchPanelSongSpinningAnimator),
			typeof(MenuSceneMatchPanelBettingAnimator), typeof(MenuSceneMatchPanelLoadingAnimator), typeof(MenuSceneMatchPanelCancelAnimator) };
		var go = Wiring.Prefab("Prefabs/UI/MatchingSceneV2/Pivot_MatchingPanel", new[] { typeof(MenuSceneMatchPanel) }.Concat(animators).ToArray());
		foreach (var animator in animators) ((MonoBehaviour)go.GetComponent(animator)).enabled = false;
		var panel = go.GetComponent<MenuSceneMatchPanel>();
		// The entering clip the panel plays once its state is EnteringGameScene.
		ClipEvent.OnState(panel, "state", MenuSceneMatchPanel.State.EnteringGameScene, "OnEnteringGameSceneAnimationCompleted", 1f);
		go.GetComponent<MenuSceneMatchPanelSongSpinningAnimator>().diffSprite = Sprites(4);
		foreach (var view in new[] { panel.searchingBarTransform, panel.speedViewTransform, panel.collectionToggleViewTransform })
			view.gameObject.AddComponent<MenuSceneMatchPanelChildrenAlphaChanger>();
	}

	/// The settings panel: five tab buttons, a button per language (in GlobalVariables.Language
	/// order), the dismiss clip, and the push and visual effect togglers.
	static void SettingsPanel()
	{
		var go = Wiring.Prefab("Prefabs/UI/SettingsScene/Pivot_SettingsPanel", typeof(MenuSceneSettingsPanel));
		var panel = go.GetComponent<MenuSceneSettingsPanel>();
		panel.tabButtons = Children<MenuSceneTabButton>(go, 5);
		panel.languageButtons = Children<MenuSceneTabButton>(go, Enum.GetValues(typeof(GlobalVariables.Language)).Length);
		MenuClip(panel, Keys.toDismiss, null, "OnDismissAnimationCompleted");
		Children<NotificationToggler>(go, 1);
		Children<VisualEffectToggler>(go, 1);
	}

	static void MenuClip(Component receiver, string parameter, bool? value, string message)
	{
		ClipEvent.On((MonoBehaviour)receiver, parameter, value, message, (float)Wiring.Values["ClipEvent.duration"]);
	}

	/// n objects, each holding a T whose references are filled, made when the field is filled.
	static Func<object> Many<T>(int n) where T : Component
	{
		var prefab = Wiring.Prefab(null, typeof(T));
		return () => Enumerable.Range(0, n).Select(i => UnityEngine.Object.Instantiate(prefab).GetComponent<T>()).ToArray();
	}

	/// An object holding these components, their references filled, made when the field is filled.
	static Func<object> Made(params Type[] types)
	{
		var prefab = Wiring.Prefab(null, types);
		return () => UnityEngine.Object.Instantiate(prefab);
	}

	static Func<object> Made<T>(params Type[] types) where T : Component
	{
		var prefab = Wiring.Prefab(null, types);
		return () => UnityEngine.Object.Instantiate(prefab).GetComponent<T>();
	}

}
