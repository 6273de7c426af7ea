/// <summary>
/// Cancels a started play. The dialog passed in is handed back to whichever listener fires, so the
/// caller can close or update it.
/// </summary>
public class CancelPlayLoader : SignedLoader {
	// Param
	public int playerId;

	public string accessToken;
	public string playId;
	public Dialog dialogReference;
	
	// Listener
	public SuccessListener successListener;
	public FailureLisener failureListener;
	
	/// <summary>
	/// Starts the loading.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="accessToken">Access token.</param>
	/// <param name="playId">Play identifier.</param>
	/// <param name="successListener">Success listener.</param>
	/// <param name="failureListener">Failure listener.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	public void StartLoading(int playerId, string accessToken, string playId, SuccessListener successListener, FailureLisener failureListener, Dialog dialogReference){
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.playId = playId;
		this.successListener = successListener;		
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		this.StartLoading();
	}
	
	/// <summary>
	/// Gets the API path.
	/// </summary>
	/// <returns>The API path.</returns>
	protected override string GetApiPath(){
		return Constants.Url.API_CANCEL_PLAY;
	}

	// Fill param
	public override void FillParamJson(SimpleJSON.JSONNode paramJson){
		base.FillParamJson(paramJson);
		// Converted to a string like the other numeric parameters.
		paramJson[ApiPathParam.PLAYER_ID] = string.Empty + playerId;
		paramJson[ApiPathParam.ACCESS_TOKEN] = accessToken;
		paramJson[ApiPathParam.PLAY_ID] = playId;
	}
	
	/// <summary>
	/// Both listeners are cleared at the end whatever the result, so each callback fires at most
	/// once.
	/// </summary>
	protected override void OnJsonLoaded (SimpleJSON.JSONNode json){		
		if (json[ApiPathData.IS_SUCCEED].AsBool) {
			// Success listener
			if (null != successListener) {
				SimpleJSON.JSONNode dataJson = json[ApiPathData.DATA].AsObject;
				// The second argument is read from DATA_2 and handed over as the arena ticket
				// payload, next to the main data object.
				successListener(dataJson, json[ApiPathData.DATA_2].AsObject, dialogReference);
			}
		} else {
			// Failure listener 
			if (null != failureListener) {
				ApiFailure apiFailure = ApiFailure.CreateFromJson(json);
				failureListener(apiFailure, dialogReference);
			}
		}
		
		successListener = null;
		failureListener = null;
	}
	
	/// <summary>
	/// The failure listener receives the loader's own failure and the same dialog reference. The
	/// success listener is then discarded uncalled.
	/// </summary>
	protected override void OnLoaderError(ApiFailure failure){
		if (null != failureListener) {
			failureListener(failure, dialogReference);
			failureListener = null;
		}
		successListener = null;
	}
	
	/// <summary>
	/// Success listener.
	/// </summary>
	public delegate void SuccessListener(SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode arenaTicketJson, Dialog dialogReference);
	
	/// <summary>
	/// Failure listener.
	/// </summary>
	public delegate void FailureLisener(ApiFailure failure, Dialog dialogReference);
}
