/*
 * Drives the menu's settings panel, which has five tabs (calibration, volume, language, tutorial,
 * contact us) and a close path. Each tab handler records the open tab in `tab`, highlights one tab
 * button, sets one matching Animator bool and dismisses the mascot. Volume sliders write
 * PlayerPrefs only while the volume tab is open. Language buttons store the choice globally and in
 * PlayerPrefs, then tell the menu UI, the news images and the social-button layout to refresh.
 * Closing takes two steps: the first dismiss closes an open tab, and a later one plays the exit
 * animation before the object is destroyed.
 */
using UnityEngine;

public class MenuSceneSettingsPanel : MenuScenePanel
{
	/// <summary>
	/// The tab handlers index this array from 0 to 4, so it needs at least five entries or they
	/// throw IndexOutOfRangeException.
	/// </summary>
	public MenuSceneTabButton[] tabButtons;
	/// <summary>
	/// Starts as whatever the inspector holds. Tab.None means no tab is open. The slider handlers
	/// and OnDismissButtonPressed both branch on this value.
	/// </summary>
	public Tab tab;
	public UISlider musicVolumeSlider;
	public UILabel musicLabel;
	public UISlider soundVolumeSlider;
	public UILabel soundLabel;
	public UISlider answerSoundVolumeSlider;
	public UILabel answerSoundLabel;
	public UILabel versionLabel;
	/// <summary>
	/// The order must follow GlobalVariables.Language: button i is highlighted only when i equals
	/// the integer value of the current language.
	/// </summary>
	public MenuSceneTabButton[] languageButtons;
	public MenuSceneNewsImageManager newsImageManager;
	public MenuSceneSettingsPanelMascot mascot;

    /// <summary>
    /// OnLanguageChanged shows, hides and repositions these three buttons for the current language.
    /// </summary>
    public GameObject facebookButtonObject;
    public GameObject weiboButtonObject;
    public GameObject twitterButtonObject;

    public void Start()
    {
		// Falls back to the shared instance when none is assigned in the inspector. Every language
		// handler calls newsImageManager.OnLanguageChanged, so this must end up non-null.
		if(newsImageManager == null)
		{
			newsImageManager = MenuSceneNewsImageManager.instance;
		}

		// With no stored value, each slider starts at 0.7.
		musicVolumeSlider.value = PlayerPrefs.GetFloat(Keys.musicVolumePreferenceKey, 0.7f);
		soundVolumeSlider.value = PlayerPrefs.GetFloat(Keys.soundVolumePreferenceKey, 0.7f);
		answerSoundVolumeSlider.value = PlayerPrefs.GetFloat(Keys.answerSoundVolumePreferenceKey, 0.7f);

        if(Application.platform == RuntimePlatform.Android)
        {
            answerSoundVolumeSlider.gameObject.SetActive(false);
        }
        answerSoundVolumeSlider.gameObject.SetActive(false);

		// The label shows the slider value as a whole percentage. The default 0.7 gives
		// Mathf.Round(70) = 70, then the percent symbol.
		musicLabel.text = Mathf.Round(musicVolumeSlider.value * 100) + Strings.percentSymbol;
		soundLabel.text = Mathf.Round(soundVolumeSlider.value * 100) + Strings.percentSymbol;
		answerSoundLabel.text = Mathf.Round(answerSoundVolumeSlider.value * 100) + Strings.percentSymbol;

		// Highlights exactly the button whose index matches the current language enum value and
		// clears all the others.
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}

		versionLabel.text = Strings.version;

