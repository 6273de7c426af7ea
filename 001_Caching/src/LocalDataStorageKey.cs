/// <summary>
/// PlayerPrefs keys of locally stored settings.
/// </summary>
public static class LocalDataStorageKey
{
	public static class Setting
	{
		// PlayerPrefs int, 1 (the default) shows the combo counter; written by
		// CalibrationSceneInterfacePanel.
		public const string showComboCounter = "EnableComboDisplay";
	}
}
