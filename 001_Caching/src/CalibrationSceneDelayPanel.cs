/*
 * Lets the player adjust the audio calibration offset, which is held in seconds under the
 * "CalibrationTime" preference. It can be changed in 10 ms steps or by an automatic calibrator
 * screen. Manual steps reach MusicManager at once but are saved only on OK. An accepted automatic
 * result is pushed to MusicManager, saved, and then reloaded through Start. Music is muted while
 * the calibrator runs, and its earlier volume is restored on success or failure.
 */
using UnityEngine;
using System;

public class CalibrationSceneDelayPanel : MonoBehaviour
{
	public GameObject menuPanelObject;
	public UILabel delayLabel;
	public float calibrationTime;
	public Calibrator calibrator;
	public float pendingDelay;
	public float musicPlayerVolumeBeforeMute;
	public AudioSource musicPlayer;

	void Start () 
	{
		calibrationTime = PlayerPrefs.GetFloat ("CalibrationTime", 0f);
		UpdateLabels ();
	}

	void UpdateLabels ()
	{
		// Stored seconds are shown negated in milliseconds, so a stored -0.01 reads as "10ms".
		delayLabel.text = String.Format ("{0:0}ms", -calibrationTime * 1000f);
	}

	public void OnIncreaseDelayButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		// Raising the shown delay lowers the stored value because the label negates it, so -0.02
		// becomes -0.03 and reads as 30ms.
		calibrationTime -= 0.01f;
		MusicManager.instance.calibrationTime = calibrationTime;
		UpdateLabels ();
	}

	public void OnDecreaseDelayButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		calibrationTime += 0.01f;
		MusicManager.instance.calibrationTime = calibrationTime;
		UpdateLabels ();
	}

	public void OnOKButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		PlayerPrefs.SetFloat("CalibrationTime", calibrationTime);
		PlayerPrefs.Save ();
		// The menu panel is reactivated only when the dismiss animation calls back.
		GetComponent<CalibrationScenePanelAnimator>().Dismiss(ActivateMenuPanel);
	}

	void ActivateMenuPanel ()
	{
		menuPanelObject.SetActive(true);
	}
	
	public void OnAutoButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		musicPlayerVolumeBeforeMute = musicPlayer.volume;
		musicPlayer.volume = 0f;
		SpecialScreenCreator.instance.CreateCalibratorScreen (OnCalibrationScreenSuccess, OnCalibrationScreenFailure);
	}
	
	public void OnCalibrationScreenSuccess (float delay)
	{
		// Kept until the player confirms the dialog, when ApplyPendingDelay reads it; declining
		// leaves the current offset unchanged.
		pendingDelay = delay;
		DialogCreator.instance.CreateConfirmDialog (string.Format(Localization.Get("$applyDelay"), -delay), ApplyPendingDelay, null);
		musicPlayer.volume = musicPlayerVolumeBeforeMute;
	}
	
	public void ApplyPendingDelay ()
	{
		MusicManager.instance.calibrationTime = pendingDelay;
		PlayerPrefs.SetFloat("CalibrationTime", pendingDelay);
		PlayerPrefs.Save ();
		// Re-running Start reloads calibrationTime from the preference that was just saved and
		// refreshes the label.
		Start ();
	}
	
	public void OnCalibrationScreenFailure ()
	{
		// Confirming this error dialog starts the automatic calibration again, muting the music
		// once more.
		ConfirmDialog confirmDialog = DialogCreator.instance.CreateConfirmDialog (Localization.Get ("$calibrationError"), OnAutoButtonPressed, null);
		confirmDialog.isSad = true;
		musicPlayer.volume = musicPlayerVolumeBeforeMute;
	}
}
