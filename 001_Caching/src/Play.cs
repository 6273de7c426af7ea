/*
 * Holds the stored result of one play: song, mode, difficulty, hit counts, combo, score and
 * collectible data. CreateFromJson builds an instance and fills every field through ReadJson.
 */
using SimpleJSON;
using UnityEngine;


public class Play : Model
{
    public long id;
    public int songId;
    public string gameMode;
    public int difficulty;
    public bool randomMode;
    public float score;
    public int perfectCount;
    public int greatCount;
    public int goodCount;
    public int missCount;
    public int maxCombo;
    public float percentage;
    public long matchToken;
    public bool isNewRecord;
    public int collectionEventId;
    public int allocatedCollectibleCount;
    public int collectedCollectibleCount;
    public string footprint;
    public float maxScore;

    public Play()
    { }

    public static Play CreateFromJson(JSONNode json)
    {
        Play play = new Play();
        play.ReadJson(json);
        return play;
    }

    /// <summary>
    /// Some keys come from shared string constants while others are literal hyphenated names.
    /// </summary>
    public override void ReadJson(JSONNode json)
    {
        // The id is read as a long, unlike the int ids of notes.
        id = json[Strings._id].AsLong;
        songId = json[Strings._songId].AsInt;
        gameMode = (string)json[Strings._gameMode];
        difficulty = json[Strings._difficulty].AsInt;
        // Flags arrive as integers; any non-zero value means true, e.g. 2 gives true and 0 gives
        // false.
        randomMode = json[Strings._randomMode].AsInt != 0;
        score = json[Strings._score].AsFloat;

        percentage = json["percentage"].AsFloat;
        perfectCount = json["perfect-count"].AsInt;
        greatCount = json["great-count"].AsInt;
        goodCount = json["good-count"].AsInt;
        missCount = json["miss-count"].AsInt;
        maxCombo = json["max-combo"].AsInt;
        // Match token is read as a long.
        matchToken = json["match-token"].AsLong;
        isNewRecord = json["is-new-record"].AsInt != 0;
        collectionEventId = json["collection-event-id"].AsInt;
        allocatedCollectibleCount = json["allocated-collectible-count"].AsInt;
        collectedCollectibleCount = json["collected-collectible-count"].AsInt;
        footprint = (string)json["footprint"];
        maxScore = json["max-score"].AsFloat;
    }
}
