/*
 * Tap note with no keys beyond the shared fields.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using SimpleJSON;

public class TapNoteModel : NoteModel
{
    
    /// <summary>
    /// ReadJson leaves these at 0 and false.
    /// </summary>
    public int multipleGroup = 0;
    public bool hasCollectible = false;

    public TapNoteModel() { }

    protected override void ReadJson(JSONNode json)
    {
        base.ReadJson(json);
    }
}
