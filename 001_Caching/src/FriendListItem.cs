/*
 * One row of a friend list. SetFriend fills the name, level, card icons and online light, or hides
 * the row when given null. Update re-requests the card icons from ItemIconCache now and then while
 * a panel is open. The view button opens the friend's detail panel. AddFriend sends a request with
 * the given action, and on success the friend list from the reply is rebuilt and passed to
 * friendPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FriendListItem : MonoBehaviour
{
    public const int height = 108;

    public Friend friend;
    public FriendPanel friendPanel;

    public UILabel nameLabel;
    public UILabel levelLabel;

    public UI2DSprite avatarRenderer;
    public UI2DSprite headgearRenderer;
    public UI2DSprite cardRenderer;

    public UI2DSprite onlineLightRenderer;
    public UIDragScrollView dragScrollView;

    public bool visible;

    void Update()
    {
        // Random.Range with int arguments excludes the upper bound, so this is 0 to 9. Each row
        // refreshes about one frame in ten on average, and rows don't all refresh on the same
        // frame.
        if (UnityEngine.Random.Range(0, 10) == 0)
        {
            // The refresh is skipped with no friend set, when the card sprite isn't visible, or
            // when no panel is active.
            if (friend != null && cardRenderer.isVisible && MenuSceneUI.instance.panelManager.IsAnyPanelActive())
            {
                ItemIconCache.Refresh(friend.cardAvatarTemplateId, avatarRenderer);
                ItemIconCache.Refresh(friend.cardHeadgearTemplateId, headgearRenderer);
                ItemIconCache.Refresh(friend.cardBackgroundTemplateId, cardRenderer);
            }
        }
    }

    public void SetFriend(Friend friend)
    {
        this.friend = friend;

        // A null friend still clears this.friend before the row is deactivated.
        if (friend != null)
        {
            nameLabel.text = friend.name;
            // For example, level 7 is shown as "LV.7".
            levelLabel.text = "LV." + friend.level;

            ItemIconCache.Request(friend.cardAvatarTemplateId, avatarRenderer);
            ItemIconCache.Request(friend.cardHeadgearTemplateId, headgearRenderer);
            ItemIconCache.Request(friend.cardBackgroundTemplateId, cardRenderer);

            onlineLightRenderer.enabled = friend.isOnline;

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnViewButtonPressed()
    {
        // Outside a scene that has a MenuSceneUI instance, the press does nothing.
        if (MenuSceneUI.instance != null)
        {
            MenuSceneUI.instance.panelManager.OpenFriendDetailPanel(friendPanel, friend);
        }
    }

    void AddFriend(string action)
    {
        SkyLogger.Log("Add Friend Request : " + action);
        // The action string is passed through unchanged, and the friend is identified by displayId
        // rather than by an internal id.
        GetComponent<AddFriendLoader>().StartLoading(
            GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
            friend.displayId, action,
            OnAddFriendSuccess,
            null, null);
    }

    void OnAddFriendSuccess(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference)
    {
        List<Friend> updatedFriends = new List<Friend>();
        foreach (JSONNode jsonNode in friendJsons)
        {
            Friend friend = Friend.CreateFromJson(jsonNode);
            updatedFriends.Add(friend);
        }

        // Only the friend part of the reply is used. The friend events returned alongside it are
        // not passed on.
        friendPanel.UpdateFriendList(updatedFriends);
    }
}
