/*
 * Button handlers for a calibration menu panel. Each one plays the positive button sound, then
 * asks the CalibrationScenePanelAnimator on the same GameObject to dismiss this panel, passing a
 * callback for the chosen action. The callbacks either activate one of three sub-panel GameObjects
 * assigned in the inspector, or, for OK, play the white-out sound and request the switch to the
 * menu scene. SoundEffectPlayer and CalibrationSceneUI are reached through static instance fields,
 * so both must be set when a button is pressed.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

public class CalibrationSceneMenuPanel : MonoBehaviour
{
    public GameObject delayPanelObject;
    public GameObject interfacePanelObject;
    public GameObject notePanelObject;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public CalibrationSceneMenuPanel () {}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDelayButtonPressedPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // The panel is not activated here; ActivateDelayPanel is only handed to Dismiss as the
        // action to invoke.
        GetComponent<CalibrationScenePanelAnimator>().Dismiss(new Action(ActivateDelayPanel));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInterfaceButtonPressedPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        GetComponent<CalibrationScenePanelAnimator>().Dismiss(new Action(ActivateInterfacePanel));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnNoteButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        GetComponent<CalibrationScenePanelAnimator>().Dismiss(new Action(ActivateNotePanel));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnOKButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        GetComponent<CalibrationScenePanelAnimator>().Dismiss(new Action(SwitchToMenuScene));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ActivateDelayPanel()
    {
        // An unassigned panel field throws when this callback runs, after the sound has already
        // played.
        delayPanelObject.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ActivateInterfacePanel()
    {
        interfacePanelObject.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ActivateNotePanel()
    {
        notePanelObject.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void SwitchToMenuScene()
    {
        // The white-out sound plays before the scene switch is requested.
        SoundEffectPlayer.instance.PlayWhiteOutSfx();
        CalibrationSceneUI.instance.RequestSwitchToMenuScene();
    }
}
