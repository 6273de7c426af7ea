/*
 * Turns JSON note records into typed note objects. CreateFromJson maps the record's type string to
 * a Type value through ParseType, builds the matching subclass and calls its ReadJson. Each
 * subclass override calls the base ReadJson first, which fills the shared id, type, time and
 * channel fields, and then reads its own keys. A numeric type string outside the enum still parses
 * and falls to the default case, so the factory returns null.
 */
using System;
using SimpleJSON;
using UnityEngine;


public abstract class NoteModel
{
    public enum Type
    {
        TapNote,
        LongNote,
        WaypointNote,
        PathNote,
        RotateRingNote,
        MoveRingNote,
        MoveButtonNote,
        BpmNote,
        GuideLineNote
    };


    /// <summary>
    /// Each shared field falls back to an alternate key when the primary key yields zero.
    /// </summary>
    public int id;
    public Type type;
    public float time;
    public int channel;


    protected NoteModel()
    { }

        /// <summary>
        /// The instance is created before ReadJson runs, so the virtual override of the concrete
        /// subclass is the one that executes.
        /// </summary>
        public static NoteModel CreateFromJson(JSONNode json)
        {
            NoteModel noteModel = null;
            NoteModel.Type type = ParseType((string)json[Strings._type]);
            switch (type)
            {
                case NoteModel.Type.TapNote:
                    noteModel = new TapNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.LongNote:
                    noteModel = new LongNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.WaypointNote:
                    noteModel = new WaypointNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.PathNote:
                    noteModel = new PathNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.RotateRingNote:
                    noteModel = new RotateRingNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.MoveRingNote:
                    noteModel = new MoveRingNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.MoveButtonNote:
                    noteModel = new MoveButtonNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.BpmNote:
                    noteModel = new BpmNoteModel();
                    noteModel.ReadJson(json);
                    break;
                case NoteModel.Type.GuideLineNote:
                    noteModel = new GuideLineNoteModel();
                    noteModel.ReadJson(json);
                    break;
                default:
                    break;
            }
            return noteModel;
        }
    
    /// <summary>
    /// A real zero under the primary key also triggers the alternate lookup, e.g. id 0 with
    /// alternate 5 gives id 5.
    /// </summary>
    protected virtual void ReadJson(JSONNode json)
    {
        id = json[Strings._id].AsInt;
        if (id == 0)
        id = json[Strings._idAlt].AsInt;
        // Type is parsed again here so the instance carries it.
        type = ParseType((string)json[Strings._type]);
        time = json[Strings._time].AsFloat;
        if (time == 0f)
        time = json[Strings._timeAlt].AsFloat;
        channel = json[Strings._channel].AsInt;
        if (channel == 0)
        channel = json[Strings._channelAlt].AsInt;
    }

    /// <summary>
    /// Three names are compared with string constants first; any other value must match an enum
    /// member name exactly, otherwise Enum.Parse throws, and a null value throws.
    /// </summary>
    public static NoteModel.Type ParseType(string value)
    {
        if (value.Equals(Strings._TapNote)) return NoteModel.Type.TapNote;
        if (value.Equals(Strings._LongNote)) return NoteModel.Type.LongNote;
        if (value.Equals(Strings._PathNote)) return NoteModel.Type.PathNote;
        return (NoteModel.Type)Enum.Parse(typeof(NoteModel.Type), value);
    }
}
