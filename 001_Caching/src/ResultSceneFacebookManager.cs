/*
 * Posts a screenshot of the screen to Facebook. Login asks for publish permission, and its
 * callback starts a coroutine that captures the frame, encodes it as PNG and uploads it to
 * me/photos, after which the reply text is logged.
 */
using UnityEngine;
using System.Collections;
using Facebook;

public class ResultSceneFacebookManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake so other code can reach the most recently awakened manager.
	/// </summary>
	public static ResultSceneFacebookManager instance;

	void Awake () {
		instance = this;
	}

	public void UploadScreenshotToFacebook () {
		FB.Login("publish_actions", OnFacebookAuthenicationCompleted);
	}

	public void OnFacebookAuthenicationCompleted (FBResult result) {
		StartCoroutine ("TakeScreenshot");
	}

	IEnumerator TakeScreenshot () {
		// Waiting for the frame's end lets ReadPixels read the fully rendered frame.
		yield return new WaitForEndOfFrame();
		SkyLogger.Log("TakeScreenshot");
		int width = Screen.width;
		int height = Screen.height;
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texture.Apply();

		byte[] bytes = texture.EncodeToPNG();
		WWWForm formData = new WWWForm();
		formData.AddBinaryData("image", bytes, "screenshot.png");

		FB.API("me/photos", Facebook.HttpMethod.POST, this.OnScreenshotSharedToFacebook, formData);
	}

	void OnScreenshotSharedToFacebook (FBResult result) {
		SkyLogger.Log("OnScreenshotSharedToFacebook");
		SkyLogger.Log(result.Text);
	}
}
