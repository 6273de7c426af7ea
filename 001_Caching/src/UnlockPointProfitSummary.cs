/*
 * Reads a song id together with its unlock points before and after, each from the JSON key of the
 * same name.
 */
using UnityEngine;
using SimpleJSON;

public class UnlockPointProfitSummary : ProfitSummary
{
    public int songId;
    public int unlockPointInitial;
    public int unlockPointFinal;

    public override void ReadJson(JSONNode json)
    {
        songId = json["songId"].AsInt;
        unlockPointInitial = json["unlockPointInitial"].AsInt;
        unlockPointFinal = json["unlockPointFinal"].AsInt;
    }
}
