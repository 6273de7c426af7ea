using UnityEngine;

public class GameSceneTapNoteEffectLegacy : MonoBehaviour {
    public int index;
    public ParticleEmitter shellEmitter;
    public ParticleEmitter coreEmitter;
    public SpriteRenderer rippleSprite;
    public SpriteRenderer slashSprite;
    public SpriteRenderer noteSprite;
    public float duration;
    public float elapsedTime;
    public NotePressedGrade grade;
    static bool[] paramParticleEnabled;
    static int[] paramCoreParticleCount;
    static int[] paramCoreParticleSpeed;
    static int[] paramShellParticleCount;
    static int[] paramShellParticleSpeed;
    static GameSceneTapNoteEffectLegacy () {
        // Tables are indexed by the NotePressedGrade value cast to int, so they must hold one
        // entry per grade in enum order; the last grade emits nothing.
        paramParticleEnabled = new bool[] { true, true, true, false };
        paramCoreParticleCount = new int[] { 16, 12, 8, 0 };
        paramCoreParticleSpeed = new int[] { 20, 12, 8, 0 };
        paramShellParticleCount = new int[] { 4, 4, 4, 0 };
        paramShellParticleSpeed = new int[] { 12, 8, 4, 0 };
    }

    public void Start() {

    }

    private void Update() {
        // The first frame with elapsedTime at or past duration hides everything and disables this
        // component, so Update stops until PlayGrade enables it again.
        if (this.elapsedTime < this.duration)
        {
            this.elapsedTime += Time.deltaTime;
            // Progress runs from 0 toward 1; with duration 0 it is never computed because the
            // branch is skipped.
            float num1 = this.elapsedTime / this.duration;
            if (this.grade == NotePressedGrade.Perfect)
            {
                this.rippleSprite.enabled = true;
                this.rippleSprite.transform.localScale = new Vector3(10f * Mathf.Sqrt(num1), 10f * Mathf.Sqrt(num1), 1f);
                // Alpha falls twice as fast as progress, so the ripple is fully transparent by the
                // halfway point.
                this.rippleSprite.color = new Color(1f, 1f, 1f, 1f - 2f * num1);
            }
            if (this.grade == NotePressedGrade.Miss)
            {
                this.noteSprite.enabled = true;
                this.noteSprite.color = new Color(1f, 1f, 1f, 1f - num1);
            } else
            {
                this.slashSprite.enabled = true;
                // The slash fades six times faster than the effect lasts, reaching zero alpha at
                // one sixth of duration.
                this.slashSprite.color = new Color(1f, 1f, 1f, 1f - num1 * 6f);
            }
        } else
        {
            this.OnAnimationCompleted();
        }
    }

    public void PlayGrade(NotePressedGrade grade) {
        this.grade = grade;
        this.slashSprite.transform.rotation = Quaternion.Euler(0f, 0f, (float) UnityEngine.Random.Range(0, 360));
        int num1 = (int) grade;
        // Splitting the speed evenly over x and y keeps the diagonal magnitude at the table speed:
        // 20 becomes about 14.14 on each axis.
        float num2 = Mathf.Sqrt(Mathf.Pow((float) paramCoreParticleSpeed[num1], 2f) / 2f);
        this.coreEmitter.rndVelocity = new Vector3(num2, num2, 0f);
        float num3 = Mathf.Sqrt(Mathf.Pow((float) paramShellParticleSpeed[num1], 2f) / 2f);
        this.shellEmitter.rndVelocity = new Vector3(num3, num3, 0f);
        this.coreEmitter.Emit(paramCoreParticleCount[num1]);
        this.shellEmitter.Emit(paramShellParticleCount[num1]);
        this.elapsedTime = 0f;
        this.enabled = true;
    }

    /// <summary>
    /// Emits the first grade's particle counts once without starting the sprite animation.
    /// </summary>
    public void Preemit() {
        int num1 = 0;
        this.coreEmitter.Emit(paramCoreParticleCount[num1]);
        this.shellEmitter.Emit(paramShellParticleCount[num1]);
    }

    private void CleanUp() {
        this.rippleSprite.enabled = false;
        this.slashSprite.enabled = false;
        this.noteSprite.enabled = false;
        // Zero scale keeps the ripple invisible even if its renderer is enabled before the next
        // Update sets a scale.
        this.rippleSprite.transform.localScale = Vector3.zero;
        this.enabled = false;
    }

    public void OnAnimationCompleted() {
        this.CleanUp();
    }
}
