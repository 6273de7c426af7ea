/*
 * Ring rotation note: adds duration and start and end angles read from JSON.
 */
using SimpleJSON;
using UnityEngine;

public class RotateRingNoteModel : NoteModel
{
    public float duration;
    public float fromDegree;
    public float toDegree;

    public RotateRingNoteModel()
    { }

    protected override void ReadJson(JSONNode json)
    {
        base.ReadJson(json);
        duration = json["duration"].AsFloat;
        fromDegree = json["from-degree"].AsFloat;
        toDegree = json["to-degree"].AsFloat;
    }
}
