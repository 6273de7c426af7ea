/*
 * Logs in with a display id and a transfer code through a signed request, and returns the player
 * id and access token. The caller's Dialog is kept only so it can be handed back through whichever
 * listener fires. Both listeners are cleared after one reply or error, but dialogReference stays
 * set.
 */
using SimpleJSON;

public class LoginWithTransferCodeLoader : SignedLoader
{
	public string displayId;
	public string transferCode;
	public Dialog dialogReference;
	public delegate void SuccessListener(int playerId, string accessToken, Dialog dialogReference);
	public LoginWithTransferCodeLoader.SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);
	public LoginWithTransferCodeLoader.FailureListener failureListener;
	
	public void StartLoading(string displayId, string transferCode, LoginWithTransferCodeLoader.SuccessListener successListener, LoginWithTransferCodeLoader.FailureListener failureListener, Dialog dialogReference) { this.displayId = displayId; this.transferCode = transferCode; this.dialogReference = dialogReference; this.successListener = successListener; this.failureListener = failureListener; this.StartLoading(); }
	protected override string GetApiPath() { return JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3DEB0); }
	/// <summary>
	/// Both values are prefixed with string.Empty, so a null display id or transfer code is sent as
	/// an empty string.
	/// </summary>
	public override void FillParamJson(JSONNode paramJson) { base.FillParamJson(paramJson); paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3D69C)] = string.Empty + this.displayId; paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3DEE4)] = string.Empty + this.transferCode; }
	protected override void OnJsonLoaded(JSONNode json) {
		if (!json["success"].AsBool) {
			if (this.failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				this.failureListener(failure, dialogReference);
			}
		} else if (this.successListener != null) {
			// A successful reply is read for player_id as an integer and access_token as a string;
			// for example, player_id 42 gives playerId 42.
			int playerId = json["player_id"].AsInt;
			string accessToken = (string)json["access_token"];
			this.successListener(playerId, accessToken, dialogReference);
		}
		this.successListener = (LoginWithTransferCodeLoader.SuccessListener)null;
		this.failureListener = (LoginWithTransferCodeLoader.FailureListener)null;
	}
	protected override void OnLoaderError(ApiFailure failure) { if (this.failureListener != null) { this.failureListener(failure, dialogReference); } this.failureListener = null; this.successListener = (SuccessListener)null; }
}
