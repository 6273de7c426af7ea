using System.Collections.Generic;
using Facebook;
using SimpleJSON;
using UnityEngine;

public class MenuSceneProfilePanel : MenuScenePanel
{
	public UICard card;
	public UIInput nameInput;
	public UILabel displayIdLabel;
	public UILabel levelLabel;
	public ExpDisplay expDisplay;
	public Transform scrollHolderTransform;
	public GameObject scrollPrefab;
	public MenuSceneProfilePanelScroll scroll;
	public GameObject facebookButtonObject;
	public GameObject googleButtonObject;
	public Transform titleTransform;
	public Dictionary<int, MenuSceneItemButton> itemButtons;
	private Animator animator;
	
	public Item itemPromptedForPurchase; // The item being prompted for purchase, if any.
	private Player player;
	private List<ProfitSummary> profitSummariesOnPurchaseItem;
	private List<ProfitSummary> profitSummariesOnRequestTransferCode;
	private string fbUserId;
	private string fbUserName;
	private string fbString;
	/// <summary>
	/// Static, so it is created once on the first Google bind attempt and reused by every later
	/// panel instance; it captures no instance state and only shows a failure dialog.
	/// </summary>
	private static GooglePlayGameServiceManager.LoginFailureListener failureListenerOnBindToGoogle;
	private Player fetchedPlayer;
	private ApiFailure failureOnBindToFacebook;
	
	public Player GetPlayer()
	{
		return player;
	}
	
	private void Start()
	{
		// Works on a copy of the global player so avatar, headgear, background and name edits stay
		// local until the panel is dismissed and SubmitEditCard sends them.
		player = new Player();
		player.name = GlobalVariables.player.name;
		player.displayId = GlobalVariables.player.displayId;
		player.level = GlobalVariables.player.level;
		player.exp = GlobalVariables.player.exp;
		player.currentLevelExp = GlobalVariables.player.currentLevelExp;
		player.nextLevelExp = GlobalVariables.player.nextLevelExp;
		player.cardAvatarTemplateId = GlobalVariables.player.cardAvatarTemplateId;
		player.cardHeadgearTemplateId = GlobalVariables.player.cardHeadgearTemplateId;
		player.cardBackgroundTemplateId = GlobalVariables.player.cardBackgroundTemplateId;
		player.badge = GlobalVariables.player.badge;
		card.player = GetPlayer();
		card.needUpdate = true;
		
		AdaptAspectRatio();
		displayIdLabel.text = "#" + GetPlayer().displayId;
		levelLabel.text = "Lv. " + GetPlayer().level;
		itemButtons = new Dictionary<int, MenuSceneItemButton>();
		expDisplay.SetValue(GetPlayer());
		
		animator = GetComponent<Animator>();
		
		// A Facebook-bound player gets neither link button. A Google-bound player keeps the Google
		// button, which then opens achievements rather than binding, and it is shown only when the
		// Google service is enabled.
		if (GlobalVariables.playerBoundToFacebook)
		{
			facebookButtonObject.SetActive(false);
			googleButtonObject.SetActive(false);
		}
		else if (GlobalVariables.playerBoundToGoogle)
		{
			facebookButtonObject.SetActive(false);
			googleButtonObject.SetActive(GooglePlayGameServiceManager.serviceEnabled);
		}
		else
		{
			facebookButtonObject.SetActive(true);
			googleButtonObject.SetActive(GooglePlayGameServiceManager.serviceEnabled);
		}
	}
	
	private void AdaptAspectRatio()
	{
		// Base width that we are working on.
		const int baseWidth = 1152;
		const int baseHeight = 2048;
		
		float boundScreenRatio = ScreenSizeHelper.GetBoundedScreenRatio();
		// Height in base units for the current screen ratio. For example, with a bounded ratio of
		// 0.5 this is 2048 / 0.5 = 4096, so the title sits at y = 2048.
		float adjustedActualHeight = baseHeight / boundScreenRatio;
		
		// Adjust title position.
		titleTransform.localPosition = new Vector3(-1024, adjustedActualHeight / 2, 0);
	}
	
	// UI handling code.
	
