/*
 * Shows a single friend challenge. SetFriendEvent splits the event's parameter string into song,
 * difficulty and room, then fills the labels and sprites. Update redraws the countdown every
 * frame. Accepting starts matching into the friend's room, or first offers to download any missing
 * song resources. Rejecting hands the event to the manager, which FriendEventViewManager assigns
 * when it is enabled.
 */
using UnityEngine;

public class FriendChallengeView : MonoBehaviour
{
    public FriendEventViewManager manager;
    public FriendEvent friendEvent;

    public int songId;
    public int difficulty;
    public string targetRoomName;

    public UI2DSprite coverRenderer;
    public UI2DSprite difficultyRenderer;
    public UILabel friendNameLabel;
    public UILabel countDownLabel;

    public Sprite[] diffSprites;

    public void SetFriendEvent(FriendEvent friendEvent)
    {
        this.friendEvent = friendEvent;

        // Expects "songId,difficulty,room". For example, "12,2,roomA" gives songId 12, difficulty
        // 2 and targetRoomName "roomA". A failed parse leaves 0, and fewer than three parts
        // throws.
        string[] param = friendEvent.paramString.Split(',');
        int.TryParse(param[0], out songId);
        int.TryParse(param[1], out difficulty);
        targetRoomName = param[2];

        friendNameLabel.text = friendEvent.friendName;
        SongCoverCache.Request(songId, coverRenderer);
        // Difficulty indexes diffSprites directly, so it must lie within the array's bounds.
        difficultyRenderer.sprite2D = diffSprites[difficulty];
    }

    void Update()
    {
        if (friendEvent != null)
        {
            countDownLabel.text = string.Format(Localization.Get("friend_challenge_countdown"), friendEvent.GetRemainingTime());
        }
    }

    public void OnAcceptButtonPressed()
    {
        // Matching only starts once every resource for the song is present. Otherwise the confirm
        // dialog's callback opens the download dialog.
        if (!GlobalVariables.GetSongMetaData(songId).IsAllResourcesAvailable())
        {
            string text = Localization.Get("online_need_resource");

            DialogCreator.instance.CreateConfirmDialog(text, () =>
            {
                OnDownloadResourcesRequested();
            }, null);
        }
        else
        {
            MenuScenePhotonManager2.instance.StartMatchingForCasualFriendJoin(songId, difficulty, targetRoomName, friendEvent.id);
        }
    }

    void OnDownloadResourcesRequested()
    {
        // Menu music is held stopped while the download dialog is open. The callback passed to the
        // dialog clears the flag again.
        MenuSceneMusicPlayer.instance.shouldStopMusic = true;

        DialogCreator.instance.CreateDownloadDialog(GlobalVariables.GetSongMetaData(songId).GetIncompletedDownloadTasks(), () =>
        {
            MenuSceneMusicPlayer.instance.shouldStopMusic = false;
        });
    }

    public void OnRejectButtonPressed()
    {
        manager.RejectFriendEvent(friendEvent);
    }
}
