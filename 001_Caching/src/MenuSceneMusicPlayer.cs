using UnityEngine;

/// <summary>
/// Plays a song's demo track in the menu and result scenes. Play repeats the track, PlayOnce plays
/// it once. While shouldStopMusic is set (a download, an ad or a game start is pending) the track is
/// paused, and it goes on when the flag is cleared.
/// </summary>
public class MenuSceneMusicPlayer : MonoBehaviour
{
	public static MenuSceneMusicPlayer instance;

	public bool shouldStopMusic;

	public AudioSource source;

	public float preferredMusicVolume;

	// Counts Play, PlayOnce and Stop calls; a read that finishes after a later call is dropped.
	private int requestCount;
	private bool repeat;
	private bool paused;

	void Awake()
	{
		instance = this;
		if (source == null)
		{
			source = GetComponent<AudioSource>();
		}
		UpdatePreferredMusicVolume();
	}

	void Update()
	{
		if (shouldStopMusic)
		{
			if (source.isPlaying)
			{
				source.Pause();
				paused = true;
			}
		}
		else if (paused)
		{
			paused = false;
			source.Play();
		}
		else if (repeat && source.clip != null && !source.isPlaying)
		{
			source.Play();
		}
	}

	public void Play(string demoAudioFilename)
	{
		StartPlaying(demoAudioFilename, true);
	}

	public void PlayOnce(string demoAudioFilename)
	{
		StartPlaying(demoAudioFilename, false);
	}

	public void Stop()
	{
		requestCount++;
		repeat = false;
		paused = false;
		source.Stop();
		if (source.clip != null)
		{
			Destroy(source.clip);
			source.clip = null;
		}
	}

	/// <summary>
	/// Reads the music volume the settings panel saved (0 to 1, 0.7 when none is saved).
	/// </summary>
	public void UpdatePreferredMusicVolume()
	{
		preferredMusicVolume = PlayerPrefs.GetFloat(Keys.musicVolumePreferenceKey, 0.7f);
		source.volume = preferredMusicVolume;
	}

	private void StartPlaying(string filename, bool repeat)
	{
		Stop();
		if (filename == null)
		{
			return;
		}
		int request = requestCount;
		this.repeat = repeat;

		// One reader per request, so overlapping reads each report to their own request.
		LocalAudioClipReader reader = gameObject.AddComponent<LocalAudioClipReader>();
		reader.listener = delegate(AudioClip clip)
		{
			Destroy(reader);
			OnClipRead(request, clip);
		};
		reader.StartReading(filename);
	}

	private void OnClipRead(int request, AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (request != requestCount)
		{
			Destroy(clip);
			return;
		}
		source.clip = clip;
		if (shouldStopMusic)
		{
			paused = true;
		}
		else
		{
			source.Play();
		}
	}
}
