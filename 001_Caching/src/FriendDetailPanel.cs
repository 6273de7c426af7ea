/*
 * Shows one friend's profile card and lets the player act on that friend. On start it fills the
 * labels, loads the avatar, headgear and card images through a callback-based image cache, and
 * shows or hides the buttons by the friend's status. Accept, reject and delete all run through
 * AddFriend, whose success handler rebuilds the friend list and closes the panel. The play button
 * checks the song first, then sends a challenge event and starts a matchmaking room once the
 * loading dialog closes. Two animator booleans drive showing and closing the panel, and the object
 * destroys itself after its close animation.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class FriendDetailPanel : MenuScenePanel
{
	private const string BOOL_DISMISS = "dismiss";

	private const string BOOL_TRANSITION = "transition";

	private const string SEPARATOR_CSV_VALUE = ",";

	public Friend friend;

	private Animator animator;

	public FriendPanel friendPanel;

	public UILabel nameLabel;

	public UILabel displayIdLabel;

	public UILabel levelLabel;

	public UI2DSprite avatarRenderer;

	public UI2DSprite headgearRenderer;

	public UI2DSprite cardRenderer;

	public UI2DSprite badgeRenderer;

	public GameObject challengeButtonObject;

	public GameObject deleteFriendFriendObject;

	public GameObject friendRequestButtonsObject;

	public FriendDetailPanelSongSelector songSelector;

	public FriendDetailPanelDifficultySelector diffSelector;

	protected void Start()
	{
		animator = GetComponent<Animator>();
		if (friend != null)
		{
			nameLabel.text = friend.name;
			displayIdLabel.text = friend.displayId;
			levelLabel.text = string.Empty + friend.level;
			// Each image is set inside its callback, so the renderers can stay empty until the
			// cache delivers the sprite.
			ItemImageCache.RequestItemImage(friend.cardAvatarTemplateId, delegate(Sprite sprite)
			{
				avatarRenderer.sprite2D = sprite;
			});
			ItemImageCache.RequestItemImage(friend.cardHeadgearTemplateId, delegate(Sprite sprite)
			{
				headgearRenderer.sprite2D = sprite;
			});
			ItemImageCache.RequestItemImage(friend.cardBackgroundTemplateId, delegate(Sprite sprite)
			{
				cardRenderer.sprite2D = sprite;
			});
			badgeRenderer.sprite2D = GetBadgeImage();
			// Challenging needs the same online-and-Friend check that OnChallengeButtonPressed
			// repeats.
			challengeButtonObject.SetActive(friend.isOnline && friend.status == Friend.Status.Friend);
			deleteFriendFriendObject.SetActive(friend.status == Friend.Status.Added || friend.status == Friend.Status.Friend);
			friendRequestButtonsObject.SetActive(friend.status == Friend.Status.Pending);
		}
	}

	public void OnAcceptFriendButtonPressed()
	{
		AddFriend(FriendLoader.ACTION_ACCEPT);
	}

	public void OnRejectFriendButtonPressed()
	{
		AddFriend(FriendLoader.ACTION_REJECT);
	}

	public void OnDeleteFriendButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		// Deleting sends the same reject action used for declining a request, but only after the
		// player confirms.
		ConfirmDialog confirmDialog = DialogCreator.instance.CreateConfirmDialog(string.Format(Localization.Get(Key.MenuAddFriendDeleteConfirm), friend.name), delegate
		{
			AddFriend(FriendLoader.ACTION_REJECT);
		});
		confirmDialog.isSad = true;
	}

	/// <summary>
	/// Closing works in two steps: if the challenge view is open (dismiss is true), only that view
	/// is closed; the next call clears transition.
	/// </summary>
	public void Dismiss()
	{
		if (animator.GetBool(BOOL_DISMISS))
		{
			animator.SetBool(BOOL_DISMISS, value: false);
		}
		else
		{
			animator.SetBool(BOOL_TRANSITION, value: false);
		}
	}

	public void DismissAll()
	{
		animator.SetBool(BOOL_DISMISS, value: false);
		animator.SetBool(BOOL_TRANSITION, value: false);
	}

	public void OnChallengeButtonPressed()
	{
		if (friend.isOnline && friend.status == Friend.Status.Friend)
		{
			// Toggles the challenge view, so pressing the button again closes it.
			animator.SetBool(BOOL_DISMISS, !animator.GetBool(BOOL_DISMISS));
		}
	}

	public void OnPlayButtonPressed()
	{
		string roomName = RandomStringHelper.Generate();
		int songId = songSelector.GetSongId();
		int selectedDifficulty = diffSelector.selectedDifficulty;
		// A song with no progress entry, or a difficulty that is not unlocked, only plays the
		// negative sound and returns.
		PlayerSongProgress playerSongProgress = GlobalVariables.songProgresses[songId];
		if (playerSongProgress == null || !playerSongProgress.IsUnlocked(selectedDifficulty))
		{
			SoundEffectPlayer.instance.PlayNegativeButtonSfx();
			return;
		}
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		// If song files are missing, the player is offered a download instead, and the game does
		// not play. Menu music stops while the download dialog is open and resumes when it closes.
		if (!GlobalVariables.GetSongMetaData(songId).IsAllResourcesAvailable())
		{
			string message = string.Format(Localization.Get(Key.DownloadConfirmMessage), new object[0]);
			DialogCreator.instance.CreateConfirmDialog(message, delegate
			{
				MenuSceneMusicPlayer.instance.shouldStopMusic = true;
				DialogCreator.instance.CreateDownloadDialog(GlobalVariables.GetSongMetaData(songId).GetIncompletedDownloadTasks(), delegate
				{
					MenuSceneMusicPlayer.instance.shouldStopMusic = false;
				});
			});
			return;
		}
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		CreateFriendEventLoader friendEventLoader = GetComponent<CreateFriendEventLoader>();
		int playerId = GlobalVariables.GetPlayerId();
		string accessToken = GlobalVariables.GetAccessToken();
		string displayId = friend.displayId;
		string packetNumber = EventLoader.DEFAULT_PACKET_NUMBER;
		// Builds the body as songId,difficulty,roomName; for example song 12, difficulty 2 and
		// room "abc" give "12,2,abc".
		string packetBody = string.Empty + songId + SEPARATOR_CSV_VALUE + selectedDifficulty + SEPARATOR_CSV_VALUE + roomName;
		friendEventLoader.StartLoading(playerId, accessToken, displayId, packetNumber, packetBody, delegate(long friendEventId, List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference)
		{
			// Matchmaking is added to the dialog's dismiss action before Dismiss is called, so it
			// starts only after the loading dialog has closed.
			dialogReference.dismissAction += delegate
			{
				MenuScenePhotonManager2.instance.StartMatchingForCasualFriendHost(songId, selectedDifficulty, roomName, friendEventId);
			};
			dialogReference.Dismiss();
		}, delegate(ApiFailure failure, Dialog dialogReference)
		{
			ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, null, true);
		}, dialog);
	}

	public void DoNothing()
	{
	}

	public Sprite GetBadgeImage()
	{
		// An empty badge and any unmatched badge string both give null, which leaves the badge
		// renderer blank.
		if (friend.badge.Length == 0)
		{
			return null;
		}
		if (friend.badge.Equals("ranking_top_001"))
		{
			return BadgeIconHolder.rankingGoldIcon;
		}
		if (friend.badge.Equals("ranking_top_002"))
		{
			return BadgeIconHolder.rankingSilverIcon;
		}
		if (friend.badge.Equals("ranking_top_003"))
		{
			return BadgeIconHolder.rankingBronzeIcon;
		}
		if (friend.badge.Equals("ranking_top_100"))
		{
			return BadgeIconHolder.rankingTop100Icon;
		}
		return null;
	}

	private void AddFriend(string action)
	{
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		SkyLogger.Log("FRIEND : Add friend -> " + action);
		GetComponent<AddFriendLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), friend.displayId, action, OnAddFriendSuccess, delegate(ApiFailure failure, Dialog dialogReference)
		{
			if (dialogReference != null)
			{
				// Whether the request succeeds or fails, closing the dialog also closes this panel
				// through DismissAll.
				dialogReference.dismissAction += DismissAll;
			}
			ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, null, true);
		}, dialog);
	}

	private void OnAddFriendSuccess(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference)
	{
		List<Friend> friends = new List<Friend>();
		foreach (JSONNode friendJson in friendJsons)
		{
			Friend listedFriend = Friend.CreateFromJson(friendJson);
			friends.Add(listedFriend);
		}
		if (dialogReference != null)
		{
			dialogReference.dismissAction += DismissAll;
			dialogReference.Dismiss();
		}
		// The list is rebuilt from the server reply, but only if a parent friend panel was
		// assigned.
		if (friendPanel != null)
		{
			friendPanel.UpdateFriendList(friends);
		}
	}

	public override void HandleBackButton()
	{
		OnDismissButtonPressed();
	}

	public void OnDismissButtonPressed()
	{
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
		Dismiss();
	}

	public void OnDismissAnimationCompleted()
	{
		// Invoke finds the method by its name string, so renaming
		// OnDismissAnimationCompletedDelayed stops the destroy. The 0.1 second delay lets the
		// close animation finish first.
		Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
	}

	private void OnDismissAnimationCompletedDelayed()
	{
		Object.Destroy(base.gameObject);
	}
}
