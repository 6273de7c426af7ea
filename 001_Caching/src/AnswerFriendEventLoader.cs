using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Answers a pending friend event by id and returns the friend and friend event lists as they stand
/// after the answer.
/// </summary>
public class AnswerFriendEventLoader : SignedLoader
{
    public int playerId;
    public string accessToken;
    public long friendEventId;
    public string action;
    public Dialog dialogReference;

    public delegate void SuccessListener(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);
    public FailureLisener failureListener;

    /// <summary>
    /// The caller's values are stored first, since FillParamJson reads these fields when the base
    /// loader builds the request.
    /// </summary>
    public void StartLoading(int playerId, string accessToken, long friendEventId, string action, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.friendEventId = friendEventId;
        this.action = action;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;
        this.StartLoading();
    }

    protected override string GetApiPath()
    {
        return "/social/answer_friend_event";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        paramJson["player_id"] = "" + this.playerId;
        paramJson["access_token"] = this.accessToken;
        // The long event id is sent as a decimal string, e.g. 9000000001 becomes "9000000001".
        paramJson["friend_event_id"] = "" + this.friendEventId;
        paramJson["action"] = this.action;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json["success"].AsBool)
        {
            // parse friend response
            JSONNode friendsArray = json["friends"];
            List<JSONNode> friendJsons = new List<JSONNode>();
            if (friendsArray != null)
            {
                for (int i = 0; i < friendsArray.Count; i++)
                {
                    friendJsons.Add(friendsArray[i]);
                }
            }

            // parse friend event response
            JSONNode friendEventJsons = json["friend_events"];
            List<JSONNode> friendEventJsonsList = new List<JSONNode>();
            // Absent friend events give an empty list rather than null, so the listener can
            // iterate without checks.
            if (friendEventJsons != null)
            {
                for (int i = 0; i < friendEventJsons.Count; i++)
                {
                    friendEventJsonsList.Add(friendEventJsons[i]);
                }
            }

            if (this.successListener != null)
            {
                this.successListener(friendJsons, friendEventJsonsList, this.dialogReference);
            }
            // Listeners are dropped after the first result so this loader reports at most once per
            // StartLoading.
            this.successListener = null;
            this.failureListener = null;
        }
        else
        {
            if (this.failureListener != null)
            {
                // Any reply lacking a true success flag goes to the failure listener with the
                // dialog it came from.
                this.failureListener(ApiFailure.CreateFromJson(json), this.dialogReference);
            }
            this.successListener = null;
            this.failureListener = null;
        }
    }

    protected override void OnLoaderError(ApiFailure failure)
    {
        if (this.failureListener != null)
        {
            this.failureListener(failure, this.dialogReference);
        }
        this.successListener = null;
        this.failureListener = null;
    }
}
