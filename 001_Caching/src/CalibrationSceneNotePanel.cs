/*
 * Lets the player adjust note speed, answer-sound volume and note effects on a calibration panel,
 * applying each change to the live managers at once but saving it only on OK. Start loads the
 * stored values. Each button handler steps and clamps one value, pushes it to its manager and
 * refreshes the labels. OK writes all three values to PlayerPrefs, then has the panel animator
 * slide the panel out and reopen the menu panel once it has gone.
 */
using UnityEngine;

public class CalibrationSceneNotePanel : MonoBehaviour
{
    public GameObject menuPanelObject;
    public UILabel speedLabel;
    public UILabel answerSoundLabel;
    public UILabel noteEffectLabel;
    
    public AbstractNoteManager noteManager;
    public GameSceneAnswerSoundManager answerSoundManager;
    public GameSceneEffectManager effectManager;
    public float noteSpeed;
    public float answerSoundVolume;
    public bool enableNoteEffect;

    void Start()
    {
        noteSpeed = GlobalVariables.GetNoteSpeed();
        // The volume defaults to 0.7 when nothing is stored. The effect flag defaults to 1, and
        // any nonzero stored int counts as on.
        answerSoundVolume = PlayerPrefs.GetFloat(GlobalVariables.answerSoundVolumeKey, 0.7f);
        enableNoteEffect = PlayerPrefs.GetInt(GlobalVariables.isNoteEffectEnabledPrefsKey, 1) != 0;
        UpdateLabels();
    }

    void UpdateLabels()
    {
        speedLabel.text = string.Format("{0:0.00}", noteSpeed);
        // The volume is held as a 0–1 fraction and shown as a percentage, so 0.75 displays as
        // "75%".
        answerSoundLabel.text = string.Format("{0}%", answerSoundVolume * 100f);
        noteEffectLabel.text = Localization.Get(!enableNoteEffect ? "Calibration Setting Off" : "Calibration Setting On");
    }

    public void OnIncreaseSpeedButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // Speed moves in 0.25 steps within 1 to 4. The travel time is its reciprocal: for example,
        // 2.25 goes up to 2.5, which gives a travel time of 1 / 2.5 = 0.4.
        noteSpeed += 0.25f;
        if (noteSpeed > 4f)
        {
            noteSpeed = 4f;
        }
        // The note manager is updated right away so the player sees the new speed before
        // confirming. Only OnOKButtonPressed stores it.
        noteManager.noteTravellingTime = 1f / noteSpeed;
        UpdateLabels();
    }

    public void OnDecreaseSpeedButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        noteSpeed -= 0.25f;
        if (noteSpeed < 1f)
        {
            noteSpeed = 1f;
        }
        noteManager.noteTravellingTime = 1f / noteSpeed;
        UpdateLabels();
    }

    public void OnIncreaseAnswerSoundButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // Volume moves in 0.05 steps, clamped to the range 0 to 1.
        answerSoundVolume += 0.05f;
        if (answerSoundVolume > 1f)
        {
            answerSoundVolume = 1f;
        }
        answerSoundManager.SetVolume(answerSoundVolume);
        UpdateLabels();
    }

    public void OnDecreaseAnswerSoundButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        answerSoundVolume -= 0.05f;
        if (answerSoundVolume < 0f)
        {
            answerSoundVolume = 0f;
        }
        answerSoundManager.SetVolume(answerSoundVolume);
        UpdateLabels();
    }

    public void OnToggleNoteEffectButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        enableNoteEffect = !enableNoteEffect;
        answerSoundManager.SetVolume(answerSoundVolume);
        // The toggle reaches notes through the effect manager's flag. The stored preference is
        // written only on OK.
        effectManager.enableNoteEffect = enableNoteEffect;
        UpdateLabels();
    }

    public void OnOKButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        GlobalVariables.SetNoteSpeed(noteSpeed);
        PlayerPrefs.SetFloat(GlobalVariables.answerSoundVolumeKey, answerSoundVolume);
        // Stored as 1 or 0, matching the nonzero test in Start.
        PlayerPrefs.SetInt(GlobalVariables.isNoteEffectEnabledPrefsKey, !enableNoteEffect ? 0 : 1);
        PlayerPrefs.Save();
        // Needs a CalibrationScenePanelAnimator on the same GameObject. ActivateMenuPanel runs as
        // the callback when the slide-out reaches hidden, so the menu appears only after this
        // panel is deactivated.
        GetComponent<CalibrationScenePanelAnimator>().Dismiss(ActivateMenuPanel);
    }

    void ActivateMenuPanel()
    {
        menuPanelObject.SetActive(true);
    }
}
