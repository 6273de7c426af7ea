/*
 * Reads a reward's kind and its integer parameter from JSON.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class Reward : Model
{
	public enum Type
	{
		None,
		Coin,
		Exp,
		Stardust,
		Song,
		Item,
	}
	public Type type;
	public int param;
    
    public static Reward CreateFromJson(JSONNode node)
    {
        Reward ret = new Reward();
        ret.ReadJson(node);
        return ret;
    }

	public override void ReadJson(JSONNode json)
    {
        type = ParseType((string)json["type"]);
        param = json["param"].AsInt;
	}

	public static Type ParseType(string str) {
		Type type;
		try {
			// Matching is by enum member name and is case-sensitive. A null or unknown string
			// throws, and that is logged and mapped to None.
			type = (Type)Enum.Parse(typeof(Type), str);
		} catch (Exception) {
			Debug.Log("Failed to parse reward type. " + str);
			type = Type.None;
		}
		return type;
	}
}
