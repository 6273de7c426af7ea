/*
 * Holds one note chart parsed from JSON, with its content and an expected MD5. CreateFromJson
 * returns null for a node with no entries, and Verify hashes the content and compares the result
 * with the stored MD5.
 */
using System;
using SimpleJSON;

public class SongNoteProfile : Model
{
	public int id;
	public int songId;
	
	public int difficultAsInt;
	
	public int version;
	
	public string content;

	public string contentMd5;
	
	public override void ReadJson(JSONNode json)
	{
		base.ReadJson(json);
		this.id = json["id"].AsInt;
		this.songId = json["song_id"].AsInt;
		this.difficultAsInt = json["difficult"].AsInt;
		this.version = json["version"].AsInt;
		this.contentMd5 = (string)json["md5"];
		this.content = (string)json["content"];
	}
	
	public static SongNoteProfile CreateFromJson(JSONNode json)
	{
		SongNoteProfile m = null;
		if (json.Count != 0)
		{
			m = new SongNoteProfile();
			m.ReadJson(json);
		}
		return m;
	}
	
	public bool Verify()
	{
		return MD5Helper.GetMD5FromString(this.content).Equals(this.contentMd5);
	}
}
