/*
 * Claims an ad chest reward with a signed request carrying player id, access token, chest id and
 * watching duration. On success, OnJsonLoaded gathers several parts of the response, copies its
 * arrays into lists, and passes everything to the success listener in one call. Otherwise it
 * builds an ApiFailure from the response for the failure listener. Both listeners are cleared
 * after any response or loader error, so each request reports to at most one callback.
 */
using System;
using System.Collections.Generic;

public class ClaimAdChestRewardLoader : SignedLoader {

	// Param
	public int playerId;

	public string accessToken;
	public long adChestId;
	public int watchingDuration;
	public SuccessListener successListener;
	public FailureListener failureListener;
	
	
	/// <summary>
	/// Starts the loading.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="accessToken">Access token.</param>
	/// <param name="adChestId">Ad chest identifier.</param>
	/// <param name="watchingDuration">Watching duration.</param>
	/// <param name="successListener">Success listener.</param>
	/// <param name="failureListener">Failure listener.</param>
	public void StartLoading(int playerId, string accessToken, long adChestId, int watchingDuration, SuccessListener successListener, FailureListener failureListener){
		// The order of these assignments does not matter, but all of them must come before
		// StartLoading, since the request parameters and handlers read the fields.
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;		
		this.failureListener = failureListener;
		this.adChestId = adChestId;
		this.watchingDuration = watchingDuration;
		this.StartLoading();
	}
	
	/// <summary>
	/// Gets the API path.
	/// </summary>
	/// <returns>The API path.</returns>
	protected override string GetApiPath(){
		return Constants.Url.API_CLAIM_AD_CHEST_REWARD;
	}

	// Fill param
	public override void FillParamJson(SimpleJSON.JSONNode paramJson){
		base.FillParamJson(paramJson);
		paramJson[ApiPathParam.PLAYER_ID] = string.Empty + playerId;
		paramJson[ApiPathParam.ACCESS_TOKEN] = accessToken;
		// The long chest id and the int duration are both sent as decimal text, so an id of
		// 9000000000 goes out as "9000000000" with no int truncation.
		paramJson[ApiPathParam.AD_CHEST_ID] = string.Empty + adChestId;
		paramJson[ApiPathParam.WATCHING_DURATION] = string.Empty + watchingDuration;
	}
	
	protected override void OnJsonLoaded (SimpleJSON.JSONNode json){		
		if (json[ApiPathData.IS_SUCCEED].AsBool) {
			// Success listener
			if (null != successListener) {
				SimpleJSON.JSONNode playerJson = json[ApiPathData.DATA];
				// The chest id comes from a top-level key of the response, not from inside the
				// data node.
				long eventAdChestId = json[ApiPathData.AD_CHEST_ID].AsLong;
				SimpleJSON.JSONNode arenaTicketJson = json[ApiPathData.DATA_2].AsObject;
				
				// Entries are copied into a new List so the listener receives List values; when
				// the array is null the loop is skipped and the list stays empty instead of null.
				SimpleJSON.JSONArray rawSongProgressJsons = json[ApiPathData.SONG_PROGRESSES].AsArray;
				List<SimpleJSON.JSONNode> songProgressJsons = new List<SimpleJSON.JSONNode>();
				   
				if ( null != rawSongProgressJsons ){
					for ( int i = 0; i < rawSongProgressJsons.Count; i ++ ) {
						SimpleJSON.JSONNode songProgressJson = rawSongProgressJsons[i];
						songProgressJsons.Add( songProgressJson );
					}
				}
				
				SimpleJSON.JSONArray rawItemJsons = json[ApiPathData.ITEMS].AsArray;
				List<SimpleJSON.JSONNode> itemJsons = new List<SimpleJSON.JSONNode>();
				if ( null != rawItemJsons ){
					for ( int i = 0; i < rawItemJsons.Count; i ++ ) {
						SimpleJSON.JSONNode itemJson = rawItemJsons[i];
						itemJsons.Add( itemJson );
					}
				}	
	
				SimpleJSON.JSONNode playerCollectionEventJson = json[ApiPathData.PLAYER_COLLECTION_EVENT].AsObject;
				
				// Unlike the arrays above, this node is used without AsArray and walked by index
				// up to its Count; a null node leaves an empty list.
				SimpleJSON.JSONNode rawProfitSummaryJsons = json[ApiPathData.PROFIT_SUMMARY];
				List<SimpleJSON.JSONNode> profitSummaryJsons = new List<SimpleJSON.JSONNode>();
				if (rawProfitSummaryJsons != null) {
					for (int i = 0; i < rawProfitSummaryJsons.Count; i++) {
						profitSummaryJsons.Add(rawProfitSummaryJsons[i]);
					}
				}
				
				// The arguments follow the delegate's order, with the chest id sixth, between the
				// collection event and the profit summaries.
				successListener(playerJson, arenaTicketJson, songProgressJsons, itemJsons, playerCollectionEventJson, eventAdChestId, profitSummaryJsons);
			}
		} else {
			// Failure listener 
			if (null != failureListener) {
				ApiFailure apiFailure = ApiFailure.CreateFromJson(json);
				failureListener(apiFailure);
			}
		}
		
		// Clearing here, after either branch, keeps a later response on this instance from calling
		// either listener.
		successListener = null;
		failureListener = null;
	}
	
	/// <summary>
	/// Returns null for null, an empty string or the literal text "null", and otherwise the input
	/// as a string; a non-string input makes the cast throw.
	/// </summary>
	private static string NullIfNecessary(System.Object input){
		if(input == null || ((string)input).Length == 0 || ((string)input).Equals("null")){
			return null;
		}
		return (string)input;
	}
	
	/// <summary>
	/// On a transport error only the failure listener is called, then both listeners are cleared so
	/// no callback follows.
	/// </summary>
	protected override void OnLoaderError(ApiFailure failure){
		if (null != failureListener) {
			failureListener(failure);
			failureListener = null;
		}
		
		if (null != successListener) {
			successListener = null;
		}
	}
	
	/// <summary>
	/// Success listener.
	/// </summary>
	public delegate void SuccessListener(SimpleJSON.JSONNode playerJson,
	                                     SimpleJSON.JSONNode arenaTicketJson,
	                                     List<SimpleJSON.JSONNode> songProgressJsons,
	                                     List<SimpleJSON.JSONNode> playerItemJsons,
	                                     SimpleJSON.JSONNode playerCollectionEventJson,
	                                     long adChestId,
										 List<SimpleJSON.JSONNode> profitSummaryJsons
	                                     );
	
	/// <summary>
	/// Failure listener.
	/// </summary>
	public delegate void FailureListener(ApiFailure failure);
}
