/*
 * Holds a robot's arena record, skill and learning rates, stability changes, timing error values
 * and owning player, all read from one JSON node.
 */
using UnityEngine;
using SimpleJSON;

public class Robot : Model
{
	public long id;
	public int playerId;
	public float skillLevel;
	public float learningSpeed;
	public int arenaLife;
    public int arenaWin;
	public Player player;
	public float stabilityRecoverPerSecond;
	public float stabilityGainPerMiss;
	public float stabilityLostPerHit;
	public float errorPerfect;
	public float errorGreat;
	public float errorGood;

	public static Robot CreateFromJson(JSONNode json)
	{
		// A null node or one that is not a JSON object is rejected before any Robot is
		// constructed.
		if(json == null || json.AsObject == null) {
			return null;
		}
		Robot robot = new Robot();
		robot.ReadJson(json);
		return robot;
	}

	public override void ReadJson(JSONNode json)
	{
        id = (long)json["id"].AsLong;
		arenaWin = json["arenaWin"].AsInt;
		playerId = json["playerId"].AsInt;
		arenaLife = json["arenaLife"].AsInt;
		skillLevel = json["skillLevel"].AsFloat;
		learningSpeed = json["learningSpeed"].AsFloat;
		stabilityRecoverPerSecond = json["stabilityRecoverPerSecond"].AsFloat;
		stabilityGainPerMiss = json["stabilityGainPerMiss"].AsFloat;
		stabilityLostPerHit = json["stabilityLostPerHit"].AsFloat;
		errorPerfect = json["errorPerfect"].AsFloat;
		errorGreat = json["errorGreat"].AsFloat;
		errorGood = json["errorGood"].AsFloat;
		// The nested "player" node goes to Player's own factory, which decides what an absent
		// player becomes.
		player = Player.CreateFromJson(json["player"]);
	}
}