	public void OnItemSelected(Item item)
	{
		// Reassigned before every change so the card always renders this panel's copy of the
		// player.
		card.player = GetPlayer();
		
		// Unlocked items are equipped only on the local copy and nothing is sent here; locked
		// items either open a purchase prompt or, if not purchasable, explain how to unlock them.
		if (GlobalVariables.IsItemUnlocked(item.id))
		{
			// Set selected equipment.
			if (item.type == Item.Type.Headgear)
			{
				GetPlayer().cardHeadgearTemplateId = item.id;
			}
			else if (item.type == Item.Type.Card)
			{
				GetPlayer().cardBackgroundTemplateId = item.id;
			}
			else if (item.type == Item.Type.Avatar)
			{
				GetPlayer().cardAvatarTemplateId = item.id;
			}
			SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		}
		else if (item.purchasable)
		{
			// Create a dialog to prompt for purchase.
			itemPromptedForPurchase = item;
			// The item is kept in a field because the purchase callback takes no arguments;
			// PurchaseItem reads it back.
			DialogCreator.instance.CreateCostDialog(item.unlockText.ToString(), item.price, PurchaseItem, OnPurchasePromptRejected);
		}
		else
		{
			// Create a dialog telling the user how to unlock the item.
			DialogCreator.instance.CreateOkDialog(item.unlockText + "\n" + Localization.Get("MENUSCENE_ITEM_UNLOCK_INSTRUCTION_TITLE"), (System.Action) null);
		}
		card.needUpdate = true;
	}
	
	/// <summary>
	/// Back and dismiss close the innermost open layer first: the item list, then name editing, and
	/// only then the panel itself, which also submits the edited card.
	/// </summary>
	public void OnDismissButtonPressed()
	{
		// Check if we can dismiss.
		if (animator.GetBool("isScrollDisplayed"))
		{
			// De-anchor list.
			animator.SetBool("isScrollDisplayed", false);
		}
		else if (animator.GetBool("isEditingName"))
		{
			animator.SetBool("isEditingName", false);
		}
		else
		{
			// Dismiss this dialog.
			animator.SetBool("isDisplayed", false);
			// Submit the edited card.
			MenuScene.instance.SubmitEditCard(GetPlayer());
		}
		SoundEffectPlayer.instance.PlayNegativeButtonSfx();
	}
	
	public void OnDismissAnimationCompleted()
	{
		// Destruction is delayed a little after the dismiss animation ends, and the object is
		// destroyed before unused assets are unloaded so its assets can be freed.
		Invoke("SetDisable", 0.1f);
	}
	
	private void SetDisable()
	{
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();
	}
	
	public void OnNameEdited()
	{
		// Strips the pipe character from the name before it is stored on the player copy and shown
		// on the card.
		nameInput.value = nameInput.value.Replace("|", string.Empty); // Filter out the default underscore thing.
		GetPlayer().name = nameInput.value;
		card.player = GetPlayer();
		card.needUpdate = true;
	}
	
	public void OnEditNameButtonPressed()
	{
		animator.SetBool("isEditingName", true);
		
		// Starts editing from the current local name, which may already differ from the saved one.
		nameInput.value = GetPlayer().name;
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
	}
	
	public void OnAvatarButtonPressed()
	{
		// Show avatar list.
		Display(Item.Type.Avatar);
		GetComponent<Animator>().SetBool("isScrollDisplayed", true);
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
	}
	
	public void OnHeadgearButtonPressed()
	{
		// Show headgear list.
		Display(Item.Type.Headgear);
		GetComponent<Animator>().SetBool("isScrollDisplayed", true);
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
	}
	
	public void OnCardButtonPressed()
	{
		// Show background list.
		Display(Item.Type.Card);
		GetComponent<Animator>().SetBool("isScrollDisplayed", true);
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
	}
	
	private void Display(Item.Type type)
	{
		// Each list button creates a new scroll instance; OnItemPanelOutCompleted destroys the one
		// held in scroll once its out animation ends.
		GameObject itemPanelObject = (GameObject) Instantiate(scrollPrefab);
		itemPanelObject.transform.parent = scrollHolderTransform;
		itemPanelObject.transform.localScale = Vector3.one;
		itemPanelObject.transform.localPosition = Vector3.zero;
		
		MenuSceneProfilePanelScroll panel = itemPanelObject.GetComponent<MenuSceneProfilePanelScroll>();
		panel.profilePanel = this;
		panel.Display(type);
		
		scroll = panel;
	}
	
