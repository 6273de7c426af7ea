/*
 * Requests an arena opponent robot for the current arena week and passes its JSON to the success
 * listener. Any failure reaches the failure listener as an ApiFailure. No dialog is carried
 * through, and both listeners are cleared after each outcome.
 */
using UnityEngine;
using SimpleJSON;

public class MenuSceneRequestArenaRobotLoader : Loader {
	public int playerId;
	public string accessToken;
	
	public delegate void SuccessListener(JSONNode robotJson);
	public SuccessListener successListener = null;
	
	public delegate void FailureListener(ApiFailure failure);
	public FailureListener failureListener = null;

	public void StartLoading(int playerId,
		string accessToken,
		SuccessListener successListener,
		FailureListener failureListener) {
		this.playerId = playerId;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.accessToken = accessToken;
		StartLoading();	
	}
	
	protected override string GetApiPath() {
		return ApiPaths.MENU_SCENE_REQUEST_ARENA_ROBOT;
	}

	protected override UnityEngine.WWWForm GetPostData() {
		WWWForm form = new WWWForm();
		form.AddField(ApiKeyNames.PLAYER_ID, playerId);
		form.AddField(ApiKeyNames.ACCESS_TOKEN, accessToken);
		// The arena id is read from the global current arena week when the form is built rather
		// than stored by StartLoading, so that week must be set before the request is made.
		form.AddField(ApiKeyNames.ARENA_ID, GlobalVariables.currentArenaWeek.id);
		return form;
	}

	protected override void OnJsonLoaded(JSONNode json)
	{
		if (json[ApiKeyNames.RESULT].AsBool)
		{
			if (successListener != null)
			{
				// The robot node is passed on as it is, with no check that it is present.
				JSONNode robotJson = json[ApiKeyNames.ROBOT];
				successListener(robotJson);
			}
		}
		else
		{
			if (failureListener != null)
			{
				ApiFailure failure = ApiFailure.CreateFromJson(json);

				failureListener(failure);
			}
		}
		successListener = null;
		failureListener = null;
	}
	
	protected override void OnLoaderError(ApiFailure failure) {
		if (failureListener != null) {
			failureListener(failure);
		}
		successListener = null;
		failureListener = null;
	}
	
}
