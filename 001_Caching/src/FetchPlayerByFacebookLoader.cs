/*
 * Posts a player id, access token and Facebook id as form data to "/api_fb_login" through the
 * unsigned base Loader. The player object from the reply goes to the caller's success listener. A
 * reply whose "ok" is not true, or a failed request, goes to the failure listener instead. Both
 * listeners are cleared after either outcome.
 */
using UnityEngine;
using SimpleJSON;

public class FetchPlayerByFacebookLoader : Loader
{
    public int playerId;
    public string accessToken;
    public string facebookId;
    public Dialog dialogReference;

    public delegate void SuccessListener(JSONNode playerJson, Dialog dialogReference);
    public SuccessListener successListener;

    public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
    public FailureListener failureListener;

    public void StartLoading(int playerId, string accessToken, string facebookId, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference)
    {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.facebookId = facebookId;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;

        base.StartLoading();
    }

    protected override string GetApiPath() => "/api_fb_login";
    protected override WWWForm GetPostData()
    {
        WWWForm form = new WWWForm();
        // The player id is sent as an int, using the integer overload of AddField.
        form.AddField("player_id", playerId);
        form.AddField("access_token", accessToken);
        form.AddField("facebook_id", facebookId);
        return form;
    }

    protected override void OnJsonLoaded(JSONNode json)
    {
        if (!json["ok"].AsBool)
        {
            if (failureListener != null)
            {
                var apiFailure = ApiFailure.CreateFromJson(json);
                failureListener(apiFailure, dialogReference);
                failureListener = null;
            }

            successListener = null;
            return;
        }

        // The player object is read before the listener check, so it is extracted even when no
        // success listener is attached.
        var playerJson = json["player"].AsObject;

        if (successListener != null)
            successListener(playerJson, dialogReference);

        successListener = null;
        failureListener = null;
    }

    /// <summary>
    /// Request-level errors pass the base loader's failure through unchanged, together with the
    /// stored dialog.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure)
    {
        if (failureListener != null)
        {
            failureListener(failure, dialogReference);
        }

        failureListener = null;
        successListener = null;
    }
}
