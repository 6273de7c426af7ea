/*
 * Runs one multiplayer play against the server for the robot scene by handing requests to loader
 * components found on the same GameObject. CreatePlay stores the match settings and sends a create
 * request. Its success handler saves the returned playId and betting flag, then schedules a
 * follow-up by name ten seconds later. StartPlay, ReportEnteredGameScene and SubmitPlay all send
 * that stored playId, so a create must succeed before any of them. Failures either retry through
 * ApiFailureHelper or schedule a named method three seconds later with Unity's Invoke.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JLSGUbWRWlHBPFk832;
using SimpleJSON;
using UnityEngine;

public class RobotSceneAPIManager : MonoBehaviour
{
    public string gameMode;

    public int songId;

    public int difficulty;

    public string matchToken;

    /// <summary>
    /// Server-assigned id of the current play. It is set only in OnCreatePlaySuccess, so it stays 0
    /// until a create request succeeds.
    /// </summary>
    public long playId;

    /// <summary>
    /// Taken from the create response; StartPlay uses it to choose between the fee of 10 and a fee
    /// of 0.
    /// </summary>
    public bool allowBetting;

    public Play play;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreatePlay(string gameMode, int songId, int difficulty, string matchToken)
    {
        // The arguments are stored before the request because the failure retry calls the
        // parameterless overload, which resends these same field values.
        this.gameMode = gameMode;
        this.songId = songId;
        this.difficulty = difficulty;
        this.matchToken = matchToken;
        CreatePlay();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CreatePlay()
    {
        CreatePlayLoader createPlayLoader = GetComponent<CreatePlayLoader>();
        createPlayLoader.StartLoading(RobotSceneRobotManager.instance.player.id, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(254222), RandomStringHelper.Generate(), gameMode, songId, difficulty, randomMode: false, enableCollection: false, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(9786), isMultiplayer: true, isMultiplayerMaster: false, matchToken, 0, OnCreatePlaySuccess, OnCreatePlayFailure);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartPlay()
    {
        // This fee is sent only when allowBetting is true; otherwise the identical request goes
        // out with 0.
        int fee = 10;
        StartPlayLoader startPlayLoader = GetComponent<StartPlayLoader>();
        if (allowBetting)
        {
            startPlayLoader.StartLoading(RobotSceneRobotManager.instance.player.id, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(254222), playId, fee, GlobalVariables.language, OnStartPlaySuccess, delegate(ApiFailure failure)
            {
                ApiFailureHelper.HandleApiFailure(failure, StartPlay);
            });
        }
        else
        {
            startPlayLoader.StartLoading(RobotSceneRobotManager.instance.player.id, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(254222), playId, 0, GlobalVariables.language, OnStartPlaySuccess, delegate(ApiFailure failure)
            {
                ApiFailureHelper.HandleApiFailure(failure, StartPlay);
            });
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnStartPlaySuccess(JSONNode playerJson, JSONNode playJson, JSONNode songJson, string storyString)
    {
        ReportEnteredGameScene();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ReportEnteredGameScene()
    {
        // The playId is sent as text built by string concatenation, so 42 becomes "42".
        GetComponent<ReportEnteredGameSceneLoader>().StartLoading(RobotSceneRobotManager.instance.player.id, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(254222), string.Empty + playId, OnReportEnterGameSceneSuccess, delegate
        {
            // On failure, Unity's Invoke calls the method with this string name on this component
            // after 3 seconds.
            Invoke(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277746), 3f);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnReportEnterGameSceneSuccess(int battlePoint, bool canStart, bool matchCancelled)
    {
        // A retry is scheduled only when the server says the play cannot start and the match was
        // not cancelled. When it can start, or was cancelled, this handler does nothing.
        if (!canStart)
        {
            if (!matchCancelled)
            {
                Invoke(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277746), 3f);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SubmitPlay(Play play)
    {
        // The play is stored so the parameterless overload can send it again with the same
        // results.
        this.play = play;
        SubmitPlay();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SubmitPlay()
    {
        // Requires the play field to be set and playId to come from a successful create. The
        // counts, combo and scores are read from the stored play when this is called.
        GetComponent<SubmitPlayLoader>().StartLoading(RobotSceneRobotManager.instance.player.id, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(254222), playId, play.perfectCount, play.greatCount, play.goodCount, play.missCount, play.maxCombo, play.score, play.maxScore, play.score / play.maxScore, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277794), 0, OnSubmitPlaySuccess, OnSubmitPlayFailure, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSubmitPlaySuccess(Dialog dialogReference)
    {
        RobotSceneUI.instance.Log(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277812));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSubmitPlayFailure(ApiFailure failure, Dialog dialogReference)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCreatePlaySuccess(JSONNode playerJson, long playId, bool allowBetting, List<int> allowedBets, int defaultBetIndex)
    {
        // These two values feed every later request. The named method is then scheduled with
        // Invoke to run 10 seconds later.
        this.playId = playId;
        this.allowBetting = allowBetting;
        Invoke(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277850), 10f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCreatePlayFailure(ApiFailure failure)
    {
        // Retries through the parameterless overload, which reuses the settings stored by the
        // public CreatePlay.
        ApiFailureHelper.HandleApiFailure(failure, CreatePlay);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnStartPlayFailure(ApiFailure failure)
    {
        ApiFailureHelper.HandleApiFailure(failure, StartPlay);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnReportEnterGameSceneFailure(ApiFailure failure)
    {
        Invoke(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277746), 3f);
    }
}
