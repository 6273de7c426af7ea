/*
 * Posts a song id, player id and access token to the unlock-extreme endpoint and reports the
 * outcome once. The public StartLoading stores the request values and both listeners, then calls
 * the base StartLoading, so GetPostData can read them. OnJsonLoaded or OnLoaderError settles the
 * reply: each fires at most one listener and then clears both.
 */
using SimpleJSON;

public class MenuSceneUnlockExtremeLoader : Loader {
    public delegate void SuccessListener(JSONNode playerJson, JSONNode progressJson, Dialog dialogReference);

    public delegate void FailureListener();

    public int playerId;
    public string accessToken;
    public int songId;
    public Dialog dialogReference;
    public SuccessListener successListener;
    public FailureListener failureListener;

    /// <summary>
    /// Every field must be assigned before the base StartLoading call, because the overrides below
    /// read them rather than taking arguments.
    /// </summary>
    public void StartLoading(int playerId, string accessToken, int songId, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference) {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.songId = songId;
        this.dialogReference = dialogReference;
        this.successListener = successListener;
        this.failureListener = failureListener;
        StartLoading();
    }

    protected override string GetApiPath() {
        return "/unlock_extreme_start";
    }

    protected override UnityEngine.WWWForm GetPostData() {
        var form = new UnityEngine.WWWForm();
        form.AddField("song_id", songId);
        form.AddField("player_id", playerId);
        form.AddField("access_token", accessToken);
        return form;
    }

    protected override void OnJsonLoaded(JSONNode json) {
        // A reply whose failure field does not read as true goes down the success path. The
        // failure listener takes no arguments, so the reply's failure details are not passed on.
        if (json["failure"].AsBool) {
            if (failureListener != null) {
                failureListener();
                failureListener = null;
            }
            // Clearing the other listener as well means a later callback on this loader invokes
            // nothing until StartLoading is called again.
            successListener = null;
        } else {
            if (successListener != null) {
                JSONNode playerJson = json["player"];
                JSONNode progressJson = json["progress"];
                successListener(playerJson, progressJson, dialogReference);
                successListener = null;
            }
            failureListener = null;
        }
    }

    /// <summary>
    /// Errors reported by the base loader reach the same argument-free failure listener, and the
    /// ApiFailure is dropped.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener();
            failureListener = null;
        }
        successListener = null;
    }
}
