/*
 * Sends a claim request for one arena ticket and returns the parsed response through
 * caller-supplied callbacks. The argument-taking StartLoading stores the request values and
 * listeners in fields, then calls the parameterless StartLoading. GetApiPath and GetPostData then
 * supply the endpoint and a form built from those fields. A response with a true success flag is
 * unpacked into the player and ticket objects plus three lists for the success listener; any other
 * outcome gives the failure listener an ApiFailure.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MenuSceneClaimArenaRewardLoader : Loader {
  public int playerId;
  public string accessToken;
  public int arenaTicketId;
  /// <summary>
  /// Returned unchanged to either listener so the caller can tell which dialog the result belongs
  /// to.
  /// </summary>
  public Dialog dialogReference;
  public SuccessListener successListener;
  public FailureListener failureListener;

  public delegate void SuccessListener(
    JSONNode playerJson,
    JSONNode arenaTicketJson,
    List<JSONNode> songProgressJsons,
    List<JSONNode> playerItemJsons,
    List<JSONNode> profitSummaryJson,
    Dialog dialogReference
  );
  public delegate void FailureListener(ApiFailure apiFailure, Dialog dialogReference);

  public void StartLoading (
    int playerId,
    string accessToken,
    int arenaTicketId,
    SuccessListener successListener,
    FailureListener failureListener,
    Dialog dialogReference
  ) {
    // These must be set before the parameterless StartLoading runs, because GetPostData reads them
    // to build the form.
    this.playerId = playerId;
    this.accessToken = accessToken;
    this.arenaTicketId = arenaTicketId;
    this.successListener = successListener;
    this.failureListener = failureListener;
    this.dialogReference = dialogReference;

    StartLoading();
  }

  protected override string GetApiPath () {
    return "menu_scene/claim_arena_reward";
  }

  protected override WWWForm GetPostData () {
    WWWForm form = new WWWForm();

    form.AddField("player_id", playerId);
    form.AddField("access_token", accessToken);
    form.AddField("arena_ticket_id", arenaTicketId);

    return form;
  }

  protected override void OnJsonLoaded (JSONNode json) {
    if (json["success"].AsBool) {
      if (successListener != null) {
        // AsObject yields null when the field is missing or is not a JSON object, so the listener
        // may receive null here.
        JSONNode playerJson = json["player"].AsObject;
        JSONNode arenaTicketJson = json["arena_ticket"].AsObject;
        List<JSONNode> songProgressJsons = new List<JSONNode>();
        JSONArray songProgressJsonArray = json["song_progresses"].AsArray;
        // A missing or non-array field gives null, which leaves the list empty rather than null
        // for the listener.
        if (songProgressJsonArray != null) {
          for (int i = 0; i < songProgressJsonArray.Count; i++) {
            songProgressJsons.Add(songProgressJsonArray[i]);
          }
        }
        List<JSONNode> playerItemJsons = new List<JSONNode>();
        JSONArray playerItemJsonArray = json["player_items"].AsArray;
        if (playerItemJsonArray != null) {
          for (int i = 0; i < playerItemJsonArray.Count; i++) {
            playerItemJsons.Add(playerItemJsonArray[i]);
          }
        }
        JSONNode profitSummaryJson = json["profit_summary"];
        List<JSONNode> profitSummaryJsonList = new List<JSONNode>();
        // Unlike the other two lists, this field is not checked to be an array; its children are
        // copied by index, and a missing field still gives an empty list.
        if (profitSummaryJson != null) {
          for (int i = 0; i < profitSummaryJson.Count; i++) {
            profitSummaryJsonList.Add(profitSummaryJson[i]);
          }
        }
        successListener(playerJson, arenaTicketJson, songProgressJsons, playerItemJsons, profitSummaryJsonList, dialogReference);
      }
    } else {
      if (failureListener != null) {
        var failure = ApiFailure.CreateFromJson(json);
        failureListener(failure, dialogReference);
      }
    }
    // Clearing both listeners after any outcome means each StartLoading call yields at most one
    // callback; a later response or error finds null and does nothing.
    successListener = null;
    failureListener = null;
  }

  protected override void OnLoaderError (ApiFailure failure) {
    if (failureListener != null) {
      failureListener(failure, dialogReference);
    }
    successListener = null;
    failureListener = null;
  }
}
