/*
 * While the audio plays, moves the camera and the play pointer each frame so their x equals the
 * playback time, so one x unit is one second.
 */
using UnityEngine;

public class EditorSceneMusicPlayer : MonoBehaviour
{
    public AudioSource source;
    public Transform cameraTransform;
    public Transform playPointerTransform;

    public void Play()
    {
        source.Play();
    }

    void Update()
    {
        if(source.isPlaying)
        {
            Vector3 pos = cameraTransform.localPosition;
            pos.x = source.time;
            cameraTransform.localPosition = pos;
            pos = playPointerTransform.localPosition;
            pos.x = source.time;
            playPointerTransform.localPosition = pos;
        }
    }
}
