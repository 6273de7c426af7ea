/*
 * Shows the first value hearts and hides the rest; SetValue only marks the change, and the next
 * Update applies it once.
 */
using UnityEngine;

public class LifeDisplay: MonoBehaviour
{
	public UI2DSprite[] heartRenderer;

	public int value;
	public bool needUpdate;

	private void Update()
	{
		if (!needUpdate)
		{
			return;
		}
		for (int i = 0; i < heartRenderer.Length; i++)
		{
			heartRenderer[i].enabled = (i < value);
		}
		needUpdate = false;
	}

	public void SetValue(int value)
	{
		this.value = value;
		needUpdate = true;
	}
}
