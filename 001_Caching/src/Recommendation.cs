/*
 * Holds a recommendation read from JSON: an id, a type string, a localised title and message, and
 * three positional string parameters.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class Recommendation : Model
{
    public int id;
    public string type;
    public string[] parameters;
    public bool overrideDefaultTexts;
    public MultiLanguageString title;
    public MultiLanguageString message;

    public override void ReadJson(JSONNode json)
    {
        id = json["id"].AsInt;
        type = (string)json["type"];
        title = MultiLanguageString.FromJson(json, "title");
        message = MultiLanguageString.FromJson(json, "message");
        // Three slots are always allocated and filled in order from parameter1 to parameter3,
        // whatever keys the node actually has.
        parameters = new string[3];
        parameters[0] = (string)json["parameter1"];
        parameters[1] = (string)json["parameter2"];
        parameters[2] = (string)json["parameter3"];
    }

    public static Recommendation CreateFromJson(JSONNode node)
    {
        // A null node gives null rather than an empty recommendation.
        if(node == null)
        {
            return null;
        }
        Recommendation ret = new Recommendation();
        ret.ReadJson(node);
        return ret;
    }

    private static string NullIfNecessary(object input)
    {
        if(input == null || ((string)input).Length == 0 || ((string)input).Equals("null"))
        {
            return null;
        }
        return (string)input;
    }
}
