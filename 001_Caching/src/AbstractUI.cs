/*
 * Shared scene switching for UI screens. A request plays a sound, subscribes a handler to the exit
 * mask and activates the mask. When the mask calls back, the current scene is torn down, unused
 * assets are unloaded, and the target scene loads one second later.
 */
using UnityEngine;

public class AbstractUI : MonoBehaviour
{
	public SceneDestroyer sceneDestroyer;
	public ExitingMask exitMask;
	
	public virtual void RequestEnterMenuScene ()
	{
		// An active mask means a switch is already under way, so repeat requests are ignored and
		// the handler is not subscribed twice.
		if (exitMask.gameObject.activeSelf) return;
		SoundEffectPlayer.instance.PlayWhiteOutSfx();
		exitMask.listener += new System.Action (OnExitMaskForMenuSceneReady);
		exitMask.gameObject.SetActive(true);
	}

	public virtual void RequestEnterBeginnerScene ()
	{
		if (exitMask.gameObject.activeSelf) return;
		SoundEffectPlayer.instance.PlayWhiteOutSfx();
		exitMask.listener += new System.Action (OnExitMaskForBeginnerSceneReady);
		exitMask.gameObject.SetActive(true);
	}

	void EnterMenuScene ()
	{
		Application.LoadLevel("MenuScene");
	}
	
	void EnterBeginnerScene ()
	{
		Application.LoadLevel(GameConstants.BEGINNER_SCENE_NAME);
	}
	
	private void OnExitMaskForMenuSceneReady ()
	{
		if (sceneDestroyer != null) {
		    sceneDestroyer.DestroyScene();
		}
		Resources.UnloadUnusedAssets();
		// Invoke finds the method by this name string, so renaming EnterMenuScene means updating
		// the string too.
		Invoke("EnterMenuScene", 1f);
	}
	
	private void OnExitMaskForBeginnerSceneReady ()
	{
		if (sceneDestroyer != null) {
			sceneDestroyer.DestroyScene();
		}
		Resources.UnloadUnusedAssets();
		Invoke("EnterBeginnerScene", 1f);
	}
}
