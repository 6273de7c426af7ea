/*
 * Fades two audio sources in while show is true and out while it is false. Their volume is the
 * fade times the saved minor sound volume, which is read on enable.
 */
using UnityEngine;

public class TitleSceneAmbientPlayer : MonoBehaviour 
{
	public float fade;
	public AudioSource seSource;
	public AudioSource loopSource;
	public float fadeInSpeed;
	public float fadeOutSpeed;
	public bool show;
	public float preferenceVolume;
	
	void OnEnable()
	{
		fade = 0;
		seSource.enabled = true;
		loopSource.enabled = true;
		preferenceVolume = PlayerPrefs.GetFloat("soundMinor", 0.7f);
		show = true;
	}
	
	void Update()
	{
		if(show)
		{
			// Capping the time step at 0.03 stops a long frame from jumping the fade. For example,
			// a 0.1 s frame at speed 2 adds only 0.06.
			fade += Mathf.Min(Time.deltaTime, 0.03f) * fadeInSpeed;
		}
		else
		{
			fade -= Mathf.Min(Time.deltaTime, 0.03f) * fadeInSpeed;
		}
		
		fade = Mathf.Clamp01(fade);

		seSource.volume = fade * preferenceVolume;
		loopSource.volume = fade * preferenceVolume;
	}
}
