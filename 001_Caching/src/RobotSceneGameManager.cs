/*
 * Runs the local game clock for the robot scene and streams the score to other players. StartGame
 * only shows the countdown. OnCountdownCompleted resets the clock and starts play, Update samples
 * the robot's score every frame while playing, and GameOver stops it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class RobotSceneGameManager : AbstractGameManager
{
    public static RobotSceneGameManager instance;

    public GameObject countdownObject;

    public bool playing;

    public float time;

    public float lastScore;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        if (playing)
        {
            time += Time.deltaTime;
            float score = RobotSceneRobotManager.instance.GetScore(time);
            // Only a changed score is sent, so an unchanged score costs no message. Because
            // lastScore is reset to 0, a first score of 0 is not sent.
            if (score != lastScore)
            {
                RobotScenePhotonManager.instance.SendScore(score);
            }
            lastScore = score;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartGame()
    {
        countdownObject.SetActive(value: true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void GameOver()
    {
        playing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnCountdownCompleted()
    {
        playing = true;
        time = 0f;
        lastScore = 0f;
    }
}
