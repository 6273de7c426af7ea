/*
 * Sends a signed Google login request carrying a login id, name and extra string, and hands the
 * result to callbacks that are dropped after one reply. The five-argument StartLoading stores
 * everything and then calls the parameterless base StartLoading, which drives FillParamJson and
 * then OnJsonLoaded or OnLoaderError.
 */
using SimpleJSON;

public class LoginWithGoogleLoader : SignedLoader
{
	public string loginId;
	public string name;
	public string extra;
	public delegate void SuccessListener(JSONNode playerJson);
	public LoginWithGoogleLoader.SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure);
	public LoginWithGoogleLoader.FailureListener failureListener;
	
	public void StartLoading(string loginId, string name, string extra, LoginWithGoogleLoader.SuccessListener successListener, LoginWithGoogleLoader.FailureListener failureListener) { this.loginId = loginId; this.name = name; this.extra = extra; this.successListener = successListener; this.failureListener = failureListener; this.StartLoading(); }
	protected override string GetApiPath() { return JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3DE8A); }
	/// <summary>
	/// The base parameters go in first. loginId is coerced so that null becomes an empty string,
	/// while a null name or extra is left as it is.
	/// </summary>
	public override void FillParamJson(JSONNode paramJson) { base.FillParamJson(paramJson); paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3CCEC)] = string.Empty + this.loginId; paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x1077E)] = this.name; paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3CDA8)] = this.extra; }
	protected override void OnJsonLoaded(JSONNode json) {
		if (!json["success"].AsBool) {
			if (this.failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				this.failureListener(failure);
			}
		} else if (this.successListener != null) {
			// On success the listener receives only the data object from the reply, not the whole
			// JSON.
			JSONNode playerData = json["data"].AsObject;
			this.successListener(playerData);
		}
		this.successListener = (LoginWithGoogleLoader.SuccessListener)null;
		this.failureListener = (LoginWithGoogleLoader.FailureListener)null;
	}
	protected override void OnLoaderError(ApiFailure failure) { if (this.failureListener != null) { this.failureListener(failure); } this.failureListener = null; this.successListener = (SuccessListener)null; }
}
