// The start program's stand-in for the play parts the calibration, tutorial and beginner scenes share
// with the game scene's file: the ring with its eight buttons, the note prefabs of a note manager and
// the effect prefabs.
using System;
using UnityEngine;

public static partial class SceneFiles
{
	/// The ring's buttons (each with its touch collider) under the ring, and the note manager's prefabs.
	static void RingParts(Type noteManager)
	{
		RingButtons();
		string name = noteManager.GetField("tapNotePrefab").DeclaringType.Name;
		// A note grows for the managers' spawn lead (spawnDuration, 0.5 s in each) before it travels.
		Wiring.Values["GameSceneNote.spawnTime"] = GameSceneNoteManager.spawnDuration;
		Wiring.Values[name + ".tapNotePrefab"] = Wiring.Prefab("Ring/TapNote", typeof(GameSceneTapNote));
		Wiring.Values[name + ".longNotePrefab"] = Wiring.Prefab("Ring/LongNote", typeof(GameSceneLongNote));
		Wiring.Values[name + ".waypointNotePrefab"] = Wiring.Prefab("Ring/WaypointNote", typeof(GameSceneWaypointNote));
		Wiring.Values[name + ".guideLineNotePrefab"] = Wiring.Prefab("Ring/GuideLineNote", typeof(GameSceneGuideLineNote));
		Wiring.Values[name + ".rotateRingNotePrefab"] = Wiring.Prefab("Ring/RotateRingNote", typeof(GameSceneRotateRingNote));
		Wiring.Values[name + ".moveRingNotePrefab"] = Wiring.Prefab("Ring/MoveRingNote", typeof(GameSceneMoveRingNote));
		Wiring.Values[name + ".moveButtonNotePrefab"] = Wiring.Prefab("Ring/MoveButtonNote", typeof(GameSceneMoveButtonNote));
		Wiring.Values["GameSceneEffectManager.tapNoteEffectPrefab"] = Wiring.Prefab("Ring/TapNoteEffect", typeof(GameSceneTapNoteEffect));
		Wiring.Values["GameSceneEffectManager.waypointNoteEffectPrefab"] = Wiring.Prefab("Ring/WaypointNoteEffect", typeof(GameSceneWaypointNoteEffect));
		Wiring.Values["GameSceneEffectManager.pathNoteEffectPrefab"] = Wiring.Prefab("Ring/PathNoteEffect", typeof(GameScenePathNoteEffect));
		Wiring.Values["GameSceneEffectManager.gradeEffectPrefab"] = Wiring.Prefab("Ring/GradeEffect", typeof(GameSceneGradeEffect));
		Wiring.Values["GameSceneEffectManager.tapNoteEffectInitialCount"] = 4;
		Wiring.Values["GameSceneEffectManager.waypointNoteEffectInitialCount"] = 4;
		Wiring.Values["GameSceneEffectManager.gradeEffectInitialCount"] = 4;
		Wiring.Values["AbstractNoteManager.tapNoteMultipleSprites"] = Sprites(3);
		Wiring.Values["GameSceneAnswerSoundManager.clips"] = new[] { AudioClip.Create("answer", 0.1f) };
		Roots(typeof(GameSceneNoteSpriteHolder), typeof(GameSceneEffectManager), typeof(GameSceneAnswerSoundManager), typeof(MusicManager), noteManager, typeof(Camera));
	}

	/// The ring's eight buttons, each with its touch area on the ring's layer NoteTouchDetector tests.
	static void RingButtons()
	{
		var ring = Wiring.Root<GameSceneRing>();
		var buttonPrefab = Wiring.Prefab("Ring/Button", typeof(GameSceneRingButton));
		buttonPrefab.AddComponent<CircleCollider2D>();
		buttonPrefab.layer = LayerMask.NameToLayer("UnreadableLayerName246290");
		var buttons = new GameSceneRingButton[8];
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = ((GameObject)UnityEngine.Object.Instantiate(buttonPrefab)).GetComponent<GameSceneRingButton>();
			buttons[i].transform.parent = ring.transform;
		}
		Wiring.Values["GameSceneRing.buttons"] = buttons;
	}

	static Sprite[] Sprites(int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Blank();
		return sprites;
	}
}
