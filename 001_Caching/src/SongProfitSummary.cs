/*
 * Reads a song id and whether that song is new from a profit entry.
 */
using UnityEngine;
using SimpleJSON;

public class SongProfitSummary : ProfitSummary
{
    public int songId;
    public bool isNew;
    public override void ReadJson(JSONNode json)
    {
        songId = json["songId"].AsInt;
        isNew = json["isNew"].AsBool;
    }
}
