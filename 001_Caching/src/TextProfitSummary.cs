/*
 * Reads one localised text from the "text" key of a profit entry.
 */
using UnityEngine;
using SimpleJSON;

public class TextProfitSummary : ProfitSummary
{
    public MultiLanguageString text;

    public override void ReadJson(JSONNode json)
    {
        text = MultiLanguageString.FromJson(json, "text");
    }
}
