/*
 * Runs in-app purchases through Unibill and has the game server validate each receipt. Start
 * subscribes to Unibiller's events and initialises it; InitiatePurchase shows a loading dialog,
 * stores the product id and caller callbacks, then schedules the store call one second later. A
 * completed purchase writes its receipt to PlayerPrefs before calling SubmitBilling, and the key
 * is deleted only after the server replies with success. Server success replaces the global player
 * state, shows a profit summary and then calls the success callback. Failures dismiss the dialog
 * first and call the failure callback from its dismiss action.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using Unibill;
using UnityEngine;

public class BillingManager : MonoBehaviour {

  // â€•â€•â€•â€•â€• Public Variables â€•â€•â€•â€•â€•

  public static BillingManager instance;

  /// <summary>
  /// Raised after a server-confirmed purchase has been written into GlobalVariables, so listening
  /// UI can refresh.
  /// </summary>
  public Action onPlayerUpdated;

  /// <summary>
  /// Set only in OnBillerReady. It starts false, so before the biller reports, the lookup methods
  /// below do not return null early.
  /// </summary>
  public bool billingNotSupported;

  public Dialog loadingDialog;

  // â€•â€•â€•â€•â€• Private Variables â€•â€•â€•â€•â€•

  private string purchasingProductId;

  private Action onPurchaseSuccess;
  private Action onPurchaseFailed;

  /// <summary>
  /// Filled by a successful submit, then handed to the dialog and cleared in
  /// ShowProfitSummaryOnSubmitBilling.
  /// </summary>
  private List<ProfitSummary> profitSummaryOnSubmitBilling;

  /// <summary>
  /// Carries the failure from OnBillingSubmittionFailed to HandleFailureOnSubmitBilling, which runs
  /// once the dialog has closed.
  /// </summary>
  private ApiFailure failureOnSubmitBilling;

  // â€•â€•â€•â€•â€• Unity Life Cycle â€•â€•â€•â€•â€•

  void Awake() {
    // The last instance to wake wins the static reference.
    instance = this;
  }

	void Start () {
    // Setup listeners
    Unibiller.onBillerReady += OnBillerReady;
    Unibiller.onPurchaseComplete += OnPurchaseComplete;
    Unibiller.onPurchaseCancelled += OnPurchaseCancelled;
    Unibiller.onPurchaseFailed += OnPurchaseFailed;

    // Initialize Unibill
    Unibiller.Initialise();
  }

	void Update () {
		
	}

  void OnDestroy() {
    // The events are static, so without these removals they would keep calling a destroyed
    // component.
    Unibiller.onBillerReady -= OnBillerReady;
    Unibiller.onPurchaseComplete -= OnPurchaseComplete;
    Unibiller.onPurchaseCancelled -= OnPurchaseCancelled;
    Unibiller.onPurchaseFailed -= OnPurchaseFailed;
  }

  // â€•â€•â€•â€•â€• Public Methods â€•â€•â€•â€•â€•

  public PurchasableItem[] GetConsumables() {
    return Unibiller.AllConsumablePurchasableItems;
  }

  // â€•â€•â€•â€•â€• Billing Started â€•â€•â€•â€•â€•

  void OnBillerReady(UnibillState state) {
    SkyLogger.Log(state.ToString());

    // States other than SUCCESS and CRITICAL_ERROR leave billingNotSupported unchanged.
    if (state == UnibillState.SUCCESS) {
      // Check if there is uncommitted billing result (player already pay but failed to submit the result)
      if (PlayerPrefs.HasKey(CryptoMaster.Obfuscate("mLND5q"))) {
        // The stored receipt is one that OnPurchaseComplete saved but a server success never
        // cleared, so it is resent on every successful start until accepted.
        SubmitBilling(PlayerPrefs.GetString(CryptoMaster.Obfuscate("mLND5q")));
      }
      billingNotSupported = false;
    } else if (state == UnibillState.CRITICAL_ERROR) {
      billingNotSupported = true;
    }

    Debug.Log(billingNotSupported);
  }

  // â€•â€•â€•â€•â€• Bill Info â€•â€•â€•â€•â€•

  public string GetProductPrice(string productId) {
    string result = string.Empty;
    // An unknown id or a failed lookup throws, and the result stays the empty string, so callers
    // must handle "" as "no price".
    try {
      PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(productId);
      result = purchasableItem.localizedPriceString;
    }
    catch (Exception) { }
    return result;
  }

  // â€•â€•â€•â€•â€• Purchase â€•â€•â€•â€•â€•

  public void InitiatePurchase(string productId) {
    InitiatePurchase(productId, null, null);
    // The event is tracked even when productId is null and the overload only logs.
    AnalyticHelper.TrackEvent(CryptoMaster.Obfuscate("kPRyWZ4vWkUm6u37Jh455Q4m4i49"), productId);
  }

  public void InitiatePurchase(string productId, Action onPurchaseSuccess, Action onPurchaseFailed = null) {
    if (productId != null) {
      // Overwrites the field, so a dialog from an earlier, unfinished purchase is no longer
      // dismissed by the result handlers.
      loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
      purchasingProductId = productId;
      this.onPurchaseSuccess = onPurchaseSuccess;
      this.onPurchaseFailed = onPurchaseFailed;
      // Invoke looks up the method by name on this component and runs it after one second.
      Invoke(CryptoMaster.Obfuscate("LEDhkLft7CN4a9UqPhOd"), 1f);
    } else {
      SkyLogger.Log(CryptoMaster.Obfuscate("uy5X6hxjAIuJCsyBtKRL"));
    }
  }

  void Purchase() {
    SkyLogger.Log(CryptoMaster.Obfuscate("LEDhkLft7CN4a9UqPhOd"));
    // Relies on InitiatePurchase having stored an id first; the caller's value is not passed in.
    string productId = purchasingProductId;
    PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(productId);
    Unibiller.initiatePurchase(purchasableItem, string.Empty);
  }

  // â€•â€•â€•â€•â€• Purchase Result â€•â€•â€•â€•â€•

  void OnPurchaseComplete(PurchasableItem item) {
    if (loadingDialog != null) {
      loadingDialog.Dismiss();
      loadingDialog = null;
    }
    SkyLogger.Log(string.Format(CryptoMaster.Obfuscate("wTwQY3WG2z5ffufh6xuD")));

    // Save the receipt, so we know transaction complete
    PlayerPrefs.SetString(CryptoMaster.Obfuscate("mLND5q"), item.receipt);
    PlayerPrefs.Save();

    SubmitBilling(item.receipt);
    AnalyticHelper.TrackEvent(CryptoMaster.Obfuscate("oymOPC3j774Jovz159X6"), item.LocalId);
  }

  void OnPurchaseCancelled(PurchasableItem item) {
    SkyLogger.Log(CryptoMaster.Obfuscate("xRCBy5Ppa36r999Af342"));
    if (loadingDialog != null) {
      SkyLogger.Log(CryptoMaster.Obfuscate("Qk3vT8rWz1HnY5pLm0cXaE2u"));
      // The failure callback is attached before Dismiss so it runs after the dialog has closed. If
      // no dialog is held, the caller gets no failure callback.
      loadingDialog.dismissAction += OnLoadingDialogDismissedOnFail;
      loadingDialog.Dismiss();
      loadingDialog = null;
    }

    AnalyticHelper.TrackEvent(CryptoMaster.Obfuscate("7G6pUR7ZLaraM2RPm8Y73jUrPe"), item.LocalId);
  }

  void OnPurchaseFailed(PurchasableItem item) {
    if (loadingDialog != null) {
      loadingDialog.dismissAction += OnLoadingDialogDismissedOnFail;
      loadingDialog.Dismiss();
      loadingDialog = null;
    }
    AnalyticHelper.TrackEvent(CryptoMaster.Obfuscate("nv2MsCOdLCC9x17ydN3jZhjUKjwE"), item.LocalId);
  }

  void OnLoadingDialogDismissedOnFail() {
    // Both callbacks are cleared together, so a purchase reports one outcome at most once.
    if (onPurchaseFailed != null) {
      onPurchaseFailed();
      onPurchaseSuccess = null;
      onPurchaseFailed = null;
    }
  }

  // â€•â€•â€•â€•â€• Billing Option â€•â€•â€•â€•â€•

  public PurchasableItem GetSmallestBillingForReachingTargetCoin(int targetCoin) {
    if (billingNotSupported) {
      return null;
    }

    // Example: target 1000 with 300 coins gives 700. Items parsing to 500, 800 and 1200 yield the
    // 800 item. A player already above the target gets null.
    int coinNeeded = targetCoin - GlobalVariables.player.coin;
    if (coinNeeded < 0) {
      return null;
    }

    PurchasableItem[] purchasableItems = GetConsumables();
    int smallestCoinGained = int.MaxValue;
    PurchasableItem smallestPurchasableItem = null;
    for (int i = 0; i < purchasableItems.Length; i++) {
      if (purchasableItems[i].LocalId.StartsWith(CryptoMaster.Obfuscate("Jz26T0"))) {
        int coinGained = 0;
        // Drops the first six characters and parses the rest. A failed parse leaves 0, which
        // qualifies only when coinNeeded is 0. Equal amounts keep the first item found because the
        // comparison is strict.
        int.TryParse(purchasableItems[i].LocalId.Remove(0, 6), out coinGained);
        if (coinGained >= coinNeeded) {
          if (coinGained < smallestCoinGained) {
            smallestCoinGained = coinGained;
            smallestPurchasableItem = purchasableItems[i];
          }
        }
      }
    }

    return smallestPurchasableItem;
  }

  /// <summary>
  /// Same search as above, but compared directly against targetDiamond without subtracting a
  /// current balance. It returns null when no item is large enough.
  /// </summary>
  public PurchasableItem GetSmallestBillingAboveAmount(int targetDiamond) {
    if (billingNotSupported) {
      return null;
    }

    PurchasableItem[] purchasableItems = GetConsumables();
    int smallestDiamondAmount = int.MaxValue;
    PurchasableItem smallestPurchasableItem = null;
    for (int i = 0; i < purchasableItems.Length; i++) {
      if (purchasableItems[i].LocalId.StartsWith(CryptoMaster.Obfuscate("Jz26T0"))) {
        int diamondAmount = 0;
        int.TryParse(purchasableItems[i].LocalId.Remove(0, 6), out diamondAmount);
        if (diamondAmount >= targetDiamond) {
          if (diamondAmount < smallestDiamondAmount) {
            smallestDiamondAmount = diamondAmount;
            smallestPurchasableItem = purchasableItems[i];
          }
        }
      }
    }

    return smallestPurchasableItem;
  }

  // â€•â€•â€•â€•â€• Submit Billing â€•â€•â€•â€•â€•

  public bool HasUncommittedBilling() {
    return PlayerPrefs.HasKey(CryptoMaster.Obfuscate("mLND5q"));
  }

  /// <summary>
  /// Call HasUncommittedBilling first; this method does not check that the key exists.
  /// </summary>
  public void SubmitUncommittedBilling() {
    SubmitBilling(PlayerPrefs.GetString(CryptoMaster.Obfuscate("mLND5q")));
  }

  void SubmitBilling(string unibillResult) {
    // This local dialog hides the field. The loader hands it back as dialogReference, and the
    // callbacks dismiss it.
    Dialog loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();

    // Send unibillResult to server
    SubmitBillingLoader submitBillingLoader = GetComponent<SubmitBillingLoader>();
    // GetComponent requires a SubmitBillingLoader on the same GameObject.
    submitBillingLoader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), unibillResult, new SubmitBillingLoader.SuccessListener(OnBillingSubmittionSuccess), new SubmitBillingLoader.FailureListener(OnBillingSubmittionFailed), loadingDialog);
  }

  void OnBillingSubmittionSuccess(JSONNode playerJson, JSONNode arenaTicketJson, JSONNode playerCollectionEventJson, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> playerBillingOfferJsons, List<JSONNode> profitSummaryJsons, Dialog dialogReference) {
    GlobalVariables.player.ReadJson(playerJson);
    if (arenaTicketJson != null) {
      GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);
    } else {
      GlobalVariables.arenaTicket = null;
    }
    if (playerCollectionEventJson != null) {
      GlobalVariables.playerCollectionEvent = PlayerCollectionEvent.CreateFromJson(playerCollectionEventJson);
    } else {
      GlobalVariables.playerCollectionEvent = null;
    }

    // Each collection is rebuilt and then swapped in whole. Dictionary.Add throws on a repeated
    // songId or itemId, which stops the method before the receipt key is deleted.
    Dictionary<int, PlayerSongProgress> newSongProgresses = new Dictionary<int, PlayerSongProgress>();
    foreach (JSONNode songProgressJson in songProgressJsons) {
      PlayerSongProgress songProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
      newSongProgresses.Add(songProgress.songId, songProgress);
    }
    GlobalVariables.songProgresses = newSongProgresses;

    Dictionary<int, PlayerItem> newPlayerItems = new Dictionary<int, PlayerItem>();
    foreach (JSONNode playerItemJson in playerItemJsons) {
      PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
      newPlayerItems.Add(playerItem.itemId, playerItem);
    }
    GlobalVariables.playerItems = newPlayerItems;

    List<PlayerBillingOffer> newBillingOffers = new List<PlayerBillingOffer>();
    foreach (JSONNode playerBillingOfferJson in playerBillingOfferJsons) {
      PlayerBillingOffer playerBillingOffer = PlayerBillingOffer.CreateFromJson(playerBillingOfferJson);
      newBillingOffers.Add(playerBillingOffer);
    }
    GlobalVariables.billingOffers = newBillingOffers;

    List<ProfitSummary> newProfitSummaryOnSubmitBilling = new List<ProfitSummary>();
    foreach (JSONNode profitSummaryJson in profitSummaryJsons) {
      ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
      newProfitSummaryOnSubmitBilling.Add(profitSummary);
    }
    profitSummaryOnSubmitBilling = newProfitSummaryOnSubmitBilling;

    // Notify UI that player had been updated
    if (onPlayerUpdated != null) {
      onPlayerUpdated();
    }

    // Remove the PlayerPrefs that store result if success submit billing result
    PlayerPrefs.DeleteKey(CryptoMaster.Obfuscate("mLND5q"));
    PlayerPrefs.Save();

    // Order: the loading dialog closes, the profit summary appears, and closing it fires the
    // caller's success callback.
    dialogReference.dismissAction += ShowProfitSummaryOnSubmitBilling;
    dialogReference.Dismiss();

    AnalyticHelper.TrackEvent(CryptoMaster.Obfuscate("n8Ug2DObsO6cNJ5aUcGKaiDMMp0q"), string.Empty);
  }
  
  public void ShowProfitSummaryOnSubmitBilling() {
    DialogCreator.instance.CreateProfitSummaryDialog(profitSummaryOnSubmitBilling, OnProfitSummaryOnSubmitBillingDismissedOnSuccess);
    profitSummaryOnSubmitBilling = null;
  }

  public void OnProfitSummaryOnSubmitBillingDismissedOnSuccess() {
    if (onPurchaseSuccess != null) {
      onPurchaseSuccess();
      onPurchaseSuccess = null;
      onPurchaseFailed = null;
    }

    // If is in menu screen, refresh song list
    if (MenuSceneUI.instance.uiSetManager.casualUISet != null) {
      MenuSceneUI.instance.uiSetManager.casualUISet.PopulateSongItems();
    }
  }

  void OnBillingSubmittionFailed(ApiFailure failure, Dialog dialogReference) {
    failureOnSubmitBilling = failure;
    dialogReference.dismissAction += HandleFailureOnSubmitBilling;
    dialogReference.Dismiss();
  }

  void HandleFailureOnSubmitBilling() {
    // The retry resends the receipt still stored in PlayerPrefs.
    ApiFailureHelper.HandleApiFailure(failureOnSubmitBilling, OnRetrySubmitBillingRequested);
    failureOnSubmitBilling = null;

    // The failure callback fires even though a retry may still succeed; a later success then finds
    // both callbacks already cleared.
    if (onPurchaseFailed != null) {
      onPurchaseFailed();
      onPurchaseSuccess = null;
      onPurchaseFailed = null;
    }

    AnalyticHelper.TrackEvent(CryptoMaster.Obfuscate("2BIRKXQeVCjHnW6DOeYQJztPA_k"), string.Empty);
  }

  void OnRetrySubmitBillingRequested() {
    SubmitBilling(PlayerPrefs.GetString(CryptoMaster.Obfuscate("mLND5q")));
  }

}
