/// <summary>
/// Holds one player's progress on one song. ReadJson fills four-slot arrays indexed 0 to 3 for the
/// Normal, Hard, Ext and Extreme keys, and CreateFromJson runs it on a new instance. isNew and
/// IsUnlocked index bestPercentages, so ReadJson must run before either. IsUnlocked also compares
/// progress against song metadata from GlobalVariables.GetSongMetaData.
/// </summary>
public class PlayerSongProgress : Model {
    public long id;
    public int songId;
    public bool unlocked;
    public float[] hiscores;
    public bool[] fullCombos;
    public float[] bestPercentages;
    public int[] maxCombos;
    public int extremeUnlockPoint;

    public PlayerSongProgress() {
    }

    public static PlayerSongProgress CreateFromJson(SimpleJSON.JSONNode json) {
        var model = new PlayerSongProgress();
        model.ReadJson(json);
        return model;
    }

    /// <summary>
    /// True only when all four best percentages are exactly zero.
    /// </summary>
    public bool isNew() {
        return (bestPercentages[0] == 0f)
            && (bestPercentages[1] == 0f)
            && (bestPercentages[2] == 0f)
            && (bestPercentages[3] == 0f);
    }

    /// <summary>
    /// Difficulty 0 and any value outside 1 to 3 return true. Levels 1 to 3 return false when no
    /// metadata is found. For example, bestPercentages[0] = 80 and unlockParams[1] = 70 unlock
    /// difficulty 1.
    /// </summary>
    public bool IsUnlocked(int difficulty) {
        if (difficulty == 0) {
            return true;
        }
        if (difficulty == 1) {
            var normalMeta = GlobalVariables.GetSongMetaData(songId);
            return normalMeta != null && bestPercentages[0] >= normalMeta.unlockParams[1];
        }
        if (difficulty == 2) {
            var hardMeta = GlobalVariables.GetSongMetaData(songId);
            return hardMeta != null && bestPercentages[1] >= hardMeta.unlockParams[2];
        }
        // Difficulty 3 needs both the extreme unlock points and the percentage threshold to be
        // met.
        if (difficulty == 3) {
            var extMeta = GlobalVariables.GetSongMetaData(songId);
            return extMeta != null
                && extremeUnlockPoint >= extMeta.requiredExtremeUnlockPoint
                && bestPercentages[1] >= extMeta.unlockParams[3];
        }
        return true;
    }

    public override void ReadJson(SimpleJSON.JSONNode json) {
        id = json["id"].AsLong;
        // Nonzero integer values become true; the same rule fills fullCombos below.
        unlocked = json["unlocked"].AsInt != 0;
        songId = json["songId"].AsInt;
        hiscores = new float[4];
        hiscores[0] = json["hiscoreNormal"].AsFloat;
        hiscores[1] = json["hiscoreHard"].AsFloat;
        hiscores[2] = json["hiscoreExt"].AsFloat;
        hiscores[3] = json["hiscoreExtreme"].AsFloat;
        maxCombos = new int[4];
        maxCombos[0] = json["maxComboNormal"].AsInt;
        maxCombos[1] = json["maxComboHard"].AsInt;
        maxCombos[2] = json["maxComboExt"].AsInt;
        maxCombos[3] = json["maxComboExtreme"].AsInt;
        fullCombos = new bool[4];
        fullCombos[0] = json["fullComboNormal"].AsInt != 0;
        fullCombos[1] = json["fullComboHard"].AsInt != 0;
        fullCombos[2] = json["fullComboExt"].AsInt != 0;
        fullCombos[3] = json["fullComboExtreme"].AsInt != 0;
        bestPercentages = new float[4];
        bestPercentages[0] = json["bestPercentageNormal"].AsFloat;
        bestPercentages[1] = json["bestPercentageHard"].AsFloat;
        bestPercentages[2] = json["bestPercentageExt"].AsFloat;
        bestPercentages[3] = json["bestPercentageExtreme"].AsFloat;
        extremeUnlockPoint = json["extremeUnlockPoint"].AsInt;
    }
}
