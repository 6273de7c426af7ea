/*
 * Detects clicks on the pause button by testing the world point under the mouse against
 * DefaultUI-layer colliders, and tells GameSceneUI when this object's own collider is hit.
 */
using UnityEngine;

public class GameScenePauseButton : MonoBehaviour
{
    Collider2D[] collidersForOverlap;
    int layerMask;
    Collider2D collider;

    void Start()
    {
        // With a one-slot buffer, only one overlapping collider is checked per click.
        collidersForOverlap = new Collider2D[1];
        layerMask = 1 << LayerMask.NameToLayer("DefaultUI"); // Mask for a panel collider

        collider = GetComponent<Collider2D>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 rawPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Physics2D.OverlapPointNonAlloc(rawPos, collidersForOverlap, layerMask);

            for (int i = 0; i < collidersForOverlap.Length; i++)
            {
                if (collidersForOverlap[i] == collider)
                {
                    // The loop ignores the returned hit count, so the slot is cleared to keep this
                    // hit from being read again on a later click.
                    collidersForOverlap[i] = null;
                    GameSceneUI.instance.OnPauseButtonPressed();
                    return;
                }
            }
        }
    }
}