	public void OnTransferCodePressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		PromptRequestTransferCode();
	}
	
	public void OnItemPanelOutCompleted()
	{
		Destroy(scroll.gameObject);
	}
	
	public override void HandleBackButton()
	{
		OnDismissButtonPressed();
	}
	
	// API access code.
	
	private void PurchaseItem()
	{
		Item item = itemPromptedForPurchase;
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		MenuScenePurchaseItemLoader loader = GetComponent<MenuScenePurchaseItemLoader>();
		
		Player player = GetPlayer();
		// The current name and equipment are sent with the purchase, so unsaved local card edits
		// go to the server along with it.
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
			player.name, player.cardAvatarTemplateId, player.cardHeadgearTemplateId, player.cardBackgroundTemplateId,
			item.id, item.price,
			OnPurchaseSuccess, OnPurchaseFailed,
			dialog);
	}
	
	private void OnPurchasePromptRejected()
	{
		itemPromptedForPurchase = null;
	}
	
	/// <summary>
	/// Raises the purchase success event.
	/// </summary>
	/// <param name="playerJson">Player's json after the purchase.</param>
	/// <param name="playerItemJsons">Player owned items' json after the purchase.</param>
	/// <param name="profitSummaryJsons">Profit summary json from the purchase.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	public void OnPurchaseSuccess(JSONNode playerJson, List<JSONNode> playerItemJsons, List<JSONNode> profitSummaryJsons, Dialog dialogReference)
	{
		// Update overall account information from.
		GlobalVariables.player.ReadJson(playerJson);
		GetPlayer().ReadJson(playerJson);
		card.player = GetPlayer();
		card.needUpdate = true;
		
		// Parse json to get owned items.
		Dictionary<int, PlayerItem> items = new Dictionary<int, PlayerItem>();
		foreach (JSONNode playerItemJson in playerItemJsons)
		{
			PlayerItem item = PlayerItem.CreateFromJson(playerItemJson);
			// Dictionary.Add throws if the response holds two entries with the same item id.
			items.Add(item.itemId, item);
		}
		// The owned-item table is replaced as a whole, not merged, so the response must list every
		// owned item.
		GlobalVariables.playerItems = items;
		
		// Parse json to get profit summaries.
		List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
		foreach (JSONNode profitSummaryJson in profitSummaryJsons)
		{
			ProfitSummary summary = ProfitSummary.CreateFromJson(profitSummaryJson);
			// Summaries that fail to parse come back as null and are skipped instead of ending the
			// loop.
			if (summary != null)
				profitSummaries.Add(summary);
		}
		profitSummariesOnPurchaseItem = profitSummaries;
		
		// Dismiss dialog.
		if (dialogReference != null)
		{
			// The summary dialog and the list refresh wait for the loading dialog to close. If no
			// dialog was passed, the summaries stay stored and are never shown.
			dialogReference.dismissAction += OnLoadingDialogDismissedOnPurchaseItemSuccess;
			dialogReference.Dismiss();
		}
	}
	
	/// <summary>
	/// Raises the loading dialog dismissed on purchase item success event.
	/// </summary>
	public void OnLoadingDialogDismissedOnPurchaseItemSuccess()
	{
		// Prompt profit summaries.
		DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnPurchaseItem, null);
		// Cleared after use so stale summaries are not shown again.
		profitSummariesOnPurchaseItem = null;
		
		// Refresh lists and menu buttons.
		scroll.Refresh();
		MenuSceneUI.instance.OnPlayerUpdate();
	}
	
	/// <summary>
	/// Raises the purchase failed event.
	/// </summary>
	/// <param name="apiFailReason">API fail reason.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	public void OnPurchaseFailed(string apiFailReason, Dialog dialogReference)
	{
		SkyLogger.Log("PurchaseCardItem failed: " + apiFailReason);
		if (dialogReference != null)
			dialogReference.Dismiss();
	}
	
	/// <summary>
	/// Prompts to start transfer code potentially charging some money.
	/// </summary>
	public void PromptRequestTransferCode()
	{
		ConfirmDialog confirmDialog = DialogCreator.instance.CreateConfirmDialog(
			Localization.Get("MENUSCENE_TRANSFER_CODE_EXPENSE_PROMPT_TITLE"),
			RequestTransferCode,
			null);
	}
	
	/// <summary>
	/// Requests transfer code.
	/// </summary>
	public void RequestTransferCode()
	{
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		RequestTransferCodeLoader loader = GetComponent<RequestTransferCodeLoader>();
		
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
			OnRequestTransferCodeSuccess, OnRequestTransferCodeFailure,
			dialog);
	}
	
	
	/// <summary>
	/// Raises the request transfer code success event.
	/// </summary>
	/// <param name="profitSummaryJsons">Profit summary json from performing the action.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	public void OnRequestTransferCodeSuccess(List<JSONNode> profitSummaryJsons, Dialog dialogReference)
	{
		// Parse json to get profit summaries.
		List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
		foreach (JSONNode profitSummaryJson in profitSummaryJsons)
		{
			ProfitSummary summary = ProfitSummary.CreateFromJson(profitSummaryJson);
			if (summary != null)
				profitSummaries.Add(summary);
		}
		profitSummariesOnRequestTransferCode = profitSummaries;
		
		// Dismiss dialog.
		if (dialogReference != null)
		{
			dialogReference.dismissAction += OnRequestTransferCodeLoadingDialogDismissedOnSuccess;
			dialogReference.Dismiss();
		}
	}
	
	/// <summary>
	/// Raises the request transfer code loading dialog dismissed event.
	/// </summary>
	public void OnRequestTransferCodeLoadingDialogDismissedOnSuccess()
	{
		// Prompt profit summaries.
		DialogCreator.instance.CreateProfitSummaryDialog(profitSummariesOnRequestTransferCode, null);
		profitSummariesOnRequestTransferCode = null;
	}

	/// <summary>
	/// Raises the request transfer code failure event.
	/// </summary>
	/// <param name="failure">Failure.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	public void OnRequestTransferCodeFailure(ApiFailure failure, Dialog dialogReference)
	{
		// After the loading dialog closes, the failure helper is given RequestTransferCode to
		// call, so the request can be started again.
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, RequestTransferCode, true);
	}
	
	/// <summary>
	/// Starts to bind to facebook.
	/// </summary>
	public void OnFacebookButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		FB.Login("email,publish_actions", OnFacebookAuthenicationCompleted);
	}
	
	/// <summary>
	/// Called on facebook authenication completed.
	/// </summary>
	private void OnFacebookAuthenicationCompleted(FBResult fbResult)
	{
		// The login result text is expected to be JSON with a boolean "result" field; anything
		// else counts as a failed login.
		bool result = JSON.Parse(fbResult.Text)["result"].AsBool;
		if (result)
		{
			LoadFacebookInfo();
		}
		else
		{
			DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_FACEBOOK_AUTHENTICATION_ERROR_TITLE"), (System.Action) null);
		}
	}
	
	/// <summary>
	/// Loads the facebook infomation
	/// </summary>
	private void LoadFacebookInfo()
	{
		FB.API("/me?fields=id,name", HttpMethod.GET, OnFacebookInfoLoaded, (Dictionary<string, string>) null);
	}
	
	/// <summary>
	/// Raises the facebook info loaded event.
	/// </summary>
	/// <param name="fbResult">Fb result.</param>
	private void OnFacebookInfoLoaded(FBResult fbResult)
	{
		// Try to get id and name.
		if (fbResult == null)
			return;
		
		SkyLogger.Log(fbResult.Text);
		
		JSONNode jsonNode = JSON.Parse(fbResult.Text);
		// These values are kept in fields because the later login and bind steps run from confirm
		// dialogs whose callbacks take no arguments.
		fbUserId = (string)jsonNode["id"];
		fbUserName = (string)jsonNode["name"];
		// The raw profile response is forwarded as is to the login and bind requests.
		fbString = fbResult.Text;
		
		// Send fetch player request.
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		FetchPlayerByFacebookLoader loader = GetComponent<FetchPlayerByFacebookLoader>();
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), fbUserId,
			OnFetchPlayerSuccess, OnFetchPlayerFailure, dialog);
	}
	
	/// <summary>
	/// Raises the fetch player by facebook successfully event.
	/// </summary>
	/// <param name="playerJson">Player json.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	private void OnFetchPlayerSuccess(JSONNode playerJson, Dialog dialogReference)
	{
		// An empty or non-object player value means no game account is linked to this Facebook id,
		// which leads to the bind prompt instead of the login prompt.
		if (playerJson == null || playerJson.AsObject == null)
		{
			fetchedPlayer = null;
		}
		else
		{
			fetchedPlayer = Player.CreateFromJson(playerJson);
		}
		
		if (dialogReference != null)
		{
			dialogReference.dismissAction += OnFetchPlayerSuccessDialogDismissed;
			dialogReference.Dismiss();
		}
	}
	
	private void OnFetchPlayerSuccessDialogDismissed()
	{
		// Prompt for option if player data fetched.
		if (fetchedPlayer != null)
			DialogCreator.instance.CreateFacebookLoginConfirmDialog(fbUserName, fetchedPlayer, LoginWithFacebook, null);
		else
			DialogCreator.instance.CreateConfirmDialog(Localization.Get("MENUSCENE_FETCH_PLAYER_BY_FACEBOOK_NO_PLAYER_FOUND_MESSAGE")
				+ "\n" + fbUserName, BindToFacebook, null);
	}
	
	/// <summary>
	/// Raises the fetch player by facebook failed event.
	/// </summary>
	/// <param name="failure">Failure.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	private void OnFetchPlayerFailure(ApiFailure failure, Dialog dialogReference)
	{
		// The Facebook fetch and bind failures share this field and one handler, which clears it
		// after use.
		failureOnBindToFacebook = failure;
		if (dialogReference != null)
		{
			dialogReference.dismissAction += HandleFailureOnBindToFacebook;
			dialogReference.Dismiss();
		}
	}
	
	/// <summary>
	/// Login directly using the info acquired from Facebook.
	/// </summary>
	private void LoginWithFacebook()
	{
		LoginWithFacebookLoader loader = GetComponent<LoginWithFacebookLoader>();
		loader.StartLogin(fbUserId, fbUserName, fbString, OnLoginWithFacebookSuccess, OnLoginWithFacebookFailure);
	}
	
	/// <summary>
	/// Raises the login with facebook success event.
	/// </summary>
	/// <param name="playerJson">Player json.</param>
	private void OnLoginWithFacebookSuccess(JSONNode playerJson)
	{
		// Save current info.
		GlobalVariables.SetPlayerId(playerJson["id"].AsInt);
		// The new id and token are stored before reloading the title scene so that scene starts as
		// the logged-in account.
		GlobalVariables.SetAccessToken((string)playerJson["accessToken"]);
		
		DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_BIND_TO_FACEBOOK_SUCCESS_MESSAGE"), OnLoginWithFacebookSuccessDialogDismissed);
	}
	
	/// <summary>
	/// Raises the login with facebook success dialog dismissed event.
	/// </summary>
	private void OnLoginWithFacebookSuccessDialogDismissed()
	{
		// A full scene reload, since every panel and global built for the old account is now out
		// of date.
		Application.LoadLevel("TitleScene");
	}
	
	/// <summary>
	/// Raises the login with facebook failure event.
	/// </summary>
	/// <param name="failure">Failure.</param>
	private void OnLoginWithFacebookFailure(ApiFailure failure)
	{
		SkyLogger.Log("LoginWithFacebook failed");
	}
	
	/// <summary>
	/// Binds to facebook.
	/// </summary>
	private void BindToFacebook()
	{
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		BindPlayerToFacebookLoader loader = GetComponent<BindPlayerToFacebookLoader>();
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), fbUserId, fbString,
			OnBindToFacebookSuccess, OnBindToFacebookFailure, dialog);
	}
	
	/// <summary>
	/// Raises the bind to facebook success event.
	/// </summary>
	/// <param name="playerJson">Player json.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	private void OnBindToFacebookSuccess(JSONNode playerJson, Dialog dialogReference)
	{
		// Update player info.
		GlobalVariables.player.ReadJson(playerJson);
		
		// Dismiss.
		if (dialogReference != null)
		{
			dialogReference.dismissAction += OnBindToFacebookDialogDismissedOnSuccess;
			dialogReference.Dismiss();
		}
	}
	
	/// <summary>
	/// Raises the bind to facebook dialog dismissed on success event.
	/// </summary>
	private void OnBindToFacebookDialogDismissedOnSuccess()
	{
		DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_BIND_TO_FACEBOOK_SUCCESS_MESSAGE"), OnBindToFacebookSuccessDialogDismissed);
	}
	
	/// <summary>
	/// Raises the bind to facebook success dialog dismissed event.
	/// </summary>
	private void OnBindToFacebookSuccessDialogDismissed()
	{
		Application.LoadLevel("TitleScene");
	}
	
	/// <summary>
	/// Raises the bind to facebook failure event.
	/// </summary>
	/// <param name="failure">Failure.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	private void OnBindToFacebookFailure(ApiFailure failure, Dialog dialogReference)
	{
		failureOnBindToFacebook = failure;
		if (dialogReference != null)
		{
			dialogReference.dismissAction += HandleFailureOnBindToFacebook;
			dialogReference.Dismiss();
		}
	}
	
	/// <summary>
	/// Handles the failure on bind to facebook.
	/// </summary>
	private void HandleFailureOnBindToFacebook()
	{
		ApiFailureHelper.HandleApiFailure(failureOnBindToFacebook, null);
		failureOnBindToFacebook = null;
	}
	
	/// <summary>
	/// Raises the google button pressed event.
	/// </summary>
	public void OnGoogleButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		
		// For a bound player this button opens achievements and does not bind again. Login is
		// needed first if the session is not authenticated.
		if (GlobalVariables.playerBoundToGoogle)
		{
			if (GooglePlayGameServiceManager.IsAuthenticated())
			{
				Social.ShowAchievementsUI();
			}
			else
			{
				Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
				GooglePlayGameServiceManager.StartLogin(delegate(string userId, string userName) {
					// The signed-in Google id must match the bound one. If it does not, the player
					// is shown a message and then logged out.
					if (GlobalVariables.playerBoundGoogleId.Equals(userId))
					{
						// These are assignments, not additions, so they replace any earlier
						// dismiss action on this loading dialog.
						dialog.dismissAction = delegate {
							Social.ShowAchievementsUI();
						};
					}
					else
					{
						// Signed in with another account than the bound one.
						dialog.dismissAction = delegate {
							DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_GOOGLE_ACCOUNT_MISMATCH_MESSAGE"), GlobalVariables.Logout);
						};
					}
					dialog.Dismiss();
				}, delegate {
					dialog.dismissAction = delegate {
						DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_BIND_TO_GOOGLE_FAILURE_MESSAGE"), (System.Action) null);
					};
					dialog.Dismiss();
				});
			}
		}
		else
		{
			StartBindToGoogle();
		}
	}
	
	/// <summary>
	/// Starts binding to google.
	/// </summary>
	private void StartBindToGoogle()
	{
		GooglePlayGameServiceManager.LoginSuccessListener successListener = delegate(string googleId, string googleName) {
			FetchPlayerByGoogle(googleId, googleName);
		};
		if (failureListenerOnBindToGoogle == null)
			failureListenerOnBindToGoogle = delegate {
				DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_BIND_TO_GOOGLE_FAILURE_MESSAGE"), (System.Action) null);
			};
		GooglePlayGameServiceManager.StartLogin(successListener, failureListenerOnBindToGoogle);
	}
	
	/// <summary>
	/// Fetches the player bound to the google account.
	/// </summary>
	/// <param name="googleId">Google identifier.</param>
	/// <param name="googleName">Google user name.</param>
	private void FetchPlayerByGoogle(string googleId, string googleName)
	{
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		
		GetComponent<FetchPlayerByGoogleLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
			googleId,
			delegate(JSONNode playerJson) {
				dialog.dismissAction = delegate {
					OnFetchPlayerByGoogleDialogDismissed(playerJson, googleId, googleName);
				};
				dialog.Dismiss();
			},
			delegate(ApiFailure failure) {
				ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialog, failure, null, true);
			});
	}
	
	/// <summary>
	/// Prompts to login with the fetched player, or to bind the current player if none found.
	/// </summary>
	/// <param name="playerJson">Player json.</param>
	/// <param name="googleId">Google identifier.</param>
	/// <param name="googleName">Google user name.</param>
	private void OnFetchPlayerByGoogleDialogDismissed(JSONNode playerJson, string googleId, string googleName)
	{
		Player googlePlayer = null;
		// Same rule as the Facebook fetch: no player object means no linked account, so the bind
		// prompt is shown instead.
		if (playerJson != null && playerJson.AsObject != null)
			googlePlayer = Player.CreateFromJson(playerJson);
		
		if (googlePlayer != null)
			DialogCreator.instance.CreateFacebookLoginConfirmDialog("Google", googleName, googlePlayer,
				delegate { LoginWithGoogle(googleId, googleName); }, (System.Action) null);
		else
			DialogCreator.instance.CreateConfirmDialog(Localization.Get("MENUSCENE_FETCH_PLAYER_BY_GOOGLE_NO_PLAYER_FOUND_MESSAGE")
				+ "\n" + googleName, delegate { BingToGoogle(googleId); }, null);
	}
	
	/// <summary>
	/// Login directly using the google account.
	/// </summary>
	/// <param name="googleId">Google identifier.</param>
	/// <param name="googleName">Google user name.</param>
	private void LoginWithGoogle(string googleId, string googleName)
	{
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		
		GetComponent<LoginWithGoogleLoader>().StartLoading(googleId, googleName, string.Empty,
			delegate(JSONNode playerJson) {
				// Save current info.
				GlobalVariables.SetPlayerId(playerJson["id"].AsInt);
				GlobalVariables.SetAccessToken((string)playerJson["accessToken"]);
				dialog.dismissAction = delegate {
					// This reuses the Facebook success text and the scene reload used after
					// Facebook login.
					DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_BIND_TO_FACEBOOK_SUCCESS_MESSAGE"), OnLoginWithFacebookSuccessDialogDismissed);
				};
				dialog.Dismiss();
			},
			delegate(ApiFailure failure) {
				ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialog, failure, null, true);
			});
	}
	
	/// <summary>
	/// Binds to google.
	/// </summary>
	/// <param name="googleId">Google identifier.</param>
	private void BingToGoogle(string googleId)
	{
		Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
		
		GetComponent<BindPlayerToGoogleLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
			googleId, string.Empty,
			delegate(SimpleJSON.JSONNode pj) { OnBindToFacebookSuccess(pj, dialog); },
			delegate(ApiFailure failure) { OnBindToGoogleFailure(failure, dialog); });
	}
	
	/// <summary>
	/// Raises the bind to google failure event.
	/// </summary>
	/// <param name="failure">Failure.</param>
	/// <param name="dialogReference">Dialog reference.</param>
	private void OnBindToGoogleFailure(ApiFailure failure, Dialog dialogReference)
	{
		// After the dialog closes, the helper is given OnGoogleButtonPressed, so a repeat goes
		// through the whole Google sign-in flow again.
		ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, OnGoogleButtonPressed, true);
	}
	
	/// <summary>
	/// Raises the logout button pressed event.
	/// </summary>
	public void OnLogoutButtonPressed()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();
		ConfirmDialog dialog = DialogCreator.instance.CreateConfirmDialog(Localization.Get("MENUSCENE_LOGOUT_CONFIRM_MESSAGE"),
			delegate { // Do Logout.
				Dialog loadingDialog = DialogCreator.instance.CreateMinorLoadingDialog();
				GetComponent<LogoutLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(),
				delegate { // On sucess.
					// Prompt a dialog after the loading dialog is dismissed.
					loadingDialog.dismissAction += delegate {
						DialogCreator.instance.CreateOkDialog(Localization.Get("MENUSCENE_LOGOUT_SUCCESS_MESSAGE"), GlobalVariables.Logout);
					};
					loadingDialog.Dismiss();
				}, delegate (ApiFailure failure) { // On failure.
					ApiFailureHelper.HandleApiFailureAfterDialogDismissed(loadingDialog, failure, null, true);
				});
			}, null);
		dialog.isSad = true;
	}
}
