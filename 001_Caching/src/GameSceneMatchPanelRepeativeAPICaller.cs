/*
 * Polls the server to report that the game scene was entered, and keeps doing so until a reply
 * says the match can start or was cancelled. Update adds frame time and sends a request once the
 * elapsed time passes the interval. Success replies with either flag are passed to
 * GameSceneMatchPanel and stop the polling. Failures are ignored, so polling goes on.
 */
using UnityEngine;

public class GameSceneMatchPanelRepeativeAPICaller : MonoBehaviour
{


	public bool shouldReportEnteredGameScene;
	public float intervalForReportEnteredGameScene;
	public float timeSinceLastReportEnteredGameScene;

	private void Update ()
	{
		if (shouldReportEnteredGameScene)
		{
			timeSinceLastReportEnteredGameScene += Time.deltaTime;

			if (timeSinceLastReportEnteredGameScene > intervalForReportEnteredGameScene)
			{
				ReportEnteredGameScene ();
			}
		}
	}

	public void StartReportEnteredGameScene ()
	{
		shouldReportEnteredGameScene = true;
		// Infinity is greater than any finite interval, so the next Update sends the first report
		// at once.
		timeSinceLastReportEnteredGameScene = float.PositiveInfinity;
	}

	private void ReportEnteredGameScene ()
	{
		var loader = GetComponent <ReportEnteredGameSceneLoader>();
		// Concatenating with an empty string turns the play id into the string the loader takes.
		loader.StartLoading (GlobalVariables.GetPlayerId (), GlobalVariables.GetAccessToken (), string.Concat (string.Empty, GlobalVariables.play.id), new ReportEnteredGameSceneLoader.SuccessListener (this.OnReportEnterGameSceneSuccess), new ReportEnteredGameSceneLoader.FailureLisener (this.OnReportEnterGameSceneFailure));
		// The timer restarts when a request is sent, not when its reply comes, so requests keep
		// going out every interval while one is still pending.
		timeSinceLastReportEnteredGameScene = 0;
	}

	public void OnReportEnterGameSceneSuccess (int battlePoint, bool canStart, bool matchCancelled)
	{
		if (canStart)
		{
			GetComponent <GameSceneMatchPanel>().OnReportEnterGameSceneSuccess(battlePoint, canStart, matchCancelled);
			shouldReportEnteredGameScene = false;
		}
		else if (matchCancelled)
		{
			GetComponent <GameSceneMatchPanel>().OnReportEnterGameSceneSuccess(battlePoint, canStart, matchCancelled);
			shouldReportEnteredGameScene = false;
		}
	}

	/// <summary>
	/// The flag stays true here, so a failed report is simply retried after the next interval.
	/// </summary>
	public void OnReportEnterGameSceneFailure (ApiFailure failure)
	{
	}
}
