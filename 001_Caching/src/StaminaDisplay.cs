/*
 * Shows a stamina gauge as a five-slot, six-slot or unlimited sprite with a fill level, plus a
 * countdown label to the next recovery. SetValue stores the numbers and raises needUpdate, and the
 * next Update applies them once. A coroutine running every second flags a redraw when the bound
 * player's stamina differs from what is shown, and refreshes the countdown while it is visible.
 * OnPressed shows the countdown, which Update then fades out.
 */
using UnityEngine;
using System.Collections;

public class StaminaDisplay : MonoBehaviour
{
    private Player player;
    public int value;
    public int max;
    bool isUnlimited;
    bool needUpdate;
    public UI2DSprite contentRenderer;
    public float[] fiveSlotFills;
    public float[] sixSlotFills;
    public Sprite fiveSlotSprite;
    public Sprite sixSlotSprite;
    public Sprite unlimitedSprite;
    public UILabel countdownLabel;
    /// <summary>
    /// Stamina value last drawn; the per-second check compares the player's stamina against it.
    /// </summary>
    private int displayingStemina;

    void Start ()
    {
        StartCoroutine (UpdatePerSecond ());
    }

    void OnApplicationPause (bool pause)
    {
        if (pause) {
            // Don't need to update
        }
        else {
            StartCoroutine (UpdatePerSecond ());
        }
    }

    IEnumerator UpdatePerSecond ()
    {
        // Each run waits one second, checks, and then starts a fresh copy of itself to keep
        // polling.
        yield return new WaitForSeconds (1);

        if (player != null && player.Stamina != displayingStemina)
            needUpdate = true;

        // The countdown text is only refreshed while the label is still visible.
        if (countdownLabel.alpha > 0)
            UpdateCountdownLabel ();

        StartCoroutine (UpdatePerSecond ());
    }

    void UpdateCountdownLabel ()
    {
        if (player == null)
            countdownLabel.text = string.Empty;
        else if (player.Stamina != player.maxStamina)
            countdownLabel.text = string.Format ("{0:0}'{1:00}",
                player.GetTimeUntilNextStaminaRecovery () / 60,
                player.GetTimeUntilNextStaminaRecovery () % 60);
        else
            countdownLabel.text = Localization.Get ("Over_Max");
    }

    void Update ()
    {
        if (needUpdate) {
            if (player != null)
                value = player.Stamina;

            if (isUnlimited) {
                contentRenderer.sprite2D = unlimitedSprite;
                contentRenderer.fillAmount = 1f;
            }
            else if (max == 5) {
                contentRenderer.sprite2D = fiveSlotSprite;
                // The array is indexed by value, so fiveSlotFills needs an entry for each count
                // from 0 to 5, and sixSlotFills one for each count up to 6.
                contentRenderer.fillAmount = fiveSlotFills [value];
            }
            else if (max == 6) {
                contentRenderer.sprite2D = sixSlotSprite;
                contentRenderer.fillAmount = sixSlotFills [value];
            }

            // When max is neither 5 nor 6 and stamina is not unlimited, the sprite stays as it
            // was, but the value still counts as displayed.
            displayingStemina = value;
            needUpdate = false;
        }

        // Starting from the alpha of 3 set in OnPressed, a fade of 0.75 per second reaches zero
        // after four seconds.
        if (countdownLabel.alpha > 0)
            countdownLabel.alpha = countdownLabel.alpha - 0.75f * Time.deltaTime;
    }

    public void SetValue (Player player)
    {
        this.player = player;
        this.value = player.Stamina;
        this.max = player.maxStamina;
        this.isUnlimited = player.IsStaminaUnlimited ();
        needUpdate = true;
    }

    /// <summary>
    /// Shows plain numbers and clears isUnlimited so the slot sprites are used. A player bound
    /// earlier stays bound, so Update still overwrites value with that player's stamina.
    /// </summary>
    public void SetValue (int value, int max)
    {
        this.value = value;
        this.max = max;
        needUpdate = true;
        isUnlimited = false;
    }

    public void OnPressed ()
    {
        UpdateCountdownLabel ();
        countdownLabel.alpha = 3f;
    }
}