        // Lays out the social buttons for the language loaded at startup. Language changes call
        // the same method again later.
        OnLanguageChanged();
    }

	public void OnEnable()
	{

	}

	/// <summary>
	/// Every tab handler follows the same pattern: set `tab`, select one of the five tab buttons,
	/// set the five Animator bools so only this tab's bool is true, and dismiss the mascot.
	/// </summary>
	public void OnCalibrationButtonPressed()
	{
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		tab = Tab.Calibration;

        tabButtons[0].SetSelected(true);
		tabButtons[1].SetSelected(false); // Volume tab
		tabButtons[2].SetSelected(false); // Language tab
		tabButtons[3].SetSelected(false); // Tutorial tab
        tabButtons[4].SetSelected(false); // Contact us tab

        // GetComponent is looked up on each call, so an Animator must sit on this same GameObject.
        // Leaving any of the five bools true would leave two tab states active in the Animator.
        GetComponent<Animator>().SetBool(Keys.calibrationTab, true);
        GetComponent<Animator>().SetBool(Keys.volumeTab, false);
        GetComponent<Animator>().SetBool(Keys.languagePreferenceKey, false);
        GetComponent<Animator>().SetBool(Keys.tutorialTab, false);
        GetComponent<Animator>().SetBool(Keys.contactUsTab, false);
		mascot.Dismiss();
	}

	public void OnStartCalibrationButtonPressed()
	{
		SoundEffectPlayer.instance.PlayWhiteOutSfx();
		// Hands control to the menu scene to begin calibration. The panel itself does not change
		// state here.
		MenuScene.instance.StartCalibration();
	}

	public void OnVolumeButtonPressed()
	{
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		tab = Tab.Volume;

		tabButtons[0].SetSelected(false); // Calibration tab
		tabButtons[1].SetSelected(true);
		tabButtons[2].SetSelected(false); // Language tab
		tabButtons[3].SetSelected(false); // Tutorial tab
        tabButtons[4].SetSelected(false); // Contact us tab

        GetComponent<Animator>().SetBool(Keys.calibrationTab, false);
        GetComponent<Animator>().SetBool(Keys.volumeTab, true);
        GetComponent<Animator>().SetBool(Keys.languagePreferenceKey, false);
        GetComponent<Animator>().SetBool(Keys.tutorialTab, false);
        GetComponent<Animator>().SetBool(Keys.contactUsTab, false);
		mascot.Dismiss();
	}
	
	public void OnMusicVolumeSliderValueChanged()
	{
		// Ignores slider changes whenever the volume tab is not the open tab, including while
		// `tab` is still None. In that case nothing is saved or played.
		if(tab != Tab.Volume)
		{
			return;
		}
		
		float newVolume = musicVolumeSlider.value;
		
		musicLabel.text = Mathf.Round(musicVolumeSlider.value * 100) + Strings.percentSymbol;

        // Saves the value and flushes PlayerPrefs right away, then asks the music player to apply
        // the stored volume.
        PlayerPrefs.SetFloat(Keys.musicVolumePreferenceKey, newVolume);
		PlayerPrefs.Save();
        MenuSceneMusicPlayer.instance.UpdatePreferredMusicVolume();
	}
	
	public void OnSoundVolumeSliderValueChanged()
	{
		if(tab != Tab.Volume)
		{
			return;
		}
		
		float newVolume = soundVolumeSlider.value;
		
		soundLabel.text = Mathf.Round(soundVolumeSlider.value * 100) + Strings.percentSymbol;
		PlayerPrefs.SetFloat(Keys.soundVolumePreferenceKey, newVolume);
		PlayerPrefs.Save();
		// Applies the new effects volume first, so the coin sound that follows plays at the level
		// just chosen as a sample.
		SoundEffectPlayer.instance.UpdateVolume();
		
		SoundEffectPlayer.instance.PlayCoinSfx();
	}
	
	public void OnAnswerSoundVolumeSliderValueChanged()
	{
		if(tab != Tab.Volume)
		{
			return;
		}
		
		// This value is only stored. No player is told to update, so it takes effect wherever the
		// stored value is next read.
		float newVolume = answerSoundVolumeSlider.value;
		
		answerSoundLabel.text = Mathf.Round(answerSoundVolumeSlider.value * 100) + Strings.percentSymbol;
		PlayerPrefs.SetFloat(Keys.answerSoundVolumePreferenceKey, newVolume);
		PlayerPrefs.Save();
	}
	
	public void OnLanguageButtonPressed()
	{
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		tab = Tab.Language;

        tabButtons[0].SetSelected(false); // Calibration tab
        tabButtons[1].SetSelected(false); // Volume tab
		tabButtons[2].SetSelected(true);
        tabButtons[3].SetSelected(false); // Tutorial tab
        tabButtons[4].SetSelected(false); // Contact us tab

        GetComponent<Animator>().SetBool(Keys.calibrationTab, false);
        GetComponent<Animator>().SetBool(Keys.volumeTab, false);
        GetComponent<Animator>().SetBool(Keys.languagePreferenceKey, true);
        GetComponent<Animator>().SetBool(Keys.tutorialTab, false);
        GetComponent<Animator>().SetBool(Keys.contactUsTab, false);
		mascot.Dismiss();
	}

	/// <summary>
	/// Every language handler runs the same steps in the same order. It sets the enum and the
	/// Localization language, saves the preference string, re-highlights the language buttons, then
	/// calls ReadPerferedLanguage and notifies MenuSceneUI, the news images and this panel's social
	/// layout. Saving happens before ReadPerferedLanguage, so anything that call reads from
	/// PlayerPrefs already sees the new choice.
	/// </summary>
	public void OnEnglishButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Eng;
		Localization.language = Strings.englishLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.english);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence as OnEnglishButtonPressed, for GlobalVariables.Language.Cht.
	/// </summary>
	public void OnChineseTraditionalButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Cht;
		Localization.language = Strings.chineseTraditionalLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.chineseTraditional);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence, for Chs. OnLanguageChanged then shows two social buttons side by side.
	/// </summary>
	public void OnChineseSimplifiedButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Chs;
		Localization.language = Strings.chineseSimplifiedLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.chineseSimplified);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence, for Jpn. This is the other language that gets a two-button social layout.
	/// </summary>
	public void OnJapaneseButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Jpn;
		Localization.language = Strings.japaneseLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.japanese);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence, for Kor.
	/// </summary>
	public void OnKoreanButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Kor;
		Localization.language = Strings.koreanLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.korean);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
        OnLanguageChanged(); 
	}

	/// <summary>
	/// Same sequence, for Eso.
	/// </summary>
	public void OnLatinAmericaSpanishButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Eso;
		Localization.language = Strings.latinAmericaSpanishLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.latinAmericaSpanish);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence, for Ptb.
	/// </summary>
	public void OnBrazilianPortugueseButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Ptb;
		Localization.language = Strings.brazilianPortugueseLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.brazilianPortuguese);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence, for Deu.
	/// </summary>
	public void OnGermanButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Deu;
		Localization.language = Strings.germanLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.german);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Same sequence, for Rus.
	/// </summary>
	public void OnRussianButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		GlobalVariables.language = GlobalVariables.Language.Rus;
		Localization.language = Strings.russianLocalization;
		PlayerPrefs.SetString(Keys.languagePreferenceKey, Strings.russian);
		PlayerPrefs.Save();
		for(int i = 0; i < languageButtons.Length; i ++)
		{
			languageButtons[i].SetSelected((int)GlobalVariables.language == i);
		}
		GlobalVariables.ReadPerferedLanguage();
		MenuSceneUI.instance.OnLanguageChanged();
		newsImageManager.OnLanguageChanged();
		OnLanguageChanged();
	}

	/// <summary>
	/// Selects tab button 3 and sets only the tutorial Animator bool to true.
	/// </summary>
	public void OnTutorialButtonPressed()
	{
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        tab = Tab.ContactUs;

        tabButtons[0].SetSelected(false); // Calibration tab
        tabButtons[1].SetSelected(false); // Volume tab
        tabButtons[2].SetSelected(false); // Language tab
        tabButtons[3].SetSelected(true);
        tabButtons[4].SetSelected(false); // Contact us tab

        GetComponent<Animator>().SetBool(Keys.calibrationTab, false);
        GetComponent<Animator>().SetBool(Keys.volumeTab, false);
        GetComponent<Animator>().SetBool(Keys.languagePreferenceKey, false);
        GetComponent<Animator>().SetBool(Keys.tutorialTab, true);
        GetComponent<Animator>().SetBool(Keys.contactUsTab, false);
		mascot.Dismiss();
	}

	public void OnStartTutorialButtonPressed()
	{
		SoundEffectPlayer.instance.PlayWhiteOutSfx();
		// Hands control to the menu scene to begin the tutorial.
		MenuScene.instance.StartTutorial();
	}

	public void OnContactUsButtonPressed()
	{
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		tab = Tab.ContactUs;

		tabButtons[0].SetSelected(false); // Calibration tab
		tabButtons[1].SetSelected(false); // Volume tab
		tabButtons[2].SetSelected(false); // Language tab
        tabButtons[3].SetSelected(false); // Tutorial tab
		tabButtons[4].SetSelected(true);

        GetComponent<Animator>().SetBool(Keys.calibrationTab, false);
        GetComponent<Animator>().SetBool(Keys.volumeTab, false);
        GetComponent<Animator>().SetBool(Keys.languagePreferenceKey, false);
        GetComponent<Animator>().SetBool(Keys.tutorialTab, false);
        GetComponent<Animator>().SetBool(Keys.contactUsTab, true);
		mascot.Dismiss();
	}

	public void OnStartContactUsButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		// Fills the contact URL format with the player's display id, the stored language name in
		// lower case (English when none is stored), the platform enum name, and the literal 71.
		// The result is appended to the contact page base URL from the config.
		string url = string.Format(Strings.contactUsUrlParameters, GlobalVariables.player.displayId, PlayerPrefs.GetString(Keys.languagePreferenceKey, Strings.english).ToLower(), Application.platform.ToString(), 71);
		Application.OpenURL(GlobalVariables.config.contactUsPageUrl + url);
	}

    /// <summary>
    /// Each of the three social handlers opens a fixed external page through Application.OpenURL.
    /// Unlike the other buttons, they play no sound effect.
    /// </summary>
    public void OnFacebookButtonPressed()
    {
        Application.OpenURL("https://www.facebook.com/examplegames");
    }

    public void OnTwitterButtonPressed()
    {
        Application.OpenURL("https://twitter.com/examplegames");
    }

    public void OnWeiboButtonPressed()
    {
        Application.OpenURL("http://www.weibo.com/examplegames");
    }

    public void OnDismissButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		// First stage of closing: if a tab is open, clear the selection and all five Animator
		// bools, then return without dismissing the panel.
		if(tab != Tab.None)
		{
			tab = Tab.None;
			tabButtons[0].SetSelected(false);
			tabButtons[1].SetSelected(false);
			tabButtons[2].SetSelected(false);
			tabButtons[3].SetSelected(false);
			tabButtons[4].SetSelected(false);
			GetComponent<Animator>().SetBool(Keys.calibrationTab, false);
			GetComponent<Animator>().SetBool(Keys.volumeTab, false);
			GetComponent<Animator>().SetBool(Keys.languagePreferenceKey, false);
			GetComponent<Animator>().SetBool(Keys.tutorialTab, false);
			GetComponent<Animator>().SetBool(Keys.contactUsTab, false);
			return;
		}

		// Second stage, reached only when no tab is open. It starts the exit animation. The object
		// is not torn down until OnDismissAnimationCompleted is called.
		GetComponent<Animator>().SetTrigger(Keys.toDismiss);
		mascot.Dismiss();
	}

	public void OnDismissAnimationCompleted()
	{
		// Invoke finds the method by its string name, so renaming
		// OnDismissAnimationCompletedDelayed silently stops the teardown.
		Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
	}

	private void OnDismissAnimationCompletedDelayed()
	{
		// Removes the whole panel object and then asks Unity to release assets that are no longer
		// referenced.
		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// Keeps the visible social buttons centred around x = 0. For Chs, the weibo button goes to -75
    /// and facebook to +75. For Jpn, facebook goes to -75 and twitter to +75. Every other language
    /// shows only facebook, at 0.
    /// </summary>
    private void OnLanguageChanged()
    {
        if (GlobalVariables.language == GlobalVariables.Language.Chs)
        {
            weiboButtonObject.SetActive(true);
            weiboButtonObject.transform.localPosition = new Vector3(-75.0f, 0.0f, 0.0f);
            facebookButtonObject.SetActive(true);
            facebookButtonObject.transform.localPosition = new Vector3(75.0f, 0.0f, 0.0f);
            twitterButtonObject.SetActive(false);
        }
        else if (GlobalVariables.language == GlobalVariables.Language.Jpn)
        {
            weiboButtonObject.SetActive(false);
            facebookButtonObject.SetActive(true);
            facebookButtonObject.transform.localPosition = new Vector3(-75.0f, 0.0f, 0.0f);
            twitterButtonObject.SetActive(true);
            twitterButtonObject.transform.localPosition = new Vector3(75.0f, 0.0f, 0.0f);
        }
        else
        {
            weiboButtonObject.SetActive(false);
            facebookButtonObject.SetActive(true);
            facebookButtonObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            twitterButtonObject.SetActive(false);
        }

    }

    /// <summary>
    /// None means the tab list is shown with no tab open. Both dismiss paths treat it as the state
    /// where the next dismiss closes the panel.
    /// </summary>
    public enum Tab
	{
		None,
		Calibration,
		Volume,
		Language,
		ContactUs
	}

	public override void HandleBackButton()
	{
		// The hardware back button follows the same two-step path as the dismiss button: the first
		// press closes an open tab, and the next press dismisses the panel.
		OnDismissButtonPressed();
	}
}
