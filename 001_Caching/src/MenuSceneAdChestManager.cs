/*
 * Runs the ad-chest reward cycle in the menu scene. Init asks AdManager to prepare an interstitial
 * when a chest id is set, and OnInterstitialLoaded marks it ready. RequestShowAd plays it and
 * records the start time, and OnAdClosed marks it seen and records the end time. Update polls both
 * flags each frame and, once both are set, sends the claim with the watched duration. The reply
 * replaces the global player state, and after the loading dialog closes a profit summary dialog is
 * shown whose close callback is Init, which starts the cycle again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneAdChestManager : MonoBehaviour
{

    public bool adReady = false;
    public bool adSeen = false;
    public MinorLoadingDialog claimAdChestRewardLoadingDialog;
    public long startWatchingTime;
    public long endWatchingTime;
    List<ProfitSummary> profitsOnClaimAdChestReward;
    ApiFailure failureOnClaimAdChestReward;

    void Start()
    {

    }

    public void Init()
    {
        SkyLogger.Log ("Skipping adChest showing because adChestId is 0");
        profitsOnClaimAdChestReward = null;

        // A chest id of 0 means there is no chest to offer, so the ready flag is cleared and
        // Update never claims.
        if (GlobalVariables.adChestId == 0)
        {
            adReady = false;
            return;
        }

        // An ad that is loaded but not yet watched is kept, so a second interstitial is not
        // prepared over it.
        if (adReady && !adSeen)
        {
            return;
        }

        // Both flags are reset before preparing, so a stale seen flag cannot set off a claim when
        // the new ad loads.
        adReady = false;
        adSeen = false;
        SkyLogger.Log("Loading ad data");
        AdManager.PrepareInterstitial(OnInterstitialLoaded);
    }

    void Update()
    {

        if (adReady)
        {
            if (adSeen)
            {
                // The flags are cleared before claiming, so the claim is sent once per watched ad
                // and not again on the next frame.
                adReady = false;
                adSeen = false;
                ClaimAdChestReward();
            }
        }

    }

    //called from AdChestDialog
    public void RequestShowAd()
    {
        if (adReady)
        {
            ShowAd();
        }
        else
        {
            DialogCreator.instance.CreateOkDialog("Ad is still loading, please try again a few seconds later");
        }
    }

    public void OnInterstitialLoaded()
    {
        SkyLogger.Log("OnInterstitialLoaded");
        adReady = true;
    }

    public void ShowAd()
    {
        SkyLogger.Log("ShowAd");

        AdManager.ShowLoadedInterstitial(OnAdClosed);
        MenuSceneMusicPlayer.instance.shouldStopMusic = true;

        // Paired with endWatchingTime in OnAdClosed; ClaimAdChestReward sends their difference as
        // the watched duration.
        startWatchingTime = GlobalVariables.GetCurrentTime();
    }

    void OnAdClosed()
    {
        SkyLogger.Log("OnAdClosed");

        adSeen = true;
        MenuSceneMusicPlayer.instance.shouldStopMusic = false;
        endWatchingTime = GlobalVariables.GetCurrentTime();
    }



    void ClaimAdChestReward()
    {
        claimAdChestRewardLoadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
        // Needs a ClaimAdChestRewardLoader on the same GameObject. The duration is cast to int,
        // e.g. start 1000 and end 31000 give 30000, in whatever unit GetCurrentTime returns.
        GetComponent<ClaimAdChestRewardLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), GlobalVariables.adChestId, (int) (endWatchingTime - startWatchingTime), OnClaimAdChestRewardSuccess, OnClaimAdChestRewardFailure);
    }

    void OnClaimAdChestRewardSuccess(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode arenaTicketJson, List<SimpleJSON.JSONNode> songProgressJsons, List<SimpleJSON.JSONNode> playerItemJsons, SimpleJSON.JSONNode playerCollectionEventJson, long adChestId, List<SimpleJSON.JSONNode> profitSummaryJsons)
    {
        GlobalVariables.player.ReadJson(playerJson);
        GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);

        if (playerCollectionEventJson != null)
            GlobalVariables.playerCollectionEvent = PlayerCollectionEvent.CreateFromJson(playerCollectionEventJson);
        else
            GlobalVariables.playerCollectionEvent = null;

        // Dictionary.Add throws if the reply holds two progress entries with the same songId; the
        // same holds for itemId below.
        Dictionary<int, PlayerSongProgress> newSongProgresses = new Dictionary<int, PlayerSongProgress>();
        foreach (SimpleJSON.JSONNode songProgressJson in songProgressJsons)
        {
            PlayerSongProgress songProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
            newSongProgresses.Add(songProgress.songId, songProgress);
        }
        GlobalVariables.songProgresses = newSongProgresses;

        Dictionary<int, PlayerItem> newPlayerItems = new Dictionary<int, PlayerItem>();
        foreach (SimpleJSON.JSONNode playerItemJson in playerItemJsons)
        {
            PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
            newPlayerItems.Add(playerItem.itemId, playerItem);
        }
        GlobalVariables.playerItems = newPlayerItems;

        // The reply supplies the next chest id; if it is 0, the Init run after the summary dialog
        // closes prepares no new ad.
        GlobalVariables.adChestId = adChestId;

        var profitSummaries = new List<ProfitSummary>();
        foreach (SimpleJSON.JSONNode profitSummaryJson in profitSummaryJsons)
        {
            var profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
            profitSummaries.Add(profitSummary);
        }
        profitsOnClaimAdChestReward = profitSummaries;

        // The summary dialog is opened from the dismiss callback, so it appears only after the
        // loading dialog has gone.
        claimAdChestRewardLoadingDialog.dismissAction += OnClaimAdChestRewardLoadingDialogDismissedOnSuccess;
        claimAdChestRewardLoadingDialog.Dismiss();


		MenuSceneUI.instance.OnPlayerUpdate ();
    }

	void OnClaimAdChestRewardLoadingDialogDismissedOnSuccess(){
		DialogCreator.instance.CreateProfitSummaryDialog(profitsOnClaimAdChestReward, Init);

		MenuSceneUI.instance.OnPlayerUpdate ();
	}

    void OnClaimAdChestRewardFailure(ApiFailure failure)
    {
		// Stored because the dismiss callback takes no arguments and must read the failure later.
		failureOnClaimAdChestReward = failure;

        claimAdChestRewardLoadingDialog.dismissAction += HandleFailureOnClaimAdChestReward;
        claimAdChestRewardLoadingDialog.Dismiss();
    }

	void HandleFailureOnClaimAdChestReward(){
		// ClaimAdChestReward is passed as the retry, so the claim is sent again with the stored
		// watch times.
		ApiFailureHelper.HandleApiFailure(failureOnClaimAdChestReward, ClaimAdChestReward);
		// Cleared after it has been handed to the helper.
		failureOnClaimAdChestReward = null;
	}

}
