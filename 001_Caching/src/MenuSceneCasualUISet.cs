/*
 * Builds and maintains the casual-mode song grid and its buttons. OnEnable fills the grid from the
 * sorted song list, reusing cached items by song id, and lays them out four per row. Update then
 * hides items that have scrolled out of view, but only while disableOutsideSongItems is set.
 * Dismissal is passed to MenuSceneCasualUISetAnimator, which calls back when it finishes. The
 * dismissingForArena flag then picks which MenuSceneUI callback runs. Join-random checks pending
 * downloads first, then stamina, and only then starts matching.
 */
using System.Collections.Generic;
using DataTrans;
using UnityEngine;

public class MenuSceneCasualUISet : MenuSceneUISet
{
    public const int SONG_ITEM_HEIGHT = 470;

    /// <summary>
    /// Song items keyed by song id, kept across repopulations so each song's item is instantiated
    /// once.
    /// </summary>
    private Dictionary<int, MenuSceneSongItem> songItems;

    public Transform drawSongButtonHolderTransform;

    public GameObject songItemPrefab;

    public Transform songItemHolderTransform;

    public float songItemHolderTransformLastY;

    public UILabel songTokenLabel;

    public bool dismissingForArena;

    public Transform scrollViewTransform;

    public float scrollViewLastY;

    public bool disableOutsideSongItems;

    /// <summary>
    /// Holds the tasks found by the last join-random press so the confirm callback can hand the
    /// same list to the download dialog.
    /// </summary>
    private List<FileDownloader.Task> incompletedTaskForJoinRandom;

    private void Start()
    {
    }

    private void OnEnable()
    {
        PopulateSongItems();
        OnPlayerUpdate();
    }

    private void OnDisable()
    {
    }

    private void Update()
    {
        if (!disableOutsideSongItems)
        {
            return;
        }
        // Visibility is recomputed only when the scroll position changes; PopulateSongItems sets
        // scrollViewLastY to negative infinity to force one pass.
        float scrollY = scrollViewTransform.localPosition.y;
        if (scrollViewLastY == scrollY)
        {
            return;
        }
        // The window reaches one item height above the scroll offset so partly visible rows stay
        // active. With scrollY 1000 and a panel height of 800 it spans 530 to 1800.
        float visibleTop = scrollY - SONG_ITEM_HEIGHT;
        float visibleBottom = scrollY + scrollViewTransform.GetComponent<UIPanel>().height;
        foreach (KeyValuePair<int, MenuSceneSongItem> entry in songItems)
        {
            // Items are laid out at negative y, so negating puts them in the same space as the
            // scroll offset. In that 530 to 1800 example, row 1 (470) is deactivated and row 2
            // (940) stays active.
            float itemY = -entry.Value.transform.localPosition.y;
            if (itemY < visibleTop || itemY > visibleBottom)
            {
                entry.Value.gameObject.SetActive(false);
            }
            else
            {
                entry.Value.gameObject.SetActive(true);
            }
        }
        scrollViewLastY = scrollY;
    }

    public void OnPlayerUpdate()
    {
        if (GlobalVariables.player.songToken <= 0)
        {
            songTokenLabel.gameObject.SetActive(false);
            return;
        }
        songTokenLabel.gameObject.SetActive(true);
        songTokenLabel.text = string.Empty + GlobalVariables.player.songToken;
    }

    public void PopulateSongItems()
    {
        if (songItems == null)
        {
            songItems = new Dictionary<int, MenuSceneSongItem>();
        }
        List<SongMetaData> sortedSongs = SongSortingHelper.EvaluateSortedSongMetaList();
        int itemIndex = 0;
        foreach (SongMetaData song in sortedSongs)
        {
            MenuSceneSongItem songItem = null;
            // An existing item is reused as is; its name sprite or label was set up when it was
            // created.
            if (songItems.ContainsKey(song.id))
            {
                songItem = songItems[song.id];
            }
            else
            {
                GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(songItemPrefab);
                itemObject.transform.parent = songItemHolderTransform;
                itemObject.transform.localScale = Vector3.one;
                songItem = itemObject.GetComponent<MenuSceneSongItem>();
                songItem.listener += OnSongSelected;
                songItem.songMetaData = song;
                // Whichever of the sprite renderer or the text label goes unused is destroyed, so
                // only one name display remains on the item.
                Sprite songCoverSprite = SongSmallNameImageCache.Get(song.id);
                if (songCoverSprite != null)
                {
                    songItem.nameRenderer.sprite2D = songCoverSprite;
                    UnityEngine.Object.Destroy(songItem.nameLabel);
                }
                else
                {
                    UnityEngine.Object.Destroy(songItem.nameRenderer);
                    songItem.nameLabel.text = song.name;
                }
                songItems.Add(song.id, songItem);
            }
            // Locked songs get a darkened cover and the lock icon, with the new and bookmark
            // markers hidden. Unlocked songs show the new and bookmark markers from the player's
            // progress and bookmark data.
            if (GlobalVariables.IsSongUnlocked(song.id))
            {
                songItem.coverRenderer.color = Color.white;
                songItem.newRenderer.gameObject.SetActive(GlobalVariables.songProgresses[song.id].isNew());
                songItem.bookmarkObject.SetActive(GlobalVariables.IsSongBookmarked(song.id));
                songItem.lockRenderer.enabled = false;
            }
            else
            {
                songItem.coverRenderer.color = new Color(0.4f, 0.4f, 0.4f, 1f);
                songItem.newRenderer.gameObject.SetActive(false);
                songItem.bookmarkObject.SetActive(false);
                songItem.lockRenderer.enabled = true;
            }
            // Grid position comes from the running index: index 5 gives column 1, row 1, which
            // places the item at (385, -470).
            int column = itemIndex % 4;
            int row = itemIndex / 4;
            itemIndex++;
            songItem.transform.localPosition = new Vector3(385 * column, -SONG_ITEM_HEIGHT * row);
        }
        // Forces the next Update to re-evaluate which items are visible after the layout change.
        scrollViewLastY = float.NegativeInfinity;
    }

