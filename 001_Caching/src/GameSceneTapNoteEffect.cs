/*
 * Plays the hit effect for one note. PlayGrade picks particle counts and speeds from per-grade
 * tables, emits bursts and enables the component. Update then animates sprites for that grade over
 * duration; once the time is up, CleanUp hides them and disables the component until the next
 * PlayGrade. Preemit emits a burst with the first table entry's counts but does not start the
 * animation.
 */
using UnityEngine;

public class GameSceneTapNoteEffect : MonoBehaviour
{
	public int index;
	public ParticleSystem shellParticleSystem;
	public ParticleSystem coreParticleSystem;
	public SpriteRenderer rippleSprite;
	public SpriteRenderer slashSprite;
	public SpriteRenderer noteSprite;
	public Transform slashTransform;
	public float duration;
	public float elapsedTime;
	public NotePressedGrade grade;

	Color rippleSpriteColor;
	Color slashSpriteColor;
	Color noteSpriteColor;
	/// <summary>
	/// Per-grade tables, indexed by the grade's integer value, so that value must be between 0 and
	/// 3.
	/// </summary>
	static bool[] paramParticleEnabled = new bool[] {
		true, true, true, false
	};
	static int [] paramCoreParticleCount = new int [] {
		16, 12, 8, 0
	};
	static int [] paramCoreParticleSpeed = new int [] {
		20, 12, 8, 0
	};
	static int [] paramShellParticleCount = new int [] {
		4, 4, 4, 0
	};
	static int [] paramShellParticleSpeed = new int [] {
		12, 8, 4, 0
	};

	// Use this for initialization
	public void Start ()
	{
		// Cached so that Update changes only the alpha and keeps each sprite's own color.
		rippleSpriteColor = rippleSprite.color;
		slashSpriteColor = slashSprite.color;
		noteSpriteColor = noteSprite.color;
	}

	// Update is called once per frame
	void Update ()
	{
		if (elapsedTime < duration) {
			elapsedTime += Time.deltaTime;
			// progress runs from 0 to about 1 over duration.
			float progress = elapsedTime / duration;
			if (grade == NotePressedGrade.Perfect) {
				rippleSprite.enabled = true;
				rippleSprite.transform.localScale = new Vector3 (10f * Mathf.Sqrt (progress), 10f * Mathf.Sqrt (progress), 1f);
				// The ripple grows with the square root of progress up to scale 10, and it is
				// fully transparent at half the duration.
				rippleSpriteColor.a = 1f - 2f * progress;
				rippleSprite.color = rippleSpriteColor;
			} else {
				rippleSprite.enabled = false;
			}
			if (grade != NotePressedGrade.Miss) {
				slashSprite.enabled = true;
				// The slash fades out within the first sixth of the duration.
				slashSpriteColor.a = 1f - progress * 6f;
				slashSprite.color = slashSpriteColor;
			} else {
				// On a Miss only the note sprite shows, fading evenly over the whole duration.
				noteSprite.enabled = true;
				noteSpriteColor.a = 1f - progress;
				noteSprite.color = noteSpriteColor;
			}
		} else {
			OnAnimationCompleted ();
		}
	}
	
	public void PlayGrade (NotePressedGrade grade)
	{
		elapsedTime = 0f;
		this.grade = grade;
		enabled = true;

		int gradeIndex = (int)grade;
		// Only the core system's particle cap is set; the shell system keeps its own.
		coreParticleSystem.maxParticles = paramCoreParticleCount [gradeIndex];
		coreParticleSystem.startSpeed = (float)paramCoreParticleSpeed [gradeIndex];
		shellParticleSystem.startSpeed = (float)paramShellParticleSpeed [gradeIndex];

		coreParticleSystem.Emit (paramCoreParticleCount [gradeIndex]);
		shellParticleSystem.Emit (paramShellParticleCount [gradeIndex]);

		Vector3 euler = slashTransform.eulerAngles;
		// The integer overload of Random.Range excludes its maximum, so the angle is a whole
		// number of degrees from 0 to 359.
		euler.z = Random.Range (0, 360);
		slashTransform.eulerAngles = euler;
	}

	public void Preemit ()
	{
		coreParticleSystem.Emit (paramCoreParticleCount [0]);
		shellParticleSystem.Emit (paramShellParticleCount [0]);
	}

	void CleanUp()
	{
		rippleSprite.enabled = false;
		slashSprite.enabled = false;
		noteSprite.enabled = false;
		rippleSprite.transform.localScale = Vector3.zero;
		// Disabling the component stops Update until PlayGrade enables it again.
		enabled = false;
	}

	public void OnAnimationCompleted ()
	{
		CleanUp ();
	}
}
