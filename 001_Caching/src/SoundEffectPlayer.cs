/*
 * Plays one-shot sound effects through the AudioSource on the same GameObject. Other code reaches
 * it through a static instance, which the most recent Awake assigns. Volume comes from the
 * "EffectVolume" preference, 0.7 when unset. It is read on enable, or when UpdateVolume is called
 * again after that preference changes.
 */
using UnityEngine;

public class SoundEffectPlayer : MonoBehaviour
{
    public static SoundEffectPlayer instance;
    private AudioSource source;
    public AudioClip whiteOut;
    public AudioClip positiveButton;
    public AudioClip negativeButton;
    public AudioClip coin;
    public AudioClip exp;
    public AudioClip goodStun;
    public AudioClip accomplished;
    public AudioClip newSong;
    public AudioClip playerJoined;
    public AudioClip scoreTick;

    void Awake()
    {
        instance = this;
        // The AudioSource must be on this GameObject, because every play method goes through it.
        source = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        UpdateVolume();
    }

    public void UpdateVolume()
    {
        float volume = PlayerPrefs.GetFloat("EffectVolume", 0.7f);
        source.volume = volume;
    }

    public void PlaySfx(AudioClip clip)
    {
        // Only PlaySfx checks the volume, returning without playing when it is exactly zero. The
        // named Play methods call PlayOneShot whatever the volume.
        if (source.volume == 0f)
        {
            return;
        }
        source.PlayOneShot(clip);
    }

    public void PlayWhiteOutSfx()
    {
        source.PlayOneShot(whiteOut);
    }

    public void PlayPositiveButtonSfx()
    {
        source.PlayOneShot(positiveButton);
    }

    public void PlayNegativeButtonSfx()
    {
        source.PlayOneShot(negativeButton);
    }

    public void PlayCoinSfx()
    {
        source.PlayOneShot(coin);
    }

    public void PlayExpSfx()
    {
        source.PlayOneShot(exp);
    }

    public void PlayGoodStunSfx()
    {
        source.PlayOneShot(goodStun);
    }

    public void PlayAccomplishedSfx()
    {
        source.PlayOneShot(accomplished);
    }

    public void PlayNewSongSfx()
    {
        source.PlayOneShot(newSong);
    }

    public void PlayPlayerJoinedSfx()
    {
        source.PlayOneShot(playerJoined);
    }

    public void PlayScoreTickSfx()
    {
        source.PlayOneShot(scoreTick);
    }
}
