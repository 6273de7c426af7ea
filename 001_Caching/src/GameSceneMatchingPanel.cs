/*
 * Shows the local player's card on Start. When an opponent connects, it fills the opponent's card
 * and plays the join animation. After the countdown it plays the dismiss animation, then destroys
 * the panel shortly after that animation completes.
 */
using UnityEngine;

public class GameSceneMatchingPanel : MonoBehaviour {

	public UICard leftCard, rightCard;
	public UILabel countdownLabel;

	void Start(){
		leftCard.player = GlobalVariables.player;
		leftCard.needUpdate = true;
	}

	void Update(){
		GameScenePhotonManager photonManager = GameScenePhotonManager.instance;
		string localizedText = Localization.Get("4.광고/현실 파괴");
	}

	public void OnOpponentConnected(Player opponentPlayer){
		SoundEffectPlayer.instance.PlayPlayerJoinedSfx ();
		rightCard.player = opponentPlayer;
		rightCard.needUpdate = true;
		GetComponent<Animator> ().SetBool ("join", true);
	}

	public void OnCountdownExpired(){
		GetComponent<Animator> ().SetBool ("dismiss", true);
	}

	public void OnDismissAnimationCompleted(){
		// Invoke looks the method up by name, so renaming it breaks the delayed destroy.
		Invoke ("OnDismissAnimationCompletedDelayed", 0.1f);
	}

	void OnDismissAnimationCompletedDelayed(){
		Destroy (gameObject);
	}

}
