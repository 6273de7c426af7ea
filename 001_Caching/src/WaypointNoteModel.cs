/*
 * Waypoint note: reads position and rotation from JSON after the shared fields.
 */
using SimpleJSON;
using UnityEngine;


public class WaypointNoteModel : NoteModel
{
    public float positionX;
    public float positionY;
    public float rotation;
    /// <summary>
    /// Group, index and isLastOfGroup are not set by ReadJson.
    /// </summary>
    public int group;
    public int index;
    public bool isLastOfGroup;

    public WaypointNoteModel()
    { }

    protected override void ReadJson(JSONNode json)
    {
        base.ReadJson(json);
        positionX = json["position-x"].AsFloat;
        positionY = json["position-y"].AsFloat;
        rotation = json["rotation"].AsFloat;
    }
}
