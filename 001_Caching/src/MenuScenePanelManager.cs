/*
 * Opens full-screen menu panels on demand, creating each from a prefab under Resources the first
 * time it is needed and caching it in a field for reuse. Each Open method first dismisses the
 * collection event panel, loads and parents the prefab under the UI camera if the cached field is
 * null, then activates it. HandleBackButton, IsAnyPanelActive and OnPlayerUpdate scan the cached
 * panels by their active state, so they only see panels that have been opened at least once. The
 * Destroy methods clear a cached field so the next Open loads a fresh copy.
 */
using UnityEngine;

public class MenuScenePanelManager : MonoBehaviour {
	/// <summary>
	/// Parent for every instantiated panel; it must be assigned before any Open method creates a
	/// panel.
	/// </summary>
	public Transform uiCameraTransform;

	/// <summary>
	/// Not used for display here; it is passed to the gacha panel when that panel is created.
	/// </summary>
	public MenuSceneNewsImageManager newsImageManager;
	public MenuSceneShopPanel shopPanel;
	public MenuSceneDifficultyPanel difficultyPanel;
	public MenuSceneProfilePanel profilePanel;
	public MenuSceneGachaPanel gachaPanel;
	public MenuSceneMissionPanel missionPanel;
	public MenuSceneMatchPanel matchPanel;
	public MenuSceneSettingsPanel settingsPanel;
	public MenuSceneCollectionEventPanel collectionEventPanel;
	public FriendDetailPanel friendDetailPanel;


	/// <summary>
	/// A null field means the panel has not been created yet, or that Unity has destroyed it, since
	/// UnityEngine.Object's == null is also true for destroyed objects.
	/// </summary>
	public void OpenShopPanel() {
		DismissMidLevelPanels();
		if(shopPanel == null) {
			// load the shop panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/ShopSceneV2/Pivot_ShopPanel", typeof(GameObject))) as GameObject;

			// Setting parent keeps the world transform, so the local position and scale are reset
			// right after to place the prefab at the camera's origin at unit scale.
			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			// Later opens reuse this component instead of loading the prefab again.
			shopPanel = go.GetComponent<MenuSceneShopPanel>();
		}

		shopPanel.gameObject.SetActive(true);
	}

	public void OpenCardEditPanel() {
		DismissMidLevelPanels();
		if(profilePanel == null) {
			// load the card edit sceen

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/CardEditSceneV2/Pivot_CardEditPanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			profilePanel = go.GetComponent<MenuSceneProfilePanel>();
		}

		profilePanel.gameObject.SetActive(true);
		// Requires an Animator on the panel root; the bool is set on every open, not only on
		// creation.
		profilePanel.GetComponent<Animator>().SetBool("AlbumActive", true);
	}

	/// <summary>
	/// songId is assigned only inside the creation branch.
	/// </summary>
	public void OpenDifficultyPanel(int songId) {
		DismissMidLevelPanels();
		if(difficultyPanel == null) {
			// load the difficulty panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/DifficultySceneV2/Pivot_DifficultyPanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			difficultyPanel = go.GetComponent<MenuSceneDifficultyPanel>();

			difficultyPanel.songId = songId;
		}

		difficultyPanel.gameObject.SetActive(true);
	}

	public void OpenGachaPanel() {
		DismissMidLevelPanels();
		if(gachaPanel == null) {
			// load Gacha panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/RouletteScene/Pivot_RoulettePanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			gachaPanel = go.GetComponent<MenuSceneGachaPanel>();
			// The news image manager is handed over once, when the gacha panel is created.
			gachaPanel.newsImageManager = newsImageManager;
		}

		gachaPanel.gameObject.SetActive(true);
	}

	public void OpenMissionPanel() {
		DismissMidLevelPanels();
		if(missionPanel == null) {
			// load the mission panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/MissionScene/Pivot_MissionPanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			missionPanel = go.GetComponent<MenuSceneMissionPanel>();
		}

		missionPanel.gameObject.SetActive(true);
	}

	public void OpenMatchPanel() {
		DismissMidLevelPanels();
		if(matchPanel == null) {
			// load the match panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/MatchingSceneV2/Pivot_MatchingPanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			matchPanel = go.GetComponent<MenuSceneMatchPanel>();
		}

		matchPanel.gameObject.SetActive(true);
	}

