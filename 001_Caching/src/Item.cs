/*
 * Reads a shop item from JSON: its id, its type, its price and flags, and three file profiles for
 * the icon, image and overlay. Each profile's filename comes from the item id. Its availability is
 * set by asking FileDownloader whether the local file is up to date, so reading an item also
 * checks the local cache.
 */
using UnityEngine;
using SimpleJSON;
using System;

public class Item : Model
{
	public enum Type
	{
		None = 0,
		Avatar,
		Headgear,
		Card
	}

	public int id;
	public Type type;
	public bool purchasable;
	public int price;
	public int visibility;
	public bool enabled;
	public FileProfile iconProfile;
	/// <summary>
	/// Reads imageProfile, so ReadJson must run first.
	/// </summary>
	public string ImageFilename { get { return imageProfile.filename; } }
	public FileProfile imageProfile;
	public FileProfile overlayProfile;

	public MultiLanguageString unlockText;

	/// <summary>
	/// Fills every field in place. The three profiles are stored only after all of them are built.
	/// </summary>
	public override void ReadJson(JSONNode json)
	{
		id = json["id"].AsInt;
		type = ParseType((string)json["type"]);
		visibility = json["visibility"].AsInt;
		purchasable = (json["purchase_allowed"].AsInt != 0);
		price = json["adobe_price"].AsInt;
		enabled = (json["enabled"].AsInt != 0);

		FileProfile icon = new FileProfile();
		icon.url = NullIfNecessary((string)json["image_icon_url"]);
		icon.md5 = NullIfNecessary((string)json["image_icon_md5"]);
		icon.fileSize = json["image_icon_file_size"].AsInt;
		// Icon and overlay names end in .png, but the main image name ends in .dat.
		icon.filename = string.Format("item-{0}-icon.png", id);
		icon.available = FileDownloader.IsFileUpToDate(icon);

		FileProfile image = new FileProfile();
		image.url = NullIfNecessary((string)json["image_url"]);
		image.md5 = NullIfNecessary((string)json["image_md5"]);
		image.fileSize = json["image_file_size"].AsInt;
		image.filename = String.Format("item-{0}.dat", id);
		image.available = FileDownloader.IsFileUpToDate(image);

		FileProfile overlay = new FileProfile();
		overlay.url = NullIfNecessary((string)json["image_overlay_url"]);
		overlay.md5 = NullIfNecessary((string)json["image_overlay_md5"]);
		overlay.fileSize = json["image_overlay_file_size"].AsInt;
		overlay.filename = String.Format("item-{0}-overlay.png", id);
		overlay.available = FileDownloader.IsFileUpToDate(overlay);

		iconProfile = icon;
		imageProfile = image;
		overlayProfile = overlay;

		unlockText = MultiLanguageString.FromJson(json, "unlock_text");
	}

	public static Item CreateFromJson(JSONNode node)
	{
		Item ret = new Item();
		ret.ReadJson(node);

		return ret;
	}

	/// <summary>
	/// Enum.Parse is case-sensitive and also accepts numbers, so "Card" gives Card and "2" gives
	/// Headgear. A null, unknown or differently-cased string throws, and the catch turns that into
	/// None.
	/// </summary>
	public static Type ParseType(string str)
	{
		Type ret;
		try
		{
			ret = (Type) Enum.Parse(typeof(Type), str);
		}
		catch(Exception e)
		{
			ret = Type.None;
		}
		return ret;
	}

	/// <summary>
	/// Treats null, an empty string and the literal text "null" as having no value. Any other
	/// string comes back unchanged.
	/// </summary>
	private static string NullIfNecessary(object input)
	{
		if (input == null)
			return null;
		if (((string)input).Length == 0)
			return null;
		if (((string)input).Equals("null"))
			return null;
		return (string)input;
	}
}
