/*
 * Long note view whose tail sits duration units right of its head, with both end sprites kept at a
 * fixed on-screen width as the world stretches horizontally.
 */
using UnityEngine;


public class EditorSceneLongNote : EditorSceneNote
{
	public LongNoteModel  model;
	public SpriteRenderer headRenderer;
	public SpriteRenderer tailRenderer;

	public void SetTailPositionAccordingToModel ()
	{
		Vector3 position = tailRenderer.transform.localPosition;
		position.x = model.duration;
		tailRenderer.transform.localPosition = position;
	}

	public override void OnWorldScaleChanged (float scaleX)
	{
		this.headRenderer.transform.localScale = new Vector3(0.5f / scaleX, 0.5f, 1f);
		this.tailRenderer.transform.localScale = new Vector3(0.5f / scaleX, 0.5f, 1f);
	}
}
