/*
 * Plays the result screen intro each time this component is enabled. It resets the panel
 * animators, then uses name-based Invoke calls to enable each animator or view object at fixed
 * times. Enabling an animator starts it through its own OnEnable. Multiplayer results add a foe
 * panel and a right view, and shift the own panel left.
 */
using UnityEngine;

public class ResultSceneAnimatorManager : MonoBehaviour {

	public ResultSceneAnimator gameModePanelAnimator;
	public ResultSceneAnimator logoPanelAnimator;
	public ResultSceneAnimator songNamePanelAnimator;
	public ResultSceneAnimator difficultyPanelAnimator;

	public ResultSceneAnimator bodyBackgroundAnimator;
	public ResultSceneAlphaAnimator bodyBackgroundAnimator2;

	public ResultSceneSlideInAnimator ownPlayerPanelAnimator;
	public ResultSceneSlideInAnimator foePlayerPanelAnimator;

	public ResultSceneWaveAnimator wave1Animator;
	public ResultSceneWaveAnimator wave2Animator;

	public GameObject leftResultViewObject;
	public GameObject rightResultViewObject;

	public GameObject dismissPanelObject;

	void Awake() {

	}

	void OnEnable() {
		
		// With no verdict set, a verdict with fixed counts and multiplayer turned on is stored, so
		// the isMultiplayer read below has a value.
		if (SceneParameters.Result.verdict == null) {
			
			var v = new Verdict();

			v.ownPerfectCount = 999;
			v.ownGreatCount = 999;
			v.ownGoodCount = 999;
			v.ownMissCount = 999;
			
			v.ownPercentage = 100;
			v.ownMaxCombo = 999;
			
			
			v.foePerfectCount = 999;
            v.foeGreatCount = 999;
            v.foeGoodCount = 999;
            v.foeMissCount = 999;

			v.foePercentage = 100;
			v.foeMaxCombo = 999;
			
			v.isMultiplayer = true;
			
			SceneParameters.Result.verdict = v;
		}

		// Reset disables each animator, so the delayed enable below fires OnEnable and restarts
		// it; the second background animator and the wave animators are not reset here.
		gameModePanelAnimator.Reset();
		logoPanelAnimator.Reset();

		difficultyPanelAnimator.Reset();
		
		songNamePanelAnimator.Reset();
		bodyBackgroundAnimator.Reset();

		ownPlayerPanelAnimator.Reset();
		
		foePlayerPanelAnimator.Reset();

		// Method names are passed as strings, so renaming a Start or Activate method silently
		// stops its step.
		Invoke("StartGameModePanelAnimator", 1f);
		Invoke("StartSongNamePanelAnimator", 1.266f);
		Invoke("StartLogoPanelAnimator", 1.399f);
		Invoke("StartDifficultyPanelAnimator", 1.533f);
		Invoke("StartBodyBackgroundAnimator", 1.799f);
		Invoke("StartOwnPlayerPanelAnimator", 2.064f);

		if (SceneParameters.Result.verdict.isMultiplayer) {
			// This is set before the own panel's slide starts at 2.064 s, so that slide ends at x
			// = -240.
			ownPlayerPanelAnimator.toX = -240f;
			Invoke("StartFoePlayerPanelAnimator", 2.33f);
			Invoke("ActivateRightResultPanel", 2.862f);
		}

		Invoke("ActivateLeftResultPanel", 2.596f);
		Invoke("StartWave1Animator", 2.596f);
		Invoke("StartWave2Animator", 2.596f);
		// The dismiss panel appears 7 s after enable, after all the other steps.
		Invoke("ActivateDismissPanel", 7);
	}

	void StartGameModePanelAnimator() {
		gameModePanelAnimator.enabled = true;
	}
	
	void StartLogoPanelAnimator() {
		logoPanelAnimator.enabled = true;
	}

	void StartDifficultyPanelAnimator() {
		difficultyPanelAnimator.enabled = true;
	}
	
	void StartSongNamePanelAnimator() {
		songNamePanelAnimator.enabled = true;
	}

	void StartOwnPlayerPanelAnimator() {
		ownPlayerPanelAnimator.enabled = true;
	}
	
	void StartWave1Animator() {
		wave1Animator.enabled = true;
	}
	
	void StartWave2Animator() {
		wave2Animator.enabled = true;
	}

	void StartFoePlayerPanelAnimator() {
		foePlayerPanelAnimator.enabled = true;
	}
	
	void ActivateLeftResultPanel() {
		leftResultViewObject.SetActive(true);
	}
	
	void ActivateRightResultPanel() {
		rightResultViewObject.SetActive(true);
	}

	void ActivateDismissPanel() {
		dismissPanelObject.SetActive(true);
	}

	void StartBodyBackgroundAnimator() {
		bodyBackgroundAnimator.enabled = true;
		bodyBackgroundAnimator2.enabled = true;
	}
}
