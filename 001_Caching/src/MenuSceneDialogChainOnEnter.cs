using UnityEngine;
/// <summary>
/// Runs the on-enter dialogs in a fixed order. Each step starts the next one when its dialog is
/// dismissed or skipped.
/// </summary>
public class MenuSceneDialogChainOnEnter : MonoBehaviour
{
	public MenuSceneIntentManager intentManager;
	
	/// <summary>
	/// Static, so the news popup is shown at most once per run even if the menu scene is loaded
	/// again.
	/// </summary>
	public static bool shownNewsPopup;
	
	public static bool completed;
	
	void Start()
	{
		Invoke(nameof(AttemptPopup), 0f);
	}
	
	void AttemptPopup()
	{
		NewsConfig news = GlobalVariables.news;
		if (news.hasPopup && !shownNewsPopup && news.popupUrl.ToString().Trim() != string.Empty)
		{
			SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(257914));
			SpecialScreenCreator.instance.CreateWebViewScreen(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(257944)), news.popupUrl, ShowProfitSummaryDialog);
			shownNewsPopup = true;
		}
		else
		{
			ShowProfitSummaryDialog();
		}
	}
	
	void ShowProfitSummaryDialog()
	{
		if (SceneParameters.Menu.profitSummaries != null)
		{
			DialogCreator.instance.CreateProfitSummaryDialog(SceneParameters.Menu.profitSummaries, OnProfitSummaryDialogDismissed);
			// Cleared so the same summaries are not shown again on the next menu entry.
			SceneParameters.Menu.profitSummaries = null;
		}
		else
		{
			OnProfitSummaryDialogDismissed();
		}
	}
	
	void OnProfitSummaryDialogDismissed()
	{
		ShowCalibrationPromptIfNecessary();
	}
	
	void ShowCalibrationPromptIfNecessary()
	{
		// Defaults to 1, so the prompt appears on first launch. Either answer stores 0, so it is
		// asked only once.
		bool showPrompt = PlayerPrefs.GetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(257994), 1) != 0;
		if (showPrompt)
		{
			DialogCreator.instance.CreateConfirmDialog(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258046)), OnCalibrationAccepted, OnCalibrationRefused);
		}
		else
		{
			OnCalibrationRefused();
		}
	}
	
	void OnCalibrationAccepted()
	{
		// Accepting ends the chain here. The rating, intent and recommendation steps do not run.
		MenuScene.instance.StartCalibration();
		PlayerPrefs.SetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(257994), 0);
		PlayerPrefs.Save();
	}
	
	void OnCalibrationRefused()
	{
		ShowRateDialogIfNecessary();
		PlayerPrefs.SetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(257994), 0);
		PlayerPrefs.Save();
	}
	
	void ShowRateDialogIfNecessary()
	{
		if (PlayerPrefs.GetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258124), 0) == 0)
		{
			int count = PlayerPrefs.GetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258138), 0);
			// Prompts only on multiples of ten, such as 10, 20 and 30, and never at 0. Other
			// platforms skip the prompt.
			if (count != 0 && count % 10 == 0
				&& (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
			{
				DialogCreator.instance.CreateConfirmDialog(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258174)), StartRating, OnRateDialogDismissed);
				return;
			}
		}
		OnRateDialogDismissed();
	}
	
	void OnRateDialogDismissed()
	{
		if (!intentManager.HandleIntent())
		{
			ShowRecommendationDialogIfNecessary();
		}
		// Set whether or not an intent was handled.
		completed = true;
	}
	
	void ShowRecommendationDialogIfNecessary()
	{
		if (SceneParameters.Menu.pendingRecommendation == null)
			return;
		Recommendation recommendation = SceneParameters.Menu.pendingRecommendation;
		MenuSceneRecommendationManager.instance.HandleRecommendation(recommendation);
		SceneParameters.Menu.pendingRecommendation = null;
	}
	
	void StartRating()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(247670));
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(247764));
		}
		// Once set, ShowRateDialogIfNecessary never prompts again.
		PlayerPrefs.SetInt(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258124), 1);
		PlayerPrefs.Save();
	}
}
