/*
 * Shows a player's card avatar, headgear and background sprites. It reloads them from the item
 * caches only on frames where needUpdate is set, and it clears all three when no player is
 * assigned.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
    public Player player;
    public bool needUpdate;
    public int displayingAvatarId;
    public int displayingHeadgearId;
    public int displayingBackgroundId;
    public SpriteRenderer avatarRenderer;
    public SpriteRenderer headgearRenderer;
    public SpriteRenderer backgroundRenderer;

    protected void Update()
    {
        if (needUpdate)
        {
            if (player != null)
            {
                ItemIconCache.Request(player.cardAvatarTemplateId, avatarRenderer);
                ItemIconCache.Request(player.cardHeadgearTemplateId, headgearRenderer);
                // The background sprite is assigned inside the callback rather than here, and
                // needUpdate is reset below without waiting for it.
                ItemImageCache.RequestItemImage(player.cardBackgroundTemplateId, delegate(Sprite sprite)
                {
                    backgroundRenderer.sprite = sprite;
                });
            }
            else
            {
                avatarRenderer.sprite = null;
                headgearRenderer.sprite = null;
                backgroundRenderer.sprite = null;
            }
            needUpdate = false;
        }
    }

}