	public void OpenSettingsPanel() {
		DismissMidLevelPanels();
		if(settingsPanel == null) {
			// load the settings panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/SettingsScene/Pivot_SettingsPanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			settingsPanel = go.GetComponent<MenuSceneSettingsPanel>();
		}

		settingsPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Unlike the other Open methods, this one skips DismissMidLevelPanels, which only acts on this
	/// same panel.
	/// </summary>
	public void OpenCollectionEventPanel() {
		if(collectionEventPanel == null) {
			// load the collection event panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/MessageScene/Pivot_MessagePanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			collectionEventPanel = go.GetComponent<MenuSceneCollectionEventPanel>();
		}

		collectionEventPanel.gameObject.SetActive(true);
	}

	public void OpenFriendDetailPanel(FriendPanel friendPanel, Friend friend) {
		DismissMidLevelPanels();
		if(friendDetailPanel == null) {
			// load the friend detail panel

			GameObject go = Instantiate(Resources.Load("Prefabs/UI/Menu/FriendDetailPanel", typeof(GameObject))) as GameObject;

			go.transform.parent = uiCameraTransform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			friendDetailPanel = go.GetComponent<FriendDetailPanel>();
		}

		// The friend data is assigned on every call, before activation, so a reused panel shows
		// the friend from the latest call.
		friendDetailPanel.friendPanel = friendPanel;
		friendDetailPanel.friend = friend;

		friendDetailPanel.gameObject.SetActive(true);
	}


	/// <summary>
	/// Sends the back press to the first active panel in a fixed order: shop, difficulty, profile,
	/// gacha, mission, match, settings, collection event, friend detail. Only that one panel
	/// receives it. True means the press was consumed; false leaves it for the caller. For example,
	/// with both the settings and friend detail panels active, only settings receives the press.
	/// </summary>
	public bool HandleBackButton() {
		if(shopPanel != null && shopPanel.gameObject.activeSelf) {
			shopPanel.HandleBackButton();
			return true;
		}
		else if(difficultyPanel != null && difficultyPanel.gameObject.activeSelf) {
			difficultyPanel.HandleBackButton();
			return true;
		}
		else if(profilePanel != null && profilePanel.gameObject.activeSelf) {
			profilePanel.HandleBackButton();
			return true;
		}
		else if(gachaPanel != null && gachaPanel.gameObject.activeSelf) {
			gachaPanel.HandleBackButton();
			return true;
		}
		else if(missionPanel != null && missionPanel.gameObject.activeSelf) {
			missionPanel.HandleBackButton();
			return true;
		}
		else if(matchPanel != null && matchPanel.gameObject.activeSelf) {
			matchPanel.HandleBackButton();
			return true;
		}
		else if(settingsPanel != null && settingsPanel.gameObject.activeSelf) {
			settingsPanel.HandleBackButton();
			return true;
		}
		else if(collectionEventPanel != null && collectionEventPanel.gameObject.activeSelf) {
			collectionEventPanel.HandleBackButton();
			return true;
		}
		else if(friendDetailPanel != null && friendDetailPanel.gameObject.activeSelf) {
			friendDetailPanel.HandleBackButton();
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Returns true as soon as one checked panel is found active; panels never created count as
	/// inactive.
	/// </summary>
	public bool IsAnyPanelActive() {
		if(shopPanel != null && shopPanel.gameObject.activeSelf) {
			return true;
		}
		else if(difficultyPanel != null && difficultyPanel.gameObject.activeSelf) {
			return true;
		}
		else if(gachaPanel != null && gachaPanel.gameObject.activeSelf) {
			return true;
		}
		else if(missionPanel != null && missionPanel.gameObject.activeSelf) {
			return true;
		}
		else if(profilePanel != null && profilePanel.gameObject.activeSelf) {
			return true;
		}
		else if(matchPanel != null && matchPanel.gameObject.activeSelf) {
			return true;
		}
		else if(settingsPanel != null && settingsPanel.gameObject.activeSelf) {
			return true;
		}
		else if(friendDetailPanel != null && friendDetailPanel.gameObject.activeSelf) {
			return true;
		}
		else {
			return false;
		}
	}


	/// <summary>
	/// Calls Dismiss on the collection event panel only when it exists and is active, so it is safe
	/// to call before any panel has been created.
	/// </summary>
	public void DismissMidLevelPanels() {
		if(collectionEventPanel != null && collectionEventPanel.gameObject.activeSelf) {
			collectionEventPanel.Dismiss();
		}
	}

	/// <summary>
	/// Forwards player updates only to the shop panel, and only while it is active.
	/// </summary>
	public void OnPlayerUpdate() {
		if(shopPanel != null && shopPanel.gameObject.activeSelf) {
			shopPanel.OnPlayerUpdate();
		}
	}

	/// <summary>
	/// DestroyImmediate removes the panel at once rather than at frame end. Clearing the field
	/// makes the next OpenDifficultyPanel load the prefab again and assign the new songId.
	/// </summary>
	public void DestroyDifficultyPanel() {
		if(difficultyPanel != null) {
			DestroyImmediate(difficultyPanel.gameObject);
			difficultyPanel = null;
		}
	}

	/// <summary>
	/// Clearing the field after destruction makes OpenSettingsPanel instantiate a new settings
	/// panel from the prefab.
	/// </summary>
	public void DestroySettingsPanel() {
		if(settingsPanel != null) {
			DestroyImmediate(settingsPanel.gameObject);
			settingsPanel = null;
		}
	}
}
