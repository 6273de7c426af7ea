/*
 * Holds one song's metadata, filled from a JSON node by ReadJson. Four-slot arrays hold levels,
 * locked messages, unlock params, button counts and note offsets, and 0/1 integers become flags.
 * Two file profiles, for audio and demo audio, get filenames built from the id. ReadJson does not
 * set artProfile, so the art accessors and checks handle it being null. IsAllResourcesAvailable
 * and GetIncompletedDownloadTasks walk audio, demo audio, then art, in that order: the first
 * answers yes or no, the second collects a download task for each file that is not up to date.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class SongMetaData : Model
{
	public int id;
	public string name;
	public int[] levels;
	public MultiLanguageString[] lockedMessages;
	public int[] unlockParams;
	public int[] buttonCounts;
	public float[] buttonOffsets;
	public int requiredExtremeUnlockPoint;
	public int requiredUnlockPointForRandomMode;
	public int visibility;
	public bool compulsoryDownload;
	public bool openForDrawing;
	public bool openForArena;
	public bool openForBilling;
	public string billingProductName;
	public string description;
	public bool unlockShowGotcha;
	public bool unlockShowArena;
	public MultiLanguageString unlockMessage;
	public FileProfile audioProfile;
	public FileProfile demoAudioProfile;
	public SongArtProfile artProfile;
	
	public string AudioFilename
	{
		get
		{
			// audioProfile stays null until ReadJson runs, so reading this before then throws.
			return audioProfile.filename;
		}
	}
	
	public string DemoAudioFilename
	{
		get
		{
			return demoAudioProfile.filename;
		}
	}
	
	public int MaxUnlockPoint
	{
		get
		{
			// Takes the larger of the two requirements, e.g. extreme 300 and random 500 gives 500.
			return Mathf.Max(requiredExtremeUnlockPoint, requiredUnlockPointForRandomMode);
		}
	}
	
	public string[] BackgroundImageFilenames
	{
		get
		{
			if (artProfile == null)
			{
				// With no art profile the array still has length 3, holding three nulls, so
				// indexing 0 to 2 works either way.
				return new string[3];
			}
			else
			{
				return new string[3] {
					artProfile.items[SongArtProfile.Art.BackgroundLayer1].filename,
					artProfile.items[SongArtProfile.Art.BackgroundLayer2].filename,
					artProfile.items[SongArtProfile.Art.BackgroundLayer3].filename
				};
			}
		}
	}
	
	public string PreviewBackgroundImageFilename
	{
		get
		{
			if (artProfile == null)
			{
				return null;
			}
			else
			{
				return artProfile.items[SongArtProfile.Art.PreviewBackground].filename;
			}
		}
	}
	
	public string CoverImageFilename
	{
		get
		{
			if (artProfile == null)
			{
				return null;
			}
			else
			{
				return artProfile.items[SongArtProfile.Art.Cover].filename;
			}
		}
	}
	
	public string SmallNameImageFilename
	{
		get
		{
			if (artProfile == null)
			{
				return null;
			}
			else
			{
				return artProfile.items[SongArtProfile.Art.SmallNameImage].filename;
			}
		}
	}
	
	public string LargeNameImageFilename
	{
		get
		{
			if (artProfile == null)
			{
				return null;
			}
			else
			{
				return artProfile.items[SongArtProfile.Art.LargeNameImage].filename;
			}
		}
	}
	
	public override void ReadJson(JSONNode json)
	{
		base.ReadJson(json);
		this.id = json["id"].AsInt;
		this.name = (string)json["name"];
		// All four arrays share the same index, taken from the _0 to _3 suffix of each key, so
		// index 2 in one array matches index 2 in the others; with SimpleJSON an absent key's
		// AsInt reads as 0.
		this.levels = new int[4];
		this.levels[0] = json["level_0"].AsInt;
		this.levels[1] = json["level_1"].AsInt;
		this.levels[2] = json["level_2"].AsInt;
		this.levels[3] = json["level_3"].AsInt;
		
		this.lockedMessages = new MultiLanguageString[4];
		this.lockedMessages[0] = MultiLanguageString.FromJson(json, "locked_message_0");
		this.lockedMessages[1] = MultiLanguageString.FromJson(json, "locked_message_1");
		this.lockedMessages[2] = MultiLanguageString.FromJson(json, "locked_message_2");
		this.lockedMessages[3] = MultiLanguageString.FromJson(json, "locked_message_3");
		
		this.unlockParams = new int[4];
		this.unlockParams[0] = json["unlock_param_0"].AsInt;
		this.unlockParams[1] = json["unlock_param_1"].AsInt;
		this.unlockParams[2] = json["unlock_param_2"].AsInt;
		this.unlockParams[3] = json["unlock_param_3"].AsInt;
		
		this.buttonCounts = new int[4];
		this.buttonCounts[0] = json["button_count_0"].AsInt;
		this.buttonCounts[1] = json["button_count_1"].AsInt;
		this.buttonCounts[2] = json["button_count_2"].AsInt;
		this.buttonCounts[3] = json["button_count_3"].AsInt;
		
		this.buttonOffsets = new float[4];
		// Offsets come from the note_offset_* keys, not from a key named after buttons.
		this.buttonOffsets[0] = json["note_offset_0"].AsFloat;
		this.buttonOffsets[1] = json["note_offset_1"].AsFloat;
		this.buttonOffsets[2] = json["note_offset_2"].AsFloat;
		this.buttonOffsets[3] = json["note_offset_3"].AsFloat;
		
		this.requiredExtremeUnlockPoint = json["required_extreme_unlock_point"].AsInt;
		this.requiredUnlockPointForRandomMode = json["required_unlock_point_for_random_mode"].AsInt;
		this.visibility = json["visibility"].AsInt;
		// Any nonzero integer is true, so 2 gives true, while 0 or an absent key gives false.
		this.compulsoryDownload = json["compulsory_download"].AsInt != 0;
		this.openForDrawing = json["open_for_drawing"].AsInt != 0;
		this.openForArena = json["open_for_arena"].AsInt != 0;
		this.openForBilling = json["open_for_billing"].AsInt != 0;
		this.billingProductName = (string)json["billing_product_name"];
		this.description = (string)json["description"];
		
		this.unlockShowGotcha = json["unlock_show_gotcha"].AsInt != 0;
		this.unlockShowArena = json["unlock_show_arena"].AsInt != 0;
		this.unlockMessage = MultiLanguageString.FromJson(json, "unlock_message");
		
		// Audio
		FileProfile audio = new FileProfile();
		// The name depends on id, so id must be read first; id 12 gives "song_12_audio".
		audio.filename = string.Format("song_{0}_audio", id);
		// Empty strings and the literal "(null)" from the JSON are stored as null rather than kept
		// as text.
		audio.md5 = NullIfNecessary((string)json["song_audio_md5"]);
		audio.url = NullIfNecessary((string)json["song_audio_url"]);
		audio.fileSize = json["song_audio_file_size"].AsInt;
		// This flag is fixed when parsing; IsAllResourcesAvailable calls IsFileUpToDate again
		// instead of reading it.
		audio.available = FileDownloader.IsFileUpToDate(audio);
		this.audioProfile = audio;
		
		// Demo Audio
		FileProfile demoAudio = new FileProfile();
		demoAudio.filename = string.Format("song_{0}_demo_audio", id);
		demoAudio.md5 = NullIfNecessary((string)json["demo_song_audio_md5"]);
		demoAudio.url = NullIfNecessary((string)json["demo_song_audio_url"]);
		demoAudio.fileSize = json["demo_song_audio_file_size"].AsInt;
		demoAudio.available = FileDownloader.IsFileUpToDate(demoAudio);
		this.demoAudioProfile = demoAudio;
	}
	
	/// <summary>
	/// Only the compulsoryDownload flag decides the result.
	/// </summary>
	public bool ShouldDownloadAllResources()
	{
		if (this.compulsoryDownload)
		{
			return true;
		}
		return false;
	}
	
	public bool IsAllResourcesAvailable()
	{
		// Returns at the first file that is not up to date, so the later files are not checked.
		if (!FileDownloader.IsFileUpToDate(audioProfile))
		{
			return false;
		}
		
		if (!FileDownloader.IsFileUpToDate(demoAudioProfile))
		{
			return false;
		}
		
		if (artProfile != null)
		{
			if (!artProfile.IsAllResourcesAvailable())
			{
				return false;
			}
		}
		
		return true;
	}
	
	public List<FileDownloader.Task> GetIncompletedDownloadTasks()
	{
		// An empty returned list means nothing needs downloading; the art profile adds its own
		// tasks into this same list.
		List<FileDownloader.Task> tasks = new List<FileDownloader.Task>();
		
		if (!FileDownloader.IsFileUpToDate(audioProfile))
		{
			tasks.Add(new FileDownloader.Task(audioProfile));
		}
		
		if (!FileDownloader.IsFileUpToDate(demoAudioProfile))
		{
			tasks.Add(new FileDownloader.Task(demoAudioProfile));
		}
		
		if (artProfile != null)
		{
			artProfile.AddAllIncompletedDownloadTasksIntoList(tasks);
		}
		
		return tasks;
	}
	
	public static SongMetaData CreateFromJson(JSONNode json)
	{
		SongMetaData m = new SongMetaData();
		m.ReadJson(json);
		return m;
	}
	
	private static string NullIfNecessary(object input)
	{
		// Null, "" and "(null)" all map to null, and any other string such as "abc" passes through
		// unchanged.
		if (input == null || ((string)input).Length == 0 || ((string)input).Equals("(null)"))
		{
			return null;
		}
		else
		{
			return (string)input;
		}
	}
}
