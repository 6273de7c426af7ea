/*
 * Draws a player card: avatar, headgear and background images fetched through ItemImageCache, a
 * ranking badge, and the player's name. Whoever sets player also raises needUpdate, and the next
 * Update redraws once and clears the flag. Images arrive through the three sprite-loaded
 * callbacks, and each callback only assigns its sprite to the matching renderer. With no player,
 * every renderer and label is emptied.
 */
using UnityEngine;

public class UICard : MonoBehaviour
{
    public Player player;
    public bool needUpdate;

    public int displayingAvatarId;
    public int displayingHeadgearId;
    public int displayingBackgroundId;

    public UI2DSprite avatarRenderer;
    public UI2DSprite headgearRenderer;
    public UI2DSprite backgroundRenderer;
    public UI2DSprite badgeRenderer;

    public UILabel nameLabel;
    public UILabel levelLabel;

    public LocalSpriteReader avatarReader;
    public LocalSpriteReader headgearReader;
    public LocalSpriteReader backgroundReader;

    void Update ()
    {
        if (needUpdate) {
            if (player != null) {
                // An image is requested when its id differs from the one recorded as displayed, or
                // when the cache already holds it, so a cached image is requested again on each
                // redraw.
                if (player.cardAvatarTemplateId != displayingAvatarId || ItemImageCache.IsCached (player.cardAvatarTemplateId))
                    ItemImageCache.RequestItemImage (player.cardAvatarTemplateId, OnAvatarSpriteLoaded);

                if (player.cardHeadgearTemplateId != displayingHeadgearId || ItemImageCache.IsCached (player.cardHeadgearTemplateId))
                    ItemImageCache.RequestItemImage (player.cardHeadgearTemplateId, OnHeadgearSpriteLoaded);

                if (player.cardBackgroundTemplateId != displayingBackgroundId || ItemImageCache.IsCached (player.cardBackgroundTemplateId))
                    ItemImageCache.RequestItemImage (player.cardBackgroundTemplateId, OnBackgroundSpriteLoaded);

                // badgeRenderer is optional, and cards without one skip the badge.
                if (badgeRenderer != null) {
                    badgeRenderer.sprite2D = GetBadgeImage ();
                }

                nameLabel.text = player.name;
                // The level label is set to empty in both branches.
                levelLabel.text = string.Empty;
            } else {
                avatarRenderer.sprite2D = null;
                headgearRenderer.sprite2D = null;
                backgroundRenderer.sprite2D = null;

                if (badgeRenderer != null) {
                    badgeRenderer.sprite2D = null;
                }

                nameLabel.text = string.Empty;
                levelLabel.text = string.Empty;
            }

            needUpdate = false;
        }
    }

    public void OnAvatarSpriteLoaded (Sprite sprite)
    {
        avatarRenderer.sprite2D = sprite;
    }

    public void OnHeadgearSpriteLoaded(Sprite sprite)
    {
        headgearRenderer.sprite2D = sprite;
    }

    public void OnBackgroundSpriteLoaded (Sprite sprite)
    {
        backgroundRenderer.sprite2D = sprite;
    }

    /// <summary>
    /// Maps the badge string to a ranking icon for gold, silver, bronze or top_100. An empty or
    /// unrecognised string gives null, which leaves the badge blank.
    /// </summary>
    public Sprite GetBadgeImage ()
    {
        if (player.badge.Length == 0)
            return null;
        else if (player.badge.Equals ("gold"))
            return BadgeIconHolder.rankingGoldIcon;
        else if (player.badge.Equals ("silver"))
            return BadgeIconHolder.rankingSilverIcon;
        else if (player.badge.Equals ("bronze"))
            return BadgeIconHolder.rankingBronzeIcon;
        else if (player.badge.Equals ("top_100"))
            return BadgeIconHolder.rankingTop100Icon;

        return null;
    }
}
