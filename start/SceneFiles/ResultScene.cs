// The start program's stand-in for the result scene's file: its root objects and the exit mask prefab.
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
		SceneArrays("ResultScene");
		Roots(typeof(ResultScene), typeof(ResultSceneUI2), typeof(ResultSceneAnimatorManager), typeof(ResultSceneOwnPlayerPanel),
			typeof(ResultSceneFoePlayerPanel), typeof(ResultSceneGameModePanel), typeof(ResultSceneSongNamePanel), typeof(ResultSceneDifficultyPanel),
			typeof(ResultSceneBackgroundPanel), typeof(ResultSceneProfitSummaryBar), typeof(ResultSceneFacebookManager), typeof(ResultSceneRankSpriteHolder),
			typeof(MenuSceneMusicPlayer), typeof(SceneDestroyer));
		DialogClips();
	});
}
