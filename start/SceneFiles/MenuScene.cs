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
			typeof(SceneDestroyer), typeof(CollectibleIconCache), typeof(ItemIconCache), typeof(MenuSceneProfilePanel));

		// Loaded from Resources on first use, or held by other parts of the scene file.
		foreach (var field in new[] { "MenuScenePanelManager.shopPanel", "MenuScenePanelManager.difficultyPanel",
			"MenuScenePanelManager.profilePanel", "MenuScenePanelManager.gachaPanel", "MenuScenePanelManager.missionPanel",
			"MenuScenePanelManager.matchPanel", "MenuScenePanelManager.settingsPanel", "MenuScenePanelManager.collectionEventPanel",
			"MenuScenePanelManager.friendDetailPanel", "MenuSceneUISetManager.arenaUISet", "MenuScene.arenaPanel",
			"MenuSceneGameStarter.matchingDialog", "MenuSceneHeartbeatManager.friendPanel",
			"MenuSceneHeartbeatManager.friendEventViewManager", "MenuSceneIntentManager.friendPanel" })
			Wiring.Values[field] = null;

		Wiring.Values["MenuScene.remainingArenaFileTasks"] = (Func<object>)(() => new System.Collections.Generic.List<FileDownloader.Task>());
		Wiring.Values["MenuSceneCasualUISet.songItemPrefab"] = Wiring.Prefab(null, typeof(MenuSceneSongItem));
		Wiring.Values["MenuSceneSongItem.signalLights"] = Many<UI2DSprite>(4);
		Wiring.Values["MenuSceneCreditList.categoryTemplate"] = Wiring.Prefab(null, typeof(UILabel));
		Wiring.Values["MenuSceneCreditList.contentTemplate"] = Wiring.Prefab(null, typeof(UILabel));
		Wiring.Values["RankingPanel.items"] = Many<RankingPanelItem>(3);
		Wiring.Values["MenuSceneLeftPanel.tabSprites"] = Sprites(2);
		Wiring.Values["MenuSceneFadingBackground.sprites"] = Sprites(4);
		Wiring.Values["MenuSceneUI.nameCardObject"] = Made(typeof(UICard), typeof(Collider));
		Wiring.Values["MenuSceneUI.collectionEventButton"] = Made<UIButton>(typeof(UIButton), typeof(UI2DSprite));
		Wiring.Values["StaminaDisplay.fiveSlotFills"] = Enumerable.Range(0, 6).Select(i => i / 5f).ToArray();
		Wiring.Values["StaminaDisplay.sixSlotFills"] = Enumerable.Range(0, 7).Select(i => i / 6f).ToArray();
	});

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

	static Sprite[] Sprites(int n)
	{
		return Enumerable.Range(0, n).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f))).ToArray();
	}
}
