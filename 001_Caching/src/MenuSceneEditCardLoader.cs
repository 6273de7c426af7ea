/*
 * Submits a player's card edits, which are a name and three template ids, and reports the outcome
 * through two listeners. The argument-taking StartLoading stores everything in fields before
 * starting the request, because GetPostData builds the form from those fields. A success response
 * passes the raw player node on. Any failure, whether a false success flag or a loader error,
 * calls a parameterless listener, so no failure details reach the caller.
 */
using UnityEngine;
using SimpleJSON;

public class MenuSceneEditCardLoader : Loader {
  public int playerId;
  public string accessToken;
  public string name;
  public int cardAvatarTemplateId;
  public int cardHeadgearTemplateId;
  public int cardBackgroundTemplateId;
  public SuccessListener successListener;
  public FailureListener failureListener;
  
  public delegate void SuccessListener(JSONNode playerJson);
  /// <summary>
  /// Takes no arguments, so the caller cannot tell a rejected edit from a request error.
  /// </summary>
  public delegate void FailureListener();

  public void StartLoading (
    int playerId,
    string accessToken,
    string name,
    int cardAvatarTemplateId, 
    int cardHeadgearTemplateId, 
    int cardBackgroundTemplateId,
    SuccessListener successListener, 
    FailureListener failureListener
  ) {
    this.playerId = playerId;
    this.accessToken = accessToken;
    this.name = name;
    this.cardAvatarTemplateId = cardAvatarTemplateId;
    this.cardHeadgearTemplateId = cardHeadgearTemplateId;
    this.cardBackgroundTemplateId = cardBackgroundTemplateId;
    this.successListener = successListener;
    this.failureListener = failureListener;

    StartLoading();
  }
  
  protected override string GetApiPath () {
    return "menu_scene/edit_card";
  }

  protected override WWWForm GetPostData () {
    WWWForm form = new WWWForm();

    form.AddField("player_id", playerId);
    form.AddField("access_token", accessToken);
    form.AddField("name", name);
    form.AddField("card_avatar_template_id", cardAvatarTemplateId);
    form.AddField("card_headgear_template_id", cardHeadgearTemplateId);
    form.AddField("card_background_template_id", cardBackgroundTemplateId);

    return form;
  }
  
  protected override void OnJsonLoaded (JSONNode json) {
    if (json["success"].AsBool) {
      if (successListener != null) {
        // Passed as is, without the AsObject conversion the claim loader applies to the same
        // field.
        successListener(json["player"]);
      }
    } else {
      if (failureListener != null) {
        failureListener();
      }
    }
    // Both listeners are dropped after one outcome, so a repeated response cannot call them twice.
    successListener = null;
    failureListener = null;
  }

  protected override void OnLoaderError (ApiFailure failure) {
    if (failureListener != null) {
      // The ApiFailure is discarded here because the listener has no parameter for it.
      failureListener();
    }
    successListener = null;
    failureListener = null;
  }
}
