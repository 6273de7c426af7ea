// The start program's stand-in for the editor scene's file: its root objects, the world holding the
// channels (a system row for bpm notes and eight note rows), and the note, bpm line and time label prefabs.
using UnityEngine;

public static partial class SceneFiles
{
	/// <summary>
	/// Registration runs when SceneFiles' static fields initialize; the builder fills Wiring.Values
	/// entries keyed "Class.field".
	/// </summary>
	static readonly bool editorScene = Register("EditorScene", () =>
	{
		Roots(typeof(EditorScene), typeof(EditorSceneNoteManager), typeof(EditorSceneBpmLineManager), typeof(EditorSceneWorld),
			typeof(EditorSceneTouchDetector), typeof(EditorSceneTimeRuler), typeof(EditorSceneMusicPlayer), typeof(Camera));
		var world = Wiring.Root<EditorSceneWorld>().transform;
		var channels = new EditorSceneChannel[8];
		// Note rows go down one unit apart from the world's origin: Channel0 at y 0, Channel7 at y
		// -7.
		for (int i = 0; i < channels.Length; i++) channels[i] = Channel(world, "Channel" + i, -i);
		// The system row sits one unit above Channel0, at y 1, outside the note rows array.
		Wiring.Values["EditorSceneNoteManager.sysChannel"] = Channel(world, "SysChannel", 1f);
		Wiring.Values["EditorSceneNoteManager.channels"] = channels;
		// The note manager, bpm line manager and touch detector share one world transform.
		Wiring.Values["EditorSceneNoteManager.worldTransform"] = world;
		Wiring.Values["EditorSceneBpmLineManager.worldTransform"] = world;
		Wiring.Values["EditorSceneTouchDetector.worldTransform"] = world;
		Wiring.Values["EditorSceneMusicPlayer.cameraTransform"] = Wiring.Root<Camera>().transform;
		// Each prefab is keyed like the field it fills and pairs a path with the component type it
		// carries.
		Wiring.Values["EditorSceneNoteManager.bpmNotePrefab"] = Wiring.Prefab("Editor/BpmNote", typeof(EditorSceneBpmNote));
		Wiring.Values["EditorSceneNoteManager.tapNotePrefab"] = Wiring.Prefab("Editor/TapNote", typeof(EditorSceneTapNote));
		Wiring.Values["EditorSceneNoteManager.longNotePrefab"] = Wiring.Prefab("Editor/LongNote", typeof(EditorSceneLongNote));
		Wiring.Values["EditorSceneBpmLineManager.bpmLinePrefab"] = Wiring.Prefab("Editor/BpmLine", typeof(EditorSceneBpmLine));
		Wiring.Values["EditorSceneTimeRuler.timeLabelPrefab"] = Wiring.Prefab("Editor/TimeLabel", typeof(TextMesh));
		Wiring.Values["EditorSceneTimeRuler.maxSecond"] = 180;
		Wiring.Values["EditorSceneTimeRuler.labelInterval"] = 5f;
	});

	static EditorSceneChannel Channel(Transform world, string name, float y)
	{
		var channel = new GameObject(name).AddComponent<EditorSceneChannel>();
		// Parenting before setting localPosition makes y an offset from the world transform, not a
		// world coordinate.
		channel.transform.parent = world;
		channel.transform.localPosition = new Vector3(0f, y, 0f);
		return channel;
	}
}
