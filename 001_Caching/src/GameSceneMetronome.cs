/*
 * Builds a list of beat times from the song's BPM notes, then calls beatListeners from FixedUpdate
 * as the audio time passes each beat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameSceneMetronome : MonoBehaviour {

	public static GameSceneMetronome instance;

	public int index;
	public List<float> bpms;
	public List<float> beatTimes;

	public Action beatListeners;

	void Awake(){
		instance = this;
	}

	void FixedUpdate(){
		if (index < beatTimes.Count) {
			if (MusicManager.instance.audioTime >= beatTimes [index]) {
				// At most one beat fires per fixed step, so a jump in audio time is caught up over
				// several steps.
				Tick ();
				index++;
			}
		}
	}

	public float GetCurrentBPM(){
		return bpms [index];
	}

	public void Tick(){
		if (beatListeners != null) {
			beatListeners ();
		}
	}

	public void EvaluateBeatTimes(List<NoteModel> notes, float songLength){
		List<BpmNoteModel> bpmNotes = new List<BpmNoteModel> ();
		foreach (NoteModel note in notes) {
			if (note.type == NoteModel.Type.BpmNote) {
				bpmNotes.Add ((BpmNoteModel)note);
			}
		}

		beatTimes.Clear ();
		bpms.Clear ();
		float currentTime = 0.0f;
		int bpmIndex = 0;
		// Throws if the notes hold no BPM note.
		float bpm = bpmNotes [bpmIndex].bpm;
		float beatTime = 60 / bpm;
		while (currentTime < songLength) {
			beatTimes.Add (currentTime);
			bpms.Add (bpm);
			// A BPM change takes effect after the first beat at or past its time. With 120 at 0
			// and 60 at 1.0, beats fall at 0, 0.5, 1.0 and 2.0, and the beat at 1.0 still records
			// 120.
			if (bpmIndex < bpmNotes.Count) {
				if (currentTime >= bpmNotes [bpmIndex].time) {
					bpm = bpmNotes [bpmIndex].bpm;
					beatTime = 60 / bpm;
					bpmIndex++;
				}
			}
			currentTime += beatTime;
		}
	}
}
