/*
 * Sends the player id, access token and play id to service/report_entered_gameplay_scene and
 * returns the server's battle point and its start and cancel flags. StartLoading saves those
 * values and the listeners, then calls the base StartLoading. FillParamJson adds the values to the
 * base parameters. Replies with is_game_api_success set to true go to the success listener. Other
 * replies become an ApiFailure for the failure listener, and loader errors go there too. Both
 * listeners are cleared after every outcome.
 */
using SimpleJSON;

public class ReportEnteredGameSceneLoader : SignedLoader
{
    public delegate void SuccessListener(int battlePoint, bool canStart, bool matchCancelled);
    public delegate void FailureLisener(ApiFailure failure);

    public int playerId;
    public string accessToken;
    public string playId;

    public SuccessListener successListener = null;
    public FailureLisener failureListener = null;

    public void StartLoading(int playerId, string accessToken, string playId, SuccessListener successListener, FailureLisener failureListener)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.playId = playId;
        this.successListener = successListener;
        this.failureListener = failureListener;
        StartLoading();
    }

    protected override string GetApiPath()
    {
        return "service/report_entered_gameplay_scene";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        paramJson["player_id"] = string.Empty + playerId;
        paramJson["access_token"] = accessToken;
        paramJson["play_id"] = playId;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json["is_game_api_success"].AsBool)
        {
            // These values are read before the listener null check. Missing keys come back as 0
            // and false through SimpleJSON's AsInt and AsBool.
            int battlePoint = json["battlePoint"].AsInt;
            bool canStart = json["canStart"].AsBool;
            bool matchCancelled = json["matchCancelled"].AsBool;
            if (successListener != null)
            {
                successListener(battlePoint, canStart, matchCancelled);
            }
        }
        else if (failureListener != null)
        {
            ApiFailure failure = ApiFailure.CreateFromJson(json);
            failureListener(failure);
        }
        successListener = null;
        failureListener = null;
    }

    protected override void OnLoaderError(ApiFailure failure)
    {
        if (failureListener != null) failureListener(failure);
        successListener = null;
        failureListener = null;
    }
}
