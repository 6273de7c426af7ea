/*
 * Owns the menu's mode, casual and arena panels, sets the screen title from whichever panel is
 * active, and creates the arena panel from a prefab when it is needed.
 */
using UnityEngine;

public class MenuSceneUISetManager : MonoBehaviour {

  public MenuSceneModeUISet modeUISet;
  public MenuSceneCasualUISet casualUISet;
  public MenuSceneArenaUISet2 arenaUISet;

  public UILabel uiSetTitleLabel;

	// Update is called once per frame
	public void Update() {
    // Checked every frame in a fixed order: the first active panel picks the title, and if none is
    // active the title is blank.
    if (modeUISet != null && modeUISet.isActiveAndEnabled) {
      uiSetTitleLabel.text = Localization.Get("mode_select_top_title_description");
    } else if (casualUISet != null && casualUISet.isActiveAndEnabled) {
      uiSetTitleLabel.text = Localization.Get("setting_casual_player_top_title_description");
    } else if (arenaUISet != null && arenaUISet.isActiveAndEnabled) {
      uiSetTitleLabel.text = Localization.Get("setting_ranking_player_top_title_description");
    } else {
      uiSetTitleLabel.text = string.Empty;
    }
	}

  public void PrepareArenaUISet() {
    // Instantiates only once; later calls keep the existing panel until OnArenaUISetDismissed
    // clears the reference.
    if (arenaUISet == null) {
      GameObject arenaUISetObject = Instantiate(
          Resources.Load("Prefabs/UI/Scene/MenuScene/ArenaUISet", typeof(GameObject)))
          as GameObject;
      arenaUISetObject.transform.parent = transform;
      arenaUISetObject.transform.localPosition = new Vector3(0.0f, 136f, 0.0f);
      arenaUISetObject.transform.localScale = Vector3.one;
      arenaUISet = arenaUISetObject.GetComponent<MenuSceneArenaUISet2>();
    }
  }

  public void OpenArenaUISet() {
    PrepareArenaUISet();
    arenaUISet.gameObject.SetActive(true);
  }

  public bool IsArenaUISetAvailable() {
    return arenaUISet != null && arenaUISet.isActiveAndEnabled;
  }

  public void OnArenaUISetDismissed() {
    // Dropping the reference makes the next PrepareArenaUISet load a new instance, and lets
    // UnloadUnusedAssets free whatever is no longer referenced.
    arenaUISet = null;
    Resources.UnloadUnusedAssets();
    modeUISet.gameObject.SetActive(true);
  }
}
