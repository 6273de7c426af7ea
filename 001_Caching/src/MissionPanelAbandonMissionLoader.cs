/*
 * Posts a mission id, player id and access token to the mission-abandon endpoint and hands back
 * the reply's player object and mission list. StartLoading stores the request values and
 * listeners, then calls the base StartLoading, whose GetPostData reads those fields. OnJsonLoaded
 * and OnLoaderError each fire at most one listener, passing the stored dialog back. They then null
 * both listeners, so a second callback does nothing.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MissionPanelAbandonMissionLoader : Loader {
    public delegate void SuccessListener(JSONNode playerJson, List<JSONNode> missionJsons, Dialog dialogReference);

    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

    public int playerId;
    public string accessToken;
    public long missionId;
    public Dialog dialogReference;
    public SuccessListener successListener;
    public FailureLisener failureListener;

    public void StartLoading(int playerId, string accessToken, long missionId, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference) {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.missionId = missionId;
        this.dialogReference = dialogReference;
        this.successListener = successListener;
        this.failureListener = failureListener;
        StartLoading();
    }

    protected override string GetApiPath() {
        return "/mission_abandon";
    }

    protected override UnityEngine.WWWForm GetPostData() {
        var form = new UnityEngine.WWWForm();
        // WWWForm.AddField has no long overload, so the id is sent as text to keep its full range.
        // For example, 5000000000 exceeds int but survives ToString unchanged.
        form.AddField("mission_id", missionId.ToString());
        form.AddField("player_id", playerId);
        form.AddField("access_token", accessToken);
        return form;
    }

    protected override void OnJsonLoaded(JSONNode json) {
        // Read before the failure check, but used only on the success path.
        JSONArray missionsJson = json["missions"].AsArray;
        if (json["failure"].AsBool) {
            if (failureListener != null) {
                // The failure is built from the reply itself, so the listener gets the same
                // ApiFailure type it receives from OnLoaderError.
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener(failure, dialogReference);
                failureListener = null;
            }
            successListener = null;
        } else {
            if (successListener != null) {
                JSONNode playerJson = json["player"].AsObject;

                List<JSONNode> missionList = new List<JSONNode>();
                // When AsArray yields null, the listener still gets an empty list instead of null.
                // With three entries, the loop copies indexes 0, 1 and 2 in their original order.
                if (missionsJson != null) {
                    for (int i = 0; i < missionsJson.Count; i++) {
                        missionList.Add(missionsJson[i]);
                    }
                }
                successListener(playerJson, missionList, dialogReference);
                successListener = null;
            }
            failureListener = null;
        }
    }

    /// <summary>
    /// Base-loader errors pass their ApiFailure straight through with the stored dialog, then both
    /// listeners are cleared.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener(failure, dialogReference);
            failureListener = null;
        }
        successListener = null;
    }
}
