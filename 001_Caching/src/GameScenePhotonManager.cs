/*
 * Runs the two-player Photon start handshake and score exchange. OnEnteredGameScene marks this
 * side ready, announces it by RPC and schedules a 5 second fallback. A ready side that receives
 * the announcement broadcasts OnStartGameOrdered to everyone, and the fallback calls it locally if
 * no order has arrived. That method reads the opponent's custom properties and switches to Photon
 * mode.
 */
using System.Globalization;
using ExitGames.Client.Photon;
using UnityEngine;

public class GameScenePhotonManager : MonoBehaviour
{
    public static GameScenePhotonManager instance;
    public Player opponentPlayer;
    public GameSceneScoreCounter scoreCounter;
    public float timeLastSendScore;
    public bool isReady = false;
    public bool receivedOnStartGameOrdered;

    ReliableDelayedInvokation invokationForStartGame;

    void Awake()
    {
        instance = this;
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        GameSceneMultiplayerManager.instance.OnOpponentDisconnected();
    }

    public void SendScoreToOpponent(bool allowSkip)
    {
        // Skipping is not allowed for important changes in score, which are sent immediately
        if (allowSkip)
        {
            // Performance guard from spamming over network
            if (Time.timeSinceLevelLoad - timeLastSendScore < 1f)
                return;
        }

        // Score and combo travel as invariant-culture strings so both devices format and parse
        // decimals the same way.
        GetComponent<PhotonView>().RPC("OnOpponentScoreUpdated", PhotonTargets.Others, string.Format(CultureInfo.InvariantCulture, "{0}", scoreCounter.score), string.Format(CultureInfo.InvariantCulture, "{0}", scoreCounter.combo));
        // Forced sends also refresh this time, so a forced send delays the next skippable one by
        // up to a second.
        timeLastSendScore = Time.timeSinceLevelLoad;
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
        isReady = false;
    }

    public bool IsOpponentConnected()
    {
        if (PhotonNetwork.room == null)
            return false;

        return PhotonNetwork.room.playerCount == 2;
    }

    public void OnEnteredGameScene()
    {
        isReady = true;

        // Notify opponent that you are ready
        GetComponent<PhotonView>().RPC("OnOpponentEnteredGameScene", PhotonTargets.Others, new object[] {});

        // Start anyway if the opponent does not answer in time
        invokationForStartGame = ReliableDelayedInvokation.AddInvokation(gameObject, OrderStartGameAfterTimeout, 5f);
    }

    void OrderStartGameAfterTimeout()
    {
        if (receivedOnStartGameOrdered)
            return;

        SkyLogger.Log("TIMEOUT: forced ordering 2P START START");
        OnStartGameOrdered();
    }

    #region Callbacks

    [RPC]
    public void OnOpponentEnteredGameScene()
    {
        // If this side is not ready yet, its own later announcement reaches the other side, which
        // then orders the start.
        if (!isReady)
            return;

		// Start game which tells game start to both players
		GetComponent<PhotonView>().RPC("OnStartGameOrdered", PhotonTargets.All);
	}

    [RPC]
    private void OnStartGameOrdered()
    {
        // This guard stops a second run when both sides broadcast or when the fallback and the RPC
        // both arrive.
        if (receivedOnStartGameOrdered)
            return;

        receivedOnStartGameOrdered = true;

        ReliableDelayedInvokation.CancelInvokation(invokationForStartGame);

        // Save opponent info
        opponentPlayer = new Player();

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            // Takes the first player whose ID is not the local one. If there is none,
            // opponentPlayer keeps its default field values.
            if (player.ID != PhotonNetwork.player.ID)
            {
                ExitGames.Client.Photon.Hashtable properties = player.customProperties;

                // int.Parse throws if a property is missing or not numeric. The level uses
                // TryParse instead and falls back to 0.
                opponentPlayer.id = int.Parse(properties["pId"] as string);
                opponentPlayer.name = player.name;
                int.TryParse(properties["l"] as string, out opponentPlayer.level);

                opponentPlayer.cardAvatarTemplateId = int.Parse(properties["caId"] as string);
                opponentPlayer.cardHeadgearTemplateId = int.Parse(properties["hgId"] as string);
                opponentPlayer.cardBackgroundTemplateId = int.Parse(properties["cardBackgroundTemplateId"] as string);
                break;
            }
        }

        GameSceneMultiplayerManager.instance.SetMultiplayerMode(GameSceneMultiplayerManager.MultiplayerMode.Photon);
        GameSceneUI.instance.matchPanel.Dismiss();

        SkyLogger.Log(string.Format("OnStartGameOrdered() with opponent {0} - {1},{2},{3}", opponentPlayer.id, opponentPlayer.cardAvatarTemplateId, opponentPlayer.cardHeadgearTemplateId, opponentPlayer.cardBackgroundTemplateId));
    }

    [RPC]
    private void OnOpponentScoreUpdated(string score, string combo)
    {
        scoreCounter.foeScore = float.Parse(score, CultureInfo.InvariantCulture);
        scoreCounter.foeCombo = int.Parse(combo, CultureInfo.InvariantCulture);
        // A foeScore of 450 against a maxScore of 1000 gives 45.
        scoreCounter.foePercentage = scoreCounter.foeScore / scoreCounter.maxScore * 100f;
    }

    void OnApplicationQuit()
    {
        PhotonNetwork.Disconnect();
    }

    #endregion
}
