/*
 * Reads one store entry from JSON: what kind it is, an integer parameter, a price and a featured
 * flag.
 */
using UnityEngine;
using SimpleJSON;

using System;

public class Merchandise : Model
{
	public enum Type
	{
		None = 0,
		Song,
		Item
	}

	public int id;
	public Type type;
	public int parameter;
	public int price;
	public bool featured;

	public static Merchandise CreateFromJSON(JSONNode json)
	{
		Merchandise ret = new Merchandise();
		ret.ReadJson(json);

		return ret;
	}

	public override void ReadJson(JSONNode json)
	{
		id = json["id"].AsInt;
		// ParseType gives None for unknown or null text.
		type = ParseType((string)json["type"]);
		parameter = json["parameters"].AsInt;
		price = json["adobe_price"].AsInt;
		// Any nonzero value counts as featured.
		featured = (json["featured"].AsInt != 0);
	}

	public static Type ParseType(string str)
	{
		Type ret;
		try
		{
			ret = (Type) Enum.Parse(typeof(Type), str);
		}
		catch(Exception e)
		{
			ret = Type.None;
		}
		return ret;
	}
}
