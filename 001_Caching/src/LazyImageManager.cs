/*
 * Ticks registered displays in turn, at most tickPerFrame times per frame, and drops each display
 * whose byteArray is null after its Tick.
 */
using System.Collections.Generic;

using UnityEngine;
public class LazyImageManager: MonoBehaviour
{
	public List<LazyImageDisplay> displays;
	public int tickPerFrame;

	public void Register(LazyImageDisplay display)
	{
		displays.Add(display);
	}

	private void Update()
	{
		if (displays.Count == 0)
		{
			return;
		}
		for (int i = 0; i < tickPerFrame; i++)
		{
			if (displays.Count == 0)
			{
				return;
			}
			// The modulo wraps around the list, so with few displays one of them can be ticked
			// more than once in a frame.
			LazyImageDisplay lazyImageDisplay = displays[i % displays.Count];
			lazyImageDisplay.Tick();
			if (lazyImageDisplay.byteArray == null)
			{
				displays.Remove(lazyImageDisplay);
			}
		}
	}
}