    public void UpdateSignalLights(Dictionary<int, byte> data)
    {
        foreach (KeyValuePair<int, MenuSceneSongItem> entry in songItems)
        {
            int songId = entry.Key;
            MenuSceneSongItem songItem = entry.Value;
            // Songs with no entry in data get 0.
            byte lightValue = 0;
            if (data.ContainsKey(songId))
            {
                lightValue = data[songId];
            }
            songItem.SetSignalLights(lightValue);
        }
    }

    public void OnSongSelected(MenuSceneSongItem item)
    {
        // Taps are ignored while another panel is open.
        if (MenuSceneUI.instance.IsAnyPanelActive())
        {
            return;
        }
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        MenuSceneUI.instance.panelManager.OpenDifficultyPanel(item.songMetaData.id);
    }

    public override void Dismiss()
    {
        GetComponent<MenuSceneCasualUISetAnimator>().Dismiss();
    }

    public void DismissForArena()
    {
        // Read and cleared in OnDismissAnimationCompletedDelayed, so a later plain Dismiss goes to
        // the normal callback.
        dismissingForArena = true;
        GetComponent<MenuSceneCasualUISetAnimator>().Dismiss();
    }

    public void OnSelectedSongPanelDismissed()
    {
        SetInteractable(true);
        MenuSceneMusicPlayer.instance.Stop();
    }

    protected override void OnDismissAnimationCompletedDelayed()
    {
        base.OnDismissAnimationCompletedDelayed();
        if (dismissingForArena)
        {
            MenuSceneUI.instance.OnCasualUISetDismissedForArena();
            // Reset here so the flag only affects this one dismissal.
            dismissingForArena = false;
            return;
        }
        MenuSceneUI.instance.OnCasualUISetDismissed();
    }

    public void OnJoinRandomButtonPressed()
    {
        incompletedTaskForJoinRandom = new List<FileDownloader.Task>();
        foreach (SongMetaData song in GlobalVariables.SongMetaDatas)
        {
            if (GlobalVariables.IsSongUnlocked(song.id))
            {
                // Only unlocked songs count toward the downloads that join-random needs.
                incompletedTaskForJoinRandom.AddRange(song.GetIncompletedDownloadTasks());
            }
        }
        if (incompletedTaskForJoinRandom.Count > 0)
        {
            // The byte total is converted to whole megabytes; 15,728,640 bytes gives 15. The
            // number is then placed in a localized confirmation message.
            int sizeInMegabytes = Mathf.RoundToInt(FileDownloader.EvalauateTotalSizeInByte(incompletedTaskForJoinRandom) / 1048576f);
            string message = string.Format(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266322)), sizeInMegabytes);
            DialogCreator.instance.CreateConfirmDialog(message, OnDownloadResourcesForJoinRandomRequested, null);
            return;
        }
        // Stamina is checked only once no downloads remain, so a player missing both sees the
        // download prompt first.
        if (GlobalVariables.player.Stamina <= 0)
        {
            Recommendation replenishStaminaRecommendation = new Recommendation();
            replenishStaminaRecommendation.id = 0;
            replenishStaminaRecommendation.type = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(263322);
            replenishStaminaRecommendation.overrideDefaultTexts = false;
            DialogCreator.instance.CreateReplenishStaminaRecommendationDialog(replenishStaminaRecommendation, MenuScene.instance.ReplenishStamina, null);
            return;
        }
        MenuScenePhotonManager2.instance.StartMatchingForRandomCasual();
    }

    private void OnDownloadResourcesForJoinRandomRequested()
    {
        // Set while the download dialog is shown and cleared again by OnDownloadDialogDismissed.
        MenuSceneMusicPlayer.instance.shouldStopMusic = true;
        DialogCreator.instance.CreateDownloadDialog(incompletedTaskForJoinRandom, OnDownloadDialogDismissed);
    }

    private void OnDownloadDialogDismissed()
    {
        MenuSceneMusicPlayer.instance.shouldStopMusic = false;
    }
}
