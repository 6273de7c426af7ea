/*
 * Submits a purchase result string to the "billings/submit" API and turns the response into
 * arguments for one of two callbacks supplied by the caller. StartLoading stores the player
 * credentials, the purchase result, both callbacks and a Dialog reference, then starts the
 * inherited request. FillParamJson adds those values and the name of the running platform. On
 * success, the player, arena ticket and collection event objects and four lists built from
 * response arrays go to the success callback; a failed response or a loader error goes to the
 * failure callback. The Dialog reference is handed back to whichever callback runs, and both
 * callbacks are cleared afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class SubmitBillingLoader : SignedLoader {
    
    public int playerId;
    public string accessToken;
    public string unibillResult;
    public Dialog dialogReference;
    public SuccessListener successListener;
    public FailureListener failureListener;
    
    public delegate void SuccessListener(JSONNode playerJson, JSONNode arenaTicketJson, JSONNode playerCollectionEventJson, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> playerBillingOfferJsons, List<JSONNode> profitSummaryJsons, Dialog dialogReference);
    public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
    
    protected override string GetApiPath() {
        return "billings/submit";
    }
    
    public override void FillParamJson(JSONNode paramJson) {
        base.FillParamJson(paramJson);
        
        paramJson["player_id"] = string.Empty + playerId;
        paramJson["access_token"] = accessToken;
        
        // Sends the name of the runtime platform enum value, for example Android or IPhonePlayer.
        paramJson["platform"] = Application.platform.ToString();
        paramJson["unibillResult"] = unibillResult;
    }
    
    public void StartLoading(int playerId, string accessToken, string unibillResult, SuccessListener successListener, FailureListener failureListener, Dialog dialogReference) {
        this.playerId = playerId;
        this.accessToken = accessToken;
        this.unibillResult = unibillResult;
        
        this.successListener = successListener;
        this.failureListener = failureListener;
        
        // This class only stores the dialog and hands it back to the callbacks; it never reads or
        // changes it.
        this.dialogReference = dialogReference;
        
        StartLoading();
    }
    
    protected override void OnJsonLoaded(JSONNode json) {
        if (json["success"].AsBool) {
            if (successListener != null) {
                JSONNode player = json["player"].AsObject;
                JSONNode arenaTicket = json["arena_ticket"].AsObject;
                JSONNode playerCollectionEvent = json["player_collection_event"].AsObject;
                
                // Each response array is copied into a new List so the callbacks receive ordinary
                // lists. When the array is null, the list stays empty instead of being null.
                JSONArray playerSongProgressArray = json["player_song_progresses"].AsArray;
                List<JSONNode> playerSongProgresess = new List<JSONNode>();
                if (playerSongProgressArray != null) {
                    for (int i = 0; i < playerSongProgressArray.Count; i++) {
                        playerSongProgresess.Add(playerSongProgressArray[i]);
                    }
                }
                
                JSONArray playerItemArray = json["player_items"].AsArray;
                List<JSONNode> playerItems = new List<JSONNode>();
                if (playerItemArray != null) {
                    for (int i = 0; i < playerItemArray.Count; i++) {
                        playerItems.Add(playerItemArray[i]);
                    }
                }
                
                // These two values are read as plain nodes instead of through AsArray and are
                // indexed directly. Their Count decides how many entries are copied, so a node
                // with no children gives an empty list.
                JSONNode playerBillingOffers = json["player_billing_offers"];
                List<JSONNode> playerBillingOffersArray = new List<JSONNode>();
                if (playerBillingOffers != null) {
                    for (int i = 0; i < playerBillingOffers.Count; i++) {
                        playerBillingOffersArray.Add(playerBillingOffers[i]);
                    }
                }
                
                
                JSONNode profitSummaries = json["profit_summaries"];
                List<JSONNode> profitSummariesArray = new List<JSONNode>();
                if (profitSummaries != null) {
                    for (int i = 0; i < profitSummaries.Count; i++) {
                        profitSummariesArray.Add(profitSummaries[i]);
                    }
                }
                
                successListener.Invoke(player, arenaTicket, playerCollectionEvent, playerSongProgresess, playerItems, playerBillingOffersArray, profitSummariesArray, dialogReference);
            }
        } else {
            if (failureListener != null) {
                ApiFailure failure = ApiFailure.CreateFromJson(json);
                failureListener.Invoke(failure, dialogReference);
            }
        }
        
        // Clearing both callbacks after handling means a second response to this loader invokes
        // nothing.
        successListener = null;
        failureListener = null;
    }
    
    /// <summary>
    /// Reports the base loader's ApiFailure through the same failure callback used for unsuccessful
    /// responses, with the stored dialog. It then clears both callbacks, as OnJsonLoaded does.
    /// </summary>
    protected override void OnLoaderError(ApiFailure failure) {
        if (failureListener != null) {
            failureListener.Invoke(failure, dialogReference);
        }
        
        successListener = null;
        failureListener = null;
    }
}
