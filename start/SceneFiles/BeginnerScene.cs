// The start program's stand-in for the beginner scene's file: the step manager with its UI (frame,
// mascots, dialog box, hint and score views, name and avatar panels, card preview), the practice play on
// the ring, the effects whose clips end in events, and the title's init manager that leads to the menu.
using UnityEngine;

public static partial class SceneFiles
{
	static readonly bool beginnerScene = Register(GameConstants.BEGINNER_SCENE_NAME, () =>
	{
		RingParts(typeof(BeginnerSceneNoteManager));
		Roots(typeof(BeginnerSceneUI), typeof(BeginnerSceneStepManager), typeof(BeginnerSceneGameManager), typeof(BeginnerSceneScoreCounter),
			typeof(BeginnerSceneDefaultSongEffect), typeof(GameSceneCountdownEffect), typeof(TitleSceneInitManager), typeof(TitleSceneLoadingPanel), typeof(ItemImageCache),
			typeof(ExitingMask), typeof(SceneDestroyer));
		Wiring.Root<BeginnerSceneGameManager>().GetComponent<NoteTouchDetector>().noteManager = Wiring.Root<BeginnerSceneNoteManager>();
		Wiring.StartInactive.UnionWith(new[] { typeof(BeginnerSceneDefaultSongEffect), typeof(GameSceneCountdownEffect), typeof(TitleSceneLoadingPanel) });
		foreach (var speed in new[] { "BeginnerSceneFrame", "BeginnerSceneMascot", "BeginnerSceneHintView", "BeginnerSceneScoreView", "BeginnerSceneNameInputPanel" })
			Wiring.Values[speed + ".speed"] = 2f;
		Wiring.Values["BeginnerSceneGameManager.audio"] = AudioClip.Create("Practice", 8f);
		Wiring.Values["BeginnerSceneGameManager.audioForTrialPlay"] = AudioClip.Create("TrialPlay", 12f);
		Wiring.Values["TutorialSceneHand.sprites"] = Sprites(2);
		var pointer1 = new GameObject("pointer1");
		pointer1.AddComponent<UI2DSprite>();
		pointer1.AddComponent<FlashingAnimator>();
		var pointer2 = new GameObject("pointer2");
		pointer2.AddComponent<UI2DSprite>();
		Wiring.Values["BeginnerSceneScoreView.pointer1"] = pointer1;
		Wiring.Values["BeginnerSceneScoreView.pointer2"] = pointer2;
		var hand = Wiring.Prefab(null, typeof(TutorialSceneHand));
		new GameObject("OneFinger").transform.parent = hand.transform;
		Wiring.Values["BeginnerSceneStepManager.handPrefab"] = hand;
		Wiring.Values["BeginnerSceneStepManager.tapFakeNotePrefab"] = Wiring.Prefab(null, typeof(TapFakeNote));
		Wiring.Values["BeginnerSceneStepManager.guideLineFakeNotePrefab"] = Wiring.Prefab(null, typeof(GuideLineFakeNote));
		Wiring.Values["BeginnerSceneStepManager.longFakeNotePrefab"] = Wiring.Prefab(null, typeof(LongFakeNote));
		Wiring.Values["WaypointFakeNoteSet.notePrefab"] = Wiring.Prefab(null, typeof(WaypointFakeNote));
		Wiring.Values["BeginnerSceneStepManager.waypointFakeNoteSetPrefab"] = Wiring.Prefab(null, typeof(WaypointFakeNoteSet));
		Wiring.Values["BeginnerSceneStepManager.yourTurnEffect"] = Clip(new GameObject("YourTurn").AddComponent<BeginnerSceneSuccessEffect>(), null, 0, "OnComplete");
		Wiring.Values["BeginnerSceneStepManager.successEffect"] = Clip(new GameObject("Success").AddComponent<BeginnerSceneSuccessEffect>(), null, 0, "OnComplete");
		Clip(Wiring.Root<BeginnerSceneDefaultSongEffect>(), "Dismiss", 3, "OnComplete");
		Clip(Wiring.Root<GameSceneCountdownEffect>(), null, 0, "OnAnimationCompleted");
	});

	/// An Animator clip of the object that ends in the event (ClipEvent's modes); the object starts inactive.
	static T Clip<T>(T receiver, string parameter, int mode, string message) where T : MonoBehaviour
	{
		ClipEvent.On(receiver, parameter, mode == 0 ? (bool?)null : mode == 3, message, 0.5f);
		receiver.gameObject.SetActive(false);
		return receiver;
	}
}
