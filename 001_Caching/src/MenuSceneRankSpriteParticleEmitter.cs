/*
 * Spawns a prefab instance every 1/rate seconds of real time, so rate 4 gives one every 0.25 s.
 * Each instance is placed at a random integer offset from this transform, within -120..119
 * horizontally and -192..191 vertically.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneRankSpriteParticleEmitter : MonoBehaviour
{
	public GameObject prefab;

	public float rate;

	public bool worldSpace;

	private float lastEmit;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		if (UnityEngine.Time.realtimeSinceStartup - lastEmit > 1f / rate)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefab);
			gameObject.transform.parent = base.transform;
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.x = UnityEngine.Random.Range(-120, 120);
			localPosition.y = UnityEngine.Random.Range(-192, 192);
			gameObject.transform.localPosition = localPosition;
			if (worldSpace)
			{
				// Reparenting keeps the world position, so the particle stays where it spawned but
				// no longer moves with the emitter.
				gameObject.transform.parent = base.transform.parent;
			}
			gameObject.SetActive(true);
			lastEmit = UnityEngine.Time.realtimeSinceStartup;
		}
	}
}
