/*
 * Note model that reads a float duration plus a start and end angle, fromDegree and toDegree, from
 * its JSON after base.ReadJson fills the shared note fields.
 */
using JLSGUbWRWlHBPFk832;
using SimpleJSON;

public class MoveButtonNoteModel : NoteModel {
    public float duration;
    public float fromDegree;
    public float toDegree;

#region Serialize
    protected override void ReadJson(JSONNode json) {
        base.ReadJson(json);
        duration = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270592)].AsFloat;
        fromDegree = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270612)].AsFloat;
        toDegree = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270636)].AsFloat;
    }
#endregion
}
