using UnityEngine;

/// <summary>
/// Subclasses scale their moves by travelDuration per unit of lane distance.
/// </summary>
public abstract class FakeNote : MonoBehaviour
{
	// Spawn duration i.e. the duration between spawn time to hit time
	public float spawnDuration;

	// Duration to travel between two lines
	protected float travelDuration;
}
