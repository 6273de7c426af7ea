/*
 * Runs the menu-scene matchmaking panel: it waits for an opponent or a solo start, creates a play
 * on the server, optionally lets the player bet, starts the play and then loads the game scene.
 * Start picks the game mode from the manager's target action and expands the background. OnMatched
 * or the skip button calls CreatePlay, and its success callback advances the state. Update enables
 * the animator component that matches each newly entered state, and the public completion
 * callbacks move the state on from there. Entering Loading calls StartPlay, whose success stores
 * the Play and Song and hands off to the game starter, while cancelling collapses the background
 * and destroys the panel.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0618

public class MenuSceneMatchPanel : MenuScenePanel
{
    /// <summary>
    /// Phases of the panel; Update acts only on the frame in which state differs from lastState, so
    /// each branch fires once per entry into a state.
    /// </summary>
    public enum State
    {
        Appearing,
        Waiting,
        CreatingPlay,
        SongSpinning,
        Betting,
        Loading,
        EnteringGameScene,
        Cancelling,
    }

    /// <summary>
    /// Written by button handlers, loader callbacks and animation callbacks; the matching animator
    /// is only enabled on the next Update.
    /// </summary>
    public State state;
    /// <summary>
    /// Defaults to Appearing, the first enum value, so the Appearing state set in Start triggers no
    /// branch in Update.
    /// </summary>
    private State lastState;

    /// <summary>
    /// Holds "casual", "arena" or an empty string; it is sent with the create-play request and
    /// gates the collection coin warning.
    /// </summary>
    public string gameMode;

    public bool isMultiplayer;
    public bool isMultiplayerMaster;
    /// <summary>
    /// Set only in OnMatched, so it stays 0 for a solo play started by the skip button.
    /// </summary>
    public int opponentPlayerId;

    /// <summary>
    /// Generated once in Start, so every CreatePlay call, including repeats after a failure, sends
    /// the same session code.
    /// </summary>
    private string sessionCode;
    /// <summary>
    /// Stays 0 until OnCreatePlaySuccess; OnSongSpinningAnimationCompleted treats a nonzero value
    /// as proof that the play exists.
    /// </summary>
    public long playId;

    public MenuScenePhotonManager2 manager;
    public MenuSceneMatchPanelBackground background;
    public Transform leftCardHolderTransform;
    public Transform rightCardHolderTransform;
    public Transform rightCardSearchingViewTransform;
    public Transform searchingBarTransform;
    public Transform speedViewTransform;
    public Transform leftArenaWinDisplayTransform;
    public Transform rightArenaWinDisplayTransform;
    public Transform collectionToggleViewTransform;
    public Transform upperFrameTransform;
    public Transform lowerFrameTransform;
    public UI2DSprite casualIconRenderer;
    public UI2DSprite arenaIconRenderer;
    public UILabel gameModeLabel;
    public UICard leftCard;
    public UICard rightCard;
    public UILabel leftArenaWinLabel;
    public UILabel rightArenaWinLabel;
    public UI2DSprite coverRenderer;
    public UI2DSprite difficultyRenderer;
    public UI2DSprite coverCasualIconRenderer;
    public UI2DSprite coverArenaIconRenderer;
    public UILabel coverGameModeLabel;
    public UI2DSprite upperFrameRenderer;
    public UI2DSprite lowerFrameRenderer;

    public GameObject noCollectionView;
    public UILabel noCollectionViewLabel;

    public MenuSceneMatchPanelBetView betView;
    public MenuSceneMatchPanelChildrenAlphaChanger betViewAlphaChanger;

    public MenuSceneMatchPanelLoadingView loadingView;

    public UIButton skipButton;
    public UIButton cancelButton;
    public UILabel cancelButtonCaption;

    /// <summary>
    /// Comes from the create-play response, but it only leads to Betting when isMultiplayer is also
    /// true.
    /// </summary>
    public bool allowBetting;

    private MenuSceneMusicPlayer musicPlayer;

    /// <summary>
    /// Counts down in seconds every frame and can go negative, which the caption code treats the
    /// same as zero.
    /// </summary>
    public float timeUntilCancelButtonEnable;

    private void Start()
    {
        manager = MenuScenePhotonManager2.instance;

        musicPlayer = MenuSceneMusicPlayer.instance;

        state = State.Appearing;
        Show();

        // The music player singleton may be absent, so the flag is only set when it exists;
        // OnContentDismissed clears it again.
        if (musicPlayer != null)
        {
            musicPlayer.shouldStopMusic = true;
        }

        sessionCode = RandomStringHelper.Generate();

        // Of the four branches, only this one leaves skipButton as it is; every other branch hides
        // it.
        if (manager.targetAction == MenuScenePhotonManager2.TargetAction.CasualNormal)
        {
            gameMode = "casual";
            casualIconRenderer.gameObject.SetActive(true);
            coverCasualIconRenderer.gameObject.SetActive(true);
            collectionToggleViewTransform.gameObject.SetActive(true);
            gameModeLabel.text = Localization.Get("play_casual_caption");
            coverGameModeLabel.text = Localization.Get("play_casual_caption");
            timeUntilCancelButtonEnable = 0f;
        }
        else if (manager.targetAction == MenuScenePhotonManager2.TargetAction.CasualRandom)
        {
            gameMode = "casual";
            casualIconRenderer.gameObject.SetActive(true);
            coverCasualIconRenderer.gameObject.SetActive(true);
            collectionToggleViewTransform.gameObject.SetActive(true);
            gameModeLabel.text = Localization.Get("play_casual_caption");
            coverGameModeLabel.text = Localization.Get("play_casual_caption");
            skipButton.gameObject.SetActive(false);
            timeUntilCancelButtonEnable = 0f;
        }
        else if (manager.targetAction == MenuScenePhotonManager2.TargetAction.Arena)
        {
            gameMode = "arena";
            arenaIconRenderer.gameObject.SetActive(true);
            coverArenaIconRenderer.gameObject.SetActive(true);
            collectionToggleViewTransform.gameObject.SetActive(false);
            gameModeLabel.text = Localization.Get("play_arena_caption");
            coverGameModeLabel.text = Localization.Get("play_arena_caption");
            skipButton.gameObject.SetActive(false);
            // Arena matchmaking keeps the cancel button disabled for its first 15 seconds; the
            // other modes enable it at once.
            timeUntilCancelButtonEnable = 15f;
        }
        else
        {
            // Any other target action leaves the mode empty and shows no mode icons.
            gameMode = string.Empty;
            gameModeLabel.text = string.Empty;
            skipButton.gameObject.SetActive(false);
            timeUntilCancelButtonEnable = 0f;
        }
    }

    private void Update()
    {
        // The countdown runs every frame whatever the state is.
        timeUntilCancelButtonEnable -= Time.deltaTime;

        UpdateCancelButtonCaption();

        if (state != lastState)
        {
            if (state == State.SongSpinning)
            {
                GetComponent<MenuSceneMatchPanelSongSpinningAnimator>().enabled = true;
            }
            else if (state == State.Betting)
            {
                GetComponent<MenuSceneMatchPanelBettingAnimator>().enabled = true;
            }
            else if (state == State.Loading)
            {
                GetComponent<MenuSceneMatchPanelLoadingAnimator>().enabled = true;
                // Entering Loading starts the play request once; OnBackgroundReadyForLoading is
                // another caller of StartPlay.
                StartPlay();
            }
            else if (state == State.EnteringGameScene)
            {
                Invoke("UpdateCancelButtonCaption", 1f);
            }
            else if (state == State.Cancelling)
            {
                GetComponent<MenuSceneMatchPanelCancelAnimator>().enabled = true;
            }
        }

        lastState = state;
    }

    private void UpdateCancelButtonCaption()
    {
        // Example: with 14.2 seconds left, CeilToInt gives 15, so the button stays disabled and
        // shows the caption followed by "(15)".
        if (timeUntilCancelButtonEnable > 0)
        {
            cancelButton.isEnabled = false;
            cancelButtonCaption.text = Localization.Get("play_cancel_close_caption") + "(" + Mathf.CeilToInt(timeUntilCancelButtonEnable) + ")";
        }
        else
        {
            cancelButton.isEnabled = true;
            cancelButtonCaption.text = Localization.Get("play_cancel_close_caption");
        }
    }

    public void OnMatched()
    {
        state = State.CreatingPlay;

        // The mode is recomputed from the target action: arena only for Arena, casual for
        // everything else.
        gameMode = "casual";

        if (manager.targetAction == MenuScenePhotonManager2.TargetAction.Arena)
        {
            gameMode = "arena";
        }

        isMultiplayer = true;
        // The master flag and opponent id come from the manager and are sent with the create-play
        // request.
        isMultiplayerMaster = manager.IsMultiplayMaster();
        opponentPlayerId = manager.opponentPlayer.id;

        SoundEffectPlayer.instance.PlayPlayerJoinedSfx();

        CreatePlay();
    }

    public void OnSkipButtonPressed()
    {
        // Skip is only accepted before a match is being set up; presses in any later state are
        // ignored.
        if (state == State.Appearing || state == State.Waiting)
        {
            manager.CancelMatching();

            isMultiplayer = false;
            isMultiplayerMaster = false;

            state = State.SongSpinning;
            CreatePlay();

            SoundEffectPlayer.instance.PlayWhiteOutSfx();
        }
    }

    public void OnCancelButtonPressed()
    {
        // Cancel has the same state guard as skip, so once play creation has begun the button has
        // no effect.
        if (state == State.Appearing || state == State.Waiting)
        {
            if (manager != null)
            {
                manager.CancelMatching();
            }

            // Setting Cancelling makes Update enable the cancel animator; its completion collapses
            // the background and then destroys this panel.
            Dismiss();

            SoundEffectPlayer.instance.PlayNegativeButtonSfx();
        }
    }

    /// <summary>
    /// The hardware back button follows exactly the cancel button's rules.
    /// </summary>
    public override void HandleBackButton()
    {
        OnCancelButtonPressed();
    }

    public void CreatePlay()
    {
        // Stays empty when the player has no collection event; otherwise it holds the selected
        // multiplier's name.
        string collectionEventName = "";

        var event_ = GlobalVariables.playerCollectionEvent;
        if (event_ != null)
        {
            var multiplier = event_.GetEvent().GetSelectedMultiplier();
            collectionEventName = multiplier.name;
        }

        state = State.CreatingPlay;

        // int.Parse throws if the manager's song id or difficulty is not a number; the result
        // arrives through one of the two callbacks.
        GetComponent<CreatePlayLoader>().StartLoading(
            GlobalVariables.GetPlayerId(),
            GlobalVariables.GetAccessToken(),
            sessionCode,
            gameMode,
            int.Parse(manager.songId),
            int.Parse(manager.difficulty),
            manager.randomMode,
            GlobalVariables.IsCollectionEnabled(),
            collectionEventName,
            isMultiplayer,
            isMultiplayerMaster,
            manager.matchToken,
            opponentPlayerId,
            OnCreatePlaySuccess,
            OnCreatePlayFailure
        );
    }

    private void OnCreatePlaySuccess(
        JSONNode playerJson,
        long playId,
        bool allowBetting,
        List<int> allowedBets,
        int defaultBetIndex
    )
    {
        // The server's player JSON refreshes the global player first, so the coin check below sees
        // the updated balance.
        GlobalVariables.player.ReadJson(playerJson);

        this.playId = playId;
        this.allowBetting = allowBetting;
        betView.SetBetList(allowedBets, defaultBetIndex);

        // If spinning is already under way, the panel goes straight on to Loading; otherwise
        // receiving the play is what starts the spin.
        if (state == State.SongSpinning)
        {
            state = State.Loading;
        }
        else
        {
            state = State.SongSpinning;
        }

        // The label is cleared first, so a warning only appears for casual play with collection
        // enabled when the selected multiplier costs more coins than the player has.
        noCollectionViewLabel.text = string.Empty;
        var event_ = GlobalVariables.playerCollectionEvent;
        if (event_ != null && gameMode.Equals("casual") && GlobalVariables.IsCollectionEnabled())
        {
            if (event_.GetEvent().GetSelectedMultiplier().costCoin > GlobalVariables.player.coin)
            {
                noCollectionViewLabel.text =  string.Format(Localization.Get("play_collection_low_coin_caption"), event_.GetEvent().collectibleName.ToString());
            }
        }
    }

    /// <summary>
    /// CreatePlay is passed to the failure helper as the action to rerun, and it resends the same
    /// session code.
    /// </summary>
    private void OnCreatePlayFailure(ApiFailure failure)
    {
        ApiFailureHelper.HandleApiFailure(failure, CreatePlay);
    }

    public void StartPlay()
    {
        // The bet is read from betView when the call is made, so its value depends on the default
        // index given in SetBetList and on any choice made in the bet view before then.
        int bet = betView.bet;
        
        GetComponent<StartPlayLoader>().StartLoading(
            GlobalVariables.GetPlayerId(),
            GlobalVariables.GetAccessToken(),
            playId,
            bet,
            GlobalVariables.language,
            OnStartPlaySuccess,
            OnStartPlayFailure
        );
    }

    private void OnStartPlaySuccess(
        JSONNode playerJson,
        JSONNode playJson,
        JSONNode songJson,
        string storyString
    )
    {
        GlobalVariables.player.ReadJson(playerJson);
        MenuSceneUI.instance.OnPlayerUpdate();
        var songId = playJson["song_"].AsInt;
        var play = Play.CreateFromJson(playJson);
        GlobalVariables.play = play;
        // The song is parsed for the difficulty stored in the returned play, cast to the Song
        // enum.
        var song = Song.CreateFromJSON(songJson, (Song.Difficulty)play.difficulty);
        SceneParameters.Game.song = song;

        // The difficulty panel is destroyed before the game starter begins loading the scene with
        // this panel passed along.
        MenuSceneUI.instance.panelManager.DestroyDifficultyPanel();
        MenuSceneGameStarter.instance.LoadToGameScene(play.songId, play.difficulty, this);
    }

    private void OnStartPlayFailure(ApiFailure failure)
    {
        ApiFailureHelper.HandleApiFailure(failure, StartPlay);
    }

    public void OnReadyForGameScene()
    {
        StartEnteringGameScene();
    }

    private void StartEnteringGameScene()
    {
        state = State.EnteringGameScene;
    }

    public void OnEnteringGameSceneAnimationCompleted()
    {
        // Application.LoadLevel is obsolete in Unity, which is why warning 0618 is disabled at the
        // top of the file.
        Application.LoadLevel("GameScene");
    }

    protected void Show()
    {
        // The background calls OnBackgroundReady once expanded, and that enables the appearing
        // animator.
        background.Expand(960, OnBackgroundReady);
    }

    public void OnBackgroundReady()
    {
        GetComponent<MenuSceneMatchPanelAppearingAnimator>().enabled = true;
    }

    public void OnAppearAnimationCompleted()
    {
        state = State.Waiting;
    }

    public void OnSongSpinningAnimationCompleted()
    {
        // A multiplayer match that allows betting goes to Betting; otherwise Loading is entered
        // only if a play id exists, and the state is left unchanged if not.
        if (isMultiplayer && allowBetting)
        {
            state = State.Betting;
        }
        else if (playId != 0)
        {
            state = State.Loading;
        }

        // The snapshot is taken on every completion, whichever branch ran.
        SaveStatesForGameSceneMatchPanel();
    }

    public void OnBettingAnimationCompleted()
    {
        // Betting always ends in Loading, which starts the play with the bet chosen in betView.
        state = State.Loading;

        SaveStatesForGameSceneMatchPanel();
    }

    public void OnCancelAnimationCompleted()
    {
        OnContentDismissed();
    }

    public void OnBackgroundReadyForLoading()
    {
        StartPlay();
    }

    public void Dismiss()
    {
        state = State.Cancelling;
    }

    private void SaveStatesForGameSceneMatchPanel()
    {
        // The key strings must match those read from SceneParameters.Game.matchPanelStates in the
        // game scene; values are captured as they are at this moment.
        Dictionary<string, object> states = new Dictionary<string, object>();
        states["isMultiplayer"] = isMultiplayer;
        states["leftCard.player"] = leftCard.player;
        states["rightCard.player"] = rightCard.player;
        states["coverRenderer.sprite2D"] = coverRenderer.sprite2D;
        states["difficultyRenderer.sprite2D"] = difficultyRenderer.sprite2D;
        states["coverCasualIconRenderer.gameObject.activeInHierarchy"] = coverCasualIconRenderer.gameObject.activeInHierarchy;
        states["coverArenaIconRenderer.gameObject.activeInHierarchy"] = coverArenaIconRenderer.gameObject.activeInHierarchy;
        states["coverGameModeLabel.text"] = coverGameModeLabel.text;
        states["leftArenaWinLabel.text"] = leftArenaWinLabel.text;
        states["rightArenaWinLabel.text"] = rightArenaWinLabel.text;
        states["leftArenaWinDisplayTransform.activeSelf"] = leftArenaWinDisplayTransform.gameObject.activeSelf;
        states["noCollectionViewLabel.text"] = noCollectionViewLabel.text;
        SceneParameters.Game.matchPanelStates = states;
    }

    private void OnContentDismissed()
    {
        // Music stopping is released at once, while the panel itself is destroyed only after the
        // collapse finishes.
        background.Collapse(OnBackgroundCollapsed);

        if (musicPlayer != null)
        {
            musicPlayer.shouldStopMusic = false;
        }
    }

    private void OnBackgroundCollapsed()
    {
        GameObject.Destroy(gameObject);
    }
}
