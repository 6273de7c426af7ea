using SimpleJSON;

/// <summary>
/// Links the player account to Facebook and returns the updated player data to the calling dialog.
/// </summary>
public class BindPlayerToFacebookLoader : SignedLoader
{
    public int playerId;
    public string accessToken;
    public string loginId;
    public string fbString;
    public Dialog dialogReference;

    public delegate void SuccessListener(JSONNode playerJson, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
    public FailureListener failureListener;

    public void StartLoading(int playerId, string accessToken, string loginId, 
        string fbString, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference)
    {
        this.fbString = fbString;
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.loginId = loginId;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;

        this.StartLoading();
    }

    protected override string GetApiPath()
    {
        return "/social/bind_player_to_fb";
    }

    public override void FillParamJson(JSONNode paramJson)
    {
        base.FillParamJson(paramJson);
        paramJson["player_id"] = "" + this.playerId;
        paramJson["access_token"] = this.accessToken;
        paramJson["login_id"] = this.loginId;
        paramJson["fb_string"] = this.fbString;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (json["success"].AsBool)
        {
            if (this.successListener != null)
            {
                // AsObject gives null when "player" is absent or not an object, and that null
                // still reaches the listener.
                JSONClass playerObject = json["player"].AsObject;
                this.successListener(playerObject, this.dialogReference);

                // Global binding flags are updated only when the listener was set and the player
                // carries a bindings object; otherwise they keep their old values.
                if (playerObject != null && playerObject["bindings"] != null && playerObject["bindings"].AsObject != null)
                {
                    // This runs after the listener, so the listener still sees the binding flags
                    // from before this response.
                    GlobalVariables.playerBoundToFacebook = playerObject["bindings"]["player_bound_to_facebook"].AsBool;
                    GlobalVariables.playerBoundToGoogle = playerObject["bindings"]["player_bound_to_google"].AsBool;
                }
            }
            // Cleared after every outcome, success or not, so no second callback reaches the
            // dialog.
            this.successListener = null;
            this.failureListener = null;
        }
        else
        {
            if (this.failureListener != null)
            {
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
