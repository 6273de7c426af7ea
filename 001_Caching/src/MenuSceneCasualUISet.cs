using System.Collections.Generic;
using DataTrans;
using UnityEngine;

/// <summary>
/// Casual-mode song grid: builds and refreshes song items, culls off-screen rows and gates random
/// matching on downloads and stamina.
/// </summary>
public class MenuSceneCasualUISet : MenuSceneUISet
{
    public const int SONG_ITEM_HEIGHT = 470;

    /// <summary>
    /// Keyed by song id so repeated population reuses existing items instead of instantiating
    /// duplicates.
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
        // Culling runs only when enabled and only when the scroll position changed since the last
        // pass.
        if (!disableOutsideSongItems)
        {
            return;
        }
        float num = scrollViewTransform.localPosition.y;
        if (scrollViewLastY == num)
        {
            return;
        }
        // Visible band widened by one item height (470) above the top so a partially visible row
        // stays active.
        float num2 = num - 470f;
        float num3 = num + scrollViewTransform.GetComponent<UIPanel>().height;
        foreach (KeyValuePair<int, MenuSceneSongItem> current in songItems)
        {
            // Rows sit at negative local y, so negate to compare against the scroll offset.
            float num5 = -current.Value.transform.localPosition.y;
            if (num5 < num2 || num5 > num3)
            {
                current.Value.gameObject.SetActive(false);
            }
            else
            {
                current.Value.gameObject.SetActive(true);
            }
        }
        // Recorded after culling; PopulateSongItems resets it to negative infinity to force a full
        // pass next frame.
        scrollViewLastY = num;
    }

    public void OnPlayerUpdate()
    {
        // Zero or negative token counts hide the label instead of showing a number.
        if (GlobalVariables.player.songToken <= 0)
        {
            songTokenLabel.gameObject.SetActive(false);
            return;
        }
        songTokenLabel.gameObject.SetActive(true);
        songTokenLabel.text = string.Empty + GlobalVariables.player.songToken;
    }

    /// <summary>
    /// Safe to call repeatedly: new ids get an item, existing ones are only restyled and
    /// repositioned in sorted order.
    /// </summary>
    public void PopulateSongItems()
    {
        if (songItems == null)
        {
            songItems = new Dictionary<int, MenuSceneSongItem>();
        }
        List<SongMetaData> list = SongSortingHelper.EvaluateSortedSongMetaList();
        int num = 0;
        foreach (SongMetaData current in list)
        {
            MenuSceneSongItem menuSceneSongItem = null;
            if (songItems.ContainsKey(current.id))
            {
                menuSceneSongItem = songItems[current.id];
            }
            else
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(songItemPrefab);
                gameObject.transform.parent = songItemHolderTransform;
                gameObject.transform.localScale = Vector3.one;
                menuSceneSongItem = gameObject.GetComponent<MenuSceneSongItem>();
                menuSceneSongItem.listener += OnSongSelected;
                menuSceneSongItem.songMetaData = current;
                // Uses the cached name image when present, otherwise falls back to a text label;
                // the unused one is destroyed.
                Sprite songCoverSprite = SongSmallNameImageCache.Get(current.id);
                if (songCoverSprite != null)
                {
                    menuSceneSongItem.nameRenderer.sprite2D = songCoverSprite;
                    UnityEngine.Object.Destroy(menuSceneSongItem.nameLabel);
                }
                else
                {
                    UnityEngine.Object.Destroy(menuSceneSongItem.nameRenderer);
                    menuSceneSongItem.nameLabel.text = current.name;
                }
                songItems.Add(current.id, menuSceneSongItem);
            }
            if (GlobalVariables.IsSongUnlocked(current.id))
            {
                menuSceneSongItem.coverRenderer.color = Color.white;
                // Indexes songProgresses directly, so every unlocked song id must have an entry
                // there.
                menuSceneSongItem.newRenderer.gameObject.SetActive(GlobalVariables.songProgresses[current.id].isNew());
                menuSceneSongItem.bookmarkObject.SetActive(GlobalVariables.IsSongBookmarked(current.id));
                menuSceneSongItem.lockRenderer.enabled = false;
            }
            else
            {
                // Locked songs are dimmed to 40% grey with new and bookmark badges hidden.
                menuSceneSongItem.coverRenderer.color = new Color(0.4f, 0.4f, 0.4f, 1f);
                menuSceneSongItem.newRenderer.gameObject.SetActive(false);
                menuSceneSongItem.bookmarkObject.SetActive(false);
                menuSceneSongItem.lockRenderer.enabled = true;
            }
            // Four columns: item 9 lands at column 1, row 2, so local position (385, -940).
            int num3 = num % 4;
            int num4 = num / 4;
            num++;
            menuSceneSongItem.transform.localPosition = new Vector3(385 * num3, -470 * num4);
        }
        // Forces Update to re-cull on the next frame even if the scroll view has not moved.
        scrollViewLastY = float.NegativeInfinity;
    }

    public void UpdateSignalLights(Dictionary<int, byte> data)
    {
        foreach (KeyValuePair<int, MenuSceneSongItem> current in songItems)
        {
            int key = current.Key;
            MenuSceneSongItem value = current.Value;
            // Songs absent from the data get light value 0.
            byte lightValue = 0;
            if (data.ContainsKey(key))
            {
                lightValue = data[key];
            }
            value.SetSignalLights(lightValue);
        }
    }

    public void OnSongSelected(MenuSceneSongItem item)
    {
        // Ignores taps while another panel is open.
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
        // Flag is read and cleared when the dismiss animation finishes, choosing which callback
        // MenuSceneUI gets.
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
            dismissingForArena = false;
            return;
        }
        MenuSceneUI.instance.OnCasualUISetDismissed();
    }

    public void OnJoinRandomButtonPressed()
    {
        // Rebuilt on every press; the download dialog later receives this same list.
        incompletedTaskForJoinRandom = new List<FileDownloader.Task>();
        foreach (SongMetaData current in GlobalVariables.SongMetaDatas)
        {
            int num3 = current.id;
            if (GlobalVariables.IsSongUnlocked(num3))
            {
                incompletedTaskForJoinRandom.AddRange(current.GetIncompletedDownloadTasks());
            }
        }
        // Missing files take priority over the stamina check; matching starts only when nothing is
        // missing and stamina is above zero.
        if (incompletedTaskForJoinRandom.Count > 0)
        {
            // Bytes to megabytes rounded, e.g. 5,767,168 bytes gives 5.5, rounded to 6.
            int sizeInMegabytes = Mathf.RoundToInt(FileDownloader.EvalauateTotalSizeInByte(incompletedTaskForJoinRandom) / 1048576f);
            string message = string.Format(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(266322)), sizeInMegabytes);
            DialogCreator.instance.CreateConfirmDialog(message, OnDownloadResourcesForJoinRandomRequested, null);
            return;
        }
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
        // Music is held stopped for the duration of the download dialog and released on dismiss.
        MenuSceneMusicPlayer.instance.shouldStopMusic = true;
        DialogCreator.instance.CreateDownloadDialog(incompletedTaskForJoinRandom, OnDownloadDialogDismissed);
    }

    private void OnDownloadDialogDismissed()
    {
        MenuSceneMusicPlayer.instance.shouldStopMusic = false;
    }
}
