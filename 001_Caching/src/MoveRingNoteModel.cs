/*
 * Note model that reads a duration and start and end values for X, Y and scale from its JSON, each
 * under its own key, after base.ReadJson fills the shared note fields.
 */
using JLSGUbWRWlHBPFk832;
using SimpleJSON;

public class MoveRingNoteModel : NoteModel {
    public float duration;
    public float fromX;
    public float toX;
    public float fromY;
    public float toY;
    public float fromScale;
    public float toScale;

#region Serialize
    protected override void ReadJson(JSONNode json) {
        base.ReadJson(json);
        // The duration key uses the same argument as MoveButtonNoteModel's duration, so both note
        // kinds read it from one key name.
        duration = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270592)].AsFloat;
        
        fromX = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270656)].AsFloat;
        toX = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270670)].AsFloat;

        fromY = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270680)].AsFloat;
        toY = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270694)].AsFloat;
        
        fromScale = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270704)].AsFloat;
        toScale = json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270726)].AsFloat;
    }
#endregion
}
