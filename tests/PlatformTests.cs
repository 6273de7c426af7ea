// Platform, native and analytics helpers.
using System;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// Installs a scene builder that clears Wiring's roots, values and start-inactive list before
	/// registering only the given root types, then loads "Test" so the builder runs and the scene
	/// holds just those roots.
	/// </summary>
	static void Scene(params Type[] roots)
	{
		Engine.SceneBuilder = name =>
		{
			Wiring.Roots.Clear();
			Wiring.Values.Clear();
			Wiring.StartInactive.Clear();
			foreach (var type in roots) Wiring.Root(type);
			Wiring.Finish();
		};
		Engine.LoadScene("Test");
	}

	/// <summary>
	/// Writes Screen's size directly; each test puts back 1280x720 in its finally block so a failed
	/// assert leaves no odd size for later tests.
	/// </summary>
	static void ScreenSize(int width, int height)
	{
		Screen.width = width;
		Screen.height = height;
	}

	[Fact]
	public void ScreenSizeHelperBarsCamerasOutsideFourThirdsToSixteenNinths()
	{
		try
		{
			var camera = new GameObject("camera").AddComponent<Camera>();
			// 2400/1080 is about 2.22, wider than 16/9: the used width is 1080*16/9 = 1920, and
			// 1920/2400 = 0.8, leaving a 0.1 bar on each side.
			ScreenSize(2400, 1080);
			ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(camera);
			Assert.Equal(0.1f, camera.rect.x, 4);
			Assert.Equal(0.8f, camera.rect.width, 4);
			Assert.True(ScreenSizeHelper.IsScreenTooWide());
			Assert.Equal(16f / 9, ScreenSizeHelper.GetBoundedScreenRatio(), 4);

			// A square screen is narrower than 4/3: the used height is 1536*3/4 = 1152, and
			// 1152/1536 = 0.75, leaving a 0.125 bar top and bottom.
			ScreenSize(1536, 1536);
			ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(camera);
			Assert.Equal(0.125f, camera.rect.y, 4);
			Assert.Equal(0.75f, camera.rect.height, 4);
			Assert.True(ScreenSizeHelper.IsScreenTooNarrow());

			// Bars under one percent are dropped.
			ScreenSize(1928, 1080);
			// 1920/1928 is about 0.9959, so each side bar would be about 0.002 of the width, and
			// the rect stays full.
			ScreenSizeHelper.AdjustCameraRectForExtremeScreenRatios(camera);
			Assert.Equal(new Rect(0, 0, 1, 1), camera.rect);

			ScreenSize(1024, 768);
			Assert.True(ScreenSizeHelper.IsScreenWithinSupport());
		}
		finally
		{
			ScreenSize(1280, 720);
			Engine.Reset();
		}
	}

	[Fact]
	public void LetterBoxingCropsItsCameraToSixteenTenths()
	{
		try
		{
			// For a 16:10 crop, 1080*1.6 = 1728 and 1728/1920 = 0.9, so x = 0.05.
			ScreenSize(1920, 1080);
			Scene(typeof(LetterBoxing));
			Engine.Frame();
			var rect = Engine.FindAll<LetterBoxing>().Single().GetComponent<Camera>().rect;
			Assert.Equal(0.05f, rect.x, 4);
			Assert.Equal(0.9f, rect.width, 4);

			// A 4:3 screen is narrower than 16:10, so the height shrinks to 1024/1.6 = 640 and the
			// 128 spare rows split between top and bottom.
			ScreenSize(1024, 768);
			Scene(typeof(LetterBoxing));
			Engine.Frame();
			rect = Engine.FindAll<LetterBoxing>().Single().GetComponent<Camera>().rect;
			Assert.Equal(128f / 2 / 768, rect.y, 4);
			Assert.Equal(640f / 768, rect.height, 4);
		}
		finally
		{
			ScreenSize(1280, 720);
			Engine.Reset();
		}
	}

	[Fact]
	public void TitleSceneStartsAppsFlyerAndScenesTrackTheirStart()
	{
		// Clearing the recorded calls first means Take(5) sees only the calls made by this run's
		// title scene.
		AppsFlyer.Calls.Clear();
		using (var run = new GameRun("TitleScene"))
		{
			run.Do("wait 0.5");
			Assert.Equal(new[] { "init YOUR_APPSFLYER_DEV_KEY", "setIsDebug False", "setAppID YOUR_APP_ID",
				"loadConversionData AppsFlyerTrackerCallbacks didReceiveConversionData didReceiveConversionDataWithError",
				"trackAppLaunch" }, AppsFlyer.Calls.Take(5));

			// The tracked event is named after the component's type with ".Start" appended.
			AnalyticHelper.TrackStart(Engine.NewPrefab("result").AddComponent<ResultScene>());
			Assert.Equal("trackEvent ResultScene.Start ", AppsFlyer.Calls.Last());
		}
	}

	[Fact]
	public void ReliableDelayedInvokationRunsOnceAfterItsDelayUnlessCancelled()
	{
		using (new GameRun())
		{
			var host = new GameObject("host");
			int ran = 0, cancelledRan = 0;
			// The 0.2 s call is cancelled right away, and cancelling null must return without
			// throwing.
			ReliableDelayedInvokation.AddInvokation(host, () => ran++, 0.5f);
			var cancelled = ReliableDelayedInvokation.AddInvokation(host, () => cancelledRan++, 0.2f);
			ReliableDelayedInvokation.CancelInvokation(cancelled);
			ReliableDelayedInvokation.CancelInvokation(null);

			// At 0.4 s the 0.5 s delay has not passed; after another second it has run exactly
			// once, and the host no longer holds the component.
			Engine.Run(0.4f);
			Assert.Equal(0, ran);
			Engine.Run(1f);
			Assert.Equal(1, ran);
			Assert.Equal(0, cancelledRan);
			Assert.Null(host.GetComponent<ReliableDelayedInvokation>());
		}
	}
}
