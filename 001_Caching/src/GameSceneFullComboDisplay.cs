/*
 * Snaps this object onto its parent's origin when it starts.
 */
using UnityEngine;

public class GameSceneFullComboDisplay : MonoBehaviour
{
    private void Start()
    {
        transform.localPosition = Vector3.zero;
    }
}
