/*
 * Turns a JSON chart into note models and then into scene objects under the world transform.
 * ReadFromJsonString fills models from the "jsonNotes" array. CreateNotesAccordingToModels then
 * instantiates one prefab per known model type and places it at x equal to the model's time and y
 * equal to its channel's height. Finally the bpm line manager is asked to redraw. Both lists are
 * replaced, not appended to, on each read.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


public class EditorSceneNoteManager : MonoBehaviour
{
	public EditorSceneBpmLineManager bpmLineManager;
	public List<NoteModel> models;
	public List<EditorSceneNote> notes;

	public EditorSceneChannel   sysChannel;
	public EditorSceneChannel[] channels;

	public Transform         worldTransform;
	public GameObject        bpmNotePrefab;
	public GameObject        tapNotePrefab;
	public GameObject        longNotePrefab;

	public void ReadFromJsonString (string jsonString)
	{
		models = new List<NoteModel>();

		// parse json to notemodels
		JSONNode jsonRoot = JSON.Parse(jsonString);
		Debug.Log(jsonRoot.ToString());
		// A missing key or a non-array value gives null here, which leaves models empty; notes and
		// bpm lines are still rebuilt afterwards.
		JSONArray jsonNotes = jsonRoot["jsonNotes"] as JSONArray;

		if (jsonNotes != null)
		{
			for (int i = 0; i < jsonNotes.Count; ++i) 
			{
				NoteModel model = NoteModel.CreateFromJson(jsonNotes[i]);
				models.Add(model);
			}
		}

		CreateNotesAccordingToModels();

		// update bpm line
		bpmLineManager.UpdateLines();
	}

	private void CreateNotesAccordingToModels()
	{
		notes = new List<EditorSceneNote>();

		foreach (NoteModel model in models)
		{
			switch (model.type)
			{
			case NoteModel.Type.BpmNote : 
				// instantiate a new bpm note
				EditorSceneBpmNote bpmNote = CreateBpmNote(model as BpmNoteModel);
				Vector3 bpmPosition = bpmNote.transform.localPosition;
				// Bpm notes sit on the system channel's row rather than on a numbered channel.
				bpmPosition.y = sysChannel.transform.localPosition.y;
				bpmPosition.x = bpmNote.model.time;
				bpmNote.transform.localPosition = bpmPosition;

				notes.Add(bpmNote);
				break;

			case NoteModel.Type.TapNote:
				// instantiate a new tap note
				EditorSceneTapNote tapNote = CreateTapNote(model as TapNoteModel);
				Vector3 tapPosition = tapNote.transform.localPosition;
				// model.channel must be a valid index into channels or this throws; for example,
				// channel 2 takes the y of channels[2].
				Vector3 tapChannelPosition = channels[tapNote.model.channel].transform.localPosition;
				tapPosition.y = tapChannelPosition.y;
				tapPosition.x = tapNote.model.time;
				tapNote.transform.localPosition = tapPosition;

				notes.Add(tapNote);
				break;

			case NoteModel.Type.LongNote:
				// instantiate a new long note
				EditorSceneLongNote longNote = CreateLongNote(model as LongNoteModel);
				Vector3 longPosition = longNote.transform.localPosition;
				Vector3 longChannelPosition = channels[longNote.model.channel].transform.localPosition;
				longPosition.y = longChannelPosition.y;
				longPosition.x = longNote.model.time;
				longNote.transform.localPosition = longPosition;

				// Runs after the head is placed. The tail's local x equals duration, so the tail
				// appears duration units after the head.
				longNote.SetTailPositionAccordingToModel();
				notes.Add(longNote);
				break;

			// Models of any other type get no scene object and are not added to notes.
			default:
				break;
			}
		}
	}

	private EditorSceneBpmNote CreateBpmNote (BpmNoteModel model)
	{
		GameObject bpmNoteGameObject = Instantiate(bpmNotePrefab);
		bpmNoteGameObject.name = "Bpm Note";
		// Parenting happens before the resets so that scale one and position zero are local to the
		// world; the caller then sets the real position.
		bpmNoteGameObject.transform.parent = worldTransform;  // Assign to world transform
		bpmNoteGameObject.transform.localScale = Vector3.one;
		bpmNoteGameObject.transform.localPosition = Vector3.zero;
		bpmNoteGameObject.tag = "Note";
		// The prefab must carry this component; otherwise GetComponent returns null and the model
		// assignment throws.
		EditorSceneBpmNote bpmNote = bpmNoteGameObject.GetComponent<EditorSceneBpmNote>();
		bpmNote.model = model;
		return bpmNote;
	}

	private EditorSceneTapNote CreateTapNote (TapNoteModel model)
	{
		GameObject tapNoteGameObject = Instantiate(tapNotePrefab);
		tapNoteGameObject.name = "Tap Note";
		tapNoteGameObject.transform.parent = worldTransform;  // Assign to world transform
		tapNoteGameObject.transform.localScale = Vector3.one;
		tapNoteGameObject.transform.localPosition = Vector3.zero;
		tapNoteGameObject.tag = "Note";
		EditorSceneTapNote tapNote = tapNoteGameObject.GetComponent<EditorSceneTapNote>();
		tapNote.model = model;
		return tapNote;
	}

	private EditorSceneLongNote CreateLongNote (LongNoteModel model)
	{
		GameObject longNoteGameObject = Instantiate(longNotePrefab);
		longNoteGameObject.name = "Long Note";
		longNoteGameObject.transform.parent = worldTransform;  // Assign to world transform
		longNoteGameObject.transform.localScale = Vector3.one;
		longNoteGameObject.transform.localPosition = Vector3.zero;
		longNoteGameObject.tag = "Note";
		EditorSceneLongNote longNote = longNoteGameObject.GetComponent<EditorSceneLongNote>();
		longNote.model = model;
		return longNote;
	}
}
