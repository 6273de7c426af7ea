/*
 * Plays a half-second flash that widens fast, grows taller slowly and fades out, then hides the
 * sprite and disables itself; enabling it again replays the flash.
 */
using UnityEngine;

public class GameSceneComboDisplayFlashAnimator : MonoBehaviour {

    public bool isWinning;

    private SpriteRenderer spriteRenderer;
    private Transform myTransform;
    private Vector3 scale;
    private Color color;
    private float progress;

    void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        myTransform = transform;
        scale = myTransform.localScale;
        color = spriteRenderer.color;
    }
    
    void OnEnable () {
        color.a = 0f;
        // Winning flashes white, anything else red; alpha, scale and progress reset so each enable
        // starts from zero.
        color.r = isWinning ? 1 : 1;
        color.g = isWinning ? 1 : 0;
        color.b = isWinning ? 1 : 0;
        scale.x = 0f;
        scale.y = 0f;
        progress = 0f;
    }

    void Update () {
        progress += Time.deltaTime * 2f;

        if (progress >= 1f) {
            spriteRenderer.enabled = false;
            enabled = false;
            return;
        }

        spriteRenderer.enabled = true;

        // At progress 0.5: alpha 0.75, width 1.41, height 0.5; reaching 1 ends it above.
        color.a = 1f - progress * progress;
        scale.x = 2f * Mathf.Sqrt(progress);
        scale.y = 2f * progress * progress;

        spriteRenderer.color = color;
        myTransform.localScale = scale;
    }
}
