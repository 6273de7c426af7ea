/*
 * Path note that adds an interpolation algorithm, standby and dragging durations, a target channel
 * and a list of 2D keypoints to the shared note fields.
 */
using SimpleJSON;
using UnityEngine;


public class PathNoteModel : NoteModel
{
    public enum Algorithm
    {
        Curve, Spline
    }
    public Algorithm algorithm;
    public float standbyDuration;
    public float draggingDuration;
    public int targetChannel;

    public Vector2[] keypoints;

    public PathNoteModel()
    { }

    protected override void ReadJson(JSONNode json)
    {
        base.ReadJson(json);
        // A missing algorithm key defaults to 0, which is Curve.
        algorithm = (PathNoteModel.Algorithm)(json[Strings._algorithm] == null ? 0 : json[Strings._algorithm].AsInt);
        standbyDuration = json["standby-duration"].AsFloat;
        draggingDuration = json["dragging-duration"].AsFloat;
        targetChannel = json["target-channel"].AsInt;
        var keypointObjects = json["keypoints"].AsArray;
        // The array is sized from the JSON count, so an empty list gives a zero-length array.
        keypoints = new Vector2[keypointObjects.Count];
        for (var i = 0; i < keypoints.Length; ++i)
        {
            keypoints[i].x = keypointObjects[i]["x"].AsFloat;
            keypoints[i].y = keypointObjects[i]["y"].AsFloat;
        }
    }
}
