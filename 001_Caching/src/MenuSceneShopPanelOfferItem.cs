using UnityEngine;

public class MenuSceneShopPanelOfferItem : MonoBehaviour
{
	public PlayerBillingOffer offer;

	public UILabel titleLabel;

	public UILabel countdownLabel;

	public UI2DSprite bannerRenderer;

	public UILabel descriptionLabel;

	public UILabel priceLabel;

	public bool needUpdate;

	private float timeElapsedSinceLastCountdownTick;

	private void Update()
	{
		// The timer keeps running while setup happens, so the first countdown appears within a
		// quarter second.
		timeElapsedSinceLastCountdownTick += Time.deltaTime;
		// One-time setup, set by the panel after it assigns offer; offer must be set before the
		// first frame.
		if (needUpdate)
		{
			titleLabel.text = offer.title.ToString();
			descriptionLabel.text = offer.description.ToString();
			priceLabel.text = BillingManager.instance.GetProductPrice(offer.productName);
			if (FileDownloader.IsFileUpToDate(offer.banner))
			{
				// A banner that is already current is still read only after a two-second delay.
				Invoke("OnBannerDownloaded", 2f);
			}
			else
			{
				FileDownloader component = GetComponent<FileDownloader>();
				component.Download(new FileDownloader.Task(offer.banner), OnBannerDownloaded);
			}
			needUpdate = false;
		}
		// The countdown label refreshes about four times a second rather than every frame.
		if (timeElapsedSinceLastCountdownTick > 0.25f)
		{
			int num2 = Mathf.FloorToInt(offer.GetRemainingTime());
			if (num2 > 0)
			{
				if (num2 >= 86400)
				{
					string format = Localization.Get("shop_remain_days_hours_mins_secs");
					// Days, hours, minutes and seconds are passed to the format string.
					int num5 = num2 / 86400;
					num2 %= 86400;
					int num3 = num2 / 3600;
					num2 %= 3600;
					int num4 = num2 / 60;
					num2 %= 60;
					countdownLabel.text = string.Format(format, num5, num3, num4, num2);
				}
				else
				{
					// Example: 3725 s gives 1 hour, 2 minutes, 5 seconds.
					string format = Localization.Get("shop_remain_hours_mins_secs");
					int num3 = num2 / 3600;
					num2 %= 3600;
					int num4 = num2 / 60;
					num2 %= 60;
					int arg = num2;
					countdownLabel.text = string.Format(format, num3, num4, arg);
				}
			}
			else
			{
				countdownLabel.text = Localization.Get("shop_offer_expired");
			}
			timeElapsedSinceLastCountdownTick = 0f;
		}
		// Fade-in starts once a sprite is assigned; each frame adds at most 0.03 of alpha, so it
		// lasts at least about 34 frames.
		if (bannerRenderer.alpha < 1f && bannerRenderer.sprite2D != null)
		{
			float num = bannerRenderer.alpha;
			num += Mathf.Min(Time.deltaTime, 0.03f);
			bannerRenderer.alpha = num;
		}
	}

	private void OnBannerDownloaded()
	{
		LocalLargeSpriteReader component = GetComponent<LocalLargeSpriteReader>();
		// Adds a handler on every call, so repeated reads would register it more than once.
		component.listener += OnBannerImageReady;
		component.StartReading(offer.banner);
	}

	private void OnBannerImageReady(Sprite sprite)
	{
		if (!(sprite == null))
		{
			bannerRenderer.sprite2D = sprite;
		}
	}

	public void OnItemPressed()
	{
		SkyLogger.Log("preparing to initiate purchase: ");
		BillingManager.instance.InitiatePurchase(offer.productName);
	}
}
