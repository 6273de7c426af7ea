/*
 * Buys an arena ticket for the current arena week and returns the resulting player and ticket data
 * to the caller's listeners, together with the dialog that started the purchase. StartLoading
 * stores the inputs and then starts the request, and GetPostData reads those fields when building
 * the form. On success the player and arena ticket nodes are handed over. A false success flag is
 * turned into an ApiFailure, while a loader error passes its own. Both listeners are cleared after
 * either outcome.
 */
using UnityEngine;
using SimpleJSON;

public class MenuScenePurchaseArenaTicketLoader : Loader {
  public int playerId;
  public string accessToken;
  public Dialog dialogReference;
  public SuccessListener successListener;
  public FailureListener failureListener;
  
  public delegate void SuccessListener(JSONNode playerJson, JSONNode arenaTicketJson, Dialog dialogReference);
  public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);

  public void StartLoading (
    int playerId,
    string accessToken,
    SuccessListener successListener, 
    FailureListener failureListener,
    Dialog dialogReference
  ) {
    this.playerId = playerId;
    this.accessToken = accessToken;
    this.successListener = successListener;
    this.failureListener = failureListener;
    this.dialogReference = dialogReference;

    StartLoading();
  }
  
  protected override string GetApiPath () {
    return "menu_scene/purchase_arena_ticket";
  }

  protected override WWWForm GetPostData () {
    WWWForm form = new WWWForm();

    form.AddField("player_id", playerId);
    form.AddField("access_token", accessToken);
    // The week id comes from global state at form-building time, so currentArenaWeek must be set
    // before the request starts, or dereferencing it throws.
    form.AddField("arena_week_id", GlobalVariables.currentArenaWeek.id);

    return form;
  }
  
  protected override void OnJsonLoaded (JSONNode json) {
    if (json["success"].AsBool) {
      if (successListener != null) {
        JSONNode playerJson = json["player"];
        JSONNode arenaTicketJson = json["arena_ticket"];
        successListener(playerJson, arenaTicketJson, dialogReference);
      }
    } else {
      if (failureListener != null) {
        var failure = ApiFailure.CreateFromJson(json);
        failureListener(failure, dialogReference);
      }
    }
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
