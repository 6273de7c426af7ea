/*
 * Plays the answer sound for note hits through one AudioSource, at a volume read from PlayerPrefs
 * on enable or set by SetVolume. The note methods all call PlayClip. PlayClip does nothing at zero
 * volume, and otherwise plays each clip at most once per frame, tracked in a bitmask that Update
 * resets.
 */
using UnityEngine;


public class GameSceneAnswerSoundManager : MonoBehaviour {
	public float answerSoundVolume;
	
	
	public AudioClip[] clips;
	int sfxPlayedForThisFrame = 0;
	
	
	public AudioSource source;
	
	void OnEnable() {
		answerSoundVolume = PlayerPrefs.GetFloat("SettingsMenu_answerSoundVolume", 0.7f);
		source = GetComponent<AudioSource>();
		source.volume = answerSoundVolume;
	}
	
	public void SetVolume(float volume) {
		answerSoundVolume = volume;
		source = GetComponent<AudioSource>();
		source.volume = answerSoundVolume;
	}
	
	void Update() {
		sfxPlayedForThisFrame = 0;
	}
	
	
	public void PlayForTapNote(NotePressedGrade grade) {
		if (grade == NotePressedGrade.Perfect) {
			PlayClip(0);
		} else {
			PlayClip(0);
		}
	}
	
	public void PlayForLongNoteStart(NotePressedGrade grade) {
		if (grade == NotePressedGrade.Perfect) {
			PlayClip(0);
		} else {
			PlayClip(0);
		}
	}
	
	public void PlayForLongNoteEnd(NotePressedGrade grade) {
		if (grade == NotePressedGrade.Perfect) {
			PlayClip(0);
		} else {
			PlayClip(0);
		}
	}
	
	public void PlayForWaypointNoteBody(NotePressedGrade grade) {
		PlayClip(0);
	}
	
	public void PlayForWaypointNoteEnd(NotePressedGrade grade) {
		PlayClip(0);
	}
	
	
	
	void PlayClip(int index) {
		if(answerSoundVolume == 0) return;
		// Bit n marks clip n as already played this frame. For example, index 0 sets mask 1, so a
		// second tap in the same frame is skipped. Only indices 0 to 31 fit the int.
		if (((sfxPlayedForThisFrame >> index) & 1) != 1) {
			source.PlayOneShot(clips[index]);
			sfxPlayedForThisFrame |= 1 << index;
		}
	}
}
