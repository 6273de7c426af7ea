/*
 * Bpm note view that counter-scales its sprite's width against the world's x scale.
 */
using UnityEngine;


public class EditorSceneBpmNote : EditorSceneNote
{
	public BpmNoteModel  model;
	public SpriteRenderer renderer;

	public override void OnWorldScaleChanged (float scaleX)
	{
		this.renderer.transform.localScale = new Vector3(1 / scaleX, 1, 1);
	}
}
