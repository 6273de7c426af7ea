using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The computer opponent. It asks the server for an identity (a player and some of that player's
/// past plays), offers the songs it has plays of, and for the ordered song replays one of those
/// plays: its score over time comes from the play's footprint.
/// </summary>
public class RobotSceneRobotManager : MonoBehaviour
{
	public static RobotSceneRobotManager instance;

	public Player player;

	// Song id to a bit (1 << difficulty) for each difficulty the robot has a play of; 15 means all
	// four difficulties.
	public Dictionary<int, int> songReadyData = new Dictionary<int, int>();

	public Play mimickingPlay;

	private List<Play> plays = new List<Play>();

	// The mimicked play's score curve: audio times and the percentages reached at them.
	private List<float> curveTimes = new List<float>();
	private List<float> curvePercentages = new List<float>();

	void Awake()
	{
		instance = this;
	}

	public void RobotRequestIdentity()
	{
		GetComponent<RobotRequestIdentityLoader>().StartLoading(OnRobotRequestIdentitySuccess, OnRobotRequestIdentityFailure);
	}

	private void OnRobotRequestIdentitySuccess(JSONNode playerJson, int arenaTicketId, List<JSONNode> playJsons)
	{
		player = Player.CreateFromJson(playerJson);
		plays.Clear();
		songReadyData.Clear();
		foreach (JSONNode playJson in playJsons)
		{
			Play play = Play.CreateFromJson(playJson);
			plays.Add(play);
			int ready;
			songReadyData.TryGetValue(play.songId, out ready);
			songReadyData[play.songId] = ready | (1 << play.difficulty);
		}
		RobotSceneUI.instance.Log(string.Format("Identity: {0} ({1}), {2} plays", player.name, player.id, plays.Count));
		RobotScenePhotonManager.instance.StartMatching();
	}

	private void OnRobotRequestIdentityFailure(ApiFailure failure)
	{
		RobotSceneUI.instance.Log("Identity request failed: " + failure.reasonAsString);
		Invoke("RobotRequestIdentity", 5f);
	}

	/// <summary>
	/// Picks one of the robot's plays of the song at that difficulty (of the song at any difficulty
	/// when there is none) and reads its score curve.
	/// </summary>
	public void PrepareScoreForSong(int songId, int difficulty)
	{
		List<Play> candidates = plays.FindAll(p => p.songId == songId && p.difficulty == difficulty);
		if (candidates.Count == 0)
		{
			candidates = plays.FindAll(p => p.songId == songId);
		}
		if (candidates.Count == 0)
		{
			candidates = plays;
		}
		mimickingPlay = candidates[Random.Range(0, candidates.Count)];

		// The footprint holds lines of "time\x12percentage\n", then "\x13", the signature and "\x15".
		curveTimes.Clear();
		curvePercentages.Clear();
		string footprint = mimickingPlay.footprint ?? string.Empty;
		string[] footprintLines = footprint.Split('\x13')[0].Split('\n');
		foreach (string line in footprintLines)
		{
			string[] fields = line.Split('\x12');
			float time;
			float percentage;
			if (fields.Length == 2
				&& float.TryParse(fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out time)
				&& float.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out percentage))
			{
				curveTimes.Add(time);
				curvePercentages.Add(percentage);
			}
		}
		// The footprint logs at most once a second, so the play's final score is added a second after
		// its last entry.
		float lastTime = curveTimes.Count > 0 ? curveTimes[curveTimes.Count - 1] : 0f;
		curveTimes.Add(lastTime + 1f);
		curvePercentages.Add(mimickingPlay.maxScore > 0 ? mimickingPlay.score / mimickingPlay.maxScore * 100f : 0f);
	}

	/// <summary>
	/// The mimicked play's score at that time: the last percentage it had reached, times its max
	/// score.
	/// </summary>
	public float GetScore(float time)
	{
		if (mimickingPlay == null)
		{
			return 0f;
		}
		float percentage = 0f;
		for (int i = 0; i < curveTimes.Count && curveTimes[i] <= time; i++)
		{
			percentage = curvePercentages[i];
		}
		return percentage / 100f * mimickingPlay.maxScore;
	}
}
