/*
 * Sends a signed Facebook login request built from a login id, name and fbString, and reports the
 * outcome to one-shot callbacks. StartLogin stores the inputs and listeners, then starts the base
 * loader, which calls FillParamJson to build the request and later OnJsonLoaded or OnLoaderError.
 * Either path clears both listeners afterwards.
 */
using SimpleJSON;

public class LoginWithFacebookLoader : SignedLoader
{
	public string loginId;
	public string name;
	public string fbString;
	public delegate void SuccessListener(JSONNode playerJson);
	public LoginWithFacebookLoader.SuccessListener successListener;
	public delegate void FailureListener(ApiFailure failure);
	public LoginWithFacebookLoader.FailureListener failureListener;
	
	/// <summary>
	/// All fields must be set before StartLoading runs, because FillParamJson reads them when the
	/// request is built.
	/// </summary>
	public void StartLogin(string loginId, string name, string fbString, LoginWithFacebookLoader.SuccessListener successListener, LoginWithFacebookLoader.FailureListener failureListener) { this.loginId = loginId; this.name = name; this.fbString = fbString; this.successListener = successListener; this.failureListener = failureListener; this.StartLoading(); }
	protected override string GetApiPath() { return JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3DE60); }
	/// <summary>
	/// Prefixing string.Empty turns a null loginId into an empty string, while name and fbString
	/// are sent exactly as they are, null included.
	/// </summary>
	public override void FillParamJson(JSONNode paramJson) { base.FillParamJson(paramJson); paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3CCEC)] = string.Empty + this.loginId; paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x1077E)] = this.name; paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(0x3CD00)] = this.fbString; }
	protected override void OnJsonLoaded(JSONNode json) {
		if (!json["success"].AsBool) {
			if (this.failureListener != null) {
				ApiFailure failure = ApiFailure.CreateFromJson(json);
				this.failureListener(failure);
			}
		} else if (this.successListener != null) {
			JSONNode playerData = json["data"].AsObject;
			this.successListener(playerData);
		}
		// Clearing both listeners here means no later reply can reach this caller again.
		this.successListener = (LoginWithFacebookLoader.SuccessListener)null;
		this.failureListener = (LoginWithFacebookLoader.FailureListener)null;
	}
	protected override void OnLoaderError(ApiFailure failure) { if (this.failureListener != null) { this.failureListener(failure); } this.failureListener = null; this.successListener = (SuccessListener)null; }
}
