/*
 * Holds a friend-related event and counts down its remaining time: ReadJson stores the server's
 * remaining time together with the current time, and GetRemainingTime subtracts what has elapsed
 * since then.
 */
using SimpleJSON;
using UnityEngine;

public class FriendEvent : Model
{
    public long id;
    public int fromPlayerId;
    public int toPlayerId;
    public string friendName;
    public string type;
    public string paramString;
    public int cardAvatarTemplateId;
    public int cardHeadgearTemplateId;
    public int cardBackgroundTemplateId;
    private float remainingTime;
    private long remainingTimeLastUpdate;

    public FriendEvent()
    {
    }

    public static FriendEvent CreateFromJson(JSONNode json)
    {
        FriendEvent friendEvent = null;
        // A node that is not a JSON object gives null instead of an event.
        if (json.AsObject != null)
        {
            friendEvent = new FriendEvent();
            friendEvent.ReadJson(json);
        }
        return friendEvent;
    }

    public void ReadJson(JSONNode json)
    {
        id = json["id"].AsLong;
        fromPlayerId = json["from"].AsInt;
        toPlayerId = json["to"].AsInt;
        friendName = (string)json["friendName"];
        remainingTime = json["remainingTime"].AsFloat;
        remainingTimeLastUpdate = GlobalVariables.GetCurrentTime();
        type = (string)json["type"];
        paramString = (string)json["paramString"];
    }

    public float GetRemainingTime()
    {
        // With remainingTime 60 read at time 1000 and a current time of 1025, this returns 35;
        // nothing clamps it, so after expiry it goes negative.
        return remainingTime - (float)(GlobalVariables.GetCurrentTime() - remainingTimeLastUpdate);
    }
}
