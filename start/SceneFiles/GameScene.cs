// The start program's stand-in for the game scene's file: its root objects, the note prefabs the note
// manager clones, the ring's eight buttons and the animation clips whose end events the code waits for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using SimpleJSON;
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool gameScene = Register("GameScene", () =>
	{
		if (SceneParameters.Game.song == null) MenuStartedAPlay.Start(1, Song.Difficulty.Easy, int.Parse(Environment.GetEnvironmentVariable("GAME_MATCH_OPPONENT") ?? "0"));

		Wiring.Root<Camera>();
		Wiring.Values["GameSceneUI.uiCamera"] = (Func<object>)(() => new GameObject("UICamera").AddComponent<Camera>());
		Wiring.Values["AbstractNoteManager.tapNoteMultipleSprites"] = (Func<object>)(() => new[] { Blank(), Blank(), Blank() });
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

/// Stand-in for "the menu started a play", used when GameScene is started without the menu: it asks
/// the game server to create and start a play of the song (as CreatePlay/StartPlay do) for the saved
/// player (or the seed's player 1000), and sets GlobalVariables.items (as the title scene would),
/// GlobalVariables.play and SceneParameters.Game as MenuSceneMatchPanel and MenuSceneGameStarter would.
/// With an opponent's player id (GAME_MATCH_OPPONENT when GameScene is started directly) the play is a
/// match against that player, who never enters the game scene.
public static class MenuStartedAPlay
{
	public static void Start(int songId, Song.Difficulty difficulty, int opponentId = 0)
	{
		if (GlobalVariables.GetPlayerId() == 0)
		{
			GlobalVariables.SetPlayerId(1000);
			GlobalVariables.SetAccessToken("token-1000");
		}
		var fields = new Dictionary<string, string>
		{
			{ "player_id", "" + GlobalVariables.GetPlayerId() }, { "access_token", GlobalVariables.GetAccessToken() },
			{ "song_id", "" + songId }, { "difficulty", "" + (int)difficulty }, { "bet", "0" },
			{ "is_multiplayer", opponentId != 0 ? "1" : "0" }, { "opponent_player_id", "" + opponentId }, { "multiplayer_match_token", opponentId != 0 ? "4242" : "" },
		};
		var items = Post("player/init", fields)["items"].AsArray;
		GlobalVariables.items = new Dictionary<int, Item>();
		for (int i = 0; i < items.Count; i++) GlobalVariables.items[items[i]["id"].AsInt] = Item.CreateFromJson(items[i]);
		fields["play_id"] = Post("plays/create", fields)["play_id"];
		var started = Post("plays/start", fields);
		GlobalVariables.player = Player.CreateFromJson(started["player"]);
		GlobalVariables.play = Play.CreateFromJson(started["play"]);
		var song = Song.CreateFromJSON(started["song"], difficulty);
		SceneParameters.Game.song = song;
		GlobalVariables.SongMetaDatas = new List<SongMetaData> { song.metaData };
		SceneParameters.Game.audioClip = AudioClip.Create("song_" + songId + "_audio", 14f);
		SceneParameters.Game.backgroundSprites = new[] { SceneFiles.Blank(), SceneFiles.Blank(), SceneFiles.Blank() };
		SceneParameters.Game.matchPanelStates = new Dictionary<string, object>
		{
			{ "isMultiplayer", opponentId != 0 }, { "leftCard.player", GlobalVariables.player }, { "rightCard.player", opponentId != 0 ? new Player { id = opponentId, badge = "" } : null },
			{ "coverRenderer.sprite2D", SceneFiles.Blank() }, { "difficultyRenderer.sprite2D", SceneFiles.Blank() },
			{ "coverCasualIconRenderer.gameObject.activeInHierarchy", true }, { "coverArenaIconRenderer.gameObject.activeInHierarchy", false },
			{ "coverGameModeLabel.text", "" }, { "leftArenaWinLabel.text", "" }, { "rightArenaWinLabel.text", "" },
			{ "leftArenaWinDisplayTransform.activeSelf", false }, { "noCollectionViewLabel.text", "" },
		};
	}

	static JSONNode Post(string path, Dictionary<string, string> fields)
	{
		using (var client = new HttpClient())
		{
			var reply = client.PostAsync(ApiHostHelper.GetApiHost() + "/" + path, new FormUrlEncodedContent(fields)).Result;
			var json = JSON.Parse(reply.Content.ReadAsStringAsync().Result);
			if (!json["success"].AsBool) throw new Exception("the server refused " + path + ": " + reply.Content.ReadAsStringAsync().Result);
			return json;
		}
	}
}
