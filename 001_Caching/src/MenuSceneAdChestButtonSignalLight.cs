/*
 * Flashes a light on the ad chest button on a four-second cycle while the holder is fully shown.
 */
using UnityEngine;

public class MenuSceneAdChestButtonSignalLight : MonoBehaviour
{
    public MenuSceneAdChestButtonHolder holder;
    public UI2DSprite renderer;
    public float elapsedTime;

    private void Enable()
    {
        elapsedTime = 0f;
    }

    private void Update()
    {
        // The timer wraps every 4 s while the button is fully shown, and resets to zero while it
        // is moving or hidden.
        if(holder.current == 1f)
        {
            elapsedTime += Time.deltaTime;
            if(elapsedTime > 4f)
            {
                elapsedTime -= 4f;
            }
        } else
        {
            elapsedTime = 0f;
        }

        float alpha = 0f;
        if(2f < elapsedTime && elapsedTime <= 4f)
        {
            // Dark for the first 2 s, then the light jumps to full and fades as cos((t-2)·π/4). At
            // t = 3, alpha ≈ 0.71, and it reaches 0 at t = 4.
            alpha = Mathf.Cos((elapsedTime - 2f) * 3.14159274f / 4f);
        }
        renderer.alpha = alpha;
    }
}
