// The beginner scene, the tutorial, calibration and play settings, and the chart editor,
// from the program's start with typed commands against the game server's stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

public class TrainingTests : System.IDisposable
{
	// The scenes hand on their parameters in statics: each test leaves none behind.
	public void Dispose()
	{
		// Four tests below set a start step before loading BeginnerScene.
		SceneParameters.Beginner.startFromStep = 0;
		SceneParameters.Game.song = null;
	}

	const string Tap1 = "touch 935 482"; // ring button 1 on the 1280x720 screen

	[Fact]
	public void TapPracticePlayedByTouchesPassesAndCalibrates()
	{
		using (var run = new GameRun("BeginnerScene"))
		{
			run.Do("wait 4");
			// Five dialog steps, each given three seconds to show its next line.
			for (int i = 0; i < 5; i++) run.Do("press BeginnerSceneDialogBox.OnOKButtonPressed", "wait 3");
			// The four taps land 2.6, 3.5, 4.4 and 5.4 s after the sixth OK.
			run.Do("press BeginnerSceneDialogBox.OnOKButtonPressed", "wait 2.6", Tap1, "wait 0.9", Tap1, "wait 0.9", Tap1, "wait 1.0", Tap1, "wait 5");

			// The last tap, about 0.1 s late, is graded Great, not missed.
			Assert.Equal(new object[] { 3, 1 }, new[] { run.Show("BeginnerSceneScoreCounter.perfectCount"), run.Show("BeginnerSceneScoreCounter.greatCount") });
			Assert.Equal("[002BB0]Beginner_18[-]", ((UILabel)run.Show("BeginnerSceneDialogBox.contentLabel")).text);
			// The practice stores its calibration in PlayerPrefs, and the music manager holds that
			// same value.
			Assert.Equal(PlayerPrefs.GetFloat(GlobalVariables.PlayerPrefs_Calibration), MusicManager.instance.calibrationTime);
			Assert.Empty(Engine.Exceptions);
		}
	}

	/// <summary>
	/// Each press advances the beginner dialog by one step.
	/// </summary>
	const string OK = "press BeginnerSceneDialogBox.OnOKButtonPressed";

	[Fact]
	public void LongNotesPassOnlyWhenHeldToTheirTail()
	{
		using (var run = new GameRun())
		{
			SceneParameters.Beginner.startFromStep = 22; // the long round's explanation, then the round
			Engine.LoadScene("BeginnerScene");
			// A touch presses and releases at once, so each of the two long notes is touched only
			// at its head, 2.6 and 5.0 s after the OK.
			run.Do("wait 3", OK, "wait 2.6", Tap1, "wait 2.4", Tap1, "wait 5");
			Assert.Equal(2, run.Show("BeginnerSceneScoreCounter.missCount")); // released at once: each tail missed
			Assert.Equal("[002BB0]Beginner_28[-]", ((UILabel)run.Show("BeginnerSceneDialogBox.contentLabel")).text);

			// Each touch is held for one second this time, and the two notes now give four
			// Perfects.
			run.Do(OK, "wait 2.6", "hold 935 482 1", "wait 1.4", "hold 935 482 1", "wait 5");
			Assert.Equal(4, run.Show("BeginnerSceneScoreCounter.perfectCount"));
			Assert.Equal("[002BB0]Beginner_32[-]", ((UILabel)run.Show("BeginnerSceneDialogBox.contentLabel")).text);
		}
	}

