using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// Loads an image file under the persistent data folder and reports it as a sprite, or null on
/// failure, through the listener.
/// </summary>
public class LocalLargeSpriteReader : MonoBehaviour 
{
	#region TYPES

	public delegate void Listener(Sprite sprite);

	#endregion

	#region MEMBERS

	public Listener listener;
	/// <summary>
	/// When true, the listener is dropped after one callback, so each load needs it set again.
	/// </summary>
	public bool shouldClearListener;

	public int targetWidth;

	#endregion

	#region PUBLIC METHODS

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartReading(FileProfile fileProfile) 
	{
		StartReading(fileProfile.filename);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartReading(string localPath) 
	{
		// A null path still calls back with null, so callers waiting on the listener always hear a
		// result.
		if (localPath == null) 
		{
			if (listener != null) listener(null);
			if (shouldClearListener) listener = null;
			return;
		}
				
		// Prepare path
		string imagePath = Path.Combine(Application.persistentDataPath, localPath);

		SkyLogger.Log("Loading local PNG from path: " + imagePath);

		// Load image as texture
		WWW www = new WWW("file://" + imagePath);

		// Loading finishes in the coroutine; the listener fires on a later frame, never inside
		// this call.
		StartCoroutine(WaitForRequest(www));
	}
	#endregion

	#region COROUTINES

	[MethodImpl(MethodImplOptions.NoInlining)]
	IEnumerator WaitForRequest(WWW www) 
	{
		yield return www;

		if (www.error == null)
		{
			// Load texture as Sprite
			Sprite sprite = null;
			Texture2D texture = www.texture;

			// Repeat wrapping lets the sprite tile when drawn larger than its source.
			texture.wrapMode = TextureWrapMode.Repeat;

			// Pivot 0.5,0.5 centres the sprite; the rect spans the whole texture.
			sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			if (listener != null) listener(sprite);
			if (shouldClearListener) listener = null;
		} 
		else 
		{
			if (listener != null) listener(null);
			if (shouldClearListener) listener = null;
		}
	}
	#endregion

	#region PRIVATE METHODS

	// Returns a blurred copy of the texture you pass
	[MethodImpl(MethodImplOptions.NoInlining)]
	Texture2D Blur(Texture2D image, int blurSize)
	{
		Texture2D blurred = new Texture2D(image.width, image.height);
		
		// look at every pixel in the blur rectangle
		for (int xx = 0; xx < image.width; xx++)
		{
			for (int yy = 0; yy < image.height; yy++)
			{
				// Each pass averages the blurSize by blurSize block starting here and writes it
				// back, so later passes overwrite overlapping earlier ones.
				float avgR = 0, avgG = 0, avgB = 0, avgA = 0;
				int blurPixelCount = 0;
				
				// average the color of the red, green and blue for each pixel in the
				// blur size while making sure you don't go outside the image bounds
				for (int x = xx; (x < xx + blurSize && x < image.width); x++)
				{
					for (int y = yy; (y < yy + blurSize && y < image.height); y++)
					{
						Color pixel = image.GetPixel(x, y);
						
						avgR += pixel.r;
						avgG += pixel.g;
						avgB += pixel.b;
						avgA += pixel.a;
						
						blurPixelCount++;
					}
				}
				
				// Colour channels are darkened to 70 percent of the average while alpha keeps the
				// plain average; e.g. reds of 1.0 and 0.5 give 0.525.
				avgR = avgR / blurPixelCount * 0.7f;
				avgG = avgG / blurPixelCount * 0.7f;
				avgB = avgB / blurPixelCount * 0.7f;
				avgA = avgA / blurPixelCount;
				
				// now that we know the average for the blur size, set each pixel to that color
				for (int x = xx; x < xx + blurSize && x < image.width; x++)
					for (int y = yy; y < yy + blurSize && y < image.height; y++)
						blurred.SetPixel(x, y, new Color(avgR, avgG, avgB, avgA));
			}
		}
		
		// SetPixel changes stay on the CPU until Apply uploads them.
		blurred.Apply();
		
		return blurred;
	}

	#endregion
}
