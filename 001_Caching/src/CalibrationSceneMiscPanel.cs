/*
 * Holds the pause-on-lag setting for the calibration scene. Start loads it from PlayerPrefs and
 * shows the matching localized label. The toggle only flips the in-memory flag, and OK writes it
 * back and saves before dismissing the panel.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class CalibrationSceneMiscPanel : MonoBehaviour
{
    public UILabel pauseOnLagLabel;

    public bool enablePauseOnLag;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public CalibrationSceneMiscPanel () {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Start()
    {
        // With no stored key the default of 1 makes the setting enabled, and any nonzero stored
        // value also counts as enabled.
        enablePauseOnLag = PlayerPrefs.GetInt(Defs.PauseOnLag, 1) != 0;
        UpdateLabels();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateLabels()
    {
        pauseOnLagLabel.text = Localization.Get(enablePauseOnLag ? "Enable Pause on Lag" : "Disabled Pause on Lag");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnToggleNoteEffectButtonPressed()
    {
        enablePauseOnLag = !enablePauseOnLag;
        UpdateLabels();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnOKButtonPressed()
    {
        // Stored as 1 or 0, which Start reads back through its nonzero test.
        PlayerPrefs.SetInt(Defs.PauseOnLag, enablePauseOnLag ? 1 : 0);
        PlayerPrefs.Save();
        GetComponent<CalibrationScenePanelAnimator>().Dismiss();
    }
}
