/*
 * Drives one play of a song through a state machine. StartGame moves from the default state into
 * countdown, prepares the music and spawns notes. OnCountdownCompleted switches to Playing and
 * starts the music, and Update polls touches only while playing. Each graded note updates the
 * shared score counter, may trigger a flawless or full-combo effect, and in Photon mode sends the
 * score to the opponent. GameOver marks the game finished and submits the play.
 */
using UnityEngine;

[RequireComponent(typeof(NoteTouchDetector))]
public class GameSceneGameManager : AbstractGameManager
{
    public static GameSceneGameManager instance;

    public GameSceneScoreCounter scoreCounter;
    public GameObject countdownEffectObject;
    public bool ownFinished;
    public bool foeFinished;

    private string joinedRoomName;
    private NoteTouchDetector touchDetector;
    private CountdownDialog waitingFoeFinishDialog;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        touchDetector = GetComponent<NoteTouchDetector>();
    }

    public void StartGame()
    {
        // Only a game still in the default state can start, so calls made after the countdown has
        // begun do nothing.
        if (gameState != default(GameState)) return;

        gameState = GameState.CountDown;
        foeFinished = false;
        ownFinished = false;
        countdownEffectObject.SetActive(true);
        Song song = SceneParameters.Game.song;
        MusicManager.instance.PrepareForSong(song);
        GameSceneNoteManager.instance.SpawnNotes(song, GlobalVariables.play);

        // With fewer than two players there is no opponent, so the room is left, the Photon
        // manager is disabled and joinedRoomName stays null.
        if (PhotonNetwork.playerList.Length >= 2)
        {
            joinedRoomName = PhotonNetwork.room.name;
        }
        else
        {
            PhotonNetwork.LeaveRoom();
            joinedRoomName = null;
            GameScenePhotonManager.instance.enabled = false;
        }
    }

    /// <summary>
    /// Called when the countdown ends, and only from then on do touches count and the music play.
    /// </summary>
    public override void OnCountdownCompleted()
    {
        gameState = GameState.Playing;
        MusicManager.instance.StartGame();
    }

    private void Update()
    {
        switch (gameState)
        {
            case GameState.CountDown:
                return;
            case GameState.Playing:
                // Touches are checked only in Playing and only until the player's own part is
                // finished.
                if (!ownFinished) { touchDetector.CheckTouch(); return; }
                break;
            case GameState.Paused:
                return;
            case GameState.Finished:
                return;
            default:
                break;
        }
    }

    /// <summary>
    /// Switches between Playing and Paused and pauses or resumes the music to match. During
    /// countdown or after the game finishes, the call does nothing.
    /// </summary>
    public void TogglePause()
    {
        switch (gameState)
        {
            case GameState.CountDown:
                break;
            case GameState.Playing:
                gameState = GameState.Paused;
                MusicManager.instance.GetComponent<AudioSource>().Pause();
                break;
            case GameState.Paused:
                gameState = GameState.Playing;
                MusicManager.instance.GetComponent<AudioSource>().Play();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike TogglePause, this pauses from any state, including countdown and finished.
    /// </summary>
    public void PauseGame()
    {
        gameState = GameState.Paused;
        MusicManager.instance.source.Pause();
    }

    public void UpdateScore(NotePressedGrade grade)
    {
        if (grade == NotePressedGrade.Undetermined) return;

        scoreCounter.AddScore(grade);
        // Runs after every scored note. Flawless takes precedence when totalNoteCount equals
        // perfectCount. Otherwise the full-combo effect plays when perfect, great and good
        // together equal totalNoteCount with no misses.
        if (scoreCounter.totalNoteCount == scoreCounter.perfectCount)
        {
            GameSceneEffectManager.instance.CreateFlawlessEffect();
        }
        else if (scoreCounter.totalNoteCount == scoreCounter.perfectCount + scoreCounter.greatCount + scoreCounter.goodCount &&
            scoreCounter.missCount == 0)
        {
            GameSceneEffectManager.instance.CreateFullComboEffect();
        }
        // The running score is sent with true only in Photon mode and only while connected.
        if (GameSceneMultiplayerManager.instance.multiplayerMode == GameSceneMultiplayerManager.MultiplayerMode.Photon)
        {
            if (PhotonNetwork.connected)
            {
                GameScenePhotonManager.instance.SendScoreToOpponent(true);
            }
        }
    }

    /// <summary>
    /// In Photon mode, the final score is sent with false before the play is submitted.
    /// </summary>
    public override void GameOver()
    {
        gameState = GameState.Finished;
        if (GameSceneMultiplayerManager.instance.multiplayerMode == GameSceneMultiplayerManager.MultiplayerMode.Photon)
        {
            GameScenePhotonManager.instance.SendScoreToOpponent(false);
        }
        GameScene.instance.SubmitPlay();
    }

    /// <summary>
    /// The withdrawal is recorded in the multiplayer manager before the scene's game over runs.
    /// </summary>
    public void OnOpponentWithdraw()
    {
        GameSceneMultiplayerManager.instance.DecideOpponentWithdraw();
        GameScene.instance.GameOver();
    }
}
