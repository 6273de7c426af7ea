/*
 * Settings panel for ring size, touch-area size and the combo display. Size buttons change the
 * shared GameSceneRing values in steps of 0.05 and clamp them to the range 0.5 to 1. They then
 * show the values as percentages and call UpdateDimensions, so changes are visible at once.
 * Touch-area changes also make each ring button show its touch area. Nothing is saved until OK,
 * which writes all three settings before the dismiss animation returns to the menu.
 */
using UnityEngine;

public class CalibrationSceneInterfacePanel : MonoBehaviour 
{
	public GameObject menuPanelObject;
	public UILabel ringSizeLabel;
	public UILabel touchAreaLabel;
	public UILabel comboDisplayLabel;
	public bool enableComboDisplay;

	void Start () 
	{
		// The combo display defaults to enabled when no preference exists, and any nonzero stored
		// int counts as enabled.
		enableComboDisplay = PlayerPrefs.GetInt ("EnableComboDisplay", 1) != 0;
		// Sizes are fractions shown as whole percentages, so 0.75 reads as "75%".
		ringSizeLabel.text = string.Format ("{0:0}%", GameSceneRing.instance.ringSize * 100f);
		touchAreaLabel.text = string.Format ("{0:0}%", GameSceneRing.instance.touchAreaSize * 100f);
		comboDisplayLabel.text = Localization.Get(enableComboDisplay ? "$enabled" : "$disabled");
	}

	public void OnIncreaseRingSizeButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		GameSceneRing.instance.ringSize += 0.05f;
		// Keeps the ring size at most 1: from 0.98 a press gives 1.03, which is reset to 1.
		if (GameSceneRing.instance.ringSize > 1f) {
			GameSceneRing.instance.ringSize = 1f;
		}
		ringSizeLabel.text = string.Format ("{0:0}%", GameSceneRing.instance.ringSize * 100f);
		GameSceneRing.instance.UpdateDimensions ();
	}

	public void OnDecreaseRingSizeButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		GameSceneRing.instance.ringSize -= 0.05f;
		// From 0.5 a press gives 0.45, which is reset to 0.5, so the label still reads 50%.
		if (GameSceneRing.instance.ringSize < 0.5f) {
			GameSceneRing.instance.ringSize = 0.5f;
		}
		ringSizeLabel.text = string.Format ("{0:0}%", GameSceneRing.instance.ringSize * 100f);
		GameSceneRing.instance.UpdateDimensions ();
	}

	public void OnIncreaseTouchAreaSizeButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		GameSceneRing.instance.touchAreaSize += 0.05f;
		if (GameSceneRing.instance.touchAreaSize > 1f) {
			GameSceneRing.instance.touchAreaSize = 1f;
		}
		touchAreaLabel.text = string.Format ("{0:0}%", GameSceneRing.instance.touchAreaSize * 100f);
		GameSceneRing.instance.UpdateDimensions ();
		foreach (GameSceneRingButton button in GameSceneRing.instance.buttons) {
			button.ShowTouchArea ();
		}
	}

	public void OnDecreaseTouchAreaSizeButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		GameSceneRing.instance.touchAreaSize -= 0.05f;
		if (GameSceneRing.instance.touchAreaSize < 0.5f) {
			GameSceneRing.instance.touchAreaSize = 0.5f;
		}
		touchAreaLabel.text = string.Format ("{0:0}%", GameSceneRing.instance.touchAreaSize * 100f);
		GameSceneRing.instance.UpdateDimensions ();
		foreach (GameSceneRingButton button in GameSceneRing.instance.buttons) {
			button.ShowTouchArea ();
		}
	}

	public void OnToggleComboDisplayButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		// Only this panel's flag changes here; the choice takes effect in storage only when OK
		// saves it.
		enableComboDisplay = !enableComboDisplay;
		comboDisplayLabel.text = Localization.Get(enableComboDisplay ? "$enabled" : "$disabled");
	}

	public void OnOKButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		PlayerPrefs.SetFloat ("Settings/OutputRingSize", GameSceneRing.instance.ringSize);
		PlayerPrefs.SetFloat ("Settings/TouchAreaSize", GameSceneRing.instance.touchAreaSize);
		PlayerPrefs.SetInt ("EnableComboDisplay", enableComboDisplay ? 1 : 0);
		PlayerPrefs.Save ();
		GetComponent<CalibrationScenePanelAnimator>().Dismiss(ActivateMenuPanel);
	}

	void ActivateMenuPanel ()
	{
		menuPanelObject.SetActive(true);
	}
}
