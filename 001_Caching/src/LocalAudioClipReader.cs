/*
 * Reads an audio file stored under the app's persistent data folder through a file URL, waits for
 * it in a coroutine and passes the resulting clip once to the listener.
 */
using UnityEngine;

using System.Collections;
using System.IO;

public class LocalAudioClipReader : MonoBehaviour
{
    public delegate void Listener(AudioClip clip);
    public Listener listener;

    public bool useStream;

    #region public

    public void StartReading(string localPath)
    {
        string fullFilePath;
        WWW request;

        fullFilePath = Path.Combine(Application.persistentDataPath, localPath);

        SkyLogger.Log("full file path: " + fullFilePath);

        request = new WWW("file://" + fullFilePath);

        StartCoroutine(WaitForRequest(request));
    }

    #endregion

    #region IEnumerator

    private IEnumerator WaitForRequest(WWW www)
    {
        AudioClip clip = null;

        yield return www;

        if (www.error != null)
        {
            SkyLogger.Log("Failed to read audio clip: " + www.error + "\n" + www.url);
        }
        else
        {
            // The clip is decoded as MPEG audio, not 3D; useStream chooses streaming playback over
            // loading the whole clip first.
            clip = www.GetAudioClip(false, useStream, AudioType.MPEG);
            SkyLogger.Log(string.Format("success clip.channels: {0}, samples: {1}", clip.channels, clip.samples));
        }

        // On a read error the listener still runs, with a null clip; it is cleared afterwards, so
        // it must be set again before each read.
        if (listener != null)
        {
            listener(clip);
            listener = null;
        }
    }

    #endregion
}
