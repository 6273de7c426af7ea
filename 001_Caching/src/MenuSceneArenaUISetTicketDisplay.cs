/*
 * Queues sprites and shows them one at a time. SetSprite only appends to the queue and raises
 * checkNext. Update takes the front sprite for the substitute renderer and drops that renderer
 * from y = 240 to its resting height over switchDuration. It then copies the sprite onto the
 * original renderer and, once no switch is running, starts the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneArenaUISetTicketDisplay : MonoBehaviour
{
	public Sprite ticketSprite;

	public float switchDuration;

	public UI2DSprite originalRenderer;

	public UI2DSprite substitudeRenderer;

	private Transform substitudeTransform;

	private Vector3 substitudePosition;

	public List<Sprite> queue;

	public bool checkNext;

	public bool switching;

	public float elapsedTime;

	private void Start()
	{
		substitudeTransform = substitudeRenderer.transform;
		substitudePosition = substitudeTransform.localPosition;
	}

	public void SetSprite(Sprite sprite)
	{
		queue.Add(sprite);
		checkNext = true;
	}

	private void Update()
	{
		if (switching)
		{
			elapsedTime += Time.deltaTime;
			// Progress 0..1 over switchDuration; the substitute falls from y = 240 with ease-out
			// (1 - progress)^2, e.g. progress = 0.5 gives y = 60.
			float progress = elapsedTime / switchDuration;
			if (progress > 1f)
			{
				elapsedTime = 0f;
				switching = false;
				originalRenderer.sprite2D = substitudeRenderer.sprite2D;
				// Puts the substitute back at its start height, and checkNext lets the check
				// below, in this same frame, start any queued sprite.
				substitudePosition.y = 240f;
				substitudeTransform.localPosition = substitudePosition;
				checkNext = true;
			}
			else
			{
				substitudePosition.y = 240f * (1f - progress) * (1f - progress);
				substitudeTransform.localPosition = substitudePosition;
			}
		}
		if (checkNext)
		{
			if (switching)
			{
				return;
			}
			if (queue.Count > 0)
			{
				substitudeRenderer.sprite2D = queue[0];
				queue.RemoveAt(0);
				switching = true;
			}
			checkNext = false;
		}
	}
}
