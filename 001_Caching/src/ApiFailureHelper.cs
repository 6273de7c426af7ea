/*
 * Turns an API failure into a dialog. The message is resolved first, and then the failure's action
 * decides what the dialog's button does: retry, logout, reload the title scene or open the store
 * page. Handling can also wait until an existing dialog is dismissed, through a holder that keeps
 * the failure and the retry callback.
 */
using System;
using UnityEngine;

public partial class ApiFailureHelper {
	public static void HandleApiFailure(ApiFailure failure, Action retryAction) {
		string message = failure.message.ToString();
		// A blank server message falls back to a localized key. For example, reason Maintenance
		// looks up "error.message.Maintenance", while Unknown uses the raw reasonAsString instead.
		if (message == null || message.Length == 0) {
			if (failure.reason == ApiFailure.Reason.Unknown) {
				message = Localization.Get("error.message."+failure.reasonAsString);
			} else {
				message = Localization.Get("error.message."+failure.reason.ToString());
			}
		}
		
		if (failure.action == ApiFailure.Action.PromptRetry) {
			OkDialog dialog = null;
			if (retryAction != null) {
				dialog = DialogCreator.instance.CreateOkDialog(message, retryAction, true);
			} else {
				dialog = DialogCreator.instance.CreateOkDialog(message);
			}
			if (failure.reason == ApiFailure.Reason.Maintenance) {
				dialog.isMaintenance = true;
			}
		} else if (failure.action == ApiFailure.Action.Dialog) {
			OkDialog dialog = DialogCreator.instance.CreateOkDialog(message);
			if (failure.reason == ApiFailure.Reason.Maintenance) {
				dialog.isMaintenance = true;
			}
		} else if (failure.action == ApiFailure.Action.Logout) {
			DialogCreator.instance.CreateOkDialog(message, new Action(GlobalVariables.Logout));
		} else if (failure.action == ApiFailure.Action.Reload) {
			DialogCreator.instance.CreateOkDialog(message, new Action(Reload));
		} else if (failure.action == ApiFailure.Action.PromptToAppStore) {
			DialogCreator.instance.CreateOkDialog(message, new Action(GoToAppStore));
		} else {
			DialogCreator.instance.CreateOkDialog(message, retryAction, true);
		}
	}

	/// <summary>
	/// With a dialog, handling waits until it is dismissed, and dismissNow closes it at once so the
	/// failure dialog follows right away. Without a dialog, the failure is handled immediately.
	/// </summary>
	public static void HandleApiFailureAfterDialogDismissed(Dialog dialog, ApiFailure failure, Action retryAction = null, bool dismissNow = true) {
		if (dialog != null) {
			var f = new ApiFailureHolder(failure, retryAction);
			dialog.dismissAction += f.HandleFailure;
			if (dismissNow) {
				dialog.Dismiss();
			}
		} else {
			HandleApiFailure(failure, retryAction);
		}
	}
	
	private partial class ApiFailureHolder {
		ApiFailure f;
		Action retryAction;
		
		public void HandleFailure(){
			ApiFailureHelper.HandleApiFailure(f, retryAction);
		}
	}

	private static void Reload() {
		Application.LoadLevel("TitleScene");
	}

	private static void GoToAppStore() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
		}else if(Application.platform == RuntimePlatform.Android) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
		}
	}
}
