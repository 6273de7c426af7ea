// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): interstitials that load on the
// next frame and, when shown, are recorded and closed on the following frame (Engine.Post). No real
// ads are fetched or shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	// No real ads are served, so a request carries nothing (every device is a test device).
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class InterstitialAd
	{
		/// <summary>The ad unit id of every interstitial shown, in order.</summary>
		public static readonly List<string> Shown = new List<string>();

		readonly string adUnitId;
		bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Engine.Post(() =>
			{
				if (destroyed)
					return;
				loaded = true;
				if (AdLoaded != null)
					AdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Shown.Add(adUnitId);
			Debug.Log("InterstitialAd shown: " + adUnitId);
			Engine.Post(() =>
			{
				if (AdClosed != null)
					AdClosed(this, EventArgs.Empty);
			});
		}

		public void Destroy()
		{
			destroyed = true;
			loaded = false;
		}
	}
}
