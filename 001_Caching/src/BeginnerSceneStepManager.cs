/*
 * Drives the beginner tutorial as a chain of step methods. Each step reports a step label through
 * a progress loader, then shows dialogs, scripted fake notes or hands, and passes control to the
 * next step through completion callbacks. Start opens the frame and invokes a step by name, so
 * play can resume from any numbered step. For each note type the chain first demonstrates the note
 * with fake notes, then hands the player a real round through gameManager and branches on the
 * outcome: success moves on, while failure shows a tutorial dialog and repeats the round. Fields
 * holding spawned notes carry state between consecutive steps, so each step relies on objects its
 * predecessor created.
 */
using UnityEngine;

public class BeginnerSceneStepManager : MonoBehaviour {

    public BeginnerSceneUI ui;                              // The visible interface.
    public BeginnerSceneGameManager gameManager;            // Main.
    public GameSceneRing ring;                              // The ring in the middle of the screen.
    public BeginnerSceneSuccessEffect yourTurnEffect;       // The sprite animation which indicates player's turn.
    public BeginnerSceneSuccessEffect successEffect;        // The sprite animation which indicates player's success.
    public GameSceneCountdownEffect countdownEffect;        // Countdown shown before the last round.
    public BeginnerSceneDefaultSongEffect defaultSongEffect;// The sprite animation which indicates song is defaulted.
    public TitleSceneInitManager initManager;               // Needed to enter big game.
	
	public Sprite doubleNoteSprite;                         // Needed to intruduce double taps.
    public GameObject tapFakeNotePrefab;                    // For notes that go towards a channel.
    public GameObject guideLineFakeNotePrefab;              // For notes that travel along the side of the ring.
    public GameObject longFakeNotePrefab;                   // For notes that travel along the side of the ring while being held.
    public GameObject waypointFakeNoteSetPrefab;            // For note associacions like single long double notes.
    public GameObject handPrefab;                           // A hand that moves towards a channel then presses down.

    public GameSceneLongNote longNoteForEffect;             // Needed to intrudoce long notes.

    /// <summary>
    /// Reused from StartStep2 to StartStep5: StartStep2 creates it, StartStep3 and StartStep4 move
    /// and break that same note, and StartStep5 replaces it with a new one.
    /// </summary>
    private TapFakeNote tapFakeNote;                        // The note with Tap command in this scene.
    private TapFakeNote doubleFakeNote1, doubleFakeNote2;   // The notes with Double command in this scene.
    private GuideLineFakeNote guideLineFakeNote;            // The note with Guideline command in this scene.
    private LongFakeNote longFakeNote;                      //The note with Long command in this scene.
    /// <summary>
    /// Kept in a field because it is spawned in StartStep18 and destroyed only in StartStep20,
    /// after the dialog between them.
    /// </summary>
    private TutorialSceneHand handForLongNote;              // The hang which holds the Long note in this scene.
    private WaypointFakeNoteSet waypointFakeNoteSet;        // The notes with Slide command in this scene.
    private bool step27Started;                             // Whether StartStep27 has already run.

