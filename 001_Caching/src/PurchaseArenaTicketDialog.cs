/*
 * Offers an arena ticket for coins or through a billing product. Start fills the cover, coin cost
 * and store price from week, then expands the background and activates the content when it is
 * ready. Each button picks one of three listeners. Dismiss runs the content and background exit
 * animations in order, calls the chosen listener only after the collapse, then destroys the
 * dialog.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class PurchaseArenaTicketDialog : Dialog
{
    public DialogContentAnimator contentAnimator;
    public DialogBackground background;
    public ArenaWeek week;
    public UI2DSprite coverRenderer;
    public UILabel coinCostLabel;
    public UILabel billingPriceLabel;
    public Transform coinButtonTransform;
    public Transform billingButtonTransform;

    public System.Action coinListener;
    public System.Action billingListener;
    public System.Action cancelListener;

    System.Action dismissListener;

    protected void Start()
    {
        if(week != null)
        {
            SongCoverCache.Request(week.prizeSongId, coverRenderer);
            coinCostLabel.text = ""+week.ticketPrice;

            // Without billing support, the price label shows a localized not-available message
            // instead of a store price.
            if(!BillingManager.instance.billingNotSupported)
                billingPriceLabel.text = BillingManager.instance.GetProductPrice("com.hb.ddr.pro.arena_ticket");
            else
                billingPriceLabel.text = Localization.Get("item_not_available_message");

            background.Expand(()=> {
                contentAnimator.gameObject.SetActive(true);
            });

            // Button layout depends on player id parity: even ids put coin at x -190 and billing
            // at 508, odd ids put coin at 687 and billing at -13.
            if(GlobalVariables.GetPlayerId() % 2 == 0)
            {
                coinButtonTransform.localPosition = new Vector3(-190, -45, 0);
                billingButtonTransform.localPosition = new Vector3(508, -45, 0);
            }
            else
            {
                coinButtonTransform.localPosition = new Vector3(687, -45, 0);
                billingButtonTransform.localPosition = new Vector3(-13, -45, 0);
            }
        }
        else
        {
            UnityEngine.Debug.Log("ProfitSummaryDialog is not initialized.");
        }
    }

    public void OnCoinButtonPressed()
    {
        // Once a listener is recorded, further presses of any button skip the sound, keep that
        // listener and just call Dismiss again.
        if(dismissListener == null)
        {
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
            dismissListener = coinListener;
            Dismiss();
        }
        else
        {
            Dismiss();
        }
    }

    public void OnBillingButtonPressed()
    {
        if(dismissListener == null)
        {
            SoundEffectPlayer.instance.PlayPositiveButtonSfx();
            dismissListener = billingListener;
            Dismiss();
        }
        else
        {
            Dismiss();
        }
    }

    public void OnCancelButtonPressed()
    {
        if(dismissListener == null)
        {
            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
            dismissListener = cancelListener;
            Dismiss();
        }
        else
        {
            Dismiss();
        }
    }

    public void Dismiss()
    {
        contentAnimator.Dismiss(()=> {
            background.Collapse(()=> {
                if(dismissListener != null)
                    dismissListener();
                // Destroy takes effect at the end of the frame, so the listener is still cleared
                // afterwards.
                Destroy(gameObject);

                dismissListener = null;
            });
        });
    }

    public void DoNothing()
    {
    }

}
