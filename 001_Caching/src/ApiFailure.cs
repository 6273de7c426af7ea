/*
 * Holds an API error read from JSON. The reason and action strings become enum values, falling
 * back to Unspecified when they do not match, and the message is read as a multi-language string;
 * CreateFromJson builds an empty instance and fills it through ReadJson.
 */
using SimpleJSON;
using System;

public class ApiFailure : Model {

  public enum Reason {
    Unspecified,
    NoInternetConnection,
    FailedToConnectToServer,
    Maintenance,
    SessionExpired,
    ForceUpdate,
    MissionFull,
    FacebookAlreadyBound,
    OutOfSync,
    Unknown,
  }

  public enum Action {
    Unspecified,
    Logout,
    Reload,
    Dialog,
    PromptRetry,
    PromptToAppStore,
  }

  public Reason reason;
  /// <summary>
  /// Keeps the raw reason text, so a reason that ParseReason turned into Unspecified can still be
  /// inspected.
  /// </summary>
  public string reasonAsString;
  public Action action;
  public MultiLanguageString message;

	public ApiFailure() {}

	public ApiFailure(Reason reason, Action action) {
		this.reason = reason;
		this.action = action;
		message = new MultiLanguageString();
	}

  public virtual void ReadJson(JSONNode json) {
    reasonAsString = (string)json["reason"];
    reason = ParseReason((string)json["reason"]);
    action = ParseAction((string)json["action"]);
    message = MultiLanguageString.FromJson(json, "message");
  }

  public static ApiFailure CreateFromJson(JSONNode json) {
    var a = new ApiFailure();
    a.ReadJson(json);
    return a;
  }

  /// <summary>
  /// A null, empty or unmatched name makes Enum.Parse throw, which yields Unspecified; matching is
  /// case-sensitive.
  /// </summary>
  public static Reason ParseReason(string str) {
    Reason ret;
    try {
      ret = (Reason)Enum.Parse(typeof(Reason), str);
    } catch (Exception) {
      ret = Reason.Unspecified;
    }
    return ret;
  }

  public static Action ParseAction(string str) {
    Action ret;
    try {
      ret = (Action)Enum.Parse(typeof(Action), str);
    } catch (Exception) {
      ret = Action.Unspecified;
    }
    return ret;
  }
}
