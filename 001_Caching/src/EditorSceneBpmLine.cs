/*
 * Each frame, tints the line's sprite red when it is main, otherwise white.
 */
using UnityEngine;

public class EditorSceneBpmLine : MonoBehaviour
{
    public bool isMain;
    public SpriteRenderer spriteRenderer;

    void Update()
    {
        spriteRenderer.color = isMain ? Color.red : Color.white;
    }
}
