/*
 * Every fifth frame, copies both percentages from the score counter into the two race-bar displays
 * as fractions, turns on hyper at a combo of 30 or more, and marks the leader. Start binds the
 * local player, and SetOpponentPlayer binds or hides the foe display.
 */
using UnityEngine;

public class GameSceneRaceBar : MonoBehaviour {
	public GameSceneScoreCounter scoreCounter;
	public GameSceneRaceBarPlayerDisplay ownDisplay;
	public GameSceneRaceBarPlayerDisplay foeDisplay;
    private int updateCount = 0;

	void Start () {
		ownDisplay.SetPlayer(GlobalVariables.player);
		ownDisplay.isSelf = true;
	}

	void Update () {
        updateCount++;
        // For example, a percentage of 75 becomes a targetPosition of 0.75; on a tie the own
        // display is the one marked leading.
        if (updateCount == 5) {
            updateCount = 0;
			ownDisplay.targetPosition = scoreCounter.percentage / 100f;
			ownDisplay.hyper = scoreCounter.combo >= 30;
			foeDisplay.targetPosition = scoreCounter.foePercentage / 100f;
			foeDisplay.hyper = scoreCounter.foeCombo >= 30;

            bool playerHasHigherPercentage =
                scoreCounter.percentage >= scoreCounter.foePercentage;
            ownDisplay.leading = playerHasHigherPercentage;
            foeDisplay.leading = !playerHasHigherPercentage;
        }
	}

	public void SetOpponentPlayer(Player player){
		if(player != null)
		{
			foeDisplay.SetPlayer(player);
			foeDisplay.gameObject.SetActive(true);
		}
		else
		{
			foeDisplay.SetPlayer(player);
			foeDisplay.gameObject.SetActive(false);
		}
	}
}
