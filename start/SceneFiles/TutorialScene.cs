// The start program's stand-in for the tutorial scene's file: the demo play on the ring with its hands,
// the exit button (its collider on the touch layer it tests) and the game scene's game manager the
// tutorial keeps in step, whose touch detector reads the tutorial's notes.
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool tutorialScene = Register("TutorialScene", () =>
	{
		var exit = new GameObject("TutorialSceneExitButton") { layer = LayerMask.NameToLayer("TouchArea") };
		exit.AddComponent<CircleCollider2D>();
		Wiring.Roots[typeof(TutorialSceneExitButton)] = exit.AddComponent<TutorialSceneExitButton>();
		RingParts(typeof(TutorialSceneNoteManager));
		Roots(typeof(TutorialSceneGameManager), typeof(GameSceneGameManager), typeof(TutorialSceneUI), typeof(TutorialSceneHandManager),
			typeof(ExitingMask), typeof(SceneDestroyer));
		Wiring.Root<GameSceneGameManager>().GetComponent<NoteTouchDetector>().noteManager = Wiring.Root<TutorialSceneNoteManager>();
		Wiring.Values["TutorialSceneGameManager.audio"] = AudioClip.Create("TutorialSong", 11f);
		Wiring.Values["TutorialSceneHand.sprites"] = Sprites(2);
		Wiring.Values["TutorialSceneHandManager.prefab"] = Wiring.Prefab("Tutorial/Hand", typeof(TutorialSceneHand));
	});
}
