/*
 * Builds an info panel for an arena week. Start fills reward slots in a fixed order (song, avatar
 * item, headgear item, card item) and skips any prize whose id is 0. Each filled slot shows its
 * icon, a got or locked marker from the unlock state, and a localized type label. The filled slots
 * are then centred in a row and the rest are hidden. The song's large title image loads through
 * LocalSpriteReader, which calls OnLargeNameImageLoaded.
 */
using UnityEngine;

public class ArenaRewardInfoDialog : Dialog
{
    public UI2DSprite songTitleRenderer;
    public UILabel weekNameLabel;

    public ArenaRewardInfoDialogRewardItem[] rewardItems;

    public ArenaWeek week;

    // Use this for initialization
    void Start()
    {
        LocalSpriteReader spriteReader = GetComponent<LocalSpriteReader>();
        spriteReader.listener = OnLargeNameImageLoaded;
        spriteReader.shouldClearListener = true;
        spriteReader.StartReading(GlobalVariables.GetSongMetaData(week.prizeSongId).LargeNameImageFilename);
        weekNameLabel.text = week.name.ToString();

        // index is the next free slot and ends as the count of prizes shown, at most 4.
        int index = 0;
        if (week.prizeSongId != 0)
        {
            ArenaRewardInfoDialogRewardItem rewardItem = rewardItems[index];
            SongCoverCache.Request(week.prizeSongId, rewardItem.iconRenderer);
            bool gotReward = GlobalVariables.IsSongUnlocked(week.prizeSongId);
            rewardItem.gotObject.SetActive(gotReward);
            rewardItem.lockObject.SetActive(!gotReward);
            rewardItem.typeLabel.text = Localization.Get("dialog_arena_reward_type_song");

            index++;
        }

        if (week.prizeAvatarItemId != 0)
        {
            ArenaRewardInfoDialogRewardItem rewardItem = rewardItems[index];
            int itemId = week.prizeAvatarItemId;
            ItemIconCache.Request(itemId, rewardItem.iconRenderer);
            bool gotReward = GlobalVariables.IsItemUnlocked(itemId);
            rewardItem.gotObject.SetActive(gotReward);
            rewardItem.lockObject.SetActive(!gotReward);
            Item item = GlobalVariables.items[itemId];
            // The localization key ends in the item's type, so each item type needs its own key.
            rewardItem.typeLabel.text = Localization.Get("dialog_arena_reward_type_item_" + item.type);

            index++;
        }

        if (week.prizeHeadgearItemId != 0)
        {
            ArenaRewardInfoDialogRewardItem rewardItem = rewardItems[index];
            int itemId = week.prizeHeadgearItemId;
            ItemIconCache.Request(itemId, rewardItem.iconRenderer);
            bool gotReward = GlobalVariables.IsItemUnlocked(itemId);
            rewardItem.gotObject.SetActive(gotReward);
            rewardItem.lockObject.SetActive(!gotReward);
            Item item = GlobalVariables.items[itemId];
            rewardItem.typeLabel.text = Localization.Get("dialog_arena_reward_type_item_" + item.type);

            index++;
        }

        if (week.prizeCardItemId != 0)
        {
            ArenaRewardInfoDialogRewardItem rewardItem = rewardItems[index];
            int itemId = week.prizeCardItemId;
            ItemIconCache.Request(itemId, rewardItem.iconRenderer);
            bool gotReward = GlobalVariables.IsItemUnlocked(itemId);
            rewardItem.gotObject.SetActive(gotReward);
            rewardItem.lockObject.SetActive(!gotReward);
            Item item = GlobalVariables.items[itemId];
            rewardItem.typeLabel.text = Localization.Get("dialog_arena_reward_type_item_" + item.type);

            index++;
        }

        int rewardItemCount = index;
        for (int i = 0; i < rewardItemCount; ++i)
        {
            // Slots sit 280 units apart, centred on x = 0. With 3 slots, x = -280 + 280i gives
            // -280, 0 and 280. With 1 slot it gives 0.
            rewardItems[i].transform.localPosition = new Vector3(-140 * (rewardItemCount - 1) + 280 * i, 0, 0);
            rewardItems[i].gameObject.SetActive(true);
        }
        // Hides the unused slots, so rewardItems must hold at least 4 entries or this indexing
        // fails.
        for (int i = rewardItemCount; i < 4; ++i)
        {
            rewardItems[i].gameObject.SetActive(false);
        }
    }

    void OnLargeNameImageLoaded(Sprite sprite)
    {
        // A null sprite clears the title renderer rather than keeping an older image.
        if (sprite != null)
        {
            songTitleRenderer.sprite2D = sprite;
        }
        else
        {
            songTitleRenderer.sprite2D = null;
        }
    }

    public void OnDismissButtonPressed()
    {
        Dismiss();
    }
}
