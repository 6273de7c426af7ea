using UnityEngine;

/// <summary>
/// Tears down the scene's heavy objects before a level change, so their sprites and textures can be
/// freed by the Resources.UnloadUnusedAssets call that follows. Only the listed objects go: the
/// caller, its exit mask and whatever still has a pending Invoke stay until the level loads.
/// </summary>
public class SceneDestroyer : MonoBehaviour
{
	public GameObject[] objectsToDestroy;

	public void DestroyScene()
	{
		if (objectsToDestroy == null)
		{
			return;
		}

		for (int i = 0; i < objectsToDestroy.Length; i++)
		{
			// A listed object may already be gone, e.g. after a second call.
			if (objectsToDestroy[i] != null)
			{
				Destroy(objectsToDestroy[i]);
			}
		}
	}
}
