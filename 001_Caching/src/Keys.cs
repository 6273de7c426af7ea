using JLSGUbWRWlHBPFk832;

/// <summary>
/// PlayerPrefs keys and animator parameter names of the settings panel. The preference keys are
/// the ones their readers use (MusicManager, SoundEffectPlayer, GameSceneAnswerSoundManager,
/// GlobalVariables.ReadPerferedLanguage).
/// </summary>
public static class Keys
{
	public const string musicVolumePreferenceKey = "PreferredMusicVolume";
	public const string soundVolumePreferenceKey = "EffectVolume";
	public const string answerSoundVolumePreferenceKey = "SettingsMenu_answerSoundVolume";
	public static readonly string languagePreferenceKey = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246640);

	// Animator bools, one per settings tab, and the trigger that closes the panel.
	public const string calibrationTab = "calibrationTab";
	public const string volumeTab = "volumeTab";
	public const string tutorialTab = "tutorialTab";
	public const string contactUsTab = "contactUsTab";
	public const string toDismiss = "toDismiss";
}
