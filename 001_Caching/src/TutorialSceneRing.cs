/*
 * Scales the ring in x and y by the saved ring-size setting, defaulting to 1, on Awake;
 * UpdateDimensions reapplies ringSize after it changes.
 */
using UnityEngine;

public class TutorialSceneRing : MonoBehaviour
{
	public const float radius = 10f;
	public const float spawnRadius = 2f;
	public const float missRadius = 13f;
	
	public float ringSize;
	
	void Awake()
	{
		ringSize = PlayerPrefs.GetFloat("Settings/OutputRingSize", 1f);
		transform.localScale = new Vector3(ringSize, ringSize, 1f);
	}

	public void UpdateDimensions ()
	{
		transform.localScale = new Vector3(ringSize, ringSize, 1f);
	}
}
