/*
 * Drives the particle effect of a held long note: Enable sets up the core and shell systems from
 * per-grade tables and starts emission, and Update turns the effect off once the referenced note
 * is gone or back in its Idle state. effectEnabled guards Disable, so each activation emits its
 * closing burst only once.
 */
using UnityEngine;

public class GameSceneLongNoteEffect : MonoBehaviour {

	public ParticleSystem coreParticleSystem;
	public ParticleSystem shellParticleSystem;
	public ParticleSystem[] particleSystems;

	public bool effectEnabled = false;

	public GameSceneLongNote referenceNote;

	/// <summary>
	/// Indexed by the grade cast to int, so each table needs an entry for every grade value; the
	/// fourth entry hides both systems and zeroes their counts and speeds.
	/// </summary>
	static bool[] paramParticleEnabled = new bool[] {
		true, true, true, false
	};
	static int[] paramCoreParticleCount = new int[] {
		48, 24, 12, 0
	};
	static int[] paramCoreParticleSpeed = new int[] {
		24, 12, 6, 0
	};
	static int[] paramShellParticleSpeed = new int[] {
		22, 10, 5, 0
	};

	public void Enable(NotePressedGrade grade, GameSceneLongNote referenceNote){
		// When note effects are off globally, nothing changes and effectEnabled stays false.
		if (!GameSceneEffectManager.instance.enableNoteEffect) {
			return;
		}
		effectEnabled = true;

		coreParticleSystem.gameObject.SetActive (paramParticleEnabled [(int)grade]);
		shellParticleSystem.gameObject.SetActive (paramParticleEnabled [(int)grade]);

		coreParticleSystem.maxParticles = paramCoreParticleCount [(int)grade];
		coreParticleSystem.emissionRate = paramCoreParticleCount [(int)grade];
		coreParticleSystem.startSpeed = paramCoreParticleSpeed [(int)grade];
		shellParticleSystem.startSpeed = paramShellParticleSpeed [(int)grade];

		// Two shell particles burst at the start, matching the burst Disable emits at the end.
		shellParticleSystem.Emit (2);

		foreach (ParticleSystem particleSystem in particleSystems) {
			particleSystem.enableEmission = true;
		}
		this.referenceNote = referenceNote;
	}

	void Update(){
		if(referenceNote == null || 
			referenceNote.state == GameSceneLongNote.State.Idle){
			if (effectEnabled) {
				Disable ();
			}
		}
	}

	public void Disable(){
		if (!effectEnabled) {
			return;
		}
		effectEnabled = false;
		referenceNote = null;
		foreach (ParticleSystem particleSystem in particleSystems) {
			particleSystem.enableEmission = false;
		}
		if (GameSceneEffectManager.instance.enableNoteEffect) {
			shellParticleSystem.Emit (2);
		}
	}

}
