/*
 * Each frame, if the world's x scale differs from last frame, passes the new scale to every
 * EditorSceneObject beneath it.
 */
using UnityEngine;


public class EditorSceneWorld : MonoBehaviour
{
	public float lastScaleX;

	private void Update ()
	{
		// lazy update
		if (lastScaleX != transform.localScale.x)
		{
			EditorSceneObject[] objects = gameObject.GetComponentsInChildren<EditorSceneObject>();
			foreach (EditorSceneObject obj in objects)
			{
				obj.OnWorldScaleChanged(transform.localScale.x);
			}
		}

		lastScaleX = transform.localScale.x;
	}
}
