/*
 * Shows the lowest frame rate of the last ten frames as two digit sprites, capped at 60, and can
 * move itself near the bottom-right corner of the main orthographic camera's view.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSceneFrameRateDisplay : MonoBehaviour
{
    public SpriteRenderer[] renderers;
    public Sprite[] digitSprites;

    private List<float> framerates = new List<float>();
    private int lastScore;

    private void Update()
    {
        float framerate = 1f / Time.deltaTime;
        framerates.Add(framerate);
        // Keeps a sliding window of at most ten samples by dropping the oldest first.
        if (framerates.Count > 10) framerates.RemoveAt(0);

        float sum = 0f;
        for (int i = 0; i < framerates.Count; ++i) sum += framerates[i];
        float average = sum / framerates.Count;

        // Starting at 60 caps the shown value, so frames above 60 fps never raise it and the tens
        // digit stays between 0 and 6.
        float worst = 60f;
        for (int i = 0; i < framerates.Count; ++i)
            if (framerates[i] < worst) worst = framerates[i];

        // For example, 47.6 fps rounds to 47 and shows digit sprites 4 and 7.
        int data = Mathf.RoundToInt(worst);
        renderers[0].sprite = digitSprites[data / 10];
        renderers[1].sprite = digitSprites[data % 10];
    }

    public void AdaptAspectRatio()
    {
        float right = Camera.main.orthographicSize * Camera.main.aspect;
        float top = -Camera.main.orthographicSize + 0.8f;
        transform.position = new Vector3(right - 2.5f, top, 0f);
    }
}
