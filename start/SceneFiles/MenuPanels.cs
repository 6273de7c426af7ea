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
			typeof(ItemIconCache), typeof(ItemImageCache), typeof(CollectibleIconCache), typeof(CollectibleImageCache),
			typeof(MenuSceneCasualMatchingPanelCollectionToggleView));
		// The panels and the arena set load from Resources on first use: no scene object holds them.
		foreach (var panel in new[] { "shopPanel", "difficultyPanel", "profilePanel", "gachaPanel", "missionPanel", "matchPanel", "settingsPanel", "collectionEventPanel", "friendDetailPanel" })
			Wiring.Values["MenuScenePanelManager." + panel] = null;
		Wiring.Values["MenuSceneUISetManager.arenaUISet"] = null;
		Wiring.Values["MenuSceneGameStarter.matchingDialog"] = null;
		Wiring.Values["MenuSceneAdChestManager.claimAdChestRewardLoadingDialog"] = null;
		Wiring.Values["MenuSceneLeftPanel.tabSprites"] = new Sprite[2];
		// The mode set's closing clip leads to the arena set (or the casual one).
		Clip(Wiring.Roots[typeof(MenuSceneModeUISet)].gameObject, typeof(MenuSceneModeUISet), "is_open", false, "OnReadyForContentPanel");
		// The left panel's friend tab is the friend panel; its rows come from a prefab.
		Wiring.Values["MenuSceneLeftPanel.friendListView"] = (System.Func<object>)(() => Wiring.Roots[typeof(FriendPanel)].gameObject);
		Wiring.Values["FriendPanel.listItemPrefab"] = Wiring.Prefab(null, typeof(FriendListItem));
		// The shop opens (panel_opened) with a button per coin pack and its offers from a prefab.
		Wiring.Values["MenuSceneShopPanelButton.shopPanel"] = null;
		Wiring.Values["MenuSceneShopPanel.offerItemPrefab"] = Wiring.Prefab(null, typeof(MenuSceneShopPanelOfferItem), typeof(UIDragScrollView));
		var shop = PanelPrefab("Prefabs/UI/ShopSceneV2/Pivot_ShopPanel", typeof(MenuSceneShopPanel), "panel_opened", "OnDismissAnimationCompleted");
		shop.GetComponent<Animator>().SetBool("panel_opened", true);
		shop.GetComponent<MenuSceneShopPanel>().buttons = Children<MenuSceneShopPanelButton>(shop, 4);
		// The card edit panel's item list: a scroll prefab whose buttons come from a prefab.
		Wiring.Values["MenuSceneProfilePanelScroll.itemButtonPrefab"] = Wiring.Prefab(null, typeof(MenuSceneItemButton));
		Wiring.Values["MenuSceneProfilePanel.scrollPrefab"] = Wiring.Prefab(null, typeof(MenuSceneProfilePanelScroll));
		Wiring.Prefab("Prefabs/UI/CardEditSceneV2/Pivot_CardEditPanel", typeof(MenuSceneProfilePanel));
		// The song list the draws refill (the menu's file holds it once it lands).
		if (!Wiring.Values.ContainsKey("MenuSceneCasualUISet.songItemPrefab"))
			Wiring.Values["MenuSceneCasualUISet.songItemPrefab"] = Wiring.Prefab(null, typeof(MenuSceneSongItem));
		// The cost dialog's buttons: the cancel slot and one per cost, each with a view per currency.
		Wiring.Values["CostDialog2Button.dialog"] = null;
		var costDialog = (GameObject)Resources.Load("Dialog/CostDialog2");
		var costButtons = Children<CostDialog2Button>(costDialog, 3);
		costDialog.GetComponent<CostDialog2>().buttons = costButtons;
		foreach (var button in costButtons)
		{
			var views = Children<UILabel>(button.gameObject, 2);
			foreach (var view in views) view.gameObject.AddComponent<UI2DSprite>();
			button.currencyViewObjects = System.Array.ConvertAll(views, v => v.gameObject);
		}
		// The award screens: a hint per language; a tap charges the ring at once (no hold in the input stand-in).
		var award = ((GameObject)Resources.Load("UIScreen/AwardScreen")).GetComponent<AwardScreen>();
		award.holdHintSprite = new Sprite[9];
		award.chargeSpeed = 60f;
		var empty = ((GameObject)Resources.Load("UIScreen/EmptyGachaScreen")).GetComponent<EmptyGachaScreen>();
		empty.holdHintSprite = new Sprite[9];
		empty.chargeSpeed = 60f;
		var eventAward = ((GameObject)Resources.Load("UIScreen/CollectionEventAwardScreen")).GetComponent<CollectionEventAwardScreen>();
		eventAward.holdHintSprite = new Sprite[9];
		eventAward.chargeSpeed = 60f;
		// The gacha panel pops in (is_popping); its draw clip (is_clicking) leads to the award screen.
		var gachaPanel = PanelPrefab("Prefabs/UI/RouletteScene/Pivot_RoulettePanel", typeof(MenuSceneGachaPanel), "is_popping", "OnDismissAnimationCompleted");
		gachaPanel.GetComponent<Animator>().SetBool("is_popping", true);
		Clip(gachaPanel, typeof(MenuSceneGachaPanel), "is_clicking", true, "OnReadyForAwardScreen");
		Wiring.Values["MenuSceneMissionPanelButton.panel"] = null;
		var missionPanel = PanelPrefab("Prefabs/UI/MissionScene/Pivot_MissionPanel", typeof(MenuSceneMissionPanel), "show", "OnDismissAnimationCompleted");
		missionPanel.GetComponent<MenuSceneMissionPanel>().buttons = Children<MenuSceneMissionPanelButton>(missionPanel, 3);
		// The friend detail panel's challenge selectors: five song rows 100 apart in the song list's
		// container (the middle one at the pointer), and four difficulty buttons with their looks.
		// The friend event status polls (the host's on the matcher, the guest's on the event view) every 3 s;
		// a challenge shows its difficulty's sprite.
		foreach (var poller in new[] { typeof(MenuScenePhotonManager2), typeof(FriendEventViewManager) })
			Wiring.Root(poller).GetComponent<RepeativeGetFriendEventStatusApiCaller>().interval = 3f;
		Wiring.Values["FriendChallengeView.diffSprites"] = Sprites(4);
		Wiring.Values["FriendDetailPanelDifficultySelector.songSelector"] = null;
		var friendDetail = PanelPrefab("Prefabs/UI/Menu/FriendDetailPanel", typeof(FriendDetailPanel), "transition", "OnDismissAnimationCompleted").GetComponent<FriendDetailPanel>();
		var songSelector = friendDetail.songSelector;
		songSelector.itemSprites = new System.Collections.Generic.List<UI2DSprite>(Children<UI2DSprite>(songSelector.containerTransform.gameObject, 5));
		for (int i = 0; i < 5; i++) songSelector.itemSprites[i].transform.localPosition = new Vector3(0f, (2 - i) * 100f, 0f);
		var diffSelector = friendDetail.diffSelector;
		diffSelector.songSelector = songSelector;
		diffSelector.buttonSprites = Sprites(8);
		diffSelector.buttons = Children<UIButton>(diffSelector.gameObject, 4);
		diffSelector.buttonRenderers = System.Array.ConvertAll(diffSelector.buttons, b => b.gameObject.AddComponent<UI2DSprite>());
		diffSelector.lockObjects = System.Array.ConvertAll(Children<UILabel>(diffSelector.gameObject, 4), l => l.gameObject);
		// The collection event panel: a reward item per prize and its switch, whose line animator sits on the switch's object.
		Wiring.Values["MenuSceneCollectionEventPanel.onOffSwitch"] = null;
		var eventPanel = Wiring.Prefab("Prefabs/UI/MessageScene/Pivot_MessagePanel", typeof(MenuSceneCollectionEventPanel)).GetComponent<MenuSceneCollectionEventPanel>();
		eventPanel.rewardItems = Children<MenuSceneCollectionEventPanelRewardItem>(eventPanel.gameObject, 3);
		var onOffSwitch = Wiring.Prefab(null, typeof(MenuSceneCollectionEventPanelOnOffSwitch), typeof(MenuSceneCollectionEventPanelOnOffSwitchLineAnimator));
		onOffSwitch.transform.parent = eventPanel.transform;
		eventPanel.onOffSwitch = onOffSwitch.GetComponent<MenuSceneCollectionEventPanelOnOffSwitch>();
		// The arena set's progress bar: a label, icon and mark per reward step.
		var arenaSet = Wiring.Prefab("Prefabs/UI/Scene/MenuScene/ArenaUISet", typeof(MenuSceneArenaUISet2)).GetComponent<MenuSceneArenaUISet2>();
		var bar = arenaSet.progressBar;
		bar.rewardableWinCountLabels = Children<UILabel>(bar.gameObject, 3);
		bar.rewardIcons = Children<UI2DSprite>(bar.gameObject, 3);
		bar.gotObjects = System.Array.ConvertAll(Children<UILabel>(bar.gameObject, 3), l => l.gameObject);
		// The arena award panel, hidden until a claim shows it: its entering clip leads to the award
		// screen, its going-back clip (GoBack true) hides it.
		var awardPanel = Wiring.Prefab(null, typeof(MenuSceneArenaAwardPanel)).GetComponent<MenuSceneArenaAwardPanel>();
		MenuClip(awardPanel, null, null, "OnReadyForAwardScreen");
		MenuClip(awardPanel, "GoBack", true, "OnDismissAnimationCompleted");
		awardPanel.gameObject.SetActive(false);
		Wiring.Values["MenuSceneUI.arenaAwardPanel"] = (System.Func<object>)(() => Object.Instantiate(awardPanel));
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
		Clip(go, type, parameter, false, message);
		return go;
	}

	/// A clip of the object's Animator: once the bool reaches the value, its event is called on the component.
	static void Clip(GameObject go, System.Type type, string parameter, bool value, string message)
	{
		ClipEvent.On((MonoBehaviour)go.GetComponent(type), parameter, value, message, (float)Wiring.Values["ClipEvent.duration"]);
	}
}
