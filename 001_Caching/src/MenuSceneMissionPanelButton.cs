/*
 * One mission slot that redraws in Update only when the panel sets needUpdate. A null mission
 * shows the empty background and hides the labels and coin. Otherwise the slot shows the
 * description, progress and reward. Presses on a filled slot are passed to the panel.
 */
using UnityEngine;

public class MenuSceneMissionPanelButton : MonoBehaviour {

    public Mission mission;
    public MenuSceneMissionPanel panel;

    public UI2DSprite background;
    public UI2DSprite backgroundEmpty;

    public UILabel descLabel;
    public UILabel progressLabel;

    public UI2DSprite coinIcon;
    public UILabel rewardLabel;

    /// <summary>
    /// Cleared before redrawing, so each request from the panel causes exactly one redraw.
    /// </summary>
    public bool needUpdate;

    void Update() {
        if (needUpdate) {
            needUpdate = false;
            if (mission == null) {
                descLabel.gameObject.gameObject.SetActive(false);
                progressLabel.gameObject.gameObject.SetActive(false);

                backgroundEmpty.gameObject.SetActive(true);
                background.gameObject.SetActive(false);

                coinIcon.gameObject.SetActive(false);
                rewardLabel.gameObject.gameObject.SetActive(false);
            } else {
                descLabel.gameObject.gameObject.SetActive(true);
                descLabel.text = mission.GetDescription();

                progressLabel.gameObject.gameObject.SetActive(true);
                // A target of 1 shows a single localized string with no counts. Otherwise, for
                // example, progress 2 and target 5 fill the format with 2 and 5.
                if (mission.target == 1) {
                    progressLabel.text = Localization.Get("MissionProgressSingle");
                } else {
                    string progressFormat = Localization.Get("MissionProgressFormat");
                    progressLabel.text = string.Format(progressFormat, mission.progress, mission.target);
                }

                backgroundEmpty.gameObject.SetActive(false);
                background.gameObject.SetActive(true);

                coinIcon.gameObject.SetActive(true);
                rewardLabel.gameObject.gameObject.SetActive(true);
                rewardLabel.text = "TODO×" + mission.rewardCoin;
            }
        }
    }

    public void OnButtonPressed() {
        // Presses on an empty slot are ignored.
        if (mission != null) {
            panel.OnButtonPressed(mission);
        }
    }
}
