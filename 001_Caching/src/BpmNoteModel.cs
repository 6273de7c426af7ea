/*
 * Extends the base note by reading a float bpm and an integer linePerBeat from the note's JSON,
 * after the base fields are read.
 */
using JLSGUbWRWlHBPFk832;
using SimpleJSON;

public class BpmNoteModel : NoteModel {
    public float bpm;
    public int linePerBeat;

#region Serialize
    protected override void ReadJson(JSONNode json) {
        base.ReadJson(json);
        bpm = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270526)].AsFloat;
        linePerBeat = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270536)].AsInt;
    }
#endregion
}
