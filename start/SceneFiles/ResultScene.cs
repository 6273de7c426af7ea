// The start program's stand-in for the result scene's file: its root objects (with the item image
// cache the player cards read) and the exit mask prefab.
using System;
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool resultScene = Register("ResultScene", () =>
	{
		Wiring.Root<Camera>();
		Wiring.Values["ResultSceneUI2.uiCamera"] = (Func<object>)(() => new GameObject("UICamera").AddComponent<Camera>());
		Wiring.Values["ResultSceneUI2.exitMaskPrefab"] = GamePrefab("ResultScene/ExitingMask", typeof(ExitingMask));
		Wiring.Values["ResultSceneProfitSummaryBar.currencyViewPrefab"] = GamePrefab("ResultScene/CurrencyView", typeof(ResultSceneProfitSummaryBarCurrencyView));
		// One dismiss panel, shown by the animator manager and hidden by the UI when pressed.
		Wiring.Values["ResultSceneAnimatorManager.dismissPanelObject"] = (Func<object>)(() => ((ResultSceneUI2)Wiring.Roots[typeof(ResultSceneUI2)]).dismissPanelObject);
		Wiring.Values["SceneDestroyer.objectsToDestroy"] = (Func<object>)(() => new[] { Wiring.Roots[typeof(ResultSceneOwnPlayerPanel)].gameObject,
			Wiring.Roots[typeof(ResultSceneFoePlayerPanel)].gameObject, Wiring.Roots[typeof(ResultSceneAnimatorManager)].gameObject });
		SceneArrays("ResultScene");
		// The result views: shown by the animator manager, their appear clip starts the ticker.
		var view = GamePrefab("ResultScene/ResultView", typeof(ResultSceneResultViewTicker));
		foreach (var side in new[] { "Own", "Foe" })
		{
			var ticker = UnityEngine.Object.Instantiate(view).GetComponent<ResultSceneResultViewTicker>();
			ticker.isOwn = side == "Own";
			ticker.duration = 1f;
			ticker.gameObject.SetActive(false);
			ClipEvent.On(ticker, null, null, "StartPlaying", 0.3f);
			Wiring.Values["ResultScene" + side + "PlayerPanel.ticker"] = ticker;
			Wiring.Values["ResultSceneAnimatorManager." + (side == "Own" ? "left" : "right") + "ResultViewObject"] = ticker.gameObject;
		}
		Roots(typeof(ResultScene), typeof(ResultSceneUI2), typeof(ResultSceneAnimatorManager), typeof(ResultSceneOwnPlayerPanel),
			typeof(ResultSceneFoePlayerPanel), typeof(ResultSceneGameModePanel), typeof(ResultSceneSongNamePanel), typeof(ResultSceneDifficultyPanel),
			typeof(ResultSceneBackgroundPanel), typeof(ResultSceneProfitSummaryBar), typeof(ResultSceneFacebookManager), typeof(ResultSceneRankSpriteHolder),
			typeof(MenuSceneMusicPlayer), typeof(SceneDestroyer), typeof(ItemImageCache));
	});
}
