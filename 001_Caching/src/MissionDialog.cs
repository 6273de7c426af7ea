/*
 * Shows one mission's details and lets the player dismiss, abandon or play it. Start fills the
 * cover, item icon, description, progress and reward labels from the mission and lays out the
 * buttons. Each button handler plays a sound, clears an Animator bool to start the closing
 * animation and records the choice in selection. When the closing animation ends,
 * OnDismissAnimationCompleted schedules a method by name 0.1 seconds later.
 * OnDismissAnimationCompletedDelayed calls the callback that matches the recorded selection,
 * passing the mission to the abandon and play callbacks, then destroys the dialog object.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MissionDialog : Dialog
{
    public delegate void AbandonListener(Mission mission);

    public delegate void PlayListener(Mission mission);

    /// <summary>
    /// Holds which button closed the dialog, because the matching callback can only run after the
    /// closing animation has finished, well after the press.
    /// </summary>
    private enum Selection : int
    {
        Dismiss = 0,
        Abandon = 1,
        Play = 2
    }

    public Mission mission;

    /// <summary>
    /// Starts as Dismiss (0), so if the delayed completion runs without any button press, the
    /// dismiss callback is the one used.
    /// </summary>
    private Selection selection;

    public UI2DSprite coverRenderer;

    public UI2DSprite itemRenderer;

    public Transform descTransform;

    public Transform buttonHolderTransform;

    public UILabel descLabel;

    public UILabel progressLabel;

    public UILabel rewardCoinLabel;

    public UIButton dismissButton;

    public UIButton abandonButton;

    public UIButton playButton;

    public Action dismissAction;

    public AbandonListener abandonAction;

    public PlayListener playAction;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MissionDialog() { }

    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
        // A songId of 0 means there is no cover to request; the cover is hidden, and the
        // description and button row move up into its place.
        if (this.mission.songId != 0L)
        {
            SongCoverCache.Request(this.mission.songId, this.coverRenderer);
        }
        else
        {
            this.coverRenderer.gameObject.SetActive(false);
            this.descTransform.localPosition = new Vector3(0f, -150f, 0f);
            this.buttonHolderTransform.localPosition = new Vector3(0f, 0f, 0f);
        }
        // The play button is hidden, and the remaining two buttons are placed symmetrically at x =
        // -125 (abandon) and x = +125 (dismiss).
        this.playButton.gameObject.SetActive(false);
        this.abandonButton.transform.localPosition = new Vector3(-125f, 0f, 0f);
        this.dismissButton.transform.localPosition = new Vector3(125f, 0f, 0f);
        // For missions of one particular type, the cover shrinks to 0.75 scale and moves aside,
        // and the icon for parameters[0] is shown at half scale below it. Such missions must
        // therefore have at least one parameter.
        if (this.mission.type.Equals(StringTable.Get(283388)))
        {
            this.coverRenderer.gameObject.transform.localPosition = new Vector3(-672f, -53f);
            this.coverRenderer.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            ItemIconCache.Request(this.mission.parameters[0], this.itemRenderer);
            this.itemRenderer.gameObject.transform.localPosition = new Vector3(-480f, -245f);
            this.itemRenderer.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
        this.descLabel.text = this.mission.GetDescription(true);
        // A target of 1 shows a fixed localized text instead of a count. Otherwise the localized
        // format string gets progress and target as its first two arguments, e.g. progress 3 and
        // target 10.
        if (this.mission.target != 1)
        {
            string specifier = Localization.Get(StringTable.Get(283416));
            this.progressLabel.text = string.Format(specifier, this.mission.progress, this.mission.target);
        }
        else
        {
            this.progressLabel.text = Localization.Get(StringTable.Get(258976));
        }
        // The reward text is a looked-up prefix followed by rewardCoin, converted to text by
        // string concatenation.
        this.rewardCoinLabel.text = StringTable.Get(202546) + this.mission.rewardCoin;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDismissButtonPressed()
    {
        SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        // All three handlers clear this same Animator bool to start closing; they differ only in
        // the sound played and the selection recorded.
        base.GetComponent<Animator>().SetBool(StringTable.Get(161356), false);
        selection = Selection.Dismiss;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAbandonButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        base.GetComponent<Animator>().SetBool(StringTable.Get(161356), false);
        selection = Selection.Abandon;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPlayButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        base.GetComponent<Animator>().SetBool(StringTable.Get(161356), false);
        selection = Selection.Play;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDismissAnimationCompleted()
    {
        // Defers the next step by 0.1 seconds through MonoBehaviour.Invoke with a method name,
        // rather than running it inside the animation event.
        Invoke(StringTable.Get(238114), 0.1f);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDismissAnimationCompletedDelayed()
    {
        // Each callback is optional and is skipped when null. The dialog object is destroyed
        // afterwards whatever the selection was.
        switch (selection)
        {
            case Selection.Dismiss:
                if (dismissAction != null)
                {
                    dismissAction();
                }
                break;
            case Selection.Abandon:
                if (abandonAction != null)
                {
                    abandonAction(mission);
                }
                break;
            case Selection.Play:
                if (playAction != null)
                {
                    playAction(mission);
                }
                break;
        }
        global::UnityEngine.Object.Destroy(base.gameObject);
    }
}
