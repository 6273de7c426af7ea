/*
 * Handles the tap-to-play panel on the title screen. A tap enters the game at once if
 * initialisation has reached Loaded; otherwise it starts loading toward Initialized and then polls
 * the init manager each frame until that state arrives. Entering opens the login panel, the
 * beginner scene, or loading of the Enter state, depending on the player's saved progress.
 */
using UnityEngine;

public class TitleSceneTapToPlayPanel : MonoBehaviour
{
	public TitleSceneInitManager	initManager;
	public UILabel					label;
	public bool						listenToInitManager	= false;

	void Update ()
	{
		if (listenToInitManager)
		{
			if ((int)initManager.currentState >= (int)TitleSceneInitManager.State.Initialized)
			{
				if (initManager.currentState == TitleSceneInitManager.State.Initialized)
				{
					// The flag is cleared first so that entry runs once, not on every later frame.
					listenToInitManager = false;
					EnterMenuOrBeginnerScene ();
					Dismiss ();
				}
				else if (initManager.currentState == TitleSceneInitManager.State.Enter)
				{
					Dismiss ();
				}
			}
			else
			{
				label.text = Localization.Get ("Title_Stage_Preparing");
			}
		}
	}

	//------------------------------------------------------------------------------
	// Events.
	//------------------------------------------------------------------------------
	public void OnPressed ()
	{
		if ((int)initManager.currentState >= (int)TitleSceneInitManager.State.Loaded)
		{
			EnterMenuOrBeginnerScene ();
		}
		else
		{
			initManager.StartLoading (TitleSceneInitManager.State.Initialized);
			listenToInitManager = true;
		}
	}

	//------------------------------------------------------------------------------
	void EnterMenuOrBeginnerScene ()
	{
		Dismiss ();

		if (GlobalVariables.GetPlayerId () == 0)
		{// 還沒登入遊戲。
			SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
			TitleSceneUI.instance.loginPanel.gameObject.SetActive (true);
		}
		else if (SceneParameters.Title.beginnerSceneProgressStep < 99999)
		{
			// Example: a stored progress step of 3 starts the beginner scene from step 3, while a
			// step of 99999 or more skips it.
			SceneParameters.Beginner.startFromStep = SceneParameters.Title.beginnerSceneProgressStep;
			TitleSceneUI.instance.RequestEnterBeginnerScene ();
		}
		else
		{
			SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
			initManager.StartLoading (TitleSceneInitManager.State.Enter);
		}
	}

	public void Dismiss ()
	{
		GetComponent<Animator>().SetBool ("Show", false);
	}
}
