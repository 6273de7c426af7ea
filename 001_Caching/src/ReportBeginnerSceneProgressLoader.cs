/*
 * Reports a beginner-scene step to service/report_beginner_scene_progress and signals the result
 * through two delegates. StartLoading records the player id, access token, step and listeners,
 * then calls the base StartLoading. FillParamJson adds the id, token and step to the base request
 * parameters. On success the listener is called with no arguments. A reply without
 * is_game_api_success set to true is turned into an ApiFailure for the failure listener, and
 * loader errors also go to that listener. Both listeners are set to null after each outcome, so
 * neither fires twice.
 */
using SimpleJSON;

public class ReportBeginnerSceneProgressLoader : SignedLoader
{
    public delegate void SuccessListener();
    public delegate void FailureListener(ApiFailure failure);

    public int playerId;
    public string accessToken;
    public string step;

    public SuccessListener successListener = null;
    public FailureListener failureListener = null;

    public void StartLoading(int playerId, string accessToken, string step, SuccessListener successListener, FailureListener failureListener)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.step = step;
        this.successListener = successListener;
        this.failureListener = failureListener;
        StartLoading();
    }

    protected override string GetApiPath()
    {
        return "service/report_beginner_scene_progress";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        paramJson["player_id"] = string.Empty + playerId;
        paramJson["access_token"] = accessToken;
        paramJson["step"] = step;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json["is_game_api_success"].AsBool)
        {
            if (successListener != null)
            {
                successListener();
            }
        }
        else if (failureListener != null)
        {
            ApiFailure failure = ApiFailure.CreateFromJson(json);
            failureListener(failure);
        }
        // Cleared even when no listener ran, so a later response cannot reach the listeners from
        // this call.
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
