/*
 * Plays the calibration clip from the start. Each frame it tells the Calibrator about every beat
 * time crossed since the previous frame, and it reports the clip stopping once.
 */
using UnityEngine;

public class CalibratorAudioSource : MonoBehaviour
{
    public static float[] beatTimes = new float[] {
        4.0f,
        5.0f,
        6.0f,
        7.0f,
        8.0f,
        9.0f,
        10.0f,
        11.0f
    };

    public Calibrator calibrator;
    public AudioSource source;
    public float lastPlayedPosition;
    public int beatIndex;
    public bool playing;

    public void Play()
    {
        source.time = 0f;
        source.Play();
        lastPlayedPosition = 0f;
        beatIndex = 0;
        playing = true;
    }

    public float GetTime()
    {
        return source.time;
    }

    protected void Update()
    {
        if (!source.isPlaying)
        {
            // The flag is cleared before OnCalibratorTrackEnd because that call may restart
            // playback through Play, which sets it back to true for the real pass.
            if (!playing) return;
            playing = false;
            calibrator.OnCalibratorTrackEnd();
            return;
        }

        float currentPlayedPosition = source.time;

        for (int i = beatIndex; i < beatTimes.Length; i++)
        {
            // A beat fires when it falls in (last, current]; positions 3.98 then 4.01 fire the 4.0
            // beat and move beatIndex to 1.
            if ((beatTimes[i] > lastPlayedPosition) && (beatTimes[i] <= currentPlayedPosition))
            {
                calibrator.OnBeat();
                beatIndex = i + 1;
            }
            else if (beatTimes[i] < lastPlayedPosition)
            {
                break;
            }
        }
        lastPlayedPosition = source.time;
    }
}
