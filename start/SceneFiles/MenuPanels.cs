// The start program's stand-in for the menu scene's panel parts: the panels' prefabs the menu loads
// from Resources and the roots and values the shop, gacha, arena, mission, friend, profile and ad
// chest panels use.
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool menuPanels = RegisterPart("MenuScene", () =>
	{
		Roots(typeof(MenuScene), typeof(MenuSceneUI), typeof(MenuScenePanelManager), typeof(MenuSceneUISetManager), typeof(MenuSceneModeUISet),
			typeof(MenuSceneBottomPanel), typeof(BillingManager), typeof(MenuSceneHeartbeatManager), typeof(MenuSceneAdChestManager),
			typeof(MenuSceneLeftPanel), typeof(FriendPanel), typeof(FriendEventViewManager), typeof(MenuSceneMusicPlayer), typeof(SceneDestroyer), typeof(ExitingMask),
			typeof(ItemIconCache), typeof(ItemImageCache), typeof(CollectibleIconCache), typeof(CollectibleImageCache));
		// The panels and the arena set load from Resources on first use: no scene object holds them.
		foreach (var panel in new[] { "shopPanel", "difficultyPanel", "profilePanel", "gachaPanel", "missionPanel", "matchPanel", "settingsPanel", "collectionEventPanel", "friendDetailPanel" })
			Wiring.Values["MenuScenePanelManager." + panel] = null;
		Wiring.Values["MenuSceneUISetManager.arenaUISet"] = null;
		Wiring.Values["MenuSceneGameStarter.matchingDialog"] = null;
		Wiring.Values["MenuSceneLeftPanel.tabSprites"] = new Sprite[2];
		// The left panel's friend tab is the friend panel; its rows come from a prefab.
		Wiring.Values["MenuSceneLeftPanel.friendListView"] = (System.Func<object>)(() => Wiring.Roots[typeof(FriendPanel)].gameObject);
		Wiring.Values["FriendPanel.listItemPrefab"] = Wiring.Prefab(null, typeof(FriendListItem));
		Wiring.Prefab("Prefabs/UI/ShopSceneV2/Pivot_ShopPanel", typeof(MenuSceneShopPanel));
		Wiring.Prefab("Prefabs/UI/CardEditSceneV2/Pivot_CardEditPanel", typeof(MenuSceneProfilePanel));
		Wiring.Prefab("Prefabs/UI/RouletteScene/Pivot_RoulettePanel", typeof(MenuSceneGachaPanel));
		Wiring.Values["MenuSceneMissionPanelButton.panel"] = null;
		var missionPanel = PanelPrefab("Prefabs/UI/MissionScene/Pivot_MissionPanel", typeof(MenuSceneMissionPanel), "show", "OnDismissAnimationCompleted");
		missionPanel.GetComponent<MenuSceneMissionPanel>().buttons = Children<MenuSceneMissionPanelButton>(missionPanel, 3);
		PanelPrefab("Prefabs/UI/Menu/FriendDetailPanel", typeof(FriendDetailPanel), "transition", "OnDismissAnimationCompleted");
		Wiring.Prefab("Prefabs/UI/MessageScene/Pivot_MessagePanel", typeof(MenuSceneCollectionEventPanel));
		Wiring.Prefab("Prefabs/UI/Scene/MenuScene/ArenaUISet", typeof(MenuSceneArenaUISet2));
	});

	/// Prefab children holding a component each, as a list field of the prefab holds them.
	static T[] Children<T>(GameObject parent, int count) where T : Component
	{
		var children = new T[count];
		for (int i = 0; i < count; i++)
		{
			var child = Wiring.Prefab(null, typeof(T));
			child.transform.parent = parent.transform;
			children[i] = child.GetComponent<T>();
		}
		return children;
	}

	/// A panel's prefab whose clip calls its event once the panel's Animator bool turns false.
	static GameObject PanelPrefab(string path, System.Type type, string parameter, string message)
	{
		var go = Wiring.Prefab(path, type);
		var clip = go.AddComponent<ClipEvent>();
		clip.receiver = (MonoBehaviour)go.GetComponent(type);
		clip.parameter = parameter;
		clip.mode = 2;
		clip.message = message;
		clip.duration = (float)Wiring.Values["ClipEvent.duration"];
		clip.curves = new string[0];
		return go;
	}
}
