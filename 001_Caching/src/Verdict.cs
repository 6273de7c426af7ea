/*
 * Holds the result of one played song: the player's and the opponent's hit counts, percentage,
 * combo, rank and flags. CreateFromJson fills it by building an empty Verdict and calling the
 * virtual ReadJson. Ranks are not read from the JSON but computed from each percentage through
 * Rank.GetRankFromPercentage.
 */
using UnityEngine;
using SimpleJSON;

public class Verdict : Model {
	public int songId;
	public int difficulty;
	/* True if this was a multiplayer match. False if the game was played alone. */
	public bool isMultiplayer;

	/* Own performance */
	public int ownPerfectCount;
	public int ownGreatCount;
	public int ownGoodCount;
	public int ownMissCount;
	public float ownPercentage;
	public int ownMaxCombo;
	public bool ownIsRandomMode;
	public bool ownIsNewRecord;
	public string ownRank;
	public bool ownWin;
	public bool ownDisconnected;

	/* If it's not multiplayer, this is null. */
	public Player foePlayer;
	public int foePerfectCount;
	public int foeGreatCount;
	public int foeGoodCount;
	public int foeMissCount;
	public float foePercentage;
	public int foeMaxCombo;
	public bool foeIsRandomMode;
	public bool foeIsNewRecord;
	public string foeRank;
	public bool foeWin;
	public bool foeDisconnected;

	public Verdict () {
		
	}

	public virtual void ReadJson (JSONNode json) {
		this.songId = json ["song_id"].AsInt;
		this.difficulty = json ["difficulty"].AsInt;
		/* Own stuff. */
		this.ownPerfectCount = json ["own_perfect_count"].AsInt;
		this.ownGreatCount = json ["own_great_count"].AsInt;
		this.ownGoodCount = json ["own_good_count"].AsInt;
		this.ownMissCount = json ["own_miss_count"].AsInt;
		this.ownPercentage = json ["own_percentage"].AsFloat;
		// The rank is derived from the percentage read just above, so the percentage must be
		// assigned first.
		this.ownRank = Rank.GetRankFromPercentage (this.ownPercentage);
		this.ownMaxCombo = json ["own_max_combo"].AsInt;
		this.ownIsNewRecord = json ["own_is_new_record"].AsBool;
		// Random mode is only assigned when the key lookup is not null; otherwise the field keeps
		// its prior value.
		if (json ["own_is_random_mode"] != null)
			this.ownIsRandomMode = json ["own_is_random_mode"].AsBool;
		this.ownWin = json ["own_win"].AsBool;
		this.ownDisconnected = json ["own_disconnected"].AsBool;
		/* Versus mode. */
		this.isMultiplayer = json ["versus"].AsBool;
		// foePlayer is set only in versus matches, but the foe fields below are read either way,
		// so in solo play they take whatever the JSON holds.
		if (this.isMultiplayer) {
			this.foePlayer = Player.CreateFromJson (json ["foe"].AsObject);
		} else
			this.foePlayer = null;

		this.foePerfectCount = json ["foe_perfect_count"].AsInt;
		this.foeGreatCount = json ["foe_great_count"].AsInt;
		this.foeGoodCount = json ["foe_good_count"].AsInt;
		this.foeMissCount = json ["foe_miss_count"].AsInt;
		this.foePercentage = json ["foe_percentage"].AsFloat;
		this.foeRank = Rank.GetRankFromPercentage (this.foePercentage);
		this.foeMaxCombo = json ["foe_max_combo"].AsInt;
		if (json ["foe_is_random_mode"] != null)
			this.foeIsRandomMode = json ["foe_is_random_mode"].AsBool;
		this.foeIsNewRecord = json ["foe_is_new_record"].AsBool;
		this.foeWin = json ["foe_win"].AsBool;
		this.foeDisconnected = json ["foe_disconnected"].AsBool;
	}

	public static Verdict CreateFromJson (JSONNode json) {
		// ReadJson is virtual, so subclasses can extend the parsing, but this factory always
		// constructs the base Verdict.
		Verdict verdict = new Verdict ();
		verdict.ReadJson (json);
		return verdict;
	}
}
