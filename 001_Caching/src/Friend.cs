/*
 * Parses a player's friend-list entry from JSON, mapping the status string onto the Status enum
 * and the online flag from an integer.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class Friend : Model
{
    public int id;
    public string displayId;

    public string name;
    public int level;
    public Friend.Status status;
    public int cardAvatarTemplateId;
    public int cardHeadgearTemplateId;
    public int cardBackgroundTemplateId;
    public string badge;
    public long timeSinceLastActivity;
    public bool isOnline;

    public enum Status
    {
        Unknown,
        Blocked,
        Stranger,
        Pending,
        Added,
        Friend
    }

    public Friend()
    {
    }

    public static Friend CreateFromJson(JSONNode json)
    {
        Friend friend = null;
        // AsObject is null unless the node is a JSON object, so arrays or plain values give a null
        // Friend.
        if (json.AsObject != null)
        {
            friend = new Friend();
            friend.ReadJson(json);
        }
        return friend;
    }

    public void ReadJson(JSONNode json)
    {
        id = json["playerId"].AsInt;
        displayId = (string)json["displayId"];
        name = (string)json["name"];
        level = json["level"].AsInt;
        status = ParseStatus((string)json["status"]);
        cardAvatarTemplateId = json["cardAvatarTemplateId"].AsInt;
        cardHeadgearTemplateId = json["cardHeadgearTemplateId"].AsInt;
        cardBackgroundTemplateId = json["cardBackgroundTemplateId"].AsInt;
        badge = (string)json["badge"];
        // After this, badge is never null, even when the key is absent.
        if (badge == null)
        {
            badge = string.Empty;
        }
        timeSinceLastActivity = json["timeSinceLastActivity"].AsLong;
        // Any nonzero value counts as online.
        isOnline = (json["isOnline"].AsInt != 0);
    }

    public static Friend.Status ParseStatus(string str)
    {
        Friend.Status result;
        try
        {
            // Matching is case-sensitive and also accepts numbers, so "Added" and "4" both give
            // Added, while "added", null or an unknown name throw and fall back to Unknown.
            result = (Friend.Status)Enum.Parse(typeof(Friend.Status), str, false);
        }
        catch (Exception)
        {
            result = Friend.Status.Unknown;
        }
        return result;
    }
}
