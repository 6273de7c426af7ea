/*
 * Loads a raw image file from the persistent data folder on enable and decodes it into a texture
 * one pixel per Tick call, which spreads the work over frames. The coroutine fills byteArray and
 * creates the texture, and Tick does nothing before that. After the last pixel, Tick uploads and
 * shows the texture and sets byteArray back to null as its done signal.
 */
using System.Collections;
using UnityEngine;

public class LazyImageDisplay : MonoBehaviour
{
	public string localPath;
	public UITexture displayerAsUITexture;
	public int width;
	public int height;

	public byte[] byteArray;
	public Texture2D processingTexture;
	public int processingPixel;
	private Color colorBuffer;

	private void OnEnable()
	{
		StartReading();
	}

	private void OnDisable()
	{
		displayerAsUITexture.mainTexture = null;
	}

	public void Tick()
	{
		if (byteArray != null)
		{
			if (processingPixel < width * height)
			{
				// Pixels are filled row by row: with width 4, pixel 6 gives y 1 and x 2, and reads
				// bytes 24 to 27.
				int y = processingPixel / width;
				int x = processingPixel % width;
				// The first byte of each four sets the alpha; the next three set the
				// colour.
				byte alpha = byteArray[processingPixel * 4];
				float red = byteArray[processingPixel * 4 + 1] / 255f;
				float green = byteArray[processingPixel * 4 + 2] / 255f;
				float blue = byteArray[processingPixel * 4 + 3] / 255f;
				colorBuffer.r = red;
				colorBuffer.g = green;
				colorBuffer.b = blue;
				colorBuffer.a = alpha / 255f;
				processingTexture.SetPixel(x, y, colorBuffer);
				processingPixel++;
			}
			else
			{
				processingTexture.wrapMode = TextureWrapMode.Clamp;
				// Passing true frees the CPU copy, so SetPixel can no longer be used on this
				// texture.
				processingTexture.Apply(false, true);
				OnTextureLoaded(processingTexture);
				byteArray = null;
			}
		}
	}

	public void OnTextureLoaded(Texture texture)
	{
		if (displayerAsUITexture != null)
		{
			displayerAsUITexture.mainTexture = texture;
		}
	}

	public void StartReading()
	{
		if (localPath != null)
		{
			string fullPath = System.IO.Path.Combine(Application.persistentDataPath, localPath);
			SkyLogger.Log("Reading Local Image: " + fullPath);
			WWW request = new WWW("file://" + fullPath);
			StartCoroutine(WaitForRequest(request));
		}
		else
		{
			OnTextureLoaded(null);
		}
	}

	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		if (www.error == null)
		{
			byteArray = www.bytes;
			// The size comes from the width and height fields, not from the file, so the file
			// needs at least width*height*4 bytes.
			processingTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			processingPixel = 0;
		}
		else
		{
			Debug.LogError(www.error);
		}
		www.Dispose();
		Resources.UnloadUnusedAssets();
	}
}
