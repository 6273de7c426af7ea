/*
 * An empty component whose only effect is to need a UIInput.
 */
using UnityEngine;

/// <summary>
/// Unity adds a UIInput when this is attached without one.
/// </summary>
[RequireComponent(typeof(UIInput))]
public class UIInputOnGUI : MonoBehaviour
{
}
