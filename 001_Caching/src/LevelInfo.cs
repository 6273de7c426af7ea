/*
 * Holds a player's level and the experience bounds for the current and next level, read from JSON.
 */
using SimpleJSON;

public class LevelInfo : Model
{
	public int level = 0;
	public int currentLevelExp = 0;
	public int nextLevelExp = 0;

	public static LevelInfo CreateFromJSON(JSONNode json)
	{
		LevelInfo ret = new LevelInfo();
		ret.ReadJson(json);

		return ret;
	}

	public override void ReadJson(JSONNode json)
	{
		level = json["level"].AsInt;
		currentLevelExp = json["exp_for_current_level"].AsInt;
		nextLevelExp = json["exp_for_next_level"].AsInt;
	}
}
