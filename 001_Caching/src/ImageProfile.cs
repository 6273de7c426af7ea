/*
 * Holds one profile image's metadata, read from a JSON object by the constructor. The file's name
 * and extension come from the URL, and a build version decides whether the image counts as shipped
 * with the build.
 */
using SimpleJSON;
using System;

public class ImageProfile : Model
{
	public string id;
	public string url;
	public string md5;
	public String extension;
	public int fileSize;
	public int buildVersion;

	public ImageProfile(JSONObject json)
	{
		ReadFromJson(json);
	}

	public void ReadFromJson(JSONObject json)
	{
		id = JSONHelper.S(json["id"]);
		md5 = JSONHelper.S(json["md5"]);
		buildVersion = JSONHelper.I(json["build_version"], 0);
		// "_normal" is removed before the extension is taken from the URL.
		url = JSONHelper.S(json["profile_image_url"]).Replace("_normal", "");

		// Takes the text after the last '.'. With no '.', LastIndexOf gives -1, so the whole URL
		// becomes the extension.
		extension = url.Substring(url.LastIndexOf('.')+1);

		fileSize = JSONHelper.I(json["file_size"], 0);
	}

	public bool IsIncludedInBuild()
	{
		// -1 and anything above 71 give false, so 50 gives true and 72 gives false.
		return buildVersion != -1 && buildVersion <= 71;
	}

	public string GetFilename()
	{
		return "image-" + id + "." + extension;
	}
}
