/*
 * Shows a sprite on a second renderer. SetSprite fades it in over several frames, while
 * SetSpriteImmediate sets it at once. Both write proposedSprite, and Update does work only while
 * needUpdate is set.
 */
using UnityEngine;

public class PreviewBackground : MonoBehaviour
{
    public UI2DSprite secondRenderer;
    public Sprite proposedSprite;
    public bool needUpdate;

    public void SetSprite(Sprite sprite)
    {
        proposedSprite = sprite;
        needUpdate = true;
    }

    public void SetSpriteImmediate(Sprite sprite)
    {
        if (proposedSprite != null)
        {
            // The previously proposed sprite is destroyed and unused assets are unloaded before
            // the new sprite replaces it.
            Object.DestroyImmediate(proposedSprite);
            Resources.UnloadUnusedAssets();
        }
        proposedSprite = sprite;
        if (proposedSprite != null)
        {
            secondRenderer.enabled = true;
            if (secondRenderer.sprite2D != proposedSprite)
            {
                secondRenderer.sprite2D = proposedSprite;
            }
            secondRenderer.alpha = 1f;
        }
        else
        {
            secondRenderer.alpha = 0f;
            secondRenderer.enabled = false;
            secondRenderer.sprite2D = null;
        }
    }

    void Update()
    {
        if (!needUpdate)
        {
            return;
        }
        if (proposedSprite != null)
        {
            secondRenderer.enabled = true;
            if (secondRenderer.sprite2D != proposedSprite)
            {
                secondRenderer.sprite2D = proposedSprite;
            }
            float alpha = secondRenderer.alpha;
            // Fading in adds 0.5 alpha per second, and each frame's step is capped at 0.02222 s,
            // so a full fade takes at least 2 s. At 60 fps a frame adds about 0.0083. Clamp01
            // makes alpha land exactly on 1, so the equality check can stop the updates.
            alpha = Mathf.Clamp01(alpha + 0.5f * Mathf.Min(0.02222f, Time.deltaTime));
            secondRenderer.alpha = alpha;
            if (alpha == 1f)
            {
                needUpdate = false;
            }
        }
        else
        {
            float alpha = secondRenderer.alpha;
            // Fading out runs twice as fast, taking at least 1 s. Reaching 0 disables the renderer
            // and clears its sprite.
            alpha = Mathf.Clamp01(alpha - 1f * Mathf.Min(0.02222f, Time.deltaTime));
            secondRenderer.alpha = alpha;
            if (alpha == 0f)
            {
                secondRenderer.enabled = false;
                secondRenderer.sprite2D = null;
                needUpdate = false;
            }
        }
    }
}
