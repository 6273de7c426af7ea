/*
 * Plays a short hit effect for one judged note: PlayGrade reads particle counts and speeds from
 * static per-grade tables, fires both emitters once and enables the component, then Update
 * animates the sprites over duration seconds and hides everything again through
 * OnAnimationCompleted. elapsedTime links the two phases, so PlayGrade resets it before
 * re-enabling.
 */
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
    /// <summary>
    /// Each table has four entries indexed by the grade's integer value, so that value must be 0 to
    /// 3; the last entry has zero particles and zero speed.
    /// </summary>
    static GameSceneTapNoteEffectLegacy () {
        paramParticleEnabled = new bool[] { true, true, true, false };
        paramCoreParticleCount = new int[] { 16, 12, 8, 0 };
        paramCoreParticleSpeed = new int[] { 20, 12, 8, 0 };
        paramShellParticleCount = new int[] { 4, 4, 4, 0 };
        paramShellParticleSpeed = new int[] { 12, 8, 4, 0 };
    }

    public void Start() {

    }

    private void Update() {
        // Once elapsedTime reaches duration, the effect cleans up and disables itself, so Update
        // stops running until PlayGrade enables it again.
        if (this.elapsedTime < this.duration)
        {
            this.elapsedTime += Time.deltaTime;
            float progress = this.elapsedTime / this.duration;
            if (this.grade == NotePressedGrade.Perfect)
            {
                this.rippleSprite.enabled = true;
                this.rippleSprite.transform.localScale = new Vector3(10f * Mathf.Sqrt(progress), 10f * Mathf.Sqrt(progress), 1f);
                // Alpha reaches zero at half the duration while the ripple keeps growing toward
                // scale 10; at progress 0.25 the scale is 5 and alpha is 0.5.
                this.rippleSprite.color = new Color(1f, 1f, 1f, 1f - 2f * progress);
            }
            if (this.grade == NotePressedGrade.Miss)
            {
                this.noteSprite.enabled = true;
                this.noteSprite.color = new Color(1f, 1f, 1f, 1f - progress);
            } else
            {
                this.slashSprite.enabled = true;
                // Fades six times faster than the timeline, so the slash is invisible after the
                // first sixth of duration.
                this.slashSprite.color = new Color(1f, 1f, 1f, 1f - progress * 6f);
            }
        } else
        {
            this.OnAnimationCompleted();
        }
    }

    public void PlayGrade(NotePressedGrade grade) {
        this.grade = grade;
        this.slashSprite.transform.rotation = Quaternion.Euler(0f, 0f, (float) UnityEngine.Random.Range(0, 360));
        int gradeIndex = (int) grade;
        // Dividing the squared speed by two before the root gives speed over root two per axis, so
        // the diagonal of the x/y random range equals the table speed: 20 gives about 14.14 on
        // each axis.
        float coreSpeed = Mathf.Sqrt(Mathf.Pow(paramCoreParticleSpeed[gradeIndex], 2f) / 2f);
        this.coreEmitter.rndVelocity = new Vector3(coreSpeed, coreSpeed, 0f);
        float shellSpeed = Mathf.Sqrt(Mathf.Pow(paramShellParticleSpeed[gradeIndex], 2f) / 2f);
        this.shellEmitter.rndVelocity = new Vector3(shellSpeed, shellSpeed, 0f);
        this.coreEmitter.Emit(paramCoreParticleCount[gradeIndex]);
        this.shellEmitter.Emit(paramShellParticleCount[gradeIndex]);
        this.elapsedTime = 0f;
        this.enabled = true;
    }

    /// <summary>
    /// Emits the counts of the first table entry with whatever velocities the emitters already
    /// hold; no grade or timer is set.
    /// </summary>
    public void Preemit() {
        int gradeIndex = 0;
        this.coreEmitter.Emit(paramCoreParticleCount[gradeIndex]);
        this.shellEmitter.Emit(paramShellParticleCount[gradeIndex]);
    }

    private void CleanUp() {
        this.rippleSprite.enabled = false;
        this.slashSprite.enabled = false;
        this.noteSprite.enabled = false;
        this.rippleSprite.transform.localScale = Vector3.zero;
        this.enabled = false;
    }

    public void OnAnimationCompleted() {
        this.CleanUp();
    }
}
