/*
 * Posts only a player id and access token to the mission-draw endpoint, with no mission id. It
 * returns the reply's player object and mission list. Listener handling follows the same sequence:
 * the listeners are stored before the base StartLoading, at most one fires per reply with the
 * stored dialog, and both are nulled afterwards.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MissionPanelDrawMissionLoader : Loader {
    public delegate void SuccessListener(JSONNode playerJson, List<JSONNode> missionJsons, Dialog dialogReference);

    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

    public int playerId;
    public string accessToken;
    public Dialog dialogReference;
    public SuccessListener successListener;
    public FailureLisener failureListener;
    
    public void StartLoading(int playerId, string accessToken, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference) {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.dialogReference = dialogReference;
        this.successListener = successListener;
        this.failureListener = failureListener;
        StartLoading();
    }

    protected override string GetApiPath() {
        return "/mission_draw";
    }

    protected override UnityEngine.WWWForm GetPostData() {
        var form = new UnityEngine.WWWForm();
        form.AddField("player_id", playerId);
        form.AddField("access_token", accessToken);
        return form;
    }

    protected override void OnJsonLoaded(JSONNode json) {
        JSONArray missionsJson = json["missions"].AsArray;
        // Any reply whose failure field does not read as true is treated as success, even one that
        // lacks player or missions.
        if (json["failure"].AsBool) {
            if (failureListener != null) {
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener(failure, dialogReference);
                failureListener = null;
            }
            successListener = null;
        } else {
            if (successListener != null) {
                JSONNode playerJson = json["player"].AsObject;

                List<JSONNode> missionList = new List<JSONNode>();
                // When AsArray yields null, the listener still receives an empty list rather than
                // null.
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
    /// Base-loader errors forward their ApiFailure unchanged together with the dialog.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener(failure, dialogReference);
            failureListener = null;
        }
        // Nulling the success listener here keeps a late JSON callback from reporting success
        // after a failure.
        successListener = null;
    }
}
