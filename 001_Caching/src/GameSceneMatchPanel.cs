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
		// Every key read below must be present with the cast type or Start throws.
		var states = SceneParameters.Game.matchPanelStates;

		isMultiplayer = (bool)states["for_battle"];
		GetComponent <Animator>().SetBool("is_multiplayer", isMultiplayer);

		if (!isMultiplayer)
		{
			leftCard.gameObject.SetActive(false);
			rightCard.gameObject.SetActive(false);
			loadingView.gameObject.SetActive(false);
		}

		// Win counters show only for lobby matches that are also multiplayer.
		leftArenaWinDisplayTransform.gameObject.SetActive((bool)states["lobby"] && isMultiplayer);
		rightArenaWinDisplayTransform.gameObject.SetActive((bool)states["lobby"] && isMultiplayer);
		leftArenaWinLabel.text = (string)states["arena_win_label"];
		rightArenaWinLabel.text = (string)states["opponent_arena_win_label"];

		leftCard.player = (Player)states["player"];
		leftCard.needUpdate = true;

		rightCard.player = (Player)states["opponent"];
		rightCard.needUpdate = true;

		coverRenderer.sprite2D = (Sprite)states["cover_sprite"];
		difficultyRenderer.sprite2D = (Sprite)states["difficulty_sprite"];

		coverCasualIconRenderer.gameObject.SetActive((bool)states["for_battle"]);
		coverArenaIconRenderer.gameObject.SetActive((bool)states["for_battle"]);

		coverGameModeLabel.text = (string)states["game_mode_label"];
		noCollectionViewLabel.text = (string)states["no_collection_view_label"];

		// Keeps reporting to the server until it replies that the game may start or the match was
		// cancelled.
		GetComponent <GameSceneMatchPanelRepeativeAPICaller>().StartReportEnteredGameScene();
	}

	void Update ()
	{
	}

	public void Dismiss ()
	{
		GetComponent <Animator>().SetBool("is_visible", false);
	}

	/// <summary>
	/// Called when the dismiss animation ends; the game starts only then and the panel is
	/// destroyed.
	/// </summary>
	public void OnDismissAnimationCompleted ()
	{
		GameSceneGameManager.instance.StartGame ();
		UnityEngine.Object.Destroy (gameObject);
	}

	public void OnReportEnterGameSceneSuccess(int battlePoint, bool canStart, bool matchCancelled)
	{
		if (canStart)
		{
			// Single play starts straight away; multiplayer waits for Photon and shows the battle
			// point meanwhile.
			if (!isMultiplayer)
			{
				Dismiss ();
			}
			else
			{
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
