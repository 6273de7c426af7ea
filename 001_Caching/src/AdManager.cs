/*
 * Wraps one static interstitial ad with two flows: RequestInterstitial loads an ad and shows it as
 * soon as it loads, while PrepareInterstitial loads quietly and ShowLoadedInterstitial shows it
 * later. Every load first destroys the current ad. Callbacks wait in static multicast delegates
 * that are cleared after they run.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdManager {
    static string adUnitId;
    static InterstitialAd interstitial;
    /// <summary>
    /// Runs when a prepared ad loads. DestroyAds does not clear it, so callbacks from a load that
    /// never finished carry over to the next load.
    /// </summary>
    static Action adLoadedActions;
    static Action adClosedActions;

    static AdManager() {
        adUnitId = Constants.STR_10;
    }

    public static bool IsAdLoaded() {
        return interstitial != null && interstitial.IsLoaded();
    }

    public static void RequestInterstitial() {
        // Destroying first keeps at most one interstitial alive, and the old ad's handlers go with
        // it.
        DestroyAds();
        interstitial = new InterstitialAd(adUnitId);
        interstitial.AdLoaded += HandleAdLoaded;

        AdRequest.Builder builder = new AdRequest.Builder();
        builder.AddTestDevice(Constants.STR_11);
        AdRequest request = builder.Build();
        interstitial.LoadAd(request);
    }

    private static void HandleAdLoaded(object sender, object args) {
        interstitial = (InterstitialAd)sender;

        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }


    public static void PrepareInterstitial() {
        PrepareInterstitial(null);
    }

    public static void PrepareInterstitial(Action adLoadedAction) {
        DestroyAds();
        // Adding null leaves the delegate unchanged, so the parameterless overload only loads.
        adLoadedActions += adLoadedAction;
        interstitial = new InterstitialAd(adUnitId);

        AdRequest.Builder builder = new AdRequest.Builder();
        builder.AddTestDevice(Constants.STR_11);
        AdRequest request = builder.Build();

        interstitial.AdLoaded += HandlePreparedAdLoaded;
        interstitial.LoadAd(request);
    }

    public static void HandlePreparedAdLoaded(object sender, EventArgs args) {
        if (adLoadedActions != null)
        {
            adLoadedActions();
        }

        // Clearing after the call makes each queued callback run once.
        adLoadedActions = null;
    }

    /// <summary>
    /// The callback always runs: after the ad closes if one is loaded, or at once otherwise, so the
    /// caller can carry on either way.
    /// </summary>
    public static void ShowLoadedInterstitial(Action adClosedAction) {
        if (interstitial != null && interstitial.IsLoaded())
        {
            adClosedActions += adClosedAction;
            interstitial.AdClosed += HandleAdClosed;
            interstitial.Show();
        }
        else
        {
            adClosedActions += adClosedAction;
            HandleAdClosed(null, null);
        }
    }

    static void HandleAdClosed(object sender, object args) {
        if (adClosedActions != null)
        {
            adClosedActions();
        }
        adClosedActions = null;

        // Destroyed after closing, so another prepare is needed before the next show.
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }
    }

    public static void DestroyAds() {
        if (interstitial != null) {
            interstitial.Destroy();
            interstitial = null;
        }
    }
}
