/*
 * Creates a new player account on the server from a chosen name and hands the resulting player
 * data to a callback. StartLoading stores the name, listeners and dialog, then starts the request.
 * GetPostData sends the name as a plain form field rather than as signed JSON parameters. On a
 * true result, OnJsonLoaded collects the song progress, item and mission arrays into lists and
 * passes them with the player object to the success listener. Otherwise, or on a loader error, the
 * failure listener gets an ApiFailure, and both listeners are cleared after either outcome.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class TitleSceneCreateAutoAccountLoader : Loader
{
    public string playerName;
    public Dialog dialogReference;

    public delegate void SuccessListener(JSONNode playerJson, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> missionJsons, Dialog dialogReference);
    public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);

    public SuccessListener successListener;
    public FailureLisener failureListener;

    /// <summary>
    /// Assigning with = replaces any listeners from an earlier call, and the fields must be set
    /// before the base StartLoading runs.
    /// </summary>
    public void StartLoading(string playerName, 
            SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference) {
        this.playerName = playerName;
        this.successListener = successListener;
        this.failureListener = failureListener;
        this.dialogReference = dialogReference;
        StartLoading();
    }

    //================================================================================
    // Internal
    //================================================================================
    protected override string GetApiPath() {
        return "/create_auto_account";
    }

    /// <summary>
    /// Only player_name is posted, and a new form is built on each call.
    /// </summary>
    protected override WWWForm GetPostData() {
        WWWForm form = new WWWForm();

        form.AddField("player_name", playerName);

        return form;
    }

    protected override void OnJsonLoaded(JSONNode json) {
        if (json[Constant.JSON_FIELD_NAME_RESULT].AsBool)
        {
            // 성공적으로 플레이어를 가겨옴.
            if (successListener != null) {
                // The array copying below runs only when a success listener exists, so nothing is
                // parsed when no success listener is set.
                JSONNode playerJson = json[Constant.JSON_FIELD_NAME_PLAYER].AsObject;

                List<JSONNode> songProgressJsons = new List<JSONNode>();
                JSONArray songProgressJsonArray = json[Constant.JSON_FIELD_NAME_SONG_PROGRESSES].AsArray;
                // A null array leaves its list empty, so the listener always receives three
                // non-null lists, possibly with zero entries.
                if (songProgressJsonArray != null)
                {
                    for (int i = 0; i < songProgressJsonArray.Count; i++)
                    {
                        songProgressJsons.Add(songProgressJsonArray[i]);
                    }
                }

                List<JSONNode> playerItemJsons = new List<JSONNode>();
                JSONArray playerItemJsonArray = json[Constant.JSON_FIELD_NAME_PLAYER_ITEMS].AsArray;
                if (playerItemJsonArray != null) {
                    for (int i = 0; i < playerItemJsonArray.Count; i++) {
                        playerItemJsons.Add(playerItemJsonArray[i]);
                    }
                }

                List<JSONNode> missionJsons = new List<JSONNode>();
                JSONArray missionJsonArray = json[Constant.JSON_FIELD_NAME_MISSIONS].AsArray;
                if (missionJsonArray != null) {
                    for (int i = 0; i < missionJsonArray.Count; i++) {
                        missionJsons.Add(missionJsonArray[i]);
                    }
                }

                successListener(playerJson, songProgressJsons, playerItemJsons, missionJsons, dialogReference);
            }
        }
        else
        {
            // 요청은 성공했으나, 검증 실패
            if (failureListener != null) {
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener(failure, dialogReference);
            }
        }

        // Listeners are dropped after handling, so this loader invokes them for one outcome only.
        successListener = null;
        failureListener = null;
    }

    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener(failure, dialogReference);
        }
 
        successListener = null;
        failureListener = null;
    }
}
