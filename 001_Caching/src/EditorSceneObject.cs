/*
 * Base for world children that are told when the world's x scale changes.
 */
using UnityEngine;


public abstract class EditorSceneObject : MonoBehaviour
{
	public abstract void OnWorldScaleChanged (float scaleX);
}
