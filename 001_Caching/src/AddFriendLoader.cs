using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Sends a friend request by display id and hands the refreshed friend and friend event lists back
/// to the dialog that asked.
/// </summary>
public class AddFriendLoader : SignedLoader
{
    public int playerId;
    public string accessToken;
    public string friendDisplayId;
    public string action;
    public Dialog dialogReference;

    public delegate void SuccessListener(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);
    public FailureLisener failureListener;

    /// <summary>
    /// Fields must be set before the base StartLoading runs, because FillParamJson reads them when
    /// the request is built.
    /// </summary>
    public void StartLoading(int playerId, string accessToken, string friendDisplayId, string action, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.friendDisplayId = friendDisplayId;
        this.action = action;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;
        this.StartLoading();
    }

    protected override string GetApiPath()
    {
        return "/social/add_friend";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        // Player id goes out as a string, e.g. 42 becomes "42", like the other parameters.
        paramJson["player_id"] = "" + this.playerId;
        paramJson["access_token"] = this.accessToken;
        paramJson["friend_display_id"] = this.friendDisplayId;
        paramJson["action"] = this.action;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json["success"].AsBool)
        {
            // parse friend response
            JSONNode friendsArray = json["friends"];
            List<JSONNode> friendJsons = new List<JSONNode>();
            // A missing array yields an empty list, so the listener always gets two non-null
            // lists.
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
            // Both listeners are cleared after any outcome so a late or repeated response cannot
            // call the dialog a second time.
            this.successListener = null;
            this.failureListener = null;
        }
        else
        {
            if (this.failureListener != null)
            {
                // A response without success true counts as a failure, including one where the
                // flag is absent or not a boolean.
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
