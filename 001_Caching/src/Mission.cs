/*
 * Reads a player mission from JSON and builds its display text. GetDescription puts the fixed text
 * " のうち " in place of every space of the localized description.
 */
using SimpleJSON;

public class Mission : Model
{
	public long id;
	public int playerId;
	public string type;
	public int songId;
	public int difficulty;
	public int[] parameters;
	public int target;
	public int progress;
	public int rewardCoin;

	public MultiLanguageString description;

	public static Mission CreateFromJson(JSONNode json)
	{
		Mission ret = new Mission();
		ret.ReadJson(json);
		return ret;
	}

	public override void ReadJson(JSONNode json)
	{
		id = json["id"].AsLong;
		playerId = json["player_id"].AsInt;
		type = (string)json["type"];
		// If the lookup compares equal to null, 0 is used instead of reading the value.
		songId = !(json["song_id"] != null) ? 0 : json["song_id"].AsInt;
		difficulty = !(json["difficulty"] != null) ? 0 : json["difficulty"].AsInt;
		// Always three entries, in the order kids, movement, joint.
		parameters = new int[3];
		parameters[0] = json["parameter_kids"].AsInt;
		parameters[1] = json["parameter_movement"].AsInt;
		parameters[2] = json["parameter_joint"].AsInt;
		target = json["target"].AsInt;
		progress = json["progress"].AsInt;
		rewardCoin = json["reward_coin"].AsInt;
		description = MultiLanguageString.FromJson(json, "mission_text-en");
	}

	public string GetDescription()
	{
		return GetDescription(false);
	}

	/// <summary>
	/// With multiline set, each space becomes a line break followed by " のうち ", not just " のうち ".
	/// </summary>
	public string GetDescription(bool multiline)
	{
		if (multiline)
		{
			return description.ToString().Replace(" ", "\n のうち ");
		}
		else
		{
			return description.ToString().Replace(" ", " のうち ");
		}
	}
}
