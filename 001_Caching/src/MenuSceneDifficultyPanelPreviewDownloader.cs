/*
 * Fetches a song's demo audio and preview image before showing them, in a fixed chain.
 * RequestStart checks which files are current. Step1 downloads the demo if needed, Step2 the
 * image, and Step3 plays the demo and marks completion. Byte counters shared across the steps feed
 * the percentage label each frame. Loading the image waits until both completed and
 * shouldShowImage are true, then reads the file and applies it after a short delay.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneDifficultyPanelPreviewDownloader : MonoBehaviour
{
	private FileDownloader downloader;

	public SongMetaData meta;

	public bool demoTrackReady;

	public bool previewImageReady;

	public FileProfile demoTrackProfile;

	public FileProfile previewImageProfile;

	public int totalSize;

	public int downloadedSize;

	public int downloadingSize;

	public PreviewBackground previewBackground;

	public MenuSceneDifficultyPanelArrow arrow;

	public Sprite previewSprite;

	public GameObject viewObject;

	public UILabel percentageLabel;

	private bool completed;

	public bool shouldShowImage;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnEnable()
	{
		previewBackground.SetSpriteImmediate(null);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnDestroy()
	{
		// Destroys the loaded sprite and asks the engine to release assets no longer referenced.
		Object.DestroyImmediate(previewSprite);
		previewSprite = null;
		Resources.UnloadUnusedAssets();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestStart(SongMetaData meta)
	{
		if (meta == null)
		{
			SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(264804));
			return;
		}
		this.meta = meta;
		downloader = GetComponent<FileDownloader>();
		demoTrackProfile = meta.demoAudioProfile;
		// A profile with no url counts as ready and is never downloaded.
		demoTrackReady = demoTrackProfile.url == null || FileDownloader.IsFileUpToDate(demoTrackProfile);
		previewImageProfile = meta.artProfile.GetFileProfileByName(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(264872));
		previewImageReady = previewImageProfile.url == null || FileDownloader.IsFileUpToDate(previewImageProfile);
		if (!demoTrackReady || !previewImageReady)
		{
			viewObject.SetActive(value: true);
			// totalSize is set only when something must be downloaded; the progress view is shown
			// only then.
			totalSize = demoTrackProfile.fileSize + previewImageProfile.fileSize;
		}
		Step1();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		if (percentageLabel.isActiveAndEnabled)
		{
			// Finished bytes plus the current file's share, over the total. For example, demo 300,
			// image 100, image half done: (300 + 50) / 400 × 100 = 87.5, which rounds to 88.
			percentageLabel.text = string.Concat(Mathf.RoundToInt((downloadedSize + downloadingSize * downloader.progress) / totalSize * 100f), JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(205572));
		}
		if (completed && shouldShowImage)
		{
			// Clearing the flag first makes the image load once per request.
			shouldShowImage = false;
			LoadPreviewImage();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Step1()
	{
		// Resets the counters so each step adds its file size once: the demo in Step2 and the
		// image in Step3.
		downloadedSize = 0;
		downloadingSize = demoTrackProfile.fileSize;
		if (demoTrackReady)
		{
			Step2();
		}
		else
		{
			// The completion callback sets the ready flag and continues to the next step.
			downloader.Download(new FileDownloader.Task(demoTrackProfile), OnDemoTrackDownloaded);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Step2()
	{
		downloadedSize += demoTrackProfile.fileSize;
		downloadingSize = previewImageProfile.fileSize;
		if (previewImageReady)
		{
			Step3();
		}
		else
		{
			downloader.Download(new FileDownloader.Task(previewImageProfile), OnPreviewImageDownloaded);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Step3()
	{
		downloadedSize += previewImageProfile.fileSize;
		downloadingSize = 0;
		MenuSceneMusicPlayer.instance.Play(meta.DemoAudioFilename);
		// Sets a bool on the view's Animator to false, after the demo starts playing.
		viewObject.GetComponent<Animator>().SetBool(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(161356), value: false);
		completed = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LoadPreviewImage()
	{
		// Adds a new reader component per load and clears its listener after use.
		LocalSpriteReader spriteReader = base.gameObject.AddComponent<LocalSpriteReader>();
		spriteReader.listener = OnPreviewImageLoaded;
		spriteReader.shouldClearListener = true;
		spriteReader.StartReading(meta.PreviewBackgroundImageFilename);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnPreviewImageLoaded(Sprite sprite)
	{
		// Delays applying the sprite by half a second. The sprite is stored before the delayed
		// call runs.
		Invoke(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(264890), 0.5f);
		previewSprite = sprite;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnPreviewImageLoadedDelayed()
	{
		previewBackground.SetSprite(previewSprite);
		// The arrow is enabled only when the memory profile is nonzero.
		if (GlobalVariables.GetMemoryProfile() != 0)
		{
			arrow.gameObject.SetActive(true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnDemoTrackDownloaded()
	{
		demoTrackReady = true;
		Step2();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnPreviewImageDownloaded()
	{
		previewImageReady = true;
		Step3();
	}
}
