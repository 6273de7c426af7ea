/*
 * Rebuilds the match panel in the game scene from the state dictionary saved before the scene
 * change, then starts server reporting through the caller component on the same object. Report
 * results return through OnReportEnterGameSceneSuccess. In single-player the panel dismisses at
 * once; in multiplayer it shows the battle point and notifies the Photon manager; a cancelled
 * match opens an OK dialog. Dismiss only clears the animator's visibility flag, and
 * OnDismissAnimationCompleted starts the game and destroys the panel.
 */
using UnityEngine;
using System;

public class GameSceneMatchPanel : MonoBehaviour
{


	public bool isMultiplayer;

	public UICard leftCard;
	public UICard rightCard;

	public Transform  leftArenaWinDisplayTransform;
	public Transform  rightArenaWinDisplayTransform;
	public UILabel leftArenaWinLabel;
	public UILabel rightArenaWinLabel;

	public UI2DSprite coverRenderer;
	public UI2DSprite difficultyRenderer;

	public UI2DSprite coverCasualIconRenderer;
	public UI2DSprite coverArenaIconRenderer;
	public UILabel coverGameModeLabel;

	public UILabel noCollectionViewLabel;

	public MenuSceneMatchPanelLoadingView loadingView;

	void Start ()
	{
		// The keys are those MenuSceneMatchPanel.SaveStatesForGameSceneMatchPanel writes; each must be
		// present with the cast type or Start throws.
		var states = SceneParameters.Game.matchPanelStates;

		isMultiplayer = (bool)states["isMultiplayer"];
		GetComponent <Animator>().SetBool("is_multiplayer", isMultiplayer);

		// Single-player hides both player cards and the loading view, so only the cover part of
		// the panel remains.
		if (!isMultiplayer)
		{
			leftCard.gameObject.SetActive(false);
			rightCard.gameObject.SetActive(false);
			loadingView.gameObject.SetActive(false);
		}

		// The arena win displays are shown only in multiplayer, whatever the saved flag says.
		leftArenaWinDisplayTransform.gameObject.SetActive((bool)states["leftArenaWinDisplayTransform.activeSelf"] && isMultiplayer);
		rightArenaWinDisplayTransform.gameObject.SetActive((bool)states["leftArenaWinDisplayTransform.activeSelf"] && isMultiplayer);
		leftArenaWinLabel.text = (string)states["leftArenaWinLabel.text"];
		rightArenaWinLabel.text = (string)states["rightArenaWinLabel.text"];

		leftCard.player = (Player)states["leftCard.player"];
		leftCard.needUpdate = true;

		rightCard.player = (Player)states["rightCard.player"];
		rightCard.needUpdate = true;

		coverRenderer.sprite2D = (Sprite)states["coverRenderer.sprite2D"];
		difficultyRenderer.sprite2D = (Sprite)states["difficultyRenderer.sprite2D"];

		coverCasualIconRenderer.gameObject.SetActive((bool)states["coverCasualIconRenderer.gameObject.activeInHierarchy"]);
		coverArenaIconRenderer.gameObject.SetActive((bool)states["coverArenaIconRenderer.gameObject.activeInHierarchy"]);

		coverGameModeLabel.text = (string)states["coverGameModeLabel.text"];
		noCollectionViewLabel.text = (string)states["noCollectionViewLabel.text"];

		// This needs a GameSceneMatchPanelRepeativeAPICaller on the same GameObject, or
		// GetComponent returns null and the call throws.
		GetComponent <GameSceneMatchPanelRepeativeAPICaller>().StartReportEnteredGameScene();
	}

	void Update ()
	{
	}

	public void Dismiss ()
	{
		GetComponent <Animator>().SetBool("is_visible", false);
	}

	public void OnDismissAnimationCompleted ()
	{
		GameSceneGameManager.instance.StartGame ();
		UnityEngine.Object.Destroy (gameObject);
	}

	public void OnReportEnterGameSceneSuccess(int battlePoint, bool canStart, bool matchCancelled)
	{
		// canStart is checked first, so a report with both flags set is treated as a start and
		// never as a cancellation.
		if (canStart)
		{
			if (!isMultiplayer)
			{
				Dismiss ();
			}
			else
			{
				// The loading view gets the battle point before the Photon manager is told the
				// scene was entered.
				loadingView.battlePoint = battlePoint;
				loadingView.showBattlePoint = true;
				GameScenePhotonManager.instance.OnEnteredGameScene ();
			}
		}
		else if (matchCancelled)
		{
			DialogCreator.instance.CreateOkDialog (Localization.Get ("on_opponent_did_not_enter"), GameScene.instance.OnOpponentDidNotLoad);
		}
	}
}
