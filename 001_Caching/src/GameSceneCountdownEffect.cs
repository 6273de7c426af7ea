/*
 * Tells the game manager the countdown animation finished, then deactivates its object after a
 * 0.01-second Invoke delay.
 */
using UnityEngine;

public class GameSceneCountdownEffect : MonoBehaviour {

    public AbstractGameManager gameManager;

    public void OnAnimationCompleted() {
        gameManager.OnCountdownCompleted();
        Invoke("OnAnimationCompletedDelayed", 0.01f);
    }

    public void OnAnimationCompletedDelayed() {
        gameObject.SetActive(false);
    }
}
