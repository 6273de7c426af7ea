/*
 * Draws the running combo count as up to four digit sprites under a caption, re-laid out every
 * frame from the shared score counter. Combos below five are hidden. Otherwise the number of
 * digits picks a centred layout, and any change in the combo restarts a vertical offset y that
 * falls back to zero. In multiplayer, the digit colour set follows whether the player leads or
 * trails the opponent, and a direct swing between losing and winning starts the flash animator.
 */
using UnityEngine;

public class GameSceneComboDisplay: MonoBehaviour
{
    public SpriteRenderer captionRenderer;
    /// <summary>
    /// The four digit slots run from thousands at index 0 to ones at index 3. digitSprites holds
    /// three sets of ten, indexed as set * 10 + digit.
    /// </summary>
    public SpriteRenderer[] renderers;
    public Transform captionTransform;
    public Transform[] rendererTransforms;
    public Vector3 captionPosition;
    public Vector3[] rendererPositions;
    public Sprite[] digitSprites;
    public GameSceneComboDisplayFlashAnimator flashAnimator;
    /// <summary>
    /// Combo value and colour set from the previous frame, compared against the current ones to
    /// detect changes.
    /// </summary>
    int lastCombo;
    int lastSetIndex; // 0: losing; 1: neutral; 2: winning
    /// <summary>
    /// Vertical offset shared by the caption and the digits. It is set to 0.5 when the combo
    /// changes and reduced by one unit per second down to 0.
    /// </summary>
    public float y = 0f;

    void Awake()
    {
        // Only the Normal memory profile loads the flash sprite. Any other profile deactivates the
        // flash object instead.
        switch(GlobalVariables.GetMemoryProfile())
        {
            case GlobalVariables.MemoryProfile.Normal:
                flashAnimator.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("image_combo_box_32");
                break;
            default:
                flashAnimator.gameObject.SetActive(false);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        GameSceneScoreCounter scoreCounter = GameSceneGameManager.instance.scoreCounter;
        int combo = scoreCounter.combo;
        // Streaks below five count as zero, which falls through to the final branch that hides
        // every renderer.
        if (combo < 5)
        {
            combo = 0;
        }

        if (combo >= 1000)
        {
            // Each layout centres the visible digits one unit apart: four digits at -1.5 to 1.5,
            // three at -1 to 1, two at ±0.5 and one at 0. Unused leading slots are disabled, and
            // the caption sits at 1.2 plus half the offset.
            captionPosition.x = 0f;
            captionPosition.y = (y * 0.5f) + 1.2f;
            rendererPositions[0].x = -1.5f;
            rendererPositions[0].y = y;
            rendererPositions[1].x = -0.5f;
            rendererPositions[1].y = y;
            rendererPositions[2].x = 0.5f;
            rendererPositions[2].y = y;
            rendererPositions[3].x = 1.5f;
            rendererPositions[3].y = y;
            captionRenderer.enabled = true;
            captionTransform.localPosition = captionPosition;
            rendererTransforms[0].localPosition = rendererPositions[0];
            renderers[0].enabled = true;
            rendererTransforms[1].localPosition = rendererPositions[1];
            renderers[1].enabled = true;
            rendererTransforms[2].localPosition = rendererPositions[2];
            renderers[2].enabled = true;
            rendererTransforms[3].localPosition = rendererPositions[3];
            renderers[3].enabled = true;
        }
        else if (combo >= 100)
        {
            captionPosition.x = 0f;
            captionPosition.y = (y * 0.5f) + 1.2f;
            rendererPositions[1].x = -1f;
            rendererPositions[1].y = y;
            rendererPositions[2].x = 0f;
            rendererPositions[2].y = y;
            rendererPositions[3].x = 1f;
            rendererPositions[3].y = y;
            captionRenderer.enabled = true;
            captionTransform.localPosition = captionPosition;
            renderers[0].enabled = false;
            rendererTransforms[1].localPosition = rendererPositions[1];
            renderers[1].enabled = true;
            rendererTransforms[2].localPosition = rendererPositions[2];
            renderers[2].enabled = true;
            rendererTransforms[3].localPosition = rendererPositions[3];
            renderers[3].enabled = true;
        }
        else if (combo >= 10)
        {
            captionPosition.x = 0f;
            captionPosition.y = (y * 0.5f) + 1.2f;
            rendererPositions[2].x = -0.5f;
            rendererPositions[2].y = y;
            rendererPositions[3].x = 0.5f;
            rendererPositions[3].y = y;
            captionRenderer.enabled = true;
            captionTransform.localPosition = captionPosition;
            renderers[0].enabled = false;
            renderers[1].enabled = false;
            rendererTransforms[2].localPosition = rendererPositions[2];
            renderers[2].enabled = true;
            rendererTransforms[3].localPosition = rendererPositions[3];
            renderers[3].enabled = true;
        }
        else if (combo > 0)
        {
            captionPosition.x = 0f;
            captionPosition.y = (y * 0.5f) + 1.2f;
            rendererPositions[3].x = 0f;
            rendererPositions[3].y = y;
            captionRenderer.enabled = true;
            captionTransform.localPosition = captionPosition;
            renderers[0].enabled = false;
            renderers[1].enabled = false;
            renderers[2].enabled = false;
            rendererTransforms[3].localPosition = rendererPositions[3];
            renderers[3].enabled = true;
        }
        else
        {
            captionRenderer.enabled = false;
            renderers[0].enabled = false;
            renderers[1].enabled = false;
            renderers[2].enabled = false;
            renderers[3].enabled = false;
            return;
        }

        // Sprites are reassigned only when the combo value changes, so the colour set is refreshed
        // only then too.
        if (lastCombo != combo)
        {
            y = 0.5f;
            int setIndex = 1;
            if (GameSceneMultiplayerManager.instance.IsMultiplayer())
            {
                // multiplayer
                setIndex = (int) System.Math.Sign(scoreCounter.percentage - scoreCounter.foePercentage) + 1;
                // The flash fires only on a direct jump between sets 0 and 2. Passing through 1
                // updates lastSetIndex without a flash.
                if (lastSetIndex == 0 && setIndex == 2)
                {
                    flashAnimator.isWinning = true;
                    flashAnimator.enabled = true;
                }
                else if (lastSetIndex == 2 && setIndex == 0)
                {
                    flashAnimator.isWinning = false;
                    flashAnimator.enabled = true;
                }
                lastSetIndex = setIndex;
            }
            // Example: combo 347 gives 347/1000 = 0, 347%1000/100 = 3, 347%100/10 = 4 and 347%10 =
            // 7. With set 1, the ones slot uses sprite 17.
            renderers[0].sprite = digitSprites[setIndex * 10 + combo / 1000];
            renderers[1].sprite = digitSprites[setIndex * 10 + combo % 1000 / 100];
            renderers[2].sprite = digitSprites[setIndex * 10 + combo % 100 / 10];
            renderers[3].sprite = digitSprites[setIndex * 10 + combo % 10];
        }

        // The decay runs after the positions were written, so this frame's layout used the offset
        // before the reduction.
        y -= Time.deltaTime * 1f;
        if (y < 0f)
        {
            y = 0f;
        }
        lastCombo = combo;
    }
}
