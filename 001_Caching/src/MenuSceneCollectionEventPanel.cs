/*
 * Runs a menu panel for the player's current collection event. On enable it reads the event from
 * GlobalVariables, hands it to the child views, fills reward slots from a pipe-separated string
 * and plays the prize song's demo. After the in-animation, the background sprite loads
 * asynchronously and fades in. The gacha buttons open a cost dialog and keep the chosen cost in
 * costOnGacha. A loader then sends the request. On success the global player state is replaced,
 * and the profit summaries are stored in profitSummariesOnGacha and shown once the loading dialog
 * has dismissed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneCollectionEventPanel : MenuScenePanel
{
	/// <summary>
	/// Overwritten from GlobalVariables on every OnEnable, so any value set beforehand does not
	/// survive enabling.
	/// </summary>
	public CollectionEvent collectionEvent;

	/// <summary>
	/// Multiplier for the background's vertical offset in AdaptAspectRatio. Until LoadBackground
	/// copies the song's value in, whatever value the field already holds is used.
	/// </summary>
	public float backgroundFocus;

	public UI2DSprite backgroundRenderer;

	public UILabel nameLabel;

	public UI2DSprite collectibleIconRenderer;

	public Transform upperContentTransform;

	public Transform contentTransform;

	public AlphaWithChildrenCodedAnimator backgroundAnimator;

	/// <summary>
	/// Slots are filled in order, one per non-Development entry in rewardDisplayData. The event
	/// must not have more such entries than there are slots, or indexing past the array throws.
	/// </summary>
	public MenuSceneCollectionEventPanelRewardItem[] rewardItems;

	public MenuSceneCollectionEventPanelGachaButton gachaButton;

	public MenuSceneCollectionEventBoostOfferView boostOfferView;

	public MenuSceneCollectionEventPanelOnOffSwitch onOffSwitch;

	public MenuSceneCollectionEventPanelCountdown countdown;

	public MenuSceneCollectionEventPanelDirectButton directButton;

	public GameObject collectorRewardViewObject;

	public MenuSceneCollectionEventPanelRewardItem collectorRewardItem;

	public UILabel collectorRewardCaptionLabel;

	private float timeElapsedSinceLastCountdownTick;

	/// <summary>
	/// Filled by a success handler and read only after the loading dialog dismisses. In the single
	/// pull, the song and item entries are removed from it before the summary dialog shows it.
	/// </summary>
	private List<ProfitSummary> profitSummariesOnGacha;

	/// <summary>
	/// The option the player picked in the cost dialog; only its currency name is sent with the
	/// gacha request.
	/// </summary>
	private Cost costOnGacha;

	private void OnEnable()
	{
		// Lays out the panel before the background exists, using the current backgroundFocus.
		// LoadBackground lays it out again later.
		AdaptAspectRatio();
		PlayerCollectionEvent playerCollectionEvent = GlobalVariables.playerCollectionEvent;
		// Indexes the event table with the player's event id, so playerCollectionEvent must be
		// non-null whenever the panel is enabled.
		CollectionEvent collectionEvent = GlobalVariables.collectionEvents[playerCollectionEvent.eventId];
		this.collectionEvent = collectionEvent;
		countdown.collectionEvent = collectionEvent;
		nameLabel.text = collectionEvent.name.ToString();
		if (collectionEvent.hasGacha)
		{
			gachaButton.collectionEvent = collectionEvent;
			gachaButton.needUpdate = true;
		}
		else
		{
			gachaButton.gameObject.SetActive(false);
		}
		if (collectionEvent.directEnabled)
		{
			directButton.collectionEvent = collectionEvent;
			directButton.needUpdate = true;
			directButton.gameObject.SetActive(true);
		}
		else
		{
			directButton.gameObject.SetActive(false);
		}
		boostOfferView.collectionEvent = collectionEvent;
		boostOfferView.needUpdate = true;
		onOffSwitch.collectionEvent = collectionEvent;
		// The icon arrives asynchronously, and the delegate assigns it whenever the cache delivers
		// the sprite.
		CollectibleIconCache.RequestItemIcon(collectionEvent.id, delegate(Sprite sprite)
		{
			collectibleIconRenderer.sprite2D = sprite;
		});
		string rewardDisplayData = collectionEvent.rewardDisplayData;
		// For example, "A|DevelopmentX|B" puts A in slot 0 and B in slot 1, shows the collector
		// view with DevelopmentX, and hides slots 2 onward.
		string[] items = rewardDisplayData.Split('|');
		int rewardItemCount = 0;
		// Hidden first, so the collector view appears only when some entry starts with
		// "Development". If several do, the last one wins.
		collectorRewardViewObject.SetActive(false);
		foreach (string data in items)
		{
			if (data.StartsWith("Development"))
			{
				collectorRewardViewObject.SetActive(true);
				collectorRewardItem.data = data;
				collectorRewardItem.needUpdate = true;
				collectorRewardCaptionLabel.text = collectionEvent.collectorRewardCaption.ToString();
			}
			else
			{
				rewardItems[rewardItemCount].data = data;
				rewardItems[rewardItemCount].needUpdate = true;
				rewardItemCount++;
			}
		}
		// Hides every slot past the last filled one.
		for (int i = rewardItemCount; i < rewardItems.Length; i++)
		{
			rewardItems[i].gameObject.SetActive(false);
		}
		MenuSceneMusicPlayer.instance.Play(GlobalVariables.GetSongMetaData(this.collectionEvent.prizeSongId).DemoAudioFilename);
	}

	public void OnInAnimationCompleted()
	{
		LoadBackground();
	}

	public void LoadBackground()
	{
		// Adds OnBackgroundLoaded to the reader's listener on each call. The file is chosen by the
		// art profile's storyBackgroundIndex. backgroundFocus is set before AdaptAspectRatio runs
		// again so the background offset uses the song's focus.
		LocalLargeSpriteReader spriteReader = GetComponent<LocalLargeSpriteReader>();
		spriteReader.listener += OnBackgroundLoaded;
		SongMetaData songMetaData = GlobalVariables.GetSongMetaData(collectionEvent.prizeSongId);
		spriteReader.StartReading(songMetaData.BackgroundImageFilenames[songMetaData.artProfile.storyBackgroundIndex]);
		backgroundFocus = songMetaData.artProfile.backgroundFocus;
		AdaptAspectRatio();
	}

	private void OnBackgroundLoaded(Sprite sprite)
	{
		// Starts the fade from alpha 0 to 1 over half a second by enabling the animator with those
		// values.
		backgroundRenderer.sprite2D = sprite;
		backgroundAnimator.fromA = 0f;
		backgroundAnimator.toA = 1f;
		backgroundAnimator.duration = 0.5f;
		backgroundAnimator.enabled = true;
	}

	/// <summary>
	/// Lays out content for the bounded screen ratio against a 2048-wide design space. At 4:3
	/// (ratio 1.333), visibleHeight = 1536, upper content sits at y 625, content at y -768 and
	/// the background at y 0. At 16:9 (1.778), visibleHeight = 1152, upper content sits at y 433,
	/// cropFraction = 1 so content is at y -650, and the background is at y -192 times
	/// backgroundFocus.
	/// </summary>
	public void AdaptAspectRatio()
	{
		float screenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		float visibleHeight = 2048f / screenRatio;
		float upperContentY = visibleHeight / 2f - 143f;
		upperContentTransform.localPosition = new Vector3(0f, upperContentY, 0f);
		float croppedHeight = 1536f - visibleHeight;
		float cropFraction = croppedHeight / 384f;
		float contentY = -768f + cropFraction * 118f;
		contentTransform.localPosition = new Vector3(-1024f, contentY, 0f);
		// Shifts the background by the cropped height scaled by backgroundFocus, which LoadBackground
		// sets before it calls this again.
		float backgroundY = (0f - (1536f - visibleHeight) / 2f) * backgroundFocus;
		backgroundRenderer.gameObject.transform.localPosition = new Vector3(0f, backgroundY, 0f);
	}

	/// <summary>
	/// Empty hook; subclasses may override it to react to a language change.
	/// </summary>
	public virtual void OnLanguageChanged()
	{
	}

	/// <summary>
	/// The back button takes the same path as the dismiss button, including the negative sound
	/// effect.
	/// </summary>
	public override void HandleBackButton()
	{
		OnDismissButtonPressed();
	}

	public void OnDismissButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		Dismiss();
	}

	public void Dismiss()
	{
		// Setting IsShowing to false starts the panel's out animation. The background fade is run
		// in reverse and the demo music stops at the same time.
		GetComponent<Animator>().SetBool("IsShowing", false);
		backgroundAnimator.StartReversing();
		MenuSceneMusicPlayer.instance.Stop();
	}

	private void OnDismissAnimationCompleted()
	{
		// Destroys the panel, then asks Unity to release assets that are no longer referenced.
		Object.Destroy(base.gameObject);
		Resources.UnloadUnusedAssets();
	}

	public void OnGachaButtonPressed()
	{
		// Reads the event from GlobalVariables again rather than using the panel's field, and
		// returns silently if the player has no event or the event has no gacha.
		PlayerCollectionEvent playerCollectionEvent = GlobalVariables.playerCollectionEvent;
		if (playerCollectionEvent == null)
		{
			return;
		}
		CollectionEvent collectionEvent = GlobalVariables.collectionEvents[playerCollectionEvent.eventId];
		if (!collectionEvent.hasGacha)
		{
			return;
		}
		Cost[] costs = null;
		// With coin allowed, the dialog offers two options, collectibles or coins, and passes the
		// chosen one to the confirm callback. The cancel callback does nothing.
		if (collectionEvent.allowGachaWithCoin)
		{
			costs = new Cost[2];
			costs[0].collectible = collectionEvent.gachaCost;
			costs[1].coin = collectionEvent.gachaCostCoin;
		}
		else
		{
			costs = new Cost[1];
			costs[0].collectible = collectionEvent.gachaCost;
		}
		// The prompt's placeholder {0} receives the pull count, here 1.
		string prompt = string.Format(collectionEvent.gachaPrompt.ToString(), 1);
		DialogCreator.instance.CreateCostDialog2(prompt, costs, delegate(Cost cost)
		{
			costOnGacha = cost;
			GachaForCollectionEvent();
		}, delegate
		{
		});
	}

	public void OnGachaX10ButtonPressed()
	{
		PlayerCollectionEvent playerCollectionEvent = GlobalVariables.playerCollectionEvent;
		if (playerCollectionEvent == null)
		{
			return;
		}
		CollectionEvent collectionEvent = GlobalVariables.collectionEvents[playerCollectionEvent.eventId];
		if (!collectionEvent.hasGacha)
		{
			return;
		}
		Cost[] costs = null;
		if (collectionEvent.allowGachaWithCoin)
		{
			costs = new Cost[2];
			// Both prices scale by ten; for example, a gachaCost of 5 becomes 50 collectibles.
			costs[0].collectible = collectionEvent.gachaCost * 10;
			costs[1].coin = collectionEvent.gachaCostCoin * 10;
		}
		else
		{
			costs = new Cost[1];
			costs[0].collectible = collectionEvent.gachaCost * 10;
		}
		string prompt = string.Format(collectionEvent.gachaPrompt.ToString(), 10);
		DialogCreator.instance.CreateCostDialog2(prompt, costs, delegate(Cost cost)
		{
			costOnGacha = cost;
			GachaForCollectionEventX10();
		}, delegate
		{
		});
	}

	private void GachaForCollectionEvent()
	{
		// The loading dialog is passed through the loader to the success or failure handler, which
		// dismisses it. The request asks for one pull.
		Dialog dialogReference = DialogCreator.instance.CreateMinorLoadingDialog();
		GetComponent<GachaForCollectionEventLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.playerCollectionEvent.eventId, costOnGacha.GetOnlyCurrencyName(), 1, OnGachaForCollectionEventSuccess, OnGachaForCollectionEventFailure, dialogReference);
	}

	private void GachaForCollectionEventX10()
	{
		Dialog dialogReference = DialogCreator.instance.CreateMinorLoadingDialog();
		GetComponent<GachaForCollectionEventLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.playerCollectionEvent.eventId, costOnGacha.GetOnlyCurrencyName(), 10, OnGachaForCollectionEventX10Success, OnGachaForCollectionEventX10Failure, dialogReference);
	}

	private void OnGachaForCollectionEventSuccess(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode playerCollectionEventJson, List<SimpleJSON.JSONNode> songProgressJsons, List<SimpleJSON.JSONNode> playerItemJsons, List<SimpleJSON.JSONNode> profitSummaryJsons, Dialog dialogReference)
	{
		// Replaces the global player, event, song progress and item state wholesale with the
		// server's response.
		GlobalVariables.player.ReadJson(playerJson);
		if (playerCollectionEventJson != null)
		{
			// A null event JSON clears the player's event; the rewards below use the panel's event.
			GlobalVariables.playerCollectionEvent = PlayerCollectionEvent.CreateFromJson(playerCollectionEventJson);
		}
		else
		{
			GlobalVariables.playerCollectionEvent = null;
		}
		Dictionary<int, PlayerSongProgress> songProgresses = new Dictionary<int, PlayerSongProgress>();
		foreach (SimpleJSON.JSONNode songProgressJson in songProgressJsons)
		{
			PlayerSongProgress playerSongProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
			// Dictionary.Add throws if the response repeats a songId; the same applies to itemId
			// below.
			songProgresses.Add(playerSongProgress.songId, playerSongProgress);
		}
		GlobalVariables.songProgresses = songProgresses;
		Dictionary<int, PlayerItem> playerItems = new Dictionary<int, PlayerItem>();
		foreach (SimpleJSON.JSONNode playerItemJson in playerItemJsons)
		{
			PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
			playerItems.Add(playerItem.itemId, playerItem);
		}
		GlobalVariables.playerItems = playerItems;
		List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
		foreach (SimpleJSON.JSONNode profitSummaryJson in profitSummaryJsons)
		{
			ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
			// Summaries that CreateFromJson returns as null are skipped, so the list holds no null
			// entries.
			if (profitSummary != null)
			{
				profitSummaries.Add(profitSummary);
			}
		}
		profitSummariesOnGacha = profitSummaries;
		// Rewards are displayed only after the loading dialog runs its dismiss action, not right
		// away.
		dialogReference.dismissAction += DisplayRewardsForCollectionEventGacha;
		dialogReference.Dismiss();
	}

	private void DisplayRewardsForCollectionEventGacha()
	{
		// Scans the summaries by exact type. If several song or item summaries exist, the last one
		// of each kind wins.
		int profitSongId = 0;
		int profitItemId = 0;
		int collectibleQuantity = 0;
		bool isNew = false;
		MenuSceneUI.instance.casualUISet.PopulateSongItems();
		MenuSceneUI.instance.OnPlayerUpdate();
		ProfitSummary songSummary = null;
		ProfitSummary itemSummary = null;
		foreach (ProfitSummary item in profitSummariesOnGacha)
		{
			if (item.GetType() == typeof(SongProfitSummary))
			{
				profitSongId = ((SongProfitSummary)item).songId;
				isNew = ((SongProfitSummary)item).isNew;
				songSummary = item;
			}
			else if (item.GetType() == typeof(ItemProfitSummary))
			{
				profitItemId = ((ItemProfitSummary)item).itemId;
				itemSummary = item;
			}
			else if (item.GetType() == typeof(CollectibleProfitSummary))
			{
				// The collectible gain is final minus initial; for example, 3 going to 8 gives 5.
				collectibleQuantity = ((CollectibleProfitSummary)item).countFinal - ((CollectibleProfitSummary)item).countInitial;
			}
		}
		// Takes the song and item summaries out so the later summary dialog lists only the rest.
		// When none was found, Remove(null) finds nothing, because the list holds no nulls.
		profitSummariesOnGacha.Remove(songSummary);
		profitSummariesOnGacha.Remove(itemSummary);
		// A song or item reward gets the award screen; otherwise the empty gacha screen is shown.
		// Either way, the remaining summaries follow when the screen closes.
		if (songSummary != null || itemSummary != null)
		{
			SpecialScreenCreator.instance.CreateCollectionEventAwardScreen(collectionEvent.id, profitSongId, profitItemId, collectibleQuantity, isNew, delegate
			{
				DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnGacha, null);
				MenuSceneMusicPlayer.instance.shouldStopMusic = false;
			});
		}
		else
		{
			SpecialScreenCreator.instance.CreateEmptyGachaScreen(collectionEvent.id, delegate
			{
				DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnGacha, null);
				MenuSceneMusicPlayer.instance.shouldStopMusic = false;
			});
		}
		// Set after the screen is created. Each close callback sets it back to false.
		MenuSceneMusicPlayer.instance.shouldStopMusic = true;
	}

	/// <summary>
	/// Same state replacement as the single-pull handler, but it hands off to the ten-pull display.
	/// </summary>
	private void OnGachaForCollectionEventX10Success(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode playerCollectionEventJson, List<SimpleJSON.JSONNode> songProgressJsons, List<SimpleJSON.JSONNode> playerItemJsons, List<SimpleJSON.JSONNode> profitSummaryJsons, Dialog dialogReference)
	{
		GlobalVariables.player.ReadJson(playerJson);
		if (playerCollectionEventJson != null)
		{
			GlobalVariables.playerCollectionEvent = PlayerCollectionEvent.CreateFromJson(playerCollectionEventJson);
		}
		else
		{
			GlobalVariables.playerCollectionEvent = null;
		}
		Dictionary<int, PlayerSongProgress> songProgresses = new Dictionary<int, PlayerSongProgress>();
		foreach (SimpleJSON.JSONNode songProgressJson in songProgressJsons)
		{
			PlayerSongProgress playerSongProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
			songProgresses.Add(playerSongProgress.songId, playerSongProgress);
		}
		GlobalVariables.songProgresses = songProgresses;
		Dictionary<int, PlayerItem> playerItems = new Dictionary<int, PlayerItem>();
		foreach (SimpleJSON.JSONNode playerItemJson in playerItemJsons)
		{
			PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
			playerItems.Add(playerItem.itemId, playerItem);
		}
		GlobalVariables.playerItems = playerItems;
		List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
		foreach (SimpleJSON.JSONNode profitSummaryJson in profitSummaryJsons)
		{
			ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
			if (profitSummary != null)
			{
				profitSummaries.Add(profitSummary);
			}
		}
		profitSummariesOnGacha = profitSummaries;
		dialogReference.dismissAction += DisplayRewardsForCollectionEventGachaX10;
		dialogReference.Dismiss();
	}

	/// <summary>
	/// Shows the empty gacha screen regardless of what was won, then the summary dialog with every
	/// summary, since nothing is removed for the ten-pull.
	/// </summary>
	private void DisplayRewardsForCollectionEventGachaX10()
	{
		MenuSceneUI.instance.casualUISet.PopulateSongItems();
		MenuSceneUI.instance.OnPlayerUpdate();
		SpecialScreenCreator.instance.CreateEmptyGachaScreen(collectionEvent.id, delegate
		{
			DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnGacha, null);
			MenuSceneMusicPlayer.instance.shouldStopMusic = false;
		});
		MenuSceneMusicPlayer.instance.shouldStopMusic = true;
	}

	private void OnGachaForCollectionEventFailure(ApiFailure failure, Dialog dialogReference)
	{
		// Hands the failure and the loading dialog to the shared helper with dismissNow set. The
		// ten-pull failure handler below does the same.
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, null, dismissNow: true);
	}

	private void OnGachaForCollectionEventX10Failure(ApiFailure failure, Dialog dialogReference)
	{
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, null, dismissNow: true);
	}
}
