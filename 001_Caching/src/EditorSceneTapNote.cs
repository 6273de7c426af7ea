/*
 * Tap note view keeping its half-size sprite at a fixed width as the world stretches.
 */
using UnityEngine;


public class EditorSceneTapNote : EditorSceneNote
{
	public TapNoteModel  model;
	public SpriteRenderer renderer;

	public override void OnWorldScaleChanged (float scaleX)
	{
		this.renderer.transform.localScale = new Vector3(0.5f / scaleX, 0.5f, 1f);
	}
}
