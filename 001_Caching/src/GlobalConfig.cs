/*
 * Holds server-wide settings such as prices, intervals, matching thresholds and URLs, filled from
 * one JSON object. CreateFromJson always builds a new instance and hands it to ReadJson, which is
 * virtual so a subclass can read more fields.
 */
using SimpleJSON;
using UnityEngine;

public class GlobalConfig : Model
{
    public int staminaRoceveryInterval;
    public int drawSongPrice;
    public int replenishStaminaPrice;
    public string contactUsPageUrl;
    public string resourceUrlPrefix;
    public int heartbeatInterval;
    public int casualRobotJoinTimeMin;
    public int casualRobotJoinTimeMax;
    public bool arenaOpen;
    public string theme;
    public MultiLanguageString rankingPageUrl;
    public bool allowPurchaseBattlePoint;
    public int battlePointPurchaseAmount;
    public int battlePointPurchaseCostCoin;
    public int casualMatchingSplitLevel;
    public int arenaMatchingSplitLevel;
    public string androidGCMProjectId;

    public GlobalConfig()
    {
    }

    public virtual void ReadJson(JSONNode json)
    {
        // The field is spelled staminaRoceveryInterval but is filled from the key
        // "staminaRecoveryInterval", so a search by key name will not find it.
        staminaRoceveryInterval = json["staminaRecoveryInterval"].AsInt;
        drawSongPrice = json["drawSongPrice"].AsInt;
        replenishStaminaPrice = json["replenishStaminaPrice"].AsInt;
        contactUsPageUrl = (string)json["contactUsPageUrl"];
        resourceUrlPrefix = (string)json["resourceUrlPrefix"];
        heartbeatInterval = json["heartbeatInterval"].AsInt;
        casualRobotJoinTimeMin = json["casualRobotJoinTimeMin"].AsInt;
        casualRobotJoinTimeMax = json["casualRobotJoinTimeMax"].AsInt;
        // Flags arrive as integers, and any nonzero value reads as true; allowPurchaseBattlePoint
        // is read the same way.
        arenaOpen = (json["arenaOpen"].AsInt != 0);
        theme = (string)json["theme"];
        // Passes the whole object plus the key name, leaving the lookup of that key to
        // MultiLanguageString.FromJson.
        rankingPageUrl = MultiLanguageString.FromJson(json, "rankingPageUrl");
        allowPurchaseBattlePoint = (json["allowPurchaseBattlePoint"].AsInt != 0);
        battlePointPurchaseAmount = json["battlePointPurchaseAmount"].AsInt;
        battlePointPurchaseCostCoin = json["battlePointPurchaseCostCoin"].AsInt;
        casualMatchingSplitLevel = json["casualMatchingSplitLevel"].AsInt;
        arenaMatchingSplitLevel = json["arenaMatchingSplitLevel"].AsInt;
        androidGCMProjectId = (string)json["androidGCMProjectId"];
    }

    public static GlobalConfig CreateFromJson(JSONNode json)
    {
        // Unlike the other models' factories, this one does not check json for null before
        // reading.
        GlobalConfig globalConfig = new GlobalConfig();
        globalConfig.ReadJson(json);
        return globalConfig;
    }
}
