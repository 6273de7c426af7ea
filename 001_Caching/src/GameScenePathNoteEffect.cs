/*
 * Plays a one-shot hit effect for a note. PlayGrade sets particle counts and speeds from per-grade
 * tables, emits both particle systems and enables the component. Update then animates a growing
 * ripple for Perfect or a fading note for Miss until duration has passed. CleanUp then hides the
 * sprites and disables the component again.
 */
using UnityEngine;

public class GameScenePathNoteEffect : MonoBehaviour
{
    public int index;
    public ParticleSystem shellParticleSystem;
    public ParticleSystem coreParticleSystem;
    public SpriteRenderer rippleSprite;
    public SpriteRenderer noteSprite;

    public float duration;
    public float elapsedTime;
    public NotePressedGrade grade;

    /// <summary>
    /// These tables are indexed by the integer value of NotePressedGrade and have four entries
    /// each, so that value must be 0 to 3.
    /// </summary>
    static bool[] paramParticleEnabled;
    static int[] paramCoreParticleCount;
    static int[] paramCoreParticleSpeed;
    static int[] paramShellParticleSpeed;

    static GameScenePathNoteEffect()
    {
        paramParticleEnabled = new[] {true, true, true, false};
        paramCoreParticleCount = new[] { 16, 12, 8, 0 };
        paramCoreParticleSpeed = new[] { 20, 12, 8, 0 };
        paramShellParticleSpeed = new[] { 12, 8, 4, 0 };
    }

    public void Start()
    {
    }

    void Update()
    {
        // Checked before time advances, so cleanup runs on the frame after elapsedTime reaches
        // duration, and a duration of zero or less cleans up on the first Update.
        if (!(elapsedTime < duration))
        {
            OnAnimationCompleted();
            return;
        }

        elapsedTime += Time.deltaTime;
        float t = elapsedTime / duration;

        if (grade == NotePressedGrade.Perfect)
        {
            rippleSprite.enabled = true;
            // The ripple grows with the square root of progress, so t = 0.25 gives scale 5. Its
            // alpha of 1 - 2t reaches zero halfway through.
            rippleSprite.transform.localScale = new Vector3(10.0f * Mathf.Sqrt(t), 10.0f * Mathf.Sqrt(t), 1.0f);
            rippleSprite.color = new Color(1f, 1f, 1f, 1f - 2f * t);
        }
        else if (grade == NotePressedGrade.Miss)
        {
            noteSprite.enabled = true;
            noteSprite.color = new Color(1f, 1f, 1f, 1f - t);
        }
    }

    public void PlayGrade(NotePressedGrade grade)
    {
        enabled = true;

        // Setup particle paramters
        coreParticleSystem.maxParticles = paramCoreParticleCount[(int)grade];
        coreParticleSystem.startSpeed = paramCoreParticleSpeed[(int)grade];
        shellParticleSystem.startSpeed = paramShellParticleSpeed[(int)grade];

        // Play effects
        coreParticleSystem.Emit(paramCoreParticleCount[(int)grade]);
        shellParticleSystem.Emit(3);

        // Prepare animation states
        elapsedTime = 0;
        this.grade = grade;
    }

    void CleanUp()
    {
        noteSprite.enabled = false;
        rippleSprite.enabled = false;
        rippleSprite.transform.localScale = Vector3.zero;

        enabled = false;
    }

    public void OnAnimationCompleted()
    {
        CleanUp();
    }
}
