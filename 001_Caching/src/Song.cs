/*
 * Builds a Song for one difficulty from a JSON node, taking metadata from SongMetaData and notes
 * from one of two sources. If SongNoteProfile yields a profile for the "notes" field, its content
 * string is parsed as JSON. Otherwise the string stored under the difficulty-specific field (for
 * example "difficultyHard") is parsed. ButtonCount and ButtonOffset read metadata arrays indexed
 * by the difficulty's enum value.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Song
{
	/// <summary>
	/// Ordinals Easy=0 to Extreme=3 double as indexes into the metadata arrays, so reordering
	/// members changes which entry each difficulty reads.
	/// </summary>
	public enum Difficulty
	{
		Easy,
		Normal,
		Hard,
		Extreme
	}

	public SongMetaData metaData;

	public Song.Difficulty difficulty;

	public List<NoteModel> notes;

	public bool isCalibration;

	public int ButtonCount
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// For Extreme the index is 3, so buttonCounts needs at least four entries.
			return this.metaData.buttonCounts[(int)this.difficulty];
		}
	}

	public float ButtonOffset
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return this.metaData.buttonOffsets[(int)this.difficulty];
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Song.Difficulty ParseDifficulty(string value)
	{
		// Enum.Parse matches member names case-sensitively here and throws on an unknown name.
		return (Song.Difficulty)Enum.Parse(typeof(Song.Difficulty), value);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Song CreateFromJSON(JSONNode json, Song.Difficulty difficulty)
	{
		Song song = new Song();
		song.metaData = SongMetaData.CreateFromJson(json);
		song.difficulty = difficulty;
		song.notes = new List<NoteModel>();
		SongNoteProfile songNoteProfile = SongNoteProfile.CreateFromJson(json["notes"]);
		if (songNoteProfile != null)
		{
			SkyLogger.Log("SONG!");
			// The Verify result is only logged; a failing check does not stop parsing.
			SkyLogger.Log("Error check" + songNoteProfile.Verify());
			JSONNode jSONNode = JSON.Parse(songNoteProfile.content);
			song.isCalibration = jSONNode["calibration"].AsBool;
			JSONArray noteArray = jSONNode["notes"] as JSONArray;
			if (noteArray != null)
			{
				for (int i = 0; i < noteArray.Count; i++)
				{
					NoteModel item = NoteModel.CreateFromJson(noteArray[i]);
					song.notes.Add(item);
				}
			}
		}
		else
		{
			string text;
			if (difficulty != Song.Difficulty.Easy)
			{
				if (difficulty != Song.Difficulty.Normal)
				{
					if (difficulty != Song.Difficulty.Hard)
					{
						if (difficulty != Song.Difficulty.Extreme)
						{
							// Reached only for a cast integer outside Easy to Extreme.
							text = null;
						}
						else
						{
							text = (string)json["difficultyExtreme"];
						}
					}
					else
					{
						text = (string)json["difficultyHard"];
					}
				}
				else
				{
					text = (string)json["difficultyNormal"];
				}
			}
			else
			{
				text = (string)json["difficultyEasy"];
			}
			JSONNode jSONNode2 = JSON.Parse(text);
			song.isCalibration = jSONNode2["calibration"].AsBool;
			// The "as" cast gives null when "notes" is missing or not an array, so the song is
			// returned with an empty note list.
			JSONArray jsonArray = jSONNode2["notes"] as JSONArray;
			if (jsonArray != null)
			{
				for (int i = 0; i < jsonArray.Count; i++)
				{
					NoteModel item = NoteModel.CreateFromJson(jsonArray[i]);
					song.notes.Add(item);
				}
			}
		}
		return song;
	}
}
