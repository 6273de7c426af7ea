/// <summary>
/// Sends a signed request that binds a player to a Google login and reports the outcome through one
/// of two callbacks. StartLoading stores the parameters and listeners in fields, then starts the
/// base load. FillParamJson adds player id, access token, login id and extra to the base
/// parameters. OnJsonLoaded calls the success listener with the data object, or the failure
/// listener with an ApiFailure built from the response. Both listeners are cleared after a response
/// or a loader error.
/// </summary>
public class BindPlayerToGoogleLoader : SignedLoader {

	public int playerId;
	public string accessToken;
	public string loginId;
	public string extra;
	public SuccessListener successListener;
	public FailureListener failureListener;
	
	/// <summary>
	/// Starts the loading.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="accessToken">Access token.</param>
	/// <param name="loginId">Login identifier.</param>
	/// <param name="successListener">Success listener.</param>
	/// <param name="failureListener">Failure listener.</param>
	public void StartLoading(int playerId, string accessToken, string loginId, string extra, SuccessListener successListener, FailureListener failureListener){
		// Every field must be set before the base StartLoading runs, because FillParamJson and the
		// response handlers read these fields.
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.loginId = loginId;
		this.extra = extra;
		this.successListener = successListener;		
		this.failureListener = failureListener;
		this.StartLoading();
	}
	
	protected override string GetApiPath(){
		return Constants.Url.API_BIND_PLAYER_TO_GOOGLE;
	}
	
	// Fill param
	public override void FillParamJson(SimpleJSON.JSONNode paramJson){
		base.FillParamJson(paramJson);
		// Concatenating with an empty string sends the id as decimal text, so 42 becomes "42".
		paramJson[ApiPathParam.PLAYER_ID] = string.Empty + playerId;
		paramJson[ApiPathParam.ACCESS_TOKEN] = accessToken;
		paramJson[ApiPathParam.LOGIN_ID] = loginId;
		paramJson[ApiPathParam.EXTRA] = extra;
	}
	
	protected override void OnJsonLoaded (SimpleJSON.JSONNode json){		
		if (json[ApiPathData.IS_SUCCEED].AsBool) {
			// Success listener
			if (null != successListener) {
				SimpleJSON.JSONNode dataJson = json[ApiPathData.DATA].AsObject;
				successListener(dataJson);
				
				// This runs after the listener returns and only when a success listener was
				// supplied, so with no listener the global binding flags are left unchanged.
				if (null != dataJson[ApiPathData.BINDING] && null != dataJson[ApiPathData.BINDING].AsObject) {
					GlobalVariables.playerBoundToFacebook = dataJson[ApiPathData.BINDING][ApiPathData.IS_BOUND_TO_FACEBOOK].AsBool;
					GlobalVariables.playerBoundToGoogle = dataJson[ApiPathData.BINDING][ApiPathData.IS_BOUND_TO_GOOGLE].AsBool;
				}
			}
		} else {
			// Failure listener 
			if (null != failureListener) {
				ApiFailure apiFailure = ApiFailure.CreateFromJson(json);
				failureListener(apiFailure);
			}
		}
		
		// Both branches end here, so a later response on this instance calls nothing.
		successListener = null;
		failureListener = null;
	}
	
	/// <summary>
	/// A transport error calls only the failure listener; the success listener is dropped without
	/// being called.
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
	public delegate void SuccessListener(SimpleJSON.JSONNode playerJson);
	
	/// <summary>
	/// Failure listener.
	/// </summary>
	public delegate void FailureListener(ApiFailure failure);
}
