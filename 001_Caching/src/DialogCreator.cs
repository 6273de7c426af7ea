/*
 * Opens modal pop-ups under one scene-wide object. Each Create method turns on the shared click
 * blocker and instantiates a dialog prefab, taken either from a serialized field or from Resources
 * by path. It parents the copy to this object and copies the caller's data and callbacks onto the
 * dialog component. It then returns that component so the caller can adjust it further.
 * Back-button handling and the open-dialog check find pop-ups by searching this object's children,
 * so any dialog created elsewhere is invisible to them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 반드시 팝업은 싱글톤 DialogCreator 위에서 위치, 크기, 부모를 설정한다.
// 위치(position)는 반드시 Zero, 크기(localScale)은 반드시 one
// 팝업의 경우 client + ended, 팝업이 끝난 뒤에 처리해야 하는 코드에 대해 awake, OnDestroy 를 잡아두면 꼬임이 발생할 가능성이 높다.
// 따라서 여기에서 콜백 처리할 수 있도록 해 둔다
public class DialogCreator : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null until this object has awoken; if two DialogCreators exist,
	/// whichever awakes last overwrites it.
	/// </summary>
	public static DialogCreator instance;
	/// <summary>
	/// Every creator that actually builds a dialog activates this before instantiating. The
	/// early-return paths for empty downloads, rewards or profits leave it untouched.
	/// </summary>
	public DialogCreatorClickBlocker clickBlocker;
	/// <summary>
	/// Prefab fields are instantiated directly, while the other dialogs are loaded by path from
	/// Resources on every call.
	/// </summary>
	public GameObject countdownDialogPrefab;
	public GameObject loadingDialogPrefab;
	public GameObject arenaRewardDialog;
	public GameObject itemUnlockDialog;
	public GameObject costDialog;
	public GameObject languageDialog;
	public GameObject storyDialog;

	// Use this for initialization
	void Awake ()
	{
		// Awake runs before any Start, so other objects can reach the instance from their Start
		// methods.
		instance = this;
	}

	/// <summary>
	/// Returns false when no pop-up is open, so the caller can handle the back button itself.
	/// GetComponentsInChildren by default skips inactive objects, so hidden pop-ups are not
	/// counted. Only the last Dialog found (the one opened last, on top) gets the event, so at most
	/// one pop-up reacts to each press.
	/// </summary>
	public bool HandleBackButton ()
	{
		// limit 1 dialog
		var dialogs = GetComponentsInChildren<Dialog> ();
		// No active Dialog under this object means nothing consumes the press.
		if (dialogs.Length == 0) {
			return false;
		} else {
			dialogs [dialogs.Length - 1].HandleBackButton ();
			return true;
		}
	}

    /// <summary>
    /// Uses the same child search as HandleBackButton, so inactive pop-ups are ignored. Any active
    /// Dialog anywhere below this object counts, not only direct children.
    /// </summary>
    public bool AnyDialogActive()
    {
        var dialogs = GetComponentsInChildren<Dialog>();
        // The ternary adds nothing beyond the comparison itself.
        return dialogs.Length > 0 ? true : false;
    }

	/// <summary>
	/// Chains to the three-argument version with no dismiss callback and retryAsDismiss false.
	/// </summary>
	public OkDialog CreateOkDialog (string content) {
		return CreateOkDialog(content, null);
	}
	public OkDialog CreateOkDialog (string content, Action dismissAction) {
		return CreateOkDialog(content, dismissAction, false);
	}
	/// <summary>
	/// Full OkDialog creator that the two shorter overloads reach through a chain of calls.
	/// </summary>
	public OkDialog CreateOkDialog (string content, Action dismissAction, bool retryAsDismiss) {
		clickBlocker.gameObject.SetActive (true);
		GameObject tmpObj;
		tmpObj = Instantiate (Resources.Load("Dialog/OkDialog") as GameObject) as GameObject;
		// Assigning parent keeps the world position and rescales locally, so the two resets below
		// are what actually put the pop-up at this object's origin at unit scale.
		tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
		OkDialog scrp = tmpObj.GetComponent<OkDialog> ();
		scrp.content = content;
		scrp.retryAsDismiss = retryAsDismiss;
		// Appending with += keeps any handler the prefab already has, and appending null leaves
		// the delegate unchanged, so the one-argument overload adds nothing.
		scrp.dismissAction += dismissAction;
		return scrp;
	}

	/// <summary>
	/// Chains to the dismiss-callback overload with null.
	/// </summary>
	public MinorLoadingDialog CreateMinorLoadingDialog () {
		return CreateMinorLoadingDialog(null);
	}
	/// <summary>
	/// Loads the prefab from Resources on each call, unlike the loading dialog, which uses a
	/// serialized prefab.
	/// </summary>
	public MinorLoadingDialog CreateMinorLoadingDialog (Action dismissAction) {
		clickBlocker.gameObject.SetActive (true);
		GameObject tmpObj;
		tmpObj = Instantiate (Resources.Load("Dialog/MinorLoadingDialog") as GameObject) as GameObject;
		tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
		MinorLoadingDialog scrp = tmpObj.GetComponent<MinorLoadingDialog> ();
		scrp.dismissAction += dismissAction;
		return scrp;
	}

    /// <summary>
    /// Uses the serialized countdown prefab. The message is written straight into its label, so
    /// that label must be wired on the prefab. Skip and cancel callbacks are assigned with =,
    /// replacing anything set on the prefab.
    /// </summary>
    public CountdownDialog CreateCountdownDialog(string message, int duration, bool needSkipButton, Action skipAction, bool needCancelButton = false, Action cancelAction = null)
    {
        clickBlocker.gameObject.SetActive (true);

        GameObject tmpObj = Instantiate(countdownDialogPrefab);
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<CountdownDialog>();
        script.messageLabel.text = message;
        // The duration is copied as-is into remainingTime.
        script.remainingTime = duration;
        script.needSkipButton = needSkipButton;
        script.skipAction = skipAction;
        script.needCancelButton = needCancelButton;
        script.cancelAction = cancelAction;

        return script;
    }

    /// <summary>
    /// The caller's dismissAction is appended to the dialog's negativeAction, not to a separate
    /// dismiss event.
    /// </summary>
    public CostDialog CreateCostDialog(string text, int cost, Action positiveAction, Action dismissAction) {
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj = Instantiate (costDialog);
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<CostDialog>();
        script.text = text;
        script.cost = cost;
        script.positiveAction += positiveAction;
        script.negativeAction += dismissAction;

        return script;
    }

    /// <summary>
    /// Like CreateCostDialog, but it takes a cost array, whose reference is stored directly, and a
    /// CostListener-typed positive callback. The negative callback is optional.
    /// </summary>
    public CostDialog2 CreateCostDialog2(string text, Cost[] costs, CostDialog2.CostListener positiveAction, Action negativeAction = null) {
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj = Instantiate(Resources.Load("Dialog/CostDialog2")) as GameObject;;
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<CostDialog2>();
        script.text = text;
        script.costs = costs;
        script.positiveAction += positiveAction;
        script.negativeAction += negativeAction;

        return script;
    }

    /// <summary>
    /// gotchaAction is assigned with =, replacing any handler, while the arena and negative
    /// callbacks are appended.
    /// </summary>
    public SongUnlockDialog CreateSongUnlockDialog(SongMetaData meta, Action gotchaAction, Action arenaAction, Action negativeAction) {
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj = Instantiate(Resources.Load("Dialog/SongUnlockDialog")) as GameObject;;
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<SongUnlockDialog>();
        script.meta = meta;
        script.gotchaAction = gotchaAction;
        script.arenaAction += arenaAction;
        script.negativeAction += negativeAction;

        return script;
    }

	/// <summary>
	/// Chains to the overload below with no dismiss callback.
	/// </summary>
	public LanguageDialog CreateLanguageDialog() {
		return CreateLanguageDialog (null);
	}

	/// <summary>
	/// Unlike most creators, the dismiss callback here is assigned with =, replacing whatever the
	/// prefab component held.
	/// </summary>
	public LanguageDialog CreateLanguageDialog(Action dismissAction) {
		clickBlocker.gameObject.SetActive (true);
		GameObject tmpObj = Instantiate (languageDialog);
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<LanguageDialog>();
		script.dismissAction = dismissAction;

		return script;
	}

	/// <summary>
	/// SetContents receives the background, focus value and text array before the dismiss callback
	/// is attached; none of them are checked here.
	/// </summary>
	public StoryDialog CreateStoryDialog(Sprite background, float focus, string[] contents, Action dismissAction) {
		clickBlocker.gameObject.SetActive (true);
		GameObject tmpObj = Instantiate (storyDialog);
		tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
		StoryDialog scrp = tmpObj.GetComponent<StoryDialog>();
		scrp.SetContents(background, focus, contents);
		scrp.dismissAction += dismissAction;
		return scrp;
	}

    /// <summary>
    /// Loaded from Resources; the week object is handed over by reference and the dismiss callback
    /// is appended.
    /// </summary>
    public ArenaRewardInfoDialog CreateArenaRewardInfoDialog(ArenaWeek week, Action dismissAction) {
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj;
        tmpObj = Instantiate (Resources.Load("Dialog/ArenaRewardInfoDialog") as GameObject) as GameObject;
        tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
		ArenaRewardInfoDialog scrp = tmpObj.GetComponent<ArenaRewardInfoDialog> ();
        scrp.week = week;
		scrp.dismissAction += dismissAction;
        return scrp;
    }

	/// <summary>
	/// Chains to the overload below with null.
	/// </summary>
	public LoadingDialog CreateLoadingDialog () {
        return CreateLoadingDialog(null);
	}
	/// <summary>
	/// Uses the serialized loading prefab rather than a Resources path.
	/// </summary>
	public LoadingDialog CreateLoadingDialog (Action dismissAction) {
		clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj;
        tmpObj = Instantiate(loadingDialogPrefab);
        tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
        LoadingDialog scrp = tmpObj.GetComponent<LoadingDialog>();
		scrp.dismissAction += dismissAction;
		return scrp;
	}

	/// <summary>
	/// With an empty task list, no pop-up is made. The dismiss callback runs synchronously, if
	/// present, and null is returned, so callers must accept a null result. A null task list would
	/// throw on Count.
	/// </summary>
	public DownloadDialog CreateDownloadDialog(List<FileDownloader.Task> tasks, List<DownloadDialogHint> hints, Action dismissAction) {
		if(tasks.Count == 0) {
			if(dismissAction != null) dismissAction();
			return null;
		}
		clickBlocker.gameObject.SetActive (true);
		GameObject tmpObj;
		tmpObj = Instantiate (Resources.Load("Dialog/DownloadDialog") as GameObject) as GameObject;
		tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
		DownloadDialog scrp = tmpObj.GetComponent<DownloadDialog> ();
		// The callback is attached before Download starts, so it is already in place for whatever
		// the dialog does once the download begins.
		scrp.dismissAction += dismissAction;
		scrp.Download (tasks, hints);
		return scrp;
	}
	/// <summary>
	/// Forwards with null hints.
	/// </summary>
	public DownloadDialog CreateDownloadDialog(List<FileDownloader.Task> tasks, Action dismissAction) {
		return CreateDownloadDialog (tasks, null, dismissAction);
	}
	/// <summary>
	/// Same empty-list rule as CreateDownloadDialog: the callback runs immediately and null is
	/// returned. This variant takes no hints.
	/// </summary>
	public TutorialDisplayingDownloadDialog CreateTutorialDisplayingDownloadDialog(List<FileDownloader.Task> tasks, Action dismissAction) {
		if(tasks.Count == 0) {
			if(dismissAction != null) dismissAction();
			return null;
		}
		clickBlocker.gameObject.SetActive (true);
		GameObject tmpObj;
		tmpObj = Instantiate (Resources.Load("Dialog/TutorialDisplayingDownloadDialog") as GameObject) as GameObject;
		tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
		TutorialDisplayingDownloadDialog scrp = tmpObj.GetComponent<TutorialDisplayingDownloadDialog> ();
		scrp.dismissAction += dismissAction;
		scrp.Download (tasks);
		return scrp;
	}

    /// <summary>
    /// Null or empty rewards return null without activating the blocker or calling anything, since
    /// this creator takes no callback.
    /// </summary>
    public ArenaRewardDialog CreateArenaRewardDialog(List<Reward> rewards) {
        if(rewards == null || rewards.Count == 0) return null;
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj = (GameObject) Instantiate (arenaRewardDialog);
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
        var script = tmpObj.GetComponent<ArenaRewardDialog>();
        // Rewards go in through SetRewards rather than a field, so the dialog can build its
        // contents from them.
        script.SetRewards(rewards);
        return script;
    }

	/// <summary>
	/// Both callbacks are assigned with =, replacing prefab handlers. The negative callback
	/// defaults to null.
	/// </summary>
	public ConfirmDialog CreateConfirmDialog(string message, Action positiveAction, Action negativeAction = null) {
		clickBlocker.gameObject.SetActive(true);
		GameObject tmpObj = (GameObject) Instantiate (Resources.Load("Dialog/ConfirmDialog"));
		tmpObj.transform.parent = transform;
		tmpObj.transform.localPosition = Vector3.zero;
		tmpObj.transform.localScale = Vector3.one;
		ConfirmDialog script = tmpObj.GetComponent<ConfirmDialog>();
		script.content = message;
		script.positiveAction = positiveAction;
		script.negativeAction = negativeAction;
		return script;
	}

    /// <summary>
    /// Uses the serialized prefab; positive and negative callbacks replace rather than append.
    /// </summary>
    public ItemUnlockDialog CreateItemUnlockDialog(Item item, Action positiveAction, Action negativeAction) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = Instantiate(itemUnlockDialog);
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<ItemUnlockDialog>();
        script.item = item;
        script.positiveAction = positiveAction;
        script.negativeAction = negativeAction;

        return script;
    }

    /// <summary>
    /// All four callbacks are assigned with =. Abandon and play use the dialog's own listener types
    /// rather than Action.
    /// </summary>
    public MissionDialog CreateMissionDialog(Mission mission, Action dismissAction, MissionDialog.AbandonListener abandonAction, MissionDialog.PlayListener playAction) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate (Resources.Load("Dialog/MissionDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<MissionDialog>();
        script.mission = mission;
        script.dismissAction = dismissAction;
        script.abandonAction = abandonAction;
        script.playAction = playAction;

        return script;
    }

    /// <summary>
    /// The Resources path is "Dialog/ArenaPurchaseTicketDialog", although the component fetched is
    /// PurchaseArenaTicketDialog. The optional cancel callback may be null; appending it then
    /// changes nothing.
    /// </summary>
    public PurchaseArenaTicketDialog CreatePurchaseArenaTicketDialog(ArenaWeek week, Action coinAction, Action billingAction, Action cancelAction = null) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate (Resources.Load("Dialog/ArenaPurchaseTicketDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<PurchaseArenaTicketDialog>();
        script.week = week;
        script.coinListener += coinAction;
        script.billingListener += billingAction;
        script.cancelListener += cancelAction;

        return script;
    }

    /// <summary>
    /// With null or empty profits, it logs "no-profit", runs the dismiss callback if given and
    /// returns null without activating the blocker.
    /// </summary>
    public ProfitSummaryDialog CreateProfitSummaryDialog(List<ProfitSummary> profits, Action dismissAction) {
    	if(profits == null || profits.Count == 0) {
    		SkyLogger.Log("no-profit");
			if(dismissAction != null) dismissAction();
			return null;
		}
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj = (GameObject) Instantiate (Resources.Load("Dialog/ProfitSummaryDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
        ProfitSummaryDialog script = tmpObj.GetComponent<ProfitSummaryDialog>();
        script.profits = profits;
        script.dismissAction += dismissAction;
        return script;
    }

    /**
     *  Facebook Profile 표시
     */
    public FacebookLoginConfirmDialog CreateFacebookLoginConfirmDialog(string fbUserName, Player proposedPlayer, Action positiveAction, Action negativeAction) {
        // The short overload supplies the fixed account-type string "FACEBOOK_LOGIN_CONFIRM" and
        // otherwise forwards its arguments unchanged.
        return CreateFacebookLoginConfirmDialog ("FACEBOOK_LOGIN_CONFIRM", fbUserName, proposedPlayer, positiveAction, negativeAction);
    }

    /// <summary>
    /// The username argument lands in the facebookName field whatever the account type is.
    /// </summary>
    public FacebookLoginConfirmDialog CreateFacebookLoginConfirmDialog(string accountType, string username, Player proposedPlayer, Action positiveAction, Action negativeAction) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/FacebookLoginConfirmDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<FacebookLoginConfirmDialog>();
        script.accountType = accountType;
        script.facebookName = username;
        script.proposedPlayer = proposedPlayer;
        script.positiveAction += positiveAction;
        script.negativeAction += negativeAction;

        return script;
    }

    /// <summary>
    /// Both recommendation listeners are appended to the dialog's own events.
    /// </summary>
    public ReplenishStaminaRecommendationDialog CreateReplenishStaminaRecommendationDialog(Recommendation recommendation, RecommendationDialog.RecommendationListener positiveListener, RecommendationDialog.RecommendationListener negativeListener) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/ReplenishStaminaRecommendationDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<ReplenishStaminaRecommendationDialog>();
        script.recommendation = recommendation;
        script.positiveListener += positiveListener;
        script.negativeListener += negativeListener;

        return script;
    }

    /// <summary>
    /// Only a negative listener exists here; the caller's dismiss listener is appended to it.
    /// </summary>
    public SongTokenHintRecommendationDialog CreateSongTokenHintRecommendationDialog(Recommendation recommendation, RecommendationDialog.RecommendationListener dismissListener) {
		clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/SongTokenHintRecommendationDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<SongTokenHintRecommendationDialog>();
        script.recommendation = recommendation;
        script.negativeListener += dismissListener;

        return script;
    }

    /// <summary>
    /// The prefab path is "Dialog/BillingDialog", but the component looked up is
    /// BillingRecommendationDialog, so that prefab must carry it.
    /// </summary>
    public BillingRecommendationDialog CreateBillingRecommendationDialog(Recommendation recommendation, PurchasableItem item, RecommendationDialog.RecommendationListener positiveListener, RecommendationDialog.RecommendationListener negativeListener) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/BillingDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<BillingRecommendationDialog>();
        script.recommendation = recommendation;
        script.purchasableItem = item;
        script.positiveListener += positiveListener;
        script.negativeListener += negativeListener;

        return script;
    }

    /// <summary>
    /// The song id and difficulty are copied without any check before the listeners are appended.
    /// </summary>
    public PlayRecommendationDialog CreatePlayRecommendationDialog(Recommendation recommendation, int songId, int difficulty, RecommendationDialog.RecommendationListener positiveListener, RecommendationDialog.RecommendationListener negativeListener) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/PlayRecommendationDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<PlayRecommendationDialog>();
        script.recommendation = recommendation;
        script.songId = songId;
        script.difficulty = difficulty;
        script.positiveListener += positiveListener;
        script.negativeListener += negativeListener;

        return script;
    }

    /// <summary>
    /// The title is stored before the listeners are appended. The negative listener is optional,
    /// and null leaves its event unchanged.
    /// </summary>
    public NumberInputDialog CreateNumberInputDialog(string title, NumberInputDialog.StringListener positiveListener, Action negativeListener = null) {
        clickBlocker.gameObject.SetActive(true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/NumberInputDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<NumberInputDialog>();
        script.title = title;
        script.positiveListener += positiveListener;
        script.negativeListener += negativeListener;

        return script;
    }

    /// <summary>
    /// defaultIndex becomes selectedIndex without being checked against multipliers.Count here.
    /// </summary>
    public CollectionMultiplierDialog CreateCollectionMultiplierDialog(List<CollectionEvent.Multiplier> multipliers, int defaultIndex, CollectionMultiplierDialog.Listener positiveListener, Action negativeListener) {
        clickBlocker.gameObject.SetActive (true);
        GameObject tmpObj = (GameObject) Instantiate(Resources.Load("Dialog/CollectionMultiplierDialog"));
        tmpObj.transform.parent = transform;
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;

        var script = tmpObj.GetComponent<CollectionMultiplierDialog>();
        script.multipliers = multipliers;
        script.selectedIndex = defaultIndex;
        script.positiveListener += positiveListener;
        script.negativeListener += negativeListener;
        return script;
    }
}