	[Fact]
	public void SlidePassesByAFingerMovedAlongItsWaypoints()
	{
		using (var run = new GameRun())
		{
			SceneParameters.Beginner.startFromStep = 29; // the slide round's explanation, then the round
			Engine.LoadScene("BeginnerScene");
			// The hold starts at x 345 and moves over 1.6 s to ring button 1's spot at 935 482.
			run.Do("wait 3", OK, "wait 3.1", "hold 345 482 1.6 935 482", "wait 5");
			Assert.Equal(1, run.Show("BeginnerSceneScoreCounter.perfectCount"));
			Assert.Equal("[002BB0]Beginner_44[-]", ((UILabel)run.Show("BeginnerSceneDialogBox.contentLabel")).text);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void SlideDemoTappedOnBeforeItsLastNoteLeadsToTheRoundOnce()
	{
		using (var run = new GameRun())
		{
			SceneParameters.Beginner.startFromStep = 24; // the slide demo, whose last note also leads on
			Engine.LoadScene("BeginnerScene");
			// The OKs fall at 3.25, 7.25, 7.5 and 9.25 s, so presses arrive close to the demo's
			// last note, which leads on by itself as well.
			run.Do("wait 3.25", OK, "wait 4", OK, "wait 0.25", OK, "wait 1.75", OK, "wait 3");
			Assert.Equal(GameState.Playing, BeginnerSceneGameManager.instance.gameState);
			Assert.False(BeginnerSceneUI.instance.hachiko2.show); // the demo's last dialog isn't shown again over the round
		}
	}

	[Fact]
	public void NameNeedsTheEulaThenAvatarCardIsSentAndTheMenuFollows()
	{
		using (var run = new GameRun())
		{
			SceneParameters.Beginner.startFromStep = 36;
			Engine.LoadScene("BeginnerScene");
			run.Do("wait 4", "type BeginnerSceneNameInputPanel.nameInput Ann", "press BeginnerSceneNameInputPanel.OnNextButtonPressed", "wait 1");
			// Next without the EULA checked is refused with one message dialog.
			Assert.Single(Engine.FindAll<OkDialog>());
			run.Do("press OkDialog.OnDismissButtonPressed", "wait 1", "press BeginnerSceneNameInputPanel.OnEULACheckboxPressed",
				"press BeginnerSceneNameInputPanel.OnNextButtonPressed", "wait 2", "press BeginnerSceneAvatarSelectionPanel.OnLeftButtonPressed", "wait 3");

			var account = GameServer.Server.State.FindAccount(GameServer.Server.State.Session);
			Assert.Equal("Ann", account.Name);
			// One left press leaves card avatar 2 stored on the server.
			Assert.Equal(2, account.CardAvatar);
			run.Do("press BeginnerSceneDialogBox.OnOKButtonPressed", "wait 2", "press BeginnerSceneDialogBox.OnOKButtonPressed", "wait 2");
			// The last OK starts the menu's loading, whose download dialog looks a host up (no DNS here): pressed in a frame.
			Engine.Post(() => BeginnerSceneUI.instance.dialogBox.OnOKButtonPressed());
			run.Do("wait 15");
			Assert.Equal("MenuScene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TutorialPlaysItselfAndItsExitReturnsToTheMenu()
	{
		using (var run = GameRun.IntoMenu())
		{
			// The tutorial is replayed from the menu's settings.
			run.Do("press MenuSceneUI.OnSettingsButtonPressed", "wait 1", "press MenuSceneSettingsPanel.OnStartTutorialButtonPressed", "wait 3.6");
			// The tutorial plays itself: its notes have started and a hand is shown.
			Assert.Equal(GameState.Playing, TutorialSceneGameManager.instance.gameState);
			Assert.True(TutorialSceneNoteManager.instance.modelsIndex > 0);
			Assert.NotEmpty(Engine.FindAll<TutorialSceneHand>());
			// A touch on the ring does nothing in the demo; one on the exit button (71 649) leaves it.
			run.Do("touch 640 687", "touch 71 649", "wait 3");
			Assert.Equal("MenuScene", Application.loadedLevelName);
			// Only socket exceptions are tolerated, since network lookups fail here.
			Assert.DoesNotContain(Engine.Exceptions, x => !(x is System.Net.Sockets.SocketException));
		}
	}

	[Fact]
	public void DelayByButtonsAndByTheCalibratorFromTapsIsWhatTheNextPlayUses()
	{
		using (var run = new GameRun("CalibrationScene"))
		{
			// One step up of the delay is stored as a calibration time of -0.01 s, so the stored
			// value has the delay's opposite sign.
			run.Do("wait 1", "press CalibrationSceneMenuPanel.OnDelayButtonPressedPressed", "wait 0.5", "press CalibrationSceneDelayPanel.OnIncreaseDelayButtonPressed",
				"press CalibrationSceneDelayPanel.OnOKButtonPressed", "wait 0.5");
			Assert.Equal(-0.01f, PlayerPrefs.GetFloat("CalibrationTime"), 4);

			run.Do("press CalibrationSceneMenuPanel.OnDelayButtonPressedPressed", "wait 0.5", "press CalibrationSceneDelayPanel.OnAutoButtonPressed", "wait 17.3");
			// Eight touches 0.9 s apart are the taps the calibrator measures.
			for (int i = 0; i < 8; i++) run.Do("touch 640 360", "wait 0.9");
			run.Do("wait 2", "press ConfirmDialog.OnPositiveButtonPressed", "wait 1");
			// The stored -0.1 s is shown negated, in milliseconds: 100ms.
			Assert.Equal(-0.1f, PlayerPrefs.GetFloat("CalibrationTime"), 2);
			Assert.Equal("100ms", ((UILabel)run.Show("CalibrationSceneDelayPanel.delayLabel")).text);

			Engine.LoadScene("TutorialScene");
			// Loading a play scene reads the stored time into the music manager.
			Assert.Equal(PlayerPrefs.GetFloat("CalibrationTime"), MusicManager.instance.calibrationTime);
		}
	}

	[Fact]
	public void InterfaceAndNoteSettingsAreTheOnesThePlayReads()
	{
		using (var run = new GameRun("CalibrationScene"))
		{
			// One press each: ring and touch area down a step, combo display and note effect
			// toggled, note speed up a step.
			run.Do("wait 1", "press CalibrationSceneMenuPanel.OnInterfaceButtonPressedPressed", "wait 0.5", "press CalibrationSceneInterfacePanel.OnDecreaseRingSizeButtonPressed",
				"press CalibrationSceneInterfacePanel.OnDecreaseTouchAreaSizeButtonPressed", "press CalibrationSceneInterfacePanel.OnToggleComboDisplayButtonPressed",
				"press CalibrationSceneInterfacePanel.OnOKButtonPressed", "wait 0.5", "press CalibrationSceneMenuPanel.OnNoteButtonPressed", "wait 0.5",
				"press CalibrationSceneNotePanel.OnIncreaseSpeedButtonPressed", "press CalibrationSceneNotePanel.OnToggleNoteEffectButtonPressed",
				"press CalibrationSceneNotePanel.OnOKButtonPressed", "wait 0.5");

			Engine.LoadScene("TutorialScene");
			run.Do("wait 0.5");
			// Both sizes read 0.95 after their single decrease step.
			Assert.Equal(0.95f, GameSceneRing.instance.ringSize, 4);
			Assert.Equal(0.95f, GameSceneRing.instance.touchAreaSize, 4);
			Assert.Equal(0.5f, TutorialSceneNoteManager.instance.noteTravellingTime, 4);

			Assert.False(GameSceneEffectManager.instance.enableNoteEffect);
			// Read with a default of 1, so 0 shows that the toggle wrote the key.
			Assert.Equal(0, PlayerPrefs.GetInt(LocalDataStorageKey.Setting.showComboCounter, 1));
		}
	}

	[Fact]
	public void EditorLaysOutTheChartAndPansAndZoomsOnTouches()
	{
		using (var run = new GameRun("EditorScene"))
		{
			run.Do("wait 1");
			var longNote = Engine.FindAll<EditorSceneLongNote>().First(n => n.model.time == 8f);
			Assert.Equal(16, Engine.FindAll<EditorSceneNote>().Count());
			// The long note at 8 s sits at x 8, and its tail 1.5 units along from it.
			Assert.Equal(new Vector3(8f, -2f, 0f), longNote.transform.localPosition);
			Assert.Equal(1.5f, longNote.tailRenderer.transform.localPosition.x);
			var lines = Engine.FindAll<EditorSceneBpmLineManager>().Single().lines;
			// Worked: 8 / 0.125 = 64 intervals, or 65 lines counting both ends; at 150 bpm a half
			// beat is 0.2 s, and (180 − 8) / 0.2 = 860.
			Assert.Equal(65 + 860, lines.Count); // 8 s at 0.125 s, then 150 bpm in halves to 180 s

			run.Do("drag 640 360 540 360");
			// Dragging 100 pixels to the left moves the camera 100 / 72 ≈ 1.389 units to the
			// right.
			Assert.Equal(100f / 72f, Camera.main.transform.position.x, 3);
			run.Do("drag 600 360 500 360 680 360 780 360");
			var world = Engine.FindAll<EditorSceneWorld>().Single().transform;
			// The expected zoom comes from a 200-pixel change: 1 + 200 / 72 / 2 ≈ 2.389.
			Assert.Equal(1f + 200f / 72f / 2f, world.localScale.x, 3);
			// The tap note's renderer is scaled by 0.5 over the world's scale, about 0.209 here,
			// so zooming doesn't enlarge it.
			Assert.Equal(0.5f / world.localScale.x, Engine.FindAll<EditorSceneTapNote>().First().renderer.transform.localScale.x, 3);
		}
	}
}
