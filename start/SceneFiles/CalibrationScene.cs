// The start program's stand-in for the calibration scene's file: the looping tutorial song on the ring,
// the menu panel and its delay, interface, note and misc panels (the sub-panels start hidden).
using System.Linq;
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool calibrationScene = Register("CalibrationScene", () =>
	{
		RingParts(typeof(CalibrationSceneNoteManager));
		Roots(typeof(CalibrationSceneGameManager), typeof(CalibrationSceneUI), typeof(CalibrationSceneMenuPanel), typeof(CalibrationSceneDelayPanel),
			typeof(CalibrationSceneInterfacePanel), typeof(CalibrationSceneNotePanel), typeof(CalibrationSceneMiscPanel), typeof(ExitingMask), typeof(SceneDestroyer));
		Wiring.StartInactive.UnionWith(new[] { typeof(CalibrationSceneDelayPanel), typeof(CalibrationSceneInterfacePanel), typeof(CalibrationSceneNotePanel), typeof(CalibrationSceneMiscPanel) });
		Wiring.Values["CalibrationSceneDelayPanel.calibrator"] = null; // the calibrator lives in the calibrator screen
		Wiring.Values["CalibrationSceneGameManager.audio"] = AudioClip.Create("PlayerTutorialSong", 20f);
		Wiring.Values["CalibrationSceneUI.menuPanelObject"] = Wiring.Root<CalibrationSceneMenuPanel>().gameObject;
		Wiring.Values["CalibrationSceneDelayPanel.menuPanelObject"] = Wiring.Root<CalibrationSceneMenuPanel>().gameObject;
		Wiring.Values["CalibrationSceneInterfacePanel.menuPanelObject"] = Wiring.Root<CalibrationSceneMenuPanel>().gameObject;
		Wiring.Values["CalibrationSceneNotePanel.menuPanelObject"] = Wiring.Root<CalibrationSceneMenuPanel>().gameObject;
		Wiring.Values["CalibrationSceneMenuPanel.delayPanelObject"] = Wiring.Root<CalibrationSceneDelayPanel>().gameObject;
		Wiring.Values["CalibrationSceneMenuPanel.interfacePanelObject"] = Wiring.Root<CalibrationSceneInterfacePanel>().gameObject;
		Wiring.Values["CalibrationSceneMenuPanel.notePanelObject"] = Wiring.Root<CalibrationSceneNotePanel>().gameObject;
		Wiring.Values["CalibrationSceneDelayPanel.musicPlayer"] = (System.Func<object>)(() => Wiring.Root<MusicManager>().GetComponent<AudioSource>());
		foreach (var panel in new[] { typeof(CalibrationSceneMenuPanel), typeof(CalibrationSceneDelayPanel), typeof(CalibrationSceneInterfacePanel), typeof(CalibrationSceneNotePanel), typeof(CalibrationSceneMiscPanel) })
			Wiring.Root(panel).GetComponent<CalibrationScenePanelAnimator>().ringTransform = Wiring.Root<GameSceneRing>().transform;
		Wiring.Values["CalibrationSceneUI.subpanelAnimators"] = (System.Func<object>)(() => new[] { typeof(CalibrationSceneDelayPanel), typeof(CalibrationSceneInterfacePanel),
			typeof(CalibrationSceneNotePanel), typeof(CalibrationSceneMiscPanel) }.Select(t => Wiring.Root(t).GetComponent<CalibrationScenePanelAnimator>()).ToArray());
		// The calibrator screen's demo track runs past the last beat; its button takes taps on the AwardScreen layer.
		var screen = ((GameObject)Resources.Load("UIScreen/CalibratorScreen")).GetComponent<CalibratorScreen>();
		screen.calibrator.audio.source.clip = AudioClip.Create("Calibrator", 13f);
		screen.calibrator.audio.calibrator.gameObject.SetActive(false); // a second one the wiring made for the audio's field
		screen.calibrator.audio.calibrator = screen.calibrator;
		var button = screen.calibrator.buttonCollider.gameObject;
		button.layer = LayerMask.NameToLayer("AwardScreen");
		screen.calibrator.buttonCollider = button.AddComponent<CircleCollider2D>();
		((CircleCollider2D)screen.calibrator.buttonCollider).radius = 5f;
	});
}