	public void Start() {
        // Shrinks the ring to 90% in x and y before anything is spawned under it; spawned notes
        // and hands use local coordinates, so they inherit this scale.
        ring.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        ui.frame.Show(delegate() {
            // A start step of 0 is read as not set and replaced by 1, so a fresh tutorial begins
            // at StartStep1.
            if (SceneParameters.Beginner.startFromStep == 0) {
                SceneParameters.Beginner.startFromStep = 1;
            }
            // Builds the method name from the stored step and calls it after half a second through
            // MonoBehaviour.Invoke; for example, a value of 18 runs StartStep18.
            Invoke("StartStep" + SceneParameters.Beginner.startFromStep, 0.5f);
        });
	}
	public void StartStep1 () {
        ReportStep(BeginnerSceneStep.Step1);
        // The dialog is shown only after hachiko1 has finished appearing, and the Anywhere button
        // type lets a tap anywhere close it and continue.
        ui.hachiko1.Show(delegate() {
		    ui.dialogBox.Show (Localization.Get ("Beginner_1"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                ui.dialogBox.Hide();
                StartStep2();
            });
        });
	}
	public void StartStep2 () { // Use first finger.
        ReportStep(BeginnerSceneStep.Step2);
        ui.hachiko1.Hide(delegate() {
            // Spawns a tap note on channel 1 that travels from position 0 to 0.5, halfway, and the
            // explanation appears only once it stops there.
            tapFakeNote = SpawnTapFakeNote(1, 0f, 0.5f, delegate() {
                ui.dialogBox.Show(Localization.Get("Beginner_1_1"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                    StartStep3();
                });
            });
        });
	}
	public void StartStep3 () { // Use first finger (continue).
        ReportStep(BeginnerSceneStep.Step3);
        // Continues the same note from 0.5 to 1.0, where it reaches the channel; the hand is
        // spawned flashing to show where to press and is destroyed when the dialog is dismissed.
        tapFakeNote.Move(0.5f, 1.0f, delegate() {
            TutorialSceneHand hand = SpawnHand(1, true);
            ui.dialogBox.Show(Localization.Get("Beginner_1_2"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                Destroy(hand.gameObject);
                ui.dialogBox.Hide();
                StartStep4();
            });
        });
    }
	public void StartStep4 () { // Use first finger (continue).
        ReportStep(BeginnerSceneStep.Next);
        // Breaking the note with Perfect plays the hit feedback that the score view then explains.
        tapFakeNote.Break(NotePressedGrade.Perfect);
        ui.scoreView.Show(delegate() {
            // Sets the score to 1 and flashes it between yellow and fully transparent, once the
            // score view has appeared.
            ui.scoreView.SetPercentage(1);
            ui.scoreView.StartFlashing(Color.yellow, new Color(0f, 0f, 0f, 0f));
        });
        ui.dialogBox.Show (Localization.Get ("Beginner_2"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            ui.dialogBox.Hide();
            StartStep5();
        });
	}
	public void StartStep5 () { // Use first finger (You missed).
        ReportStep(BeginnerSceneStep.Step5);
        // Resets the score and stops the yellow flashing from StartStep4 before the miss is
        // demonstrated.
        ui.scoreView.SetPercentage(0);
        ui.scoreView.StopFlashing();
        // Goes from 0 to 1.3, beyond the channel at 1.0, so the note visibly passes without being
        // hit before it is broken as a Miss.
        tapFakeNote = SpawnTapFakeNote(1, 0f, 1.3f, delegate() {
            tapFakeNote.Break(NotePressedGrade.Miss);
            ui.scoreView.StartFlashing(Color.red, new Color(0, 0, 0, 0));
            ui.dialogBox.Show(Localization.Get("Beginner_3"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                ui.scoreView.StopFlashing();
                ui.dialogBox.Hide();
                StartStep6();
            });
        });
    }
	public void StartStep6 () { // Use first finger (It's good / You missed).
        ReportStep(BeginnerSceneStep.Step7);
        // Passing null means nothing waits for the score view to finish hiding.
        ui.scoreView.Hide(null);
        ui.hachiko2.Show(delegate() {
            ui.dialogBox.Show (Localization.Get ("Beginner_3_1"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                StartStep7();
            });
        });
    }
	public void StartStep7 () { // Use first finger (Try it yourself).
        ReportStep(BeginnerSceneStep.Step6);
        // Both characters are hidden without waiting; only the dialog's hide callback gates the
        // hint and the Your Turn sign.
        ui.hachiko1.Hide();
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            ui.hintView.Show(Localization.Get("Beginner_4"), null);
            ShowYourTurnEffect(delegate() {
                StartStep7A();
            });
        });
	}
    public void StartStep7A () { // Try your first note.
        ReportStep("Step 6A");
        // Hands a real Tap round to gameManager with 55f; the first callback leads to the success
        // path at StartStep9, and the second to the tutorial at StartStep8, which loops back to
        // StartStep7 for another try.
        gameManager.StartGame(BeginnerSceneGameManager.NoteConfig.Tap, 55f, delegate() { StartStep9(); }, delegate() { StartStep8(); });
    }
    public void StartStep8 () { // Tutorial.
        ReportStep(BeginnerSceneStep.Step0);
        ui.hintView.Hide();
        ui.hachiko1.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_10"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                StartStep7();
            });
        });
        // Calibration runs as soon as the failed round ends, alongside the dialog, so the retry
        // starts after the offset has been adjusted.
        AutoCalibration();
    }
    public void StartStep9 () { // Success!
        ReportStep("Step 9");
        ui.hintView.Hide();
        ShowSuccessEffect(delegate() {
            StartStep10();
        });
        // Calibration is applied after both outcomes of the Tap round, so every tap attempt feeds
        // the stored offset.
        AutoCalibration();
    }
    public void StartStep10 () { // Next.
        ReportStep("Step 20");
        ui.hachiko2.Show(null);
        ui.dialogBox.Show(Localization.Get("Beginner_18"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep11();
        });
    }
    public void StartStep11 () { // Use new fingers.
        ReportStep("Step 21");
        ui.dialogBox.Hide();
        ui.hachiko2.Hide(delegate() {
            // The first note's callback is empty and both notes share the same timing, so only the
            // second note, on channel 6, opens the dialog when it arrives.
            doubleFakeNote1 = SpawnTapFakeNote(1, 0f, 0.5f, delegate() { });
            // The guide line note travels alongside the two tap notes with no callback of its own.
            guideLineFakeNote = SpawnGuideFakeNote(0, 0f, 0.5f, null);
            doubleFakeNote2 = SpawnTapFakeNote(6, 0f, 0.5f, delegate() {
                ui.dialogBox.Show(Localization.Get("Beginner_11"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                    StartStep12();
                });
            });
            // Swapping the sprites after spawning makes the two tap notes look like a double; they
            // are still ordinary tap fake notes.
            doubleFakeNote1.noteRenderer.sprite = doubleNoteSprite;
            doubleFakeNote2.noteRenderer.sprite = doubleNoteSprite;
        });
    }
    public void StartStep12 () { // Use new fingers.
        ReportStep(BeginnerSceneStep.Step8);
        // All three notes move from 0.5 to 1 with the same duration, so the last one's completion
        // alone spawns the hands.
        doubleFakeNote1.Move(0.5f, 1f, null);
        guideLineFakeNote.Move(0.5f, 1f, null);
        doubleFakeNote2.Move(0.5f, 1f, delegate() {
            TutorialSceneHand hand1 = SpawnHand(1, true);
            TutorialSceneHand hand2 = SpawnHand(6, true);
            // Flips the second hand horizontally so it mirrors the first on the opposite side.
            hand2.transform.localScale = new Vector3(-1f, 1f, 1f);
            ui.dialogBox.Show(Localization.Get("Beginner_12"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                Destroy(hand1.gameObject);
                Destroy(hand2.gameObject);
                StartStep13();
            });
        });
    }
    public void StartStep13 () { // Use new fingers. Use corresponding fingers (icons).
        ReportStep(BeginnerSceneStep.Step8_1);
        doubleFakeNote1.Break(NotePressedGrade.Perfect);
        doubleFakeNote2.Break(NotePressedGrade.Perfect);
        // The guide line note is broken without a grade, unlike the two tap notes.
        guideLineFakeNote.Break();
        ui.hachiko2.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_12_1"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                StartStep14();
            });
        });
    }
    public void StartStep14 () { // Use corresponding fingers.
        ReportStep("Step 13");
        ui.hachiko1.Hide();
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            ui.hintView.Show(Localization.Get("Beginner_13"), null);
            ShowYourTurnEffect(delegate() {
                StartStep14A();
            });
        });
    }
    public void StartStep14A () { // Try double note.
        ReportStep("Step 12A");
        // Same pattern as StartStep7A for the Double configuration: success goes to StartStep16,
        // and failure goes to StartStep15, which returns to StartStep14.
        gameManager.StartGame(BeginnerSceneGameManager.NoteConfig.Double, 55f, delegate() { StartStep16(); }, delegate() { StartStep15(); });
    }
    public void StartStep15 () { // Tutorial.
        ReportStep(BeginnerSceneStep.Step8);
        ui.hintView.Hide();
        ui.hachiko1.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_19"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                ui.dialogBox.Hide();
                StartStep14();
            });
        });
        AutoCalibration();
    }
    public void StartStep16 () { // Success!
        ReportStep(BeginnerSceneStep.Step11);
        ui.hintView.Hide();
        ShowSuccessEffect(delegate() {
            StartStep17();
        });
        // Calibration also runs after both outcomes of the Double round; the Long and Slide rounds
        // that follow do not call it.
        AutoCalibration();
    }
    public void StartStep17 () { // Next.
        ReportStep("Step 30");
        ui.hachiko2.Show(null);
        ui.dialogBox.Show(Localization.Get("Beginner_23"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep18();
        });
    }
    public void StartStep18 () { // Use corresponding finger.
        ReportStep("Step 31");
        ui.dialogBox.Hide();
        ui.hachiko2.Hide(delegate() {
            // The head moves from 0 to 1 while the tail stays at 0, so the note stretches from the
            // center to the channel before the hand appears to hold it.
            longFakeNote = SpawnLongFakeNote(1, 0f, 1f, 0f, 0f, delegate() {
                // No flashing here; the hand stays until StartStep20 destroys it through the
                // field.
                handForLongNote = SpawnHand(1, false);
                GameSceneEffectManager.instance.RequestGradeEffect(ring.buttons[0].transform.position, NotePressedGrade.Perfect);
                ui.dialogBox.Show(Localization.Get("Beginner_24_21"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                    StartStep19();
                });
                // Button 1 starts flashing with the long note effect driven by longNoteForEffect;
                // StartStep20 ends both.
                ring.buttons[1].StartFlashingForLongNote(longNoteForEffect);
                ring.buttons[1].longNoteEffect.Enable(NotePressedGrade.Perfect, longNoteForEffect);
            });
        });
    }
    public void StartStep19 () { // Use corresponding finger (continue).
        ReportStep(BeginnerSceneStep.Step10);
        // Keeps the head at 1 and moves the tail from 0 to 1, so the held body drains into the
        // channel; the dialog appears once the tail arrives.
        longFakeNote.Move(1f, 1f, 0f, 1f, delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_24"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
                StartStep20();
            });
        });
    }
    public void StartStep20 () { // Use corresponding finger. Release your finger towards a channel.
        ReportStep("Step 32");
        GameSceneEffectManager.instance.RequestGradeEffect(ring.buttons[0].transform.position, NotePressedGrade.Perfect);
        // On release the hand, the tail, the button flashing and the long note effect are all
        // cleared, undoing what StartStep18 started.
        Destroy(handForLongNote.gameObject);
        longFakeNote.BreakTail(NotePressedGrade.Perfect);
        ring.buttons[1].EndFlashingForLongNote();
        ring.buttons[1].longNoteEffect.Disable();
        ui.hachiko2.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_24_22"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                StartStep21();
            });
        });
    }
    public void StartStep21 () { // Next.
        ReportStep("Step 40");
        ui.hachiko1.Hide();
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            ui.hintView.Show(Localization.Get("Beginner_24_3"), null);
            ShowYourTurnEffect(delegate() {
                StartStep21A();
            });
        });
    }
    public void StartStep21A () { // Try long note.
        ReportStep("Step 21A");
        // Long round with 60f instead of 55f; success leads to StartStep23, and failure leads to
        // StartStep22 and back to StartStep21.
        gameManager.StartGame(BeginnerSceneGameManager.NoteConfig.Long, 60f, delegate() { StartStep23(); }, delegate() { StartStep22(); });
    }
    public void StartStep22 () { // Tutorial.
        ReportStep(BeginnerSceneStep.Step10);
        ui.hintView.Hide();
        ui.hachiko1.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_28"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                ui.dialogBox.Hide();
                StartStep21();
            });
        });
    }
    public void StartStep23 () { // Success!
        ReportStep("Step 41");
        ui.hintView.Hide();
        ShowSuccessEffect(delegate() {
            StartStep24();
        });
    }
    public void StartStep24 () { // Next.
        ReportStep("Step 42");
        ui.hachiko2.Show(null);
        ui.dialogBox.Show(Localization.Get("Beginner_32"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep25();
        });
    }
    void StartStep25 () { // Next.
        ReportStep("Step 50");
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            // The slide runs from button 6 to button 1 over 2 seconds. The first arrival pauses
            // the set for an explanation. The last arrival also schedules StartStep27 after 1
            // second, and StartStep26's dialog can call StartStep27 too, so StartStep27 only
            // runs on its first call.
            waypointFakeNoteSet = SpawnWaypointFakeNoteSet(6, 1, 2f, delegate() {
                StartStep25A();
            }, delegate() {
                Invoke("StartStep27", 1f);
            });
        });
    }
    void StartStep25A () { // Use corresponding finger.
        ReportStep("Step 60");
        // Freezes the slide at its first arrival and shows the hand, so the dialog can explain the
        // start before anything else moves.
        waypointFakeNoteSet.Pause();
        waypointFakeNoteSet.ShowHand();
        ui.dialogBox.Show(Localization.Get("Beginner_34"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep26();
        });
    }
    void StartStep26 () { // Use corresponding finger. Slide your finger.
        ReportStep(BeginnerSceneStep.Step15);
        // Breaks the first note, then resumes the set and moves the hand along it, all while the
        // next dialog is open.
        waypointFakeNoteSet.BreakFirstNote();
        waypointFakeNoteSet.Resume();
        waypointFakeNoteSet.MoveHand();
        ui.dialogBox.Show (Localization.Get ("Beginner_36"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep27();
        });
    }
    public void StartStep27 () { // Next.
        // Later calls return here, so StartStep28 and its practice round are started only once.
        if (step27Started) {
            return;
        }
        step27Started = true;
        ReportStep("Step 70");
        ui.hachiko2.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_37"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                StartStep28();
            });
        });
    }

    public void StartStep28 () { // Use the rest of the fingers.
        ReportStep("Step 71");
        ui.hachiko1.Hide();
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            ui.hintView.Show(Localization.Get("Beginner_38"), null);
            ShowYourTurnEffect(delegate() {
                StartStep28A();
            });
        });
    }
    public void StartStep28A () { // Try slide.
        ReportStep("Step 28A");
        // Slide round, again with 60f; StartStep30 runs on success, while StartStep29 and then
        // StartStep28 run on failure.
        gameManager.StartGame(BeginnerSceneGameManager.NoteConfig.Slide, 60f, delegate() { StartStep30(); }, delegate() { StartStep29(); });
    }
    public void StartStep29 () { // Tutorial.
        ReportStep("Step 75");
        ui.hintView.Hide();
        ui.hachiko1.Show(delegate() {
            ui.dialogBox.Show(Localization.Get("Beginner_39"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
                ui.dialogBox.Hide();
                StartStep28();
            });
        });
    }

    public void StartStep30 () { // Success!
        ReportStep("Step 76");
        ui.hintView.Hide();
        ShowSuccessEffect(delegate() {
            StartStep31();
        });
    }
    public void StartStep31 () { // Next.
        ReportStep("Step 77");
        ui.hachiko2.Show(null);
        ui.dialogBox.Show(Localization.Get("Beginner_44"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep32();
        });
    }
    void StartStep32 () { // Last round.
        ReportStep("Step 90");
        ui.hachiko1.Hide();
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            // StartGame is not called here: the step activates the countdown effect and sets the
            // threshold and outcome callbacks on gameManager, replacing those from earlier rounds.
            countdownEffect.gameObject.SetActive(true);
            gameManager.passingPercentage = 60f;
            gameManager.onSuccess = delegate() { StartStep33(); };
            gameManager.onFailure = delegate() { StartStep34(); };
        });
    }
    void StartStep33 () { // Success!
        ReportStep("Step 91");
        ShowSuccessEffect(delegate() {
            StartStep35();
        });
    }
    void StartStep34 () { // Try the last round again.
        ReportStep("Step 92");
        ui.hachiko1.Show(null);
        ui.dialogBox.Show(Localization.Get("Beginner_46_1"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
            // A failed last round loops back to StartStep32, which reactivates the countdown and
            // sets the same callbacks again.
            StartStep32();
        });
    }
    void StartStep35 () { // Next.
        ReportStep("Step 93");
        ui.hachiko2.Show(null);
        ui.dialogBox.Show(Localization.Get("Beginner_46_2"), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep36();
        });
    }
    void StartStep36 () { // Next.
        ReportStep("Step 94");
        ui.hachiko2.Hide();
        ui.dialogBox.Hide();
        // The name panel is given "Player" as its starting value, and its completion leads to
        // avatar selection.
        ui.nameInputPanel.Show("Player", delegate() {
            StartStep37();
        });
    }
    void StartStep37 () { // Change name.
        ReportStep("Step 95");
        ui.avatarSelectionPanel.Show(delegate() {
            StartStep38();
        });
    }
    void StartStep38 () { // Next.
        ReportStep("Step 96");
        // Sends the entered name and the selected avatar before the preview is shown; the preview
        // and the dialog read the same panel values.
        ReportPlayerName();
        ui.hachiko2.Show(null);
        ui.cardPreview.Show(ui.nameInputPanel.nameInput.value, ui.avatarSelectionPanel.selectedAvatarItemId, null);
        // The entered name is passed as the first format argument of the localized text.
        ui.dialogBox.Show (string.Format (Localization.Get ("Beginner_48"), ui.nameInputPanel.nameInput.value), BeginnerSceneDialogBox.ButtonType.Anywhere, delegate() {
            StartStep39();
        });
    }
    void StartStep39 () { // Finish.
        ReportStep("Step 99");
        ui.cardPreview.Hide();
        // Starts the title scene's loading in its Initialized state while the effect and dialog
        // are up; StartStep41 later asks it to Enter.
        initManager.StartLoading(TitleSceneInitManager.State.Initialized);
        defaultSongEffect.gameObject.SetActive(true);
        // Two routes: pressing OK dismisses the effect, and the effect's completion, not the
        // dialog's callback, moves on to StartStep40.
        defaultSongEffect.onComplete = delegate() {
            StartStep40();
        };
        ui.dialogBox.Show(Localization.Get("Beginner_49_2"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
            defaultSongEffect.Dismiss();
        });
    }
    void StartStep40 () { // Enter the game
        ReportStep("Step 100");
        ui.dialogBox.Show(Localization.Get("Beginner_50"), BeginnerSceneDialogBox.ButtonType.OK, delegate() {
            StartStep41();
        });
    }
    void StartStep41 () { // Enter the game
        ReportStep("Step 101");
        initManager.StartLoading(TitleSceneInitManager.State.Enter);
        ui.hachiko1.Hide();
        ui.hachiko2.Hide();
        ui.dialogBox.Hide(delegate() {
            // The loading panel appears only after the dialog has finished hiding.
            ui.loadingPanel.gameObject.SetActive(true);
        });
    }

    /* Utilities  */

    TapFakeNote SpawnTapFakeNote (int channel, float fromPos, float toPos, System.Action onComplete) {
        GameObject fakeNote = Instantiate(tapFakeNotePrefab);
        fakeNote.transform.parent = ring.transform;
        // Copies the channel button's rotation, so moving the note's position from 0 toward 1
        // heads toward that button; the note itself starts at the ring's center.
        fakeNote.transform.localRotation = ring.buttons[channel].transform.localRotation;
        fakeNote.transform.localScale = Vector3.one;
        fakeNote.transform.localPosition = Vector3.zero;
        fakeNote.tag = "House";
        TapFakeNote tapFakeNote = fakeNote.GetComponent<TapFakeNote>();
        // Only schedules the move from fromPos to toPos; callers chain their next action on
        // onComplete, using 0.5 to stop halfway and 1 to reach the channel.
        tapFakeNote.SheduleMove(fromPos, toPos, onComplete);
        return tapFakeNote;
    }

    GuideLineFakeNote SpawnGuideFakeNote (int channel, float fromPos, float toPos, System.Action onComplete) {
        GameObject fakeNote = Instantiate(guideLineFakeNotePrefab);
        fakeNote.transform.parent = ring.transform;
        // Unlike the tap and long helpers, no rotation is copied from a button.
        fakeNote.transform.localScale = Vector3.one;
        fakeNote.transform.localPosition = Vector3.zero;
        fakeNote.tag = "House";
        GuideLineFakeNote guideLineFakeNote = fakeNote.GetComponent<GuideLineFakeNote>();
        guideLineFakeNote.SheduleMove(fromPos, toPos, onComplete);
        return guideLineFakeNote;
    }

    LongFakeNote SpawnLongFakeNote (int channel, float fromHeadPos, float toHeadPos, float fromTailPos, float toTailPos, System.Action onComplete) {
        GameObject fakeNote = Instantiate(longFakeNotePrefab);
        fakeNote.transform.parent = ring.transform;
        fakeNote.transform.localRotation = ring.buttons[channel].transform.localRotation;
        fakeNote.transform.localScale = Vector3.one;
        fakeNote.transform.localPosition = Vector3.zero;
        fakeNote.tag = "House";
        LongFakeNote longFakeNote = fakeNote.GetComponent<LongFakeNote>();
        // Head and tail positions are scheduled separately, which is how StartStep18 stretches the
        // note and StartStep19 shrinks it.
        longFakeNote.SheduleMove(fromHeadPos, toHeadPos, fromTailPos, toTailPos, onComplete);
        return longFakeNote;
    }

    WaypointFakeNoteSet SpawnWaypointFakeNoteSet (int fromButton, int toButton, float duration, System.Action onFirstNoteArrived, System.Action onLastNoteArrived) {
        GameObject fakeNote = Instantiate(waypointFakeNoteSetPrefab);
        fakeNote.transform.parent = ring.transform;
        fakeNote.transform.localScale = Vector3.one;
        fakeNote.transform.localPosition = Vector3.zero;
        fakeNote.tag = "House";
        WaypointFakeNoteSet noteSet = fakeNote.GetComponent<WaypointFakeNoteSet>();
        // Start and end points come from the two buttons' local positions in the ring, so the
        // slide follows the ring's layout; the two callbacks are only stored on the set here.
        noteSet.startPoint = ring.buttons[fromButton].transform.localPosition;
        noteSet.endPoint = ring.buttons[toButton].transform.localPosition;
        noteSet.duration = duration;
        noteSet.onFirstNoteArrived = onFirstNoteArrived;
        noteSet.onLastNoteArrived = onLastNoteArrived;
        return noteSet;
    }

    void ShowYourTurnEffect (System.Action onComplete) { // Your Turn sign.
        // The callback is assigned before the object is activated; ShowSuccessEffect uses the same
        // order.
        yourTurnEffect.onComplete = onComplete;
        yourTurnEffect.gameObject.SetActive(true);
    }

    void ShowSuccessEffect (System.Action onComplete) { // Success sign.
        successEffect.onComplete = onComplete;
        successEffect.gameObject.SetActive(true);
    }

    TutorialSceneHand SpawnHand (int channel, bool needFlash) { // Spawn a hand.
        GameObject hand = Instantiate(handPrefab);
        hand.transform.parent = ring.transform;
        hand.transform.localScale = Vector3.one;
        // Placed at the button's position in ring space rather than the ring center, so the hand
        // sits on the channel.
        hand.transform.localPosition = ring.buttons[channel].transform.localPosition;
        hand.tag = "House";
        TutorialSceneHand tutorialHand = hand.GetComponent<TutorialSceneHand>();
        tutorialHand.pressing = true;
        // lifeSpan is set to the largest float value, and every caller in this class destroys its
        // hand explicitly.
        tutorialHand.lifeSpan = System.Single.MaxValue;
        if (needFlash) {
            GameObjectFlashingAnimator flash = hand.AddComponent(typeof(GameObjectFlashingAnimator)) as GameObjectFlashingAnimator;
            // Flashing targets the child named OneFinger at frequency 4, so the hand prefab needs
            // a child with that name.
            flash.targetObject = hand.transform.FindChild("OneFinger").gameObject;
            flash.frequency = 4f;
        }
        return tutorialHand;
    }

    void ReportStep (string step) {
        // Fetches the progress loader component on this same object for each report and passes the
        // player id, access token and step label; both callbacks are null, so nothing waits on the
        // result.
        GetComponent<ReportBeginnerSceneProgressLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), 
                                                                       step, null, null);

    }

    void ReportPlayerName () {
        // The final callback calls ReportPlayerName again, so each time the loader invokes it, a
        // new request with the current panel values is sent.
        GetComponent<MenuSceneEditCardLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), 
                                                             ui.nameInputPanel.nameInput.value, ui.avatarSelectionPanel.selectedAvatarItemId, 
                                                             3, 4, null, delegate() {
            ReportPlayerName();
        });
    }

    void AutoCalibration () {
        // Example: a stored offset of 0.02 and an average error of 0.05 give -0.03, which is saved
        // and applied to MusicManager; a missing key reads as 0, and each call subtracts from the
        // stored value, so adjustments build up across attempts.
        float error = PlayerPrefs.GetFloat(GlobalVariables.PlayerPrefs_Calibration, 0);
        error -= gameManager.noteManager.GetAverageError();
        PlayerPrefs.SetFloat(GlobalVariables.PlayerPrefs_Calibration, error);
        PlayerPrefs.Save();
        MusicManager.instance.calibrationTime = error;
    }
}
