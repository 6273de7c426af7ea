// The start program's stand-in for the tutorial scene's file: the demo play on the ring with its hands,
// the exit button and the game scene's game manager the tutorial keeps in step. Started directly, it
// first prepares SceneParameters.Game as MenuScene.StartTutorial does.
using SimpleJSON;
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool tutorialScene = Register("TutorialScene", () =>
	{
		if (SceneParameters.Game.song == null)
		{
			TextAsset songJsonFile = Resources.Load("TutorialSong~", typeof(TextAsset)) as TextAsset;
			SceneParameters.Game.song = Song.CreateFromJSON(JSON.Parse(songJsonFile.text), Song.Difficulty.Easy);
		}
		RingParts(typeof(TutorialSceneNoteManager));
		Roots(typeof(TutorialSceneGameManager), typeof(GameSceneGameManager), typeof(TutorialSceneUI), typeof(TutorialSceneHandManager),
			typeof(TutorialSceneExitButton), typeof(ExitingMask), typeof(SceneDestroyer));
		Wiring.Values["TutorialSceneGameManager.audio"] = AudioClip.Create("TutorialSong", 11f);
		Wiring.Values["TutorialSceneHand.sprites"] = Sprites(2);
		Wiring.Values["TutorialSceneHandManager.prefab"] = Wiring.Prefab("Tutorial/Hand", typeof(TutorialSceneHand));
		Wiring.Root<TutorialSceneExitButton>().gameObject.AddComponent<CircleCollider2D>();
	});
}
