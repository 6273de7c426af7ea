/*
 * Slides a hint panel into view and cycles hint images on it, fading between them. Update moves
 * one shared progress value toward 1 while shown and back to 0 otherwise. The first half of
 * progress slides the panel and the second half fades the sprite in. LoadNextHint fetches the next
 * image, downloading it first if needed, and the reader callback sets the new target and restarts
 * a ten-second countdown. Show must supply a non-empty list before that countdown runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class DownloadDialogHintView : MonoBehaviour
{
	public const int hiddenX = 0;
	public const int shownX = -600;
	public const int hiddenA = 0;
	public const int shownA = 1;

	public List<DownloadDialogHint> hints;
	public UI2DSprite renderer;
	public Transform coreViewTransform;
	private Vector3 coreViewPos;

	public bool show;
	public float progress;
	public float speed;

	public int currentHintIndex;
	public int targetHintIndex;
	public Sprite targetHintSprite;
	public float alphaMultiplier;
	public float countdownForNextHint;

	public void Show(List<DownloadDialogHint> hints)
	{
		this.hints = hints;
		show = true;
	}

	private void Update()
	{
		if (show)
		{
			if (progress < 1f)
			{
				// Frame time is capped at 0.03 s, so a long frame cannot jump the animation; at
				// speed 2 each frame adds at most 0.06.
				progress += speed * Mathf.Min(Time.deltaTime, 0.03f);
				if (progress >= 1f)
				{
					progress = 1f;
				}
			}
			countdownForNextHint -= Time.deltaTime;
			if (countdownForNextHint < 0f)
			{
				LoadNextHint();
				// MaxValue stops new loads until the reader callback sets the countdown back to
				// 10, so only one load is in flight.
				countdownForNextHint = float.MaxValue;
			}
		}
		else if (progress > 0f)
		{
			progress -= speed * Mathf.Min(Time.deltaTime, 0.03f);
			if (progress <= 0f)
			{
				progress = 0f;
			}
		}

		// A newer hint fades the current one out to 0 first, then swaps sprite and index; the else
		// branch fades back in.
		if (currentHintIndex < targetHintIndex)
		{
			if (alphaMultiplier > 0f)
			{
				alphaMultiplier -= speed * Mathf.Min(Time.deltaTime, 0.03f);
				if (alphaMultiplier < 0f)
				{
					alphaMultiplier = 0f;
				}
			}
			else
			{
				renderer.sprite2D = targetHintSprite;
				currentHintIndex = targetHintIndex;
			}
		}
		else if (alphaMultiplier < 1f)
		{
			alphaMultiplier += speed * Mathf.Min(Time.deltaTime, 0.03f);
			if (alphaMultiplier > 1f)
			{
				alphaMultiplier = 1f;
			}
		}

		// Example: progress 0.25 gives x -300 and alpha 0; progress 0.75 gives x -600 and alpha
		// 0.5 times alphaMultiplier.
		coreViewPos.x = Mathf.Lerp(hiddenX, shownX, Mathf.Clamp01(progress * 2f));
		coreViewTransform.localPosition = coreViewPos;
		renderer.alpha = Mathf.Lerp(hiddenA * alphaMultiplier, shownA * alphaMultiplier, Mathf.Clamp01(progress * 2f - 1f));
	}

	private void LoadNextHint()
	{
		int nextIndex = targetHintIndex + 1;
		// The index keeps growing and is only wrapped here, so the index comparison in Update
		// stays valid; with 3 hints, nextIndex 3 reads hints[0].
		DownloadDialogHint hint = hints[nextIndex % hints.Count];
		FileProfile profile = hint.GetImageProfile();
		System.Action onFileReady = () =>
		{
			LocalSpriteReader reader = GetComponent<LocalSpriteReader>();
			reader.listener += (Sprite sprite) =>
			{
				targetHintSprite = sprite;
				targetHintIndex = nextIndex;
				countdownForNextHint = 10f;
			};
			reader.StartReading(profile.filename);
		};
		// An up-to-date local file is read at once; otherwise onFileReady runs as the download's
		// completion callback.
		if (FileDownloader.IsFileUpToDate(profile))
		{
			onFileReady();
		}
		else
		{
			FileDownloader downloader = GetComponent<FileDownloader>();
			downloader.Download(new FileDownloader.Task(profile), onFileReady);
		}
	}
}
