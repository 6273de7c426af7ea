/*
 * Common base for the note views that the note manager places.
 */
using UnityEngine;


public abstract class EditorSceneNote : EditorSceneObject
{
}
