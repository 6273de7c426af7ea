/*
 * Displays one billing offer row. The owner sets offer and needUpdate, and the next Update fills
 * the title, description and price. It then gets the banner from disk after 2 s if it is up to
 * date, or otherwise through the FileDownloader. Either way, LocalLargeSpriteReader loads it into
 * the banner renderer. Each frame also refreshes the countdown about four times a second and fades
 * the banner in once a sprite is set. Pressing the row starts a purchase of the offer's product.
 */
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
		timeElapsedSinceLastCountdownTick += Time.deltaTime;
		if (needUpdate)
		{
			titleLabel.text = offer.title.ToString();
			descriptionLabel.text = offer.description.ToString();
			priceLabel.text = BillingManager.instance.GetProductPrice(offer.productName);
			if (FileDownloader.IsFileUpToDate(offer.banner))
			{
				Invoke("OnBannerDownloaded", 2f);
			}
			else
			{
				FileDownloader downloader = GetComponent<FileDownloader>();
				downloader.Download(new FileDownloader.Task(offer.banner), OnBannerDownloaded);
			}
			needUpdate = false;
		}
		if (timeElapsedSinceLastCountdownTick > 0.25f)
		{
			int remainingSeconds = Mathf.FloorToInt(offer.GetRemainingTime());
			if (remainingSeconds > 0)
			{
				// 86400 s is one day. For example, 90061 s shows 1 day, 1 h, 1 min, 1 s, while
				// anything under a day uses the hours format.
				if (remainingSeconds >= 86400)
				{
					string format = Localization.Get("shop_remain_days_hours_mins_secs");
					// Days, hours, minutes and seconds are passed to the format string.
					int days = remainingSeconds / 86400;
					remainingSeconds %= 86400;
					int hours = remainingSeconds / 3600;
					remainingSeconds %= 3600;
					int minutes = remainingSeconds / 60;
					remainingSeconds %= 60;
					countdownLabel.text = string.Format(format, days, hours, minutes, remainingSeconds);
				}
				else
				{
					string format = Localization.Get("shop_remain_hours_mins_secs");
					int hours = remainingSeconds / 3600;
					remainingSeconds %= 3600;
					int minutes = remainingSeconds / 60;
					remainingSeconds %= 60;
					countdownLabel.text = string.Format(format, hours, minutes, remainingSeconds);
				}
			}
			else
			{
				countdownLabel.text = Localization.Get("shop_offer_expired");
			}
			timeElapsedSinceLastCountdownTick = 0f;
		}
		if (bannerRenderer.alpha < 1f && bannerRenderer.sprite2D != null)
		{
			float alpha = bannerRenderer.alpha;
			// Alpha rises by at most 0.03 per frame, so a fade from zero takes at least 34 frames.
			alpha += Mathf.Min(Time.deltaTime, 0.03f);
			bannerRenderer.alpha = alpha;
		}
	}

	private void OnBannerDownloaded()
	{
		LocalLargeSpriteReader spriteReader = GetComponent<LocalLargeSpriteReader>();
		spriteReader.listener += OnBannerImageReady;
		spriteReader.StartReading(offer.banner);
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
