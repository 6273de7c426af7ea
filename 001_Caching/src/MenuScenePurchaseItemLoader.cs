/*
 * Sends a signed request to buy a menu item and reports the outcome to caller-supplied callbacks.
 * The request carries the player's credentials, a name, default avatar, headgear and card template
 * ids, the item id and the displayed price. The overload of StartLoading that takes arguments
 * stores them in fields, and FillParamJson later writes those fields into the parameters. A true
 * result is unpacked into player info and item and profit lists for the success listener. A false
 * result or a transport error goes to the failure listener as text, and the dialog is handed back
 * either way.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MenuScenePurchaseItemLoader : SignedLoader {
	public int playerId;
	public string accessToken;
	public string name;
	public int avatarTemplateId;
	public int headgearTemplateId;
	public int cardTemplateId;
	public int itemId;
	public int displayPrice;

	public Dialog dialogReference;

	public delegate void SuccessListener(JSONNode playerJson,
	                                     List<JSONNode> playerItemJsons,
	                                     List<JSONNode> profitSummaryJsons,
	                                     Dialog dialogReference);
	public SuccessListener successListener = null;

	public delegate void FailureLisener(string apiFailReason, Dialog dialogReference);
	public FailureLisener failureListener = null;
	
	/// <summary>
	/// Assigns every argument to its field before calling the inherited parameterless StartLoading,
	/// so FillParamJson and the response handlers read this call's values. A second call overwrites
	/// the fields and listeners of the first.
	/// </summary>
	public void StartLoading(int playerId,
	                         string accessToken,
	                         string name,
	                         int avatarTemplateId,
	                         int headgearTemplateId,
	                         int cardTemplateId,
	                         int itemId, int displayPrice,
	                         SuccessListener successListener,
	                         FailureLisener failureListener,
	                         Dialog dialogReference) {
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.name = name;
		this.avatarTemplateId = avatarTemplateId;
		this.headgearTemplateId = headgearTemplateId;
		this.cardTemplateId = cardTemplateId;
		this.itemId = itemId;
		this.displayPrice = displayPrice;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}
	
	protected override string GetApiPath() {
		return ApiPaths.MENU_SCENE_PURCHASE_ITEM;
	}
	
	public override void FillParamJson(JSONNode paramJson) {
		// Base entries go in first, and the keys set below are then written into the same node.
		base.FillParamJson(paramJson);
		// The player id is stored as a string, while the fields below are set as integers through
		// AsInt.
		paramJson[ApiKeyNames.PLAYER_ID] = string.Empty+playerId;
		paramJson[ApiKeyNames.ACCESS_TOKEN] = accessToken;
		paramJson[ApiKeyNames.NAME] = name;
		paramJson[ApiKeyNames.DEFAULT_AVATAR_TEMPLATE_ID].AsInt = avatarTemplateId;
		paramJson[ApiKeyNames.DEFAULT_HEADGEAR_TEMPLATE_ID].AsInt = headgearTemplateId;
		paramJson[ApiKeyNames.DEFAULT_CARD_TEMPLATE_ID].AsInt = cardTemplateId;
		paramJson[ApiKeyNames.ITEM_ID].AsInt = itemId;
		paramJson[ApiKeyNames.DISPLAY_PRICE].AsInt = displayPrice;
	}
	
	protected override void OnJsonLoaded(JSONNode json) {
		if (json[ApiKeyNames.RESULT].AsBool) {
			if (successListener != null) {
				JSONNode playerJson = json[ApiKeyNames.INFO].AsObject;
				
				JSONArray arr = json[ApiKeyNames.DETAIL].AsArray;
				List<JSONNode> playerItemJsons = new List<JSONNode>();
				// When AsArray gives null, the listener still receives an empty list rather than
				// null. For example, three detail entries become a list of three.
				if (arr != null) {
					for (int i = 0; i < arr.Count; ++i) {
						playerItemJsons.Add(arr[i]);
					}
				}
				
				JSONNode profitNode = json[ApiKeyNames.PROFIT_SUMMARY];
				List<JSONNode> profitSummaryJsons = new List<JSONNode>();
				// The profit summary is read by index up to its Count without being cast to an
				// array.
				if (profitNode != null) {
					for (int i = 0; i < profitNode.Count; ++i) {
						profitSummaryJsons.Add(profitNode[i]);
					}
				}
				
				successListener(playerJson,
				                playerItemJsons,
				                profitSummaryJsons,
				                dialogReference);
			}
		} else {
			if (failureListener != null) {
				failureListener(json[ApiKeyNames.ERROR].Value, dialogReference);
			}
		}
		// Both listeners are cleared after either branch, even when neither ran, so a later
		// response cannot reach them without a new StartLoading call.
		successListener = null;
		failureListener = null;
	}
	
	protected override void OnLoaderError(ApiFailure failure) {
		if (failureListener != null) {
			// Transport failures reach the same listener as API errors, with the reason's text in
			// place of the server's error string.
			failureListener(failure.reason.ToString(), dialogReference);
		}
		successListener = null;
		failureListener = null;
	}
	
}
