/*
 * Turns a song's art JSON into seven FileProfile entries, one per ArtType before Count. The static
 * fieldNames table gives each entry's JSON key prefix (read with "_url", "_md5" and "_size") and
 * its local filename "<songId>_<name>". ReadJson records whether each file is up to date. The
 * download-task methods ask FileDownloader again and append tasks for missing files, either only
 * the compulsory cover and name images or all seven. A non-empty coverKey replaces the cover entry
 * with an empty profile marked available.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class SongArtProfile : Model
{
	public enum ArtType
	{
		Cover,
		SmallName,
		LargeName,
		Preview,
		Background0,
		Background1,
		Background2,
		Count
	}

	/// <summary>
	/// These constants equal ArtType ordinals, so they index items and fieldNames directly;
	/// BackgroundLayer1 is 4.
	/// </summary>
	public static class Art
	{
		public const int Cover = (int)ArtType.Cover;
		public const int SmallNameImage = (int)ArtType.SmallName;
		public const int LargeNameImage = (int)ArtType.LargeName;
		public const int PreviewBackground = (int)ArtType.Preview;
		public const int BackgroundLayer1 = (int)ArtType.Background0;
		public const int BackgroundLayer2 = (int)ArtType.Background1;
		public const int BackgroundLayer3 = (int)ArtType.Background2;
	}

	public int id;

	public int songId;

	/// <summary>
	/// Order must match ArtType, because index i gives both the JSON key prefix and the filename of
	/// items[i].
	/// </summary>
	public static string[] fieldNames;

	public int size;

	public string coverKey;

	/// <summary>
	/// Parallel to fieldNames; only Cover, SmallName and LargeName are true.
	/// </summary>
	private static bool[] compulsory;

	public int storyBackgroundIndex;

	public float backgroundFocus;

	public FileProfile[] items;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SongArtProfile()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static SongArtProfile()
	{
		// Seven equals ArtType.Count, which the loops below hard-code as 7.
		string[] names = new string[7];
		names[0] = "coverArt";
		names[1] = "name_small";
		names[2] = "name_large";
		names[3] = "preview";
		names[4] = "background0";
		names[5] = "background1";
		names[6] = "background2";
		SongArtProfile.fieldNames = names;
		bool[] compulsoryFlags = new bool[7];
		compulsoryFlags[0] = true;
		compulsoryFlags[1] = true;
		compulsoryFlags[2] = true;
		SongArtProfile.compulsory = compulsoryFlags;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ReadJson(JSONNode json)
	{
		base.ReadJson(json);
		this.id = json["id"].AsInt;
		this.songId = json["songId"].AsInt;
		this.size = json["size"].AsInt;
		this.coverKey = (string)json["coverKey"];
		this.storyBackgroundIndex = json["storyBackgroundIndex"].AsInt;
		this.backgroundFocus = json["backgroundFocus"].AsFloat;
		// A new array on each call, so a second ReadJson replaces earlier profiles rather than
		// updating them.
		this.items = new FileProfile[7];
		for (int i = 0; i < 7; i++)
		{
			this.items[i] = new FileProfile();
			// Missing, empty or literal "null" strings become null.
			this.items[i].url = SongArtProfile.NullIfNecessary((string)json[SongArtProfile.fieldNames[i] + "_url"]);
			this.items[i].md5 = SongArtProfile.NullIfNecessary((string)json[SongArtProfile.fieldNames[i] + "_md5"]);
			this.items[i].fileSize = json[SongArtProfile.fieldNames[i] + "_size"].AsInt;
			// For songId 42 and Preview this gives "42_preview".
			this.items[i].filename = SongArtProfile.GetFilename(this.songId, (SongArtProfile.ArtType)i);
			// A snapshot taken at parse time; later checks re-query FileDownloader.
			this.items[i].available = FileDownloader.IsFileUpToDate(this.items[i]);
		}
		if (this.coverKey != null && !this.coverKey.Equals(string.Empty))
		{
			// The cover loses its url and md5 and is marked available, so IsAllResourcesAvailable
			// counts it as present.
			FileProfile fileProfile = this.items[0];
			fileProfile.fileSize = 0;
			fileProfile.md5 = null;
			fileProfile.url = null;
			fileProfile.available = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsAllResourcesAvailable()
	{
		for (int i = 0; i < 7; i++)
		{
			// The cached flag is checked first, then FileDownloader is asked again, so files
			// fetched after ReadJson also count.
			if (!this.items[i].available && !FileDownloader.IsFileUpToDate(this.items[i]))
			{
				return false;
			}
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddCompulsoryIncompletedDownloadTasksIntoList(List<FileDownloader.Task> tasks)
	{
		for (int i = 0; i < 7; i++)
		{
			if (SongArtProfile.compulsory[i])
			{
				// Ignores the available flag and asks FileDownloader directly.
				if (!FileDownloader.IsFileUpToDate(this.items[i]))
				{
					// Tasks are appended without a duplicate check, so repeated calls on one list
					// add the same file again.
					tasks.Add(new FileDownloader.Task(this.items[i]));
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddAllIncompletedDownloadTasksIntoList(List<FileDownloader.Task> tasks)
	{
		for (int i = 0; i < 7; i++)
		{
			if (!FileDownloader.IsFileUpToDate(this.items[i]))
			{
				tasks.Add(new FileDownloader.Task(this.items[i]));
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FileProfile GetFileProfileByName(string name)
	{
		for (int i = 0; i < SongArtProfile.fieldNames.Length; i++)
		{
			// Matches the exact, case-sensitive field name such as "preview", not the "<songId>_"
			// filename.
			if (name.Equals(SongArtProfile.fieldNames[i]))
			{
				return this.items[i];
			}
		}
		SkyLogger.LogError("Cannot find filename, passed in value: " + name);
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static SongArtProfile CreateFromJson(JSONNode json)
	{
		SongArtProfile songArtProfile = new SongArtProfile();
		songArtProfile.ReadJson(json);
		return songArtProfile;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string NullIfNecessary(object input)
	{
		// Treats null, empty and the text "null" alike.
		if (input != null && ((string)input).Length != 0 && !((string)input).Equals("null"))
		{
			return (string)input;
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetFilename(int songId, SongArtProfile.ArtType artType)
	{
		return string.Format("{0}_{1}", songId, SongArtProfile.fieldNames[(int)artType]);
	}
}
