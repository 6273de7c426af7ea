/*
 * Runs the title scene's startup as a linear state machine. StartLoading sets a target state, and
 * OnStateCompleted moves currentState forward one enum step at a time until it reaches that
 * target. A step either finishes at once or starts asynchronous work: the API load, the download
 * dialog, or the cache loads. That work's callback calls OnStateCompleted again, so control passes
 * back and forth between these callbacks. OnLoadingApiSuccess writes the server response into
 * GlobalVariables and SceneParameters and fills downloadTasks, which the Downloading step passes
 * to the download dialog.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class TitleSceneInitManager : MonoBehaviour
{
    public AbstractUI ui;
    /// <summary>
    /// State at which advancing stops. It can be raised while a step is still running, and the
    /// pending callback will then carry on to the new target.
    /// </summary>
    public TitleSceneInitManager.State targetState;
    public TitleSceneInitManager.State currentState;
    /// <summary>
    /// Files found missing or out of date while parsing the API response. It is cleared at the
    /// start of every successful API load.
    /// </summary>
    public List<FileDownloader.Task> downloadTasks = new List<FileDownloader.Task>();
    /// <summary>
    /// Number of entries in SongSmallNameImageCache, read every frame during Loading and compared
    /// with loadingMaxProgress, which is the song metadata count.
    /// </summary>
    public int loadingProgress;
    public int loadingMaxProgress;
    /// <summary>
    /// Static, so it is created once and reused by every instance and every later API load.
    /// </summary>
    private static GooglePlayGameServiceManager.LoginSuccessListener loginSuccessListener;

    /// <summary>
    /// Only a resting state is resumed right away. While Initializing, Downloading or Loading is in
    /// progress, only the target is updated. From Enter nothing happens. Example: current
    /// Downloaded and target Enter, so OnStateCompleted(Downloaded) moves to Loading.
    /// </summary>
    public void StartLoading (State targetState)
    {
        this.targetState = targetState;
        if (currentState == State.Idle
            || currentState == State.PreInitialized
            || currentState == State.Initialized
            || currentState == State.Downloaded
            || currentState == State.Loaded) {
            OnStateCompleted(currentState);
        }
    }

    private void Update()
    {
        // Progress is only polled while the cache loads are running.
        if (this.currentState == State.Loading) {
            this.loadingProgress = SongSmallNameImageCache.GetSize();
        }
    }

    /// <summary>
    /// Returns 0 before Loading and 100 after it. During Loading, 30 of 120 songs gives 30 * 100 /
    /// 120 = 25. The division is in float, so a zero maximum yields NaN or infinity rather than an
    /// exception.
    /// </summary>
    public float GetLoadingPercentage ()
    {
        if (currentState < TitleSceneInitManager.State.Loading) {
            return 0.0f;
        }
        if (currentState != TitleSceneInitManager.State.Loading) {
            return 100f;
        }
        return loadingProgress * 100f / loadingMaxProgress;
    }

    /// <summary>
    /// Adds one to currentState and runs that state's entry action, so it depends on the enum
    /// order. The resting states recurse at once, so one call can pass through several states.
    /// Example with target Initialized: the API success calls OnStateCompleted(Initializing), which
    /// moves to PreInitialized, then recurses to Initialized, then recurses again and stops because
    /// Initialized &gt;= target.
    /// </summary>
    private void OnStateCompleted (TitleSceneInitManager.State completedState)
    {
        // The guard checks the state just completed, not currentState, so every call advances at
        // most until the target is reached.
        if (completedState >= this.targetState) {
            return;
        }
        this.currentState = this.currentState + 1;
        if (this.currentState == TitleSceneInitManager.State.Initializing) {
            this.LoadApi();
            // Play Games initialisation runs at the same time as the API request, not after it.
            GooglePlayGameServiceManager.Init();
        } else if (this.currentState == TitleSceneInitManager.State.PreInitialized) {
            this.OnStateCompleted(TitleSceneInitManager.State.PreInitialized);
        } else if (this.currentState == TitleSceneInitManager.State.Initialized) {
            this.OnStateCompleted(TitleSceneInitManager.State.Initialized);
        } else if (this.currentState == TitleSceneInitManager.State.Downloading) {
            // Passes the list collected by OnLoadingApiSuccess. The dialog calls
            // OnDownloadCompleted when it is done.
            DialogCreator.instance.CreateDownloadDialog(downloadTasks, GlobalVariables.downloadDialogHints, new Action(OnDownloadCompleted));
        } else if (this.currentState == TitleSceneInitManager.State.Downloaded) {
            this.OnStateCompleted(TitleSceneInitManager.State.Downloaded);
        } else if (this.currentState == TitleSceneInitManager.State.Loading) {
            this.loadingMaxProgress = GlobalVariables.SongMetaDatas.Count;
            // Starts a chain: song covers, then small name images, then item icons, then
            // OnItemIconsLoaded completes Loading.
            SongCoverCache.LoadAll(this.GetComponent<LocalSpriteReader>(), new Action(OnSongCoversLoaded));
        } else if (this.currentState == TitleSceneInitManager.State.Loaded) {
            this.OnStateCompleted(TitleSceneInitManager.State.Loaded);
        } else if (this.currentState == TitleSceneInitManager.State.Enter) {
            // Final state. Nothing calls OnStateCompleted again after this.
            this.ui.RequestEnterMenuScene();
        }
    }

    /// <summary>
    /// Sends the stored player id and access token. It is also the retry target in
    /// OnLoadingApiFailed, which calls it by name through Invoke.
    /// </summary>
    public void LoadApi ()
    {
        this.GetComponent<InitLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), new InitLoader.SuccessListener(this.OnLoadingApiSuccess), new InitLoader.FailureListener(this.OnLoadingApiFailed));
    }

    private void OnLoadingApiSuccess (SimpleJSON.JSONNode globalConfigJson, SimpleJSON.JSONNode textsJson, SimpleJSON.JSONNode imageProfilesJson, SimpleJSON.JSONNode newsConfigJson, SimpleJSON.JSONNode currentArenaWeekJson, List<SimpleJSON.JSONNode> collectionEventJsons, SimpleJSON.JSONNode playerJson, SimpleJSON.JSONNode arenaTicketJson, SimpleJSON.JSONNode playerCollectionEventJson, List<SimpleJSON.JSONNode> missionJsons, List<SimpleJSON.JSONNode> songProgressJsons, List<SimpleJSON.JSONNode> playerItemJsons, List<SimpleJSON.JSONNode> songMetaDataJsons, List<SimpleJSON.JSONNode> songArtProfileJsons, List<SimpleJSON.JSONNode> itemJsons, int beginnerSceneProgressStep, List<SimpleJSON.JSONNode> profitSummaryJsons, List<SimpleJSON.JSONNode> mailJsons, SimpleJSON.JSONNode recommendationJson, List<SimpleJSON.JSONNode> downloadDialogHintJsons, SimpleJSON.JSONNode creditListJson)
    {
        // Prevents a repeated successful load from queueing the same files twice.
        downloadTasks.Clear();
        GlobalConfig globalConfig = GlobalConfig.CreateFromJson(globalConfigJson);
        GlobalVariables.config = globalConfig;
        Debug.Log("textsJson : " + textsJson.ToString());
        // Texts are keyed by id with the indexer, so a later duplicate id overwrites an earlier
        // one.
        foreach (JSONObject jsonObject in JSONHelper.ObjectArray(new JSONObject(textsJson.ToString(), -2, false, false))) {
            Text text = new Text(jsonObject);
            GlobalVariables.texts [text.id] = text;
        }
        foreach (JSONObject json in JSONHelper.ObjectArray(new JSONObject(imageProfilesJson.ToString(), -2, false, false))) {
            ImageProfile imageProfile = new ImageProfile(json);
            GlobalVariables.imageProfiles [imageProfile.id] = imageProfile;
            FileProfile fileProfile = new FileProfile(imageProfile);
            // Queued only when the image is not bundled with the build and its local copy is not
            // up to date.
            if (!imageProfile.IsIncludedInBuild() && !FileDownloader.IsFileUpToDate(fileProfile)) {
                this.downloadTasks.Add(new FileDownloader.Task(imageProfile));
            }
        }

        // The stored theme defaults to "Gold". The theme is only saved and reloaded when the
        // server's theme differs from it.
        string theme = PlayerPrefs.GetString("theme", "Gold");
        if (!globalConfig.theme.Equals(theme)) {
            PlayerPrefs.SetString("theme", globalConfig.theme);
            PlayerPrefs.Save();
            ThemeHelper.LoadTheme(globalConfig.theme);
        }
        NewsConfig newsConfig = NewsConfig.CreateFromJson(newsConfigJson);
        GlobalVariables.news = newsConfig;
        newsConfig.AddAllIncompletedDownloadTasksIntoList(this.downloadTasks);
        ArenaWeek arenaWeek = ArenaWeek.CreateFromJson(currentArenaWeekJson);
        GlobalVariables.currentArenaWeek = arenaWeek;
        // A null url means there is no banner to fetch.
        if ((arenaWeek.bannerArt.url != null) && !FileDownloader.IsFileUpToDate(arenaWeek.bannerArt)) {
            this.downloadTasks.Add(new FileDownloader.Task(arenaWeek.bannerArt));
        }
        Dictionary<int, CollectionEvent> collectionEvents = new Dictionary<int, CollectionEvent>();
        foreach (JSONNode collectionEventJson in collectionEventJsons) {
            CollectionEvent collectionEvent = CollectionEvent.CreateFromJson(collectionEventJson);
            // Dictionary.Add throws on a repeated id, unlike the indexer writes used for texts and
            // image profiles.
            collectionEvents.Add(collectionEvent.id, collectionEvent);
            if ((collectionEvent.collectibleImageProfile.url != null) && !FileDownloader.IsFileUpToDate(collectionEvent.collectibleImageProfile)) {
                this.downloadTasks.Add(new FileDownloader.Task(collectionEvent.collectibleImageProfile));
            }
            if ((collectionEvent.collectibleIconProfile.url != null) && !FileDownloader.IsFileUpToDate(collectionEvent.collectibleIconProfile)) {
                this.downloadTasks.Add(new FileDownloader.Task(collectionEvent.collectibleIconProfile));
            }
        }
        GlobalVariables.collectionEvents = collectionEvents;
        // A null player means there is no account. The else branch clears the player and resets
        // the id to 0 and the token to empty.
        if (playerJson != null) {
            Player player = new Player();
            player.ReadJson(playerJson);
            if (arenaTicketJson != null) {
                GlobalVariables.arenaTicket = ArenaTicket.CreateFromJson(arenaTicketJson);
            } else {
                GlobalVariables.arenaTicket = null;
            }

            if (playerCollectionEventJson != null) {
                GlobalVariables.playerCollectionEvent = PlayerCollectionEvent.CreateFromJson(playerCollectionEventJson);
            } else {
                GlobalVariables.playerCollectionEvent = null;
            }

            GlobalVariables.player = player;
            // Replaces the stored credentials, which the next LoadApi call sends.
            GlobalVariables.SetPlayerId(playerJson["id"].AsInt);
            GlobalVariables.SetAccessToken((string)playerJson["access_token"]);
            // The binding flags are only written when platform_links is an object. Otherwise the
            // earlier values stay.
            if ((playerJson["platform_links"] != null) && (playerJson["platform_links"].AsObject != null)) {
                GlobalVariables.playerBoundToFacebook = playerJson["platform_links"]["facebook"].AsBool;
                GlobalVariables.playerBoundToGoogle = playerJson["platform_links"]["google"].AsBool;
                GlobalVariables.playerBoundGoogleId = (string)playerJson["platform_links"]["google_id"];
            }
            if (GlobalVariables.playerBoundToGoogle) {
                // If the Google account that signs in is not the bound one, an error dialog
                // appears whose OK button logs the player out.
                if (loginSuccessListener == null) {
                    loginSuccessListener = delegate(string userId, string userName) {
                        if (!GlobalVariables.playerBoundGoogleId.Equals(userId)) {
                            DialogCreator.instance.CreateOkDialog(Localization.Get("sky_google_account_login_error"), new Action(GlobalVariables.Logout));
                        }
                    };
                }
                GooglePlayGameServiceManager.StartLogin(loginSuccessListener, null);
            }
        } else {
            GlobalVariables.player = null;
            GlobalVariables.SetPlayerId(0);
            GlobalVariables.SetAccessToken("");
        }
        List<Mission> missions = new List<Mission>();
        foreach (JSONNode missionJson in missionJsons) {
            Mission mission = Mission.CreateFromJson(missionJson);
            missions.Add(mission);
        }
        GlobalVariables.missions = missions;
        Dictionary<int, PlayerSongProgress> songProgresses = new Dictionary<int, PlayerSongProgress>();
        foreach (JSONNode songProgressJson in songProgressJsons) {
            PlayerSongProgress playerSongProgress = PlayerSongProgress.CreateFromJson(songProgressJson);
            // Throws if two progress entries share a songId.
            songProgresses.Add(playerSongProgress.songId, playerSongProgress);
        }
        GlobalVariables.songProgresses = songProgresses;
        Dictionary<int, PlayerItem> playerItems = new Dictionary<int, PlayerItem>();
        foreach (JSONNode playerItemJson in playerItemJsons) {
            PlayerItem playerItem = PlayerItem.CreateFromJson(playerItemJson);
            playerItems.Add(playerItem.itemId, playerItem);
        }
        GlobalVariables.playerItems = playerItems;
        List<Mail> mails = new List<Mail>();
        foreach (JSONNode mailJson in mailJsons) {
            Mail mail = Mail.CreateFromJson(mailJson);
            mails.Add(mail);
        }
        GlobalVariables.mails = mails;
        List<SongMetaData> songMetaDatas = new List<SongMetaData>();
        foreach (JSONNode songMetaDataJson in songMetaDataJsons) {
            songMetaDatas.Add(SongMetaData.CreateFromJson(songMetaDataJson));
        }
        // Assigned before the art-profile loop, which looks songs up through
        // GlobalVariables.GetSongMetaData.
        GlobalVariables.SongMetaDatas = songMetaDatas;
        foreach (SongMetaData meta in songMetaDatas) {
            // Demo and full audio are fetched up front only for songs marked compulsory.
            if (meta.compulsoryDownload) {
                if ((meta.demoAudioProfile.url != null) && !FileDownloader.IsFileUpToDate(meta.demoAudioProfile)) {
                    this.downloadTasks.Add(new FileDownloader.Task(meta.demoAudioProfile));
                }
                if ((meta.audioProfile.url != null) && !FileDownloader.IsFileUpToDate(meta.audioProfile)) {
                    this.downloadTasks.Add(new FileDownloader.Task(meta.audioProfile));
                }
            }
        }
        foreach (JSONNode songArtProfileJson in songArtProfileJsons) {
            SongArtProfile artProfile = SongArtProfile.CreateFromJson(songArtProfileJson);
            SongMetaData songMetaData = GlobalVariables.GetSongMetaData(artProfile.songId);
            if (songMetaData != null) {
                songMetaData.artProfile = artProfile;
            }
            // Compulsory songs queue all of their art. Other songs, and art whose song id has no
            // metadata, queue only the parts the art profile marks as compulsory.
            if (songMetaData != null && songMetaData.compulsoryDownload) {
                artProfile.AddAllIncompletedDownloadTasksIntoList(this.downloadTasks);
            } else {
                artProfile.AddCompulsoryIncompletedDownloadTasksIntoList(this.downloadTasks);
            }
        }
        Dictionary<int, Item> items = new Dictionary<int, Item>();
        foreach (JSONNode itemJson in itemJsons) {
            Item item = Item.CreateFromJson(itemJson);
            // Throws on a duplicate item id. Each of the three images is queued on its own.
            items.Add(item.id, item);
            if ((item.iconProfile.url != null) && !FileDownloader.IsFileUpToDate(item.iconProfile)) {
                this.downloadTasks.Add(new FileDownloader.Task(item.iconProfile));
            }
            if ((item.imageProfile.url != null) && !FileDownloader.IsFileUpToDate(item.imageProfile)) {
                this.downloadTasks.Add(new FileDownloader.Task(item.imageProfile));
            }
            if ((item.overlayProfile.url != null) && !FileDownloader.IsFileUpToDate(item.overlayProfile)) {
                this.downloadTasks.Add(new FileDownloader.Task(item.overlayProfile));
            }
        }
        GlobalVariables.items = items;
        SceneParameters.Title.beginnerSceneProgressStep = beginnerSceneProgressStep;
        List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
        foreach (JSONNode profitSummaryJson in profitSummaryJsons) {
            ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
            // Entries that CreateFromJson turns into null are dropped.
            if (profitSummary != null) {
                profitSummaries.Add(profitSummary);
            }
        }
        SceneParameters.Menu.profitSummaries = profitSummaries;
        SceneParameters.Menu.pendingRecommendation = Recommendation.CreateFromJson(recommendationJson);
        List<DownloadDialogHint> hints = new List<DownloadDialogHint>();
        foreach (JSONNode hintJson in downloadDialogHintJsons) {
            DownloadDialogHint hint = DownloadDialogHint.CreateFromJson(hintJson);
            hints.Add(hint);
        }
        GlobalVariables.downloadDialogHints = hints;
        SceneParameters.Menu.creditList = CreditList.CreateFromJson(creditListJson);
        // Resets the menu's on-enter dialog chain so it runs again after this load.
        MenuSceneDialogChainOnEnter.completed = false;
        // Must stay last. It can advance straight into Downloading, which reads downloadTasks and
        // downloadDialogHints.
        OnStateCompleted(State.Initializing);
    }

    /// <summary>
    /// When the target is only PreInitialized, the state silently drops back to Idle, so a later
    /// StartLoading restarts from LoadApi. Otherwise the state stays at Initializing and
    /// ApiFailureHelper is given a retry action.
    /// </summary>
    private void OnLoadingApiFailed (ApiFailure failure)
    {
        SkyLogger.Log("goto menu forcely");
        if (this.targetState == TitleSceneInitManager.State.PreInitialized) {
            this.currentState = TitleSceneInitManager.State.Idle;
            return;
        }
        ApiFailureHelper.HandleApiFailure(failure, delegate {
            // Retries after one second. Invoke finds the method by its name string, so renaming
            // LoadApi stops the retry.
            this.Invoke("LoadApi", 1f);
        });
    }

    private void OnDownloadCompleted ()
    {
        OnStateCompleted(State.Downloading);
    }

    private void OnSongCoversLoaded ()
    {
        // Second link in the Loading chain, after the song covers.
        SongSmallNameImageCache.LoadAll(this.GetComponent<LocalSpriteReader>(), new Action(this.Load));
    }

    private void Load ()
    {
        // Third link. Item icons load last, and then loading is complete.
        ItemIconCache.LoadAll(this.GetComponent<LocalSpriteReader>(), new Action(this.OnItemIconsLoaded));
    }

    private void OnItemIconsLoaded ()
    {
        // The card images are only requested, with no callback. Loading does not wait for them.
        if (GlobalVariables.player != null) {
            ItemImageCache.RequestItemImage(GlobalVariables.player.cardAvatarTemplateId, null);
            ItemImageCache.RequestItemImage(GlobalVariables.player.cardHeadgearTemplateId, null);
            ItemImageCache.RequestItemImage(GlobalVariables.player.cardBackgroundTemplateId, null);
        }
        OnStateCompleted(State.Loading);
    }

    /// <summary>
    /// The order of the values matters: OnStateCompleted adds one, and callers compare states with
    /// &lt; and &gt;=.
    /// </summary>
    public enum State
    {
        Idle,
        Initializing,
        PreInitialized,
        Initialized,
        Downloading,
        Downloaded,
        Loading,
        Loaded,
        Enter,
    }
}
