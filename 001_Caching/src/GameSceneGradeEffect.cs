/*
 * Animates a grade sprite rising along a curve chosen by its grade, then hides it once its
 * duration has passed. PlayGrade resets the timer and enables the component. Update moves the
 * sprite each frame until the time is up, then CleanUp disables it and returns the sprite to its
 * origin.
 */
using UnityEngine;

public class GameSceneGradeEffect : GameSceneEffect
{
    public int index;
    public SpriteRenderer spriteRenderer;
    public float duration;
    public float elapsedTime;
    public NotePressedGrade grade;

    /// <summary>
    /// The grade's integer value indexes this array and paramA, and each has four entries.
    /// </summary>
    private static float[] paramU =
    {
        6.0833f,
        5.8333f,
        5.5833f,
        5.3333f,
    };

    private static float[] paramA =
    {
        -9.1111f,
        -8.4444f,
        -7.7778f,
        -7.1111f,
    };

    public void Start()
    {
    }

    private void Update()
    {
        if (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float progress = elapsedTime / duration;

            float value = 0f;
            if (progress < 0.75f)
            {
                float u = paramU[(int)grade];
                float a = paramA[(int)grade];

                // Height is u·p + ½·a·p². For index 0 at p = 0.5 this gives 3.0417 − 1.1389 ≈
                // 1.90. At p = 0.75 every index gives exactly 2, so the sprite does not jump when
                // it switches to the held height.
                value = u * progress + 0.5f * a * progress * progress;
            }
            else
            {
                value = 2f;
            }

            Vector3 position = spriteRenderer.transform.localPosition;
            position.y = value;
            spriteRenderer.transform.localPosition = position;
        }
        else
        {
            OnAnimationCompleted();
        }
    }

    /// <summary>
    /// Restarts the animation from zero even if one is already running.
    /// </summary>
    public void PlayGrade(NotePressedGrade grade)
    {
        elapsedTime = 0f;
        spriteRenderer.enabled = true;
        this.grade = grade;
        enabled = true;
    }

    private void CleanUp()
    {
        enabled = false;
        spriteRenderer.enabled = false;
        spriteRenderer.transform.localPosition = Vector3.zero;
    }

    public void OnAnimationCompleted()
    {
        CleanUp();
    }
}
