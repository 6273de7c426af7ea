/*
 * Plays a short hit effect for a pressed note. PlayGrade casts the grade to an index into parallel
 * static tables, emits shell and core particle bursts, gives the slash a random angle and enables
 * the component. Update then animates the ripple and slash over duration seconds, and CleanUp
 * hides them and disables the component until the next PlayGrade.
 */
using UnityEngine;

public class GameSceneWaypointNoteEffect : MonoBehaviour
{


	public int index;

	public ParticleSystem shellParticleSystem;
	public ParticleSystem coreParticleSystem;
	public SpriteRenderer rippleSprite;
	public SpriteRenderer slashSprite;

	public float duration;
	
	public float elapsedTime;

	public NotePressedGrade grade;

	private static bool[] paramParticleEnabled = new bool[] {
		true,
		true,
		true,
		false
	};
	private static int[] paramCoreParticleCount = new int[] {
		4,
		3,
		2,
		0
	};
	private static int[] paramCoreParticleSpeed = new int[] {
		20,
		12,
		8,
		0
	};
	private static int[] paramShellParticleCount = new int[] {
		3,
		3,
		3,
		0
	};
	private static int[] paramShellParticleSpeed = new int[] {
		12,
		8,
		4,
		0
	};

	public void Start ()
	{

	}

	void Update ()
	{
		// Once elapsedTime reaches duration, the next frame runs the cleanup, which also stops
		// further Updates.
		if (elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;

			var t = elapsedTime / duration;

			// Only the grade whose value is 0 gets the ripple. Its scale is 10·√t and its alpha is
			// 1−2t, so at t = 0.25 the scale is 5 and the alpha is 0.5. The ripple is fully
			// transparent from t = 0.5.
			if (grade == 0)
			{
				rippleSprite.enabled = true;
				rippleSprite.transform.localScale = new Vector3 (10.0f * Mathf.Sqrt (t), 10.0f * Mathf.Sqrt (t), 1.0f);
				rippleSprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f - 2.0f * t);
			}
			else
			{
				rippleSprite.enabled = false;
			}

			if (grade != NotePressedGrade.Miss)
			{
				slashSprite.enabled = true;
				// The alpha 1−6t reaches 0 at about t = 0.167, so the slash fades in the first
				// sixth of the effect.
				slashSprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f - t * 6.0f);
			}
		}
		else
		{
			OnAnimationCompleted ();
		}
	}

	public void PlayGrade (NotePressedGrade grade)
	{
		elapsedTime = 0;

		// The grade's integer value indexes every table, so only values 0 to 3 are valid; others
		// throw IndexOutOfRangeException.
		var i = (int)grade;

		shellParticleSystem.startSpeed = paramShellParticleSpeed[i];
		shellParticleSystem.Emit (paramShellParticleCount[i]);

		coreParticleSystem.maxParticles = paramCoreParticleCount[i];
		coreParticleSystem.startSpeed = paramCoreParticleSpeed[i];
		coreParticleSystem.Emit (paramCoreParticleCount[i]);

		slashSprite.transform.rotation = Quaternion.Euler (0, 0, Random.Range (0, 360));

		// Re-enabling restarts Update, which the cleanup had turned off.
		enabled = true;

		this.grade = grade;
	}

	/// <summary>
	/// Emits the index-0 particle counts using whatever speeds the systems currently have.
	/// </summary>
	public void Preemit ()
	{
		var i = 0;
		coreParticleSystem.Emit (paramCoreParticleCount[i]);
		shellParticleSystem.Emit (paramShellParticleCount[i]);
	}

	private void CleanUp ()
	{
		rippleSprite.transform.localScale = Vector3.zero;
		rippleSprite.enabled = false;
		slashSprite.enabled = false;
		enabled = false;
	}

	public void OnAnimationCompleted ()
	{
		CleanUp ();
	}
}
