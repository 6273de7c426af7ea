// The start program's stand-in for the game scene's file: its root objects, the note prefabs the note
// manager clones, the ring's eight buttons and the animation clips whose end events the code waits for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool gameScene = Register("GameScene", () =>
	{
		Wiring.Root<Camera>();
		Wiring.Values["GameSceneUI.uiCamera"] = (Func<object>)(() => new GameObject("UICamera").AddComponent<Camera>());
		Wiring.Values["AbstractNoteManager.tapNoteMultipleSprites"] = (Func<object>)(() => new[] { Blank(), Blank(), Blank() });
		Wiring.Values["GameSceneAnswerSoundManager.clips"] = new[] { AudioClip.Create("answer", 0.1f) };
		Wiring.Values["GameSceneMatchPanelRepeativeAPICaller.intervalForReportEnteredGameScene"] = 1f;
		// Set by the code when a match waits for the opponent's score; none in the scene file.
		Wiring.Values["GameScene.waitForOpponentFinishDialog"] = null;
		Wiring.Values["GameSceneGameManager.countdownEffectObject"] = (Func<object>)(() => Wiring.Roots[typeof(GameSceneCountdownEffect)].gameObject);
		Wiring.Values["GameScenePausePanel.animator"] = (Func<object>)(() => Wiring.Roots[typeof(GameScenePausePanel)].GetComponent<Animator>());
		Wiring.Values["SceneDestroyer.objectsToDestroy"] = (Func<object>)(() => new[] { typeof(GameSceneGameManager), typeof(MusicManager), typeof(GameSceneNoteManager),
			typeof(GameSceneRing), typeof(GameSceneEffectManager) }.Select(t => Wiring.Roots[t].gameObject).ToArray());
		Wiring.Values["GameSceneNoteManager.noteContainer"] = (Func<object>)(() => Wiring.Roots[typeof(GameSceneRing)].gameObject);
		SceneArrays("GameScene");

		Wiring.StartInactive.Add(typeof(GameScenePausePanel));
		Wiring.StartInactive.Add(typeof(GameSceneCountdownEffect));
		Roots(typeof(GameScene), typeof(GameSceneGameManager), typeof(GameSceneNoteManager), typeof(MusicManager), typeof(GameSceneMetronome),
			typeof(GameSceneRing), typeof(GameSceneScoreCounter), typeof(GameSceneUI), typeof(GameScenePausePanel), typeof(GameSceneMatchPanel),
			typeof(GameSceneCountdownEffect), typeof(GameSceneEffectManager), typeof(GameSceneMultiplayerManager), typeof(GameScenePhotonManager),
			typeof(GameSceneNoteSpriteHolder), typeof(GameSceneAnswerSoundManager), typeof(GameSceneComboDisplay), typeof(GameSceneRaceBar),
			typeof(ExitingMask), typeof(SceneDestroyer), typeof(ItemImageCache), typeof(ItemIconCache));
		Wiring.Values["GameSceneUI.ownProfileView"] = ProfileView(true);
		Wiring.Values["GameSceneUI.foeProfileView"] = ProfileView(false);
		// The pause panel's settings: the note speed views, and the delay, ring and touch area panel.
		SceneArrays("SpeedView");
		foreach (var part in new[] { typeof(SpeedView), typeof(SpeedView2), typeof(GameSceneCalibrationPanel) })
			UnityEngine.Object.Instantiate(Wiring.Prefab(null, part)).transform.parent = Wiring.Root<GameScenePausePanel>().transform;

		// Prefabs, made once the roots exist so that their references to the scene's objects go there.
		// A note grows for the manager's spawn lead (spawnDuration) before it travels.
		Wiring.Values["GameSceneNote.spawnTime"] = GameSceneNoteManager.spawnDuration;
		var prefabs = new Dictionary<string, Type>
		{
			{ "GameSceneNoteManager.tapNotePrefab", typeof(GameSceneTapNote) }, { "GameSceneNoteManager.longNotePrefab", typeof(GameSceneLongNote) },
			{ "GameSceneNoteManager.waypointNotePrefab", typeof(GameSceneWaypointNote) }, { "GameSceneNoteManager.innerPathNotePrefab", typeof(GameScenePathNote) },
			{ "GameSceneNoteManager.guideLineNotePrefab", typeof(GameSceneGuideLineNote) }, { "GameSceneNoteManager.rotateRingNotePrefab", typeof(GameSceneRotateRingNote) },
			{ "GameSceneNoteManager.moveRingNotePrefab", typeof(GameSceneMoveRingNote) }, { "GameSceneNoteManager.moveButtonNotePrefab", typeof(GameSceneMoveButtonNote) },
			{ "GameSceneEffectManager.tapNoteEffectPrefab", typeof(GameSceneTapNoteEffect) }, { "GameSceneEffectManager.waypointNoteEffectPrefab", typeof(GameSceneWaypointNoteEffect) },
			{ "GameSceneEffectManager.pathNoteEffectPrefab", typeof(GameScenePathNoteEffect) }, { "GameSceneEffectManager.gradeEffectPrefab", typeof(GameSceneGradeEffect) },
			{ "GameSceneEffectManager.ringEffectPrefab", typeof(Transform) }, { "GameSceneEffectManager.rippleEffectPrefab", typeof(Transform) },
		};
		foreach (var prefab in prefabs) Wiring.Values[prefab.Key] = GamePrefab("GameScene/" + prefab.Key, prefab.Value);
		Wiring.Prefab("Prefabs/effectFlawless", typeof(GameSceneFlawlessEffect));
		Wiring.Prefab("Prefabs/effectFullCombo", typeof(GameSceneFullComboEffect));

		RingButtons();
		Wiring.Roots[typeof(GameSceneMatchPanel)].gameObject.AddComponent<ReportEnteredGameSceneLoader>();
		Wiring.Root<GameSceneGameManager>().GetComponent<NoteTouchDetector>().noteManager = Wiring.Root<GameSceneNoteManager>();

		// Animation clips: the match panel's dismissal, the pause panel's dismissal, the countdown.
		ClipEvent.On((MonoBehaviour)Wiring.Roots[typeof(GameSceneMatchPanel)], "is_visible", false, "OnDismissAnimationCompleted", 0.5f);
		ClipEvent.On((MonoBehaviour)Wiring.Roots[typeof(GameScenePausePanel)], "Show", false, "OnDismissAnimationCompleted", 0.5f);
		ClipEvent.On((MonoBehaviour)Wiring.Roots[typeof(GameSceneCountdownEffect)], null, null, "OnAnimationCompleted", 3f);
	});

	/// A profile view with its own score display, both reading the player's figures or the foe's.
	static Func<object> ProfileView(bool isOwn)
	{
		var view = Wiring.Prefab(null, typeof(GameSceneProfileView)).GetComponent<GameSceneProfileView>();
		view.isOwn = view.scoreDisplay.isOwn = isOwn;
		return () => UnityEngine.Object.Instantiate(view);
	}

	static GameObject GamePrefab(string path, Type type)
	{
		Wiring.Prefab(path, type);
		return (GameObject)Resources.Load(path);
	}

	/// The arrays of sprites and components the scene's classes (names starting with `prefix`) hold:
	/// 32 blank sprites, empty texts, widths of 1, white colours, zero positions or objects with that component
	/// (three sets of digit sprites, character sprites, their renderers and widths, difficulty names and colours...).
	static void SceneArrays(string prefix)
	{
		foreach (var type in typeof(AbstractUI).Assembly.GetTypes())
		{
			if (!type.Name.StartsWith(prefix) || !typeof(Component).IsAssignableFrom(type)) continue;
			foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
			{
				var element = field.FieldType.IsArray ? field.FieldType.GetElementType() : null;
				if (element == null || !(element == typeof(Sprite) || element == typeof(string) || element == typeof(float) || element == typeof(Color) || element == typeof(Vector3) || typeof(Component).IsAssignableFrom(element) && !element.IsAbstract)) continue;
				Wiring.Values[type.Name + "." + field.Name] = (Func<object>)(() =>
				{
					var array = Array.CreateInstance(element, 32);
					for (int i = 0; i < 32; i++)
						array.SetValue(element == typeof(Sprite) ? (object)Blank() : element == typeof(string) ? "" : element == typeof(float) ? 1f : element == typeof(Vector3) ? (object)Vector3.zero : element == typeof(Color) ? (object)Color.white : element == typeof(Transform) ? new GameObject(field.Name).transform : new GameObject(field.Name).AddComponent(element), i);
					return array;
				});
			}
		}
	}

	internal static Sprite Blank()
	{
		return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
	}
}
