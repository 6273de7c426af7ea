using UnityEngine;

/// <summary>
/// Base of the menu scene's notes.
/// </summary>
public abstract class AbstractNote : MonoBehaviour
{
}
