/*
 * Shows the player's friend list in a scroll view, sorted with pending friends first and laid out
 * top-down with separators, using a reusable pool of list items. Updates that arrive while the
 * panel is inactive or another menu panel is open are stored and applied by Update once no panel
 * is open. Adding a friend chains number input, player-name lookup, confirmation and an add
 * request, and the friend list returned by that request redraws the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using FacebookInterface;

public class FriendPanel : MonoBehaviour {

	public GameObject listItemPrefab;
	public UILabel countLabel;
	public GameObject shareButtonForAndroidObject;
	public GameObject shareButtonForIOSObject;
	public GameObject emptyView;
	public UILabel emptyViewCountLabel;
	public UIScrollView scrollView;
	public Transform friendListItemHolderTransform;
	public Transform pendingSeparatorTransfrom;
	public Transform friendSeparatorTransfrom;
	public Transform addFriendSeparatorTransform;
	/// <summary>
	/// Pool of list item instances that only grows; items past the current friend count are
	/// cleared, not destroyed.
	/// </summary>
	List<FriendListItem> listItems;

	void Start() {
		// The Android share button is shown and the iOS one hidden on every platform.
		shareButtonForAndroidObject.SetActive(true);
		shareButtonForIOSObject.SetActive(false);
	}

	/// <summary>
	/// Latest deferred friend list; a newer deferred call overwrites it, so only the last one is
	/// applied.
	/// </summary>
	List<Friend> friendsForPendingUpdate;

	void Update () {
		// update friend list if pending
		if (friendsForPendingUpdate != null) {
			if (!MenuSceneUI.instance.panelManager.IsAnyPanelActive()) {
				UpdateFriendList(friendsForPendingUpdate);
				friendsForPendingUpdate = null;
			}
		}
	}

	public void UpdateFriendList(List<Friend> friends) {
		if (!isActiveAndEnabled || MenuSceneUI.instance.panelManager.IsAnyPanelActive()) {
			friendsForPendingUpdate = friends;
			return;
		}
		
		// cache List<FriendListItem>
		if (listItems == null) {
			listItems = new List<FriendListItem>();
		}

		// sort friends, pending friends first, then by time since last activity
		var sortedFriends = new List<Friend>();
		var pendingFriendCount = 0;
		// Insertion sort: each friend goes before the first sorted entry it compares less than,
		// otherwise at the end. CompareFriend never returns 0, so a friend that ties on time lands
		// after the existing equal entries.
		foreach (var friend in friends) {
			if (IsPending(friend)) {
				pendingFriendCount++;
			}
		
			var inserted = false;
			for (int i = 0; i < sortedFriends.Count; i++) {
				var sortedFriend = sortedFriends[i];
				var result = CompareFriend(friend, sortedFriend);
				if (result < 0) {
					sortedFriends.Insert(i, friend);
					inserted = true;
					break;
				}
			}
			if (!inserted) {
				sortedFriends.Add(friend);
			}
		}

		// reassign
		friends = sortedFriends;
		
		// update
		var yPos = 0f;
		// Layout runs downward from 0, with 44 units per separator and 108 per item. Example, 3
		// friends with 2 pending: pending separator at 0, items at -44 and -152, friend separator
		// at -260, third item at -304, add-friend separator at -412.
		if (pendingFriendCount > 0) {
			pendingSeparatorTransfrom.localPosition = new Vector3(0, -yPos, 0);
			yPos += 44f;
			pendingSeparatorTransfrom.gameObject.SetActive(true);
		} else {
			pendingSeparatorTransfrom.gameObject.SetActive(false);
		}
		
		// Only non-pending friends are counted against the limit.
		var addedFriendCount = friends.Count - pendingFriendCount;
		countLabel.text = addedFriendCount + "FRIEND_PANEL_LABEL" + GlobalVariables.player.friendLimit;
		emptyViewCountLabel.text = "FRIEND_PANEL_LABEL" + GlobalVariables.player.friendLimit;

		if (friends.Count == 0) {
			emptyView.SetActive(true);
			scrollView.gameObject.SetActive(false);
		} else {
			emptyView.SetActive(false);
			scrollView.gameObject.SetActive(true);
			// With no pending friends the friend separator heads the list; otherwise it is placed
			// just after the last pending item further down.
			if (pendingFriendCount == 0) {
				friendSeparatorTransfrom.localPosition = new Vector3(0, -yPos, 0);
				yPos += 44f;
			}

			for (int i = 0; i < friends.Count; i++) {
				FriendListItem listItem = null;
				// Creates an item only when the pool holds fewer than i + 1 entries, then parents
				// it under the holder and links it to this panel and scroll view.
				if (listItems.Count - 1 < i) {
					GameObject instance = GameObject.Instantiate(listItemPrefab) as GameObject;
					instance.transform.parent = friendListItemHolderTransform;
					instance.transform.localScale = Vector3.one;
					listItem =  instance.GetComponent<FriendListItem> ();
					listItem.friendPanel = this;
					listItem.dragScrollView.scrollView = scrollView;
					listItems.Add(listItem);
				}
				listItem = listItems[i];
				listItem.transform.localPosition = new Vector3(0, -yPos, 0);
				yPos += 108f;
				listItem.SetFriend(friends[i]);

				if (pendingFriendCount != 0 && pendingFriendCount == i + 1) {
					friendSeparatorTransfrom.localPosition = new Vector3(0, -yPos, 0);
					yPos += 44f;
				}
			}
			// Extra pooled items left from a longer earlier list are emptied with a null friend.
			for (int i = friends.Count; i < listItems.Count; i++) {
				listItems[i].SetFriend(null);
			}
			addFriendSeparatorTransform.transform.localPosition = new Vector3(0, -yPos, 0);
			yPos += 108f;
		}
	}
	
	public void OnShareLinkButtonPressed() {
		ShareHelper.ShareLink(Localization.Get("FRIEND_SHARE_LINK_DESCRIPTION"), "https://share.example/?id=" + GlobalVariables.player.displayId);
	}

	public void OnAddFriendButtonPressed() {
		DialogCreator.instance.CreateNumberInputDialog(Localization.Get("FRIEND_INPUT_PLAYER_ID_MESSAGE"), delegate(string input) {
			GetPlayerNameLoader playerNameLoader = GetComponent<GetPlayerNameLoader>();
			// On success the loading dialog is dismissed and the confirmation prompt is attached
			// to its dismissAction, so the prompt follows that dialog's closing.
			playerNameLoader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
				input, delegate(string playerName, Dialog dialogReference) {
					dialogReference.Dismiss();
					dialogReference.dismissAction += delegate() {
						PromptAddFriend(input, playerName);
					};
				}, delegate(ApiFailure failure, Dialog dialogReference) {
			       	ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference as Dialog,
			                failure as ApiFailure, null, true);
		        },
		        DialogCreator.instance.CreateMinorLoadingDialog());
		});
	}
	
	void PromptAddFriend(string friendId, string friendName) {
		DialogCreator.instance.CreateConfirmDialog(string.Format(Localization.Get("FRIEND_UPDATING_PROMPT"), friendName),
			delegate {
				AddFriend(friendId, "add_friend");
			});
	}

	/// <summary>
	/// Pending friends sort before the others, then smaller timeSinceLastActivity comes first.
	/// Arguments are cast to Friend, so any other type throws InvalidCastException.
	/// </summary>
	static int CompareFriend(object a, object b) {
		if (IsPending(a) && !IsPending(b)) {
			return -1;	
		} else if (!IsPending(a) && IsPending(b)) {
			return 1;
		} else if (((Friend)a).timeSinceLastActivity < ((Friend)b).timeSinceLastActivity) {
			return -1;
		} else {
			return 1;
		}
	}

	static bool IsPending(object f) {
		// Both Pending and Added statuses count as pending.
		return ((Friend)f).status == Friend.Status.Pending || ((Friend)f).status == Friend.Status.Added;
	}

	void AddFriend(string displayId, string action) {
		Dialog loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();

		SkyLogger.Log("AddFriend:" + action);

		AddFriendLoader addFriendLoader = GetComponent<AddFriendLoader>();
		addFriendLoader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
			displayId, action, OnAddFriendSuccess, (failure, dialogReference) => {
				ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference as Dialog,
			                failure as ApiFailure, null, true);
		        }, loadingDialog);
	}
	
	/// <summary>
	/// Rebuilds the panel from the full friend list in the response, then closes the loading
	/// dialog.
	/// </summary>
	void OnAddFriendSuccess(List<SimpleJSON.JSONNode> friendJsons, List<SimpleJSON.JSONNode> friendEventJsons, Dialog dialogReference) {
		var friendList = new List<Friend>();
		foreach (var json in friendJsons) {
			Friend friend = Friend.CreateFromJson(json);
			friendList.Add(friend);
		}
		UpdateFriendList(friendList);
		dialogReference.Dismiss();
	}
}
