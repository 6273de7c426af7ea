// Rules of play through the game's own classes - a chart read into note models, its beat
// times, and a run of presses graded and counted. Expected values are worked out here from the rules
// the code states.
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class RulesTests
{
	// JSON written with ' for " to keep the charts readable.
	static JSONNode J(string json) => JSON.Parse(json.Replace('\'', '"'));

	// Bpm, long and move keys are hidden strings; AiVF0Wc6T gives their ids' digits, so the chart uses those.
	const string Chart = "{'calibration':1,'notes':[" +
		"{'type':'BpmNote','id':1,'time':0,'270526':120,'270536':4}," +
		"{'type':'TapNote','id':2,'time':0,'note-time':0.5,'channel':1}," +
		"{'type':'LongNote','note-id':3,'note-time':1,'note-channel':2,'270562':0.75}," +
		"{'type':'WaypointNote','id':4,'time':1.5,'channel':3,'position-x':10,'position-y':-20,'rotation':90}," +
		"{'type':'PathNote','id':5,'time':2,'channel':4,'algorithm':1,'standby-duration':0.5,'dragging-duration':1.25,'target-channel':5,'keypoints':[{'x':1,'y':2},{'x':3,'y':4}]}," +
		"{'type':'RotateRingNote','id':6,'time':2.5,'duration':1,'from-degree':0,'to-degree':450}," +
		"{'type':'MoveRingNote','id':7,'time':3,'270592':2,'270656':1,'270670':2,'270680':3,'270694':4,'270704':0.5,'270726':1.5}," +
		"{'type':'MoveButtonNote','id':8,'time':3.5,'channel':5,'270592':0.25,'270612':30,'270636':60}," +
		"{'type':'BpmNote','id':9,'time':1.2,'270526':60}," +
		"{'type':'GuideLineNote','id':10,'time':4,'channel':6}]}";

	[Fact]
	public void ChartWithEveryNoteTypeReadsIntoItsModelsAndBeatTimes()
	{
		Engine.Reset();
		var songJson = J("{'id':3,'button_count_2':6,'notes':{'id':1,'song_id':3,'difficult':2,'content':''}}");
		songJson["notes"]["content"] = Chart.Replace('\'', '"');
		var song = Song.CreateFromJSON(songJson, Song.Difficulty.Hard);

		Assert.Equal(3, song.metaData.id);
		Assert.Equal(6, song.ButtonCount);
		Assert.True(song.isCalibration);
		Assert.Equal(new[] { typeof(BpmNoteModel), typeof(TapNoteModel), typeof(LongNoteModel), typeof(WaypointNoteModel),
			typeof(PathNoteModel), typeof(RotateRingNoteModel), typeof(MoveRingNoteModel), typeof(MoveButtonNoteModel),
			typeof(BpmNoteModel), typeof(GuideLineNoteModel) }, song.notes.Select(n => n.GetType()));
		Assert.Equal(Enumerable.Range(1, 10), song.notes.Select(n => n.id));        // id 3 from the alternate key
		Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f, 2f, 2.5f, 3f, 3.5f, 1.2f, 4f }, song.notes.Select(n => n.time));  // 0 falls to note-time
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 0, 0, 5, 0, 6 }, song.notes.Select(n => n.channel));
		Assert.Equal(NoteModel.Type.GuideLineNote, song.notes[9].type);

		var bpm = (BpmNoteModel)song.notes[0];
		Assert.Equal((120f, 4), (bpm.bpm, bpm.linePerBeat));
		Assert.Equal(0.75f, ((LongNoteModel)song.notes[2]).duration);
		var waypoint = (WaypointNoteModel)song.notes[3];
		Assert.Equal((10f, -20f, 90f, false), (waypoint.positionX, waypoint.positionY, waypoint.rotation, waypoint.isLastOfGroup));
		var path = (PathNoteModel)song.notes[4];
		Assert.Equal((PathNoteModel.Algorithm.Spline, 0.5f, 1.25f, 5), (path.algorithm, path.standbyDuration, path.draggingDuration, path.targetChannel));
		Assert.Equal(new[] { new Vector2(1, 2), new Vector2(3, 4) }, path.keypoints);
		var rotate = (RotateRingNoteModel)song.notes[5];
		Assert.Equal((1f, 0f, 450f), (rotate.duration, rotate.fromDegree, rotate.toDegree));
		var ring = (MoveRingNoteModel)song.notes[6];
		Assert.Equal((2f, 1f, 2f, 3f, 4f, 0.5f, 1.5f), (ring.duration, ring.fromX, ring.toX, ring.fromY, ring.toY, ring.fromScale, ring.toScale));
		var button = (MoveButtonNoteModel)song.notes[7];
		Assert.Equal((0.25f, 30f, 60f), (button.duration, button.fromDegree, button.toDegree));

		// 120 BPM = a beat each 0.5 s from 0; the 60 BPM note at 1.2 s takes effect on the first beat
		// at or after it (1.5 s), so beats then come each 1 s until the 5 s song ends.
		var metronome = new GameObject("metronome").AddComponent<GameSceneMetronome>();
		metronome.EvaluateBeatTimes(song.notes, 5f);
		Assert.Equal(new[] { 0f, 0.5f, 1f, 1.5f, 2.5f, 3.5f, 4.5f }, metronome.beatTimes);
		Assert.Equal(new[] { 120f, 120f, 120f, 120f, 60f, 60f, 60f }, metronome.bpms);
	}

	[Fact]
	public void ChartWithoutBpmNoteOrWithUnknownTypeTakesTheCodesPaths()
	{
		Engine.Reset();
		// No notes profile: the difficulty's own chart string is read.
		var json = J("{'id':4}");
		json["difficultyHard"] = "{'notes':[{'type':'TapNote','time':1},{'type':'99'}]}".Replace('\'', '"');
		var song = Song.CreateFromJSON(json, Song.Difficulty.Hard);
		Assert.IsType<TapNoteModel>(song.notes[0]);
		Assert.Null(song.notes[1]);                                  // a number outside the enum builds no model
		Assert.Empty(Song.CreateFromJSON(J("{'difficultyEasy':'{}'}"), Song.Difficulty.Easy).notes);

		var metronome = new GameObject("metronome").AddComponent<GameSceneMetronome>();
		Assert.Throws<ArgumentOutOfRangeException>(() => metronome.EvaluateBeatTimes(song.notes.Take(1).ToList(), 5f));
		json["difficultyHard"] = "{'notes':[{'type':'Spin'}]}".Replace('\'', '"');
		Assert.Throws<ArgumentException>(() => Song.CreateFromJSON(json, Song.Difficulty.Hard));
	}

	[Fact]
	public void PressesAreGradedScoredAndFootprinted()
	{
		Engine.Reset();
		// Time bands (s, inclusive): 0.06 Perfect, 0.12 Great, 0.24 Good, else Miss; distance bands 0.5, 1, 2.
		float[] diffs = { 0f, 0.06f, 0.0601f, 0.12f, 0.3f, 0.24f, 0.2f, 0.03f };
		var grades = diffs.Select(GameSceneNote.EvaluatedGradeByTimeDifference).ToArray();
		var P = NotePressedGrade.Perfect; var Gr = NotePressedGrade.Great; var G = NotePressedGrade.Good; var M = NotePressedGrade.Miss;
		Assert.Equal(new[] { P, P, Gr, Gr, M, G, G, P }, grades);
		Assert.Equal(P, GameSceneNote.EvaluatedGradeByTimeDifference(-0.5f));   // the sign is the caller's to remove
		var distanceToGrade = typeof(GameSceneNote).GetMethod("DistanceToGrade", BindingFlags.Instance | BindingFlags.NonPublic);
		var pathNote = new GameObject("path").AddComponent<GameScenePathNote>();
		Assert.Equal(new[] { P, Gr, Gr, G, M }, new[] { 0.5f, 0.51f, 1f, 2f, 2.01f }.Select(d => (NotePressedGrade)distanceToGrade.Invoke(pathNote, new object[] { d })));

		var music = new GameObject("music");
		music.AddComponent<AudioSource>();
		var musicManager = music.AddComponent<MusicManager>();
		var counter = new GameObject("score").AddComponent<GameSceneScoreCounter>();
		counter.Reset();
		// 5 taps + a long note (graded twice) + the last waypoint of a group = 8 graded notes; a
		// waypoint inside a group and a BPM note add none.
		var notes = Enumerable.Range(0, 5).Select(i => (NoteModel)new TapNoteModel()).ToList();
		notes.Add(new LongNoteModel { type = NoteModel.Type.LongNote });
		notes.Add(new WaypointNoteModel { type = NoteModel.Type.WaypointNote, isLastOfGroup = true });
		notes.Add(new WaypointNoteModel { type = NoteModel.Type.WaypointNote });
		notes.Add(new BpmNoteModel { type = NoteModel.Type.BpmNote });
		counter.EvaluateMaxScore(notes);
		// Multiplier for combo c < 30: 1 + floor(100 sin(c*pi/60))/100 = 1, 1.05, 1.10, 1.15, 1.20, 1.25, 1.30, 1.35.
		Assert.Equal(8, counter.totalNoteCount);
		Assert.Equal(100 * 9.4f, counter.maxScore, 3);

		double[] audioTimes = { 0.5, 1.0, 1.6, 2.0, 2.7, 3.0, 3.2, 4.9 };
		for (int i = 0; i < grades.Length; i++)
		{
			musicManager.audioTime = audioTimes[i];
			counter.AddScore(grades[i]);
		}
		// 100*1 + 100*1.05 + 70*1.10 + 70*1.15 + miss (combo back to 0) + 40*1 + 40*1.05 + 100*1.10
		Assert.Equal(554.5f, counter.score, 3);
		Assert.Equal((3, 2, 2, 1, 8), (counter.perfectCount, counter.greatCount, counter.goodCount, counter.missCount, counter.gradedNoteCount));
		Assert.Equal((3, 2, 2, 1), (counter.perfectData.GetValue(), counter.greatData.GetValue(), counter.goodData.GetValue(), counter.missData.GetValue()));
		Assert.Equal((3, 4), (counter.combo, counter.maxCombo));
		Assert.Equal(554.5 / 9.4, counter.percentage, 3);
		Assert.Equal("C", Rank.GetRankFromPercentage(counter.percentage));
		counter.foePercentage = 59f;
		Assert.False(counter.IsWinning());
		counter.foePercentage = 58.9f;
		Assert.True(counter.IsWinning());

		// A footprint line ("time\x12percentage\n") when the audio time is over a second past the last line.
		string footprint = "0.50\u001210.638\n1.60\u001230.000\n2.70\u001238.564\n4.90\u001258.989\n";
		GlobalVariables.play = new Play { id = 77 };
		var hash = SHA256.HashData(Encoding.UTF8.GetBytes("77COLLECT_FOOTPRINT" + footprint));
		string signature = string.Concat(hash.Select(b => b.ToString("x")));      // hex without zero padding
		Assert.Equal(footprint + "\x13" + signature + "\x15", counter.GetFootprintAsString());
	}

	[Fact]
	public void RanksBeginnerCounterAndMaskedCounters()
	{
		var ranks = new[] { 100f, 99.99f, 95f, 94.9f, 90f, 80f, 65f, 50f, 40f, 39.9f, -1f }.Select(Rank.GetRankFromPercentage);
		Assert.Equal(new[] { "SSS", "SS", "SS", "S", "S", "A", "B", "C", "D", "F", "F" }, ranks);

		Engine.Reset();
		var beginner = new GameObject("beginner").AddComponent<BeginnerSceneScoreCounter>();
		beginner.EvaluateMaxScore(Enumerable.Range(0, 4).Select(i => (NoteModel)new TapNoteModel()).ToList());
		foreach (var grade in new[] { NotePressedGrade.Perfect, NotePressedGrade.Great, NotePressedGrade.Miss, NotePressedGrade.Good })
			beginner.AddScore(grade);
		// No combo multiplier: 100 + 70 + 0 + 40 of 400.
		Assert.Equal((400f, 210f, 2, 1, 1), (beginner.maxScore, beginner.score, beginner.maxCombo, beginner.combo, beginner.missCount));
		Assert.Equal(52.5f, beginner.percentage, 3);

		var secure = new SecureInt();
		secure.Increment();
		secure.Increment();
		Assert.Equal(2, secure.GetValue());
		secure.SetZero();
		Assert.Equal(0, secure.GetValue());

		// Mask = playId * songId cut to 31 bits: 10*3 = 30; 3e9*5 wraps past int.
		Assert.Equal(1 ^ 30, ScoreHashHelper.Increment(ScoreHashHelper.SetZero(10, 3), 10, 3));
		Assert.Equal((int)(15_000_000_000L % (1L << 31)), ScoreHashHelper.SetZero(3_000_000_000L, 5));
	}
}
