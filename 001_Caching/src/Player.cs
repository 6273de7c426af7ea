/*
 * Player profile model filled from server JSON, holding currencies, level, card look and stamina.
 * ReadJson stores the server stamina, a partial recovery amount and the local read time. The
 * Stamina property and the timer methods project the current value from that snapshot.
 * ReadJsonForRanking overwrites only the fields a ranking entry carries and leaves the rest as
 * they were.
 */
using System.Security.Cryptography;
using UnityEngine;
using SimpleJSON;

public class Player : Model
{
    public int id;
    public string displayId;
    public string name;
    public int coin;
    public int diamond;
    public int battlePoint;
    public int songToken;
    public int level;
    public int exp;
    public int currentLevelExp;
    public int nextLevelExp;

    public int friendLimit;

    public int Stamina
    {
        get
        {
			// Adds one point per full recovery interval elapsed since the read, counting the
			// stored partial progress; e.g. stamina 3, charge 100, interval 300 and 550 elapsed
			// gives 3 + floor(650 / 300) = 5.
			int staminaAux = stamina + Mathf.FloorToInt((GlobalVariables.GetCurrentTime() - staminaLastUpdate + timeSinceLastStaminaRecovery) / GlobalVariables.config.staminaRoceveryInterval);
			staminaAux = Mathf.Clamp(staminaAux, 0, maxStamina);
			return staminaAux;
        }
    }
	public int GetTimeUntilNextStaminaRecovery()
	{
		if (Stamina >= maxStamina)
		{
			return 0;
		}

		int animationTime = GlobalVariables.config.staminaRoceveryInterval;
		// Time left in the current interval, from the same elapsed total; with the numbers above,
		// 300 - 650 % 300 = 250.
		int result = animationTime - (int)(GlobalVariables.GetCurrentTime() - staminaLastUpdate + timeSinceLastStaminaRecovery) % animationTime;
		return result;
	}
	public int GetTimeUntilStaminaFull()
	{
		if (Stamina >= maxStamina)
		{
			return 0;
		}

		int animationTime = GlobalVariables.config.staminaRoceveryInterval;
		// Next tick plus one interval for each point still missing after it; with maxStamina 10
		// and Stamina 5, 250 + 4 * 300 = 1450.
		int result = GetTimeUntilNextStaminaRecovery() + (int)Mathf.Max(0, maxStamina - (Stamina + 1)) * animationTime;
		return result;
	}
	public bool IsStaminaUnlimited()
	{
        // The expiry value is treated as the duration left at the moment of the last read, so it
        // is compared with the time elapsed since then.
        return timeUntilUnlimitedStaminaExpiry > (GlobalVariables.GetCurrentTime() - staminaLastUpdate);
	}

    public int maxStamina;

    public string badge;
    public int cardAvatarTemplateId;
    public int cardHeadgearTemplateId;
    public int cardBackgroundTemplateId;

	private int stamina;
	private float timeSinceLastStaminaRecovery, timeUntilUnlimitedStaminaExpiry;
	private long staminaLastUpdate;
    
    public static Player CreateFromJson(JSONNode json)
    {
		if(json.AsObject == null)
		{
			return null;
		}

		Player newPlayer = new Player();
        newPlayer.ReadJson(json);
        return newPlayer;
    }

    public override void ReadJson(JSONNode json)
    {	
		id = json["id"].AsInt;
        battlePoint = json["battle_point"].AsInt;

        displayId = (string)json["display_id"];

        nextLevelExp = json["exp_limit"]["level"].AsInt;
        coin = json["coin"].AsInt;
        diamond = json["diamond"].AsInt;
		stamina = json["stamina"].AsInt;
		maxStamina = json["max_stamina"].AsInt;
        level = json["level"].AsInt;
		timeUntilUnlimitedStaminaExpiry = json["unlimited_stamina"]["until"].AsFloat;
		timeSinceLastStaminaRecovery = json["unlimited_stamina"]["charge"].AsFloat;
		// Anchors all later stamina projections to now; calling ReadJson again resets that anchor.
		staminaLastUpdate = GlobalVariables.GetCurrentTime();
        exp = json["exp"].AsInt;
        name = (string)json["name"];
        currentLevelExp = json["exp_limit"]["level_base"].AsInt;
        songToken = json["song_token"].AsInt;

        badge = (string)json["badge"];

        if(badge == null)badge = string.Empty;

        cardAvatarTemplateId = json["card_avatar_file_id"].AsInt;
        cardHeadgearTemplateId = json["card_headgear_file_id"].AsInt;
        cardBackgroundTemplateId = json["card_background_file_id"].AsInt;

        friendLimit = json["friend_limit"].AsInt;
    }

    public void ReadJsonForRanking(JSONNode json)
    {
        cardAvatarTemplateId = json["card_avatar_file_id"].AsInt;
        cardHeadgearTemplateId = json["card_headgear_file_id"].AsInt;
        cardBackgroundTemplateId = json["card_background_file_id"].AsInt;
        battlePoint = json["battle_point"].AsInt;
        songToken = json["song_token"].AsInt;
        name = (string)json["name"];
    }

}
