/// <summary>
/// Holds experience and level values before and after, plus per-level details keyed by level
/// number. ReadJson reads eight integer fields, then builds the level dictionary from the
/// "levelInfos" array, one LevelInfo.CreateFromJSON call per element.
/// </summary>
public class ExpProfitSummary : ProfitSummary {
    public int expInitial;
    public int expFinal;
    public int levelInitial;
    public int levelFinal;
    public int currentLevelExpInitial;
    public int currentLevelExpFinal;
    public int nextLevelExpInitial;
    public int nextLevelExpFinal;
    public System.Collections.Generic.Dictionary<int, LevelInfo> levelInfos;

    public ExpProfitSummary() {
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        expInitial = json["expInitial"].AsInt;
        expFinal = json["expFinal"].AsInt;
        levelInitial = json["levelInitial"].AsInt;
        levelFinal = json["levelFinal"].AsInt;
        currentLevelExpInitial = json["currentLevelExpInitial"].AsInt;
        currentLevelExpFinal = json["currentLevelExpFinal"].AsInt;
        nextLevelExpInitial = json["nextLevelExpInitial"].AsInt;
        nextLevelExpFinal = json["nextLevelExpFinal"].AsInt;
        // A new dictionary is made on each call, so a second ReadJson drops earlier entries
        // instead of merging them.
        levelInfos = new System.Collections.Generic.Dictionary<int, LevelInfo>();
        var arr = json["levelInfos"].AsArray;
        // When AsArray gives null, the dictionary stays empty rather than null.
        if(arr != null) {
            for (int i = 0; i < arr.Count; i++) {
                var info = LevelInfo.CreateFromJSON(arr[i]);
                // Dictionary.Add throws ArgumentException if two array entries share the same
                // level.
                this.levelInfos.Add(info.level, info);
            }
        }
    }
}
