/*
 * Note model that reads one float duration from its JSON after base.ReadJson fills the shared note
 * fields.
 */
using JLSGUbWRWlHBPFk832;
using SimpleJSON;

public class LongNoteModel : NoteModel {
    public float duration;

#region Serialize
    protected override void ReadJson(JSONNode json) {
        base.ReadJson(json);
        duration = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270562)].AsFloat;
    }
#endregion
}
