/*
 * Reads one mail message from JSON: its id, its text, and exactly two attachment slots, each with
 * a type and two integer parameters.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class Mail : Model
{
	public enum AttachmentType
	{
		None,
		Coin,
		Item,
		Song
	}

	public long id;
	public string content;
	public AttachmentType[] attachmentTypes;
	public int[,] attachmentParams;

	public override void ReadJson(JSONNode json)
	{
		// Int64.Parse throws if the id text is not a valid integer.
		id = Int64.Parse(json["id"].Value);
		content = (string)json["detail"];

		int attachments = 2;

		attachmentTypes = new AttachmentType[attachments];
		attachmentParams = new int[attachments, 2];

		// Slot 0 reads attach_type0, attach_int0 and attach_int0_attach. Column 0 of
		// attachmentParams holds the first integer and column 1 the second.
		for (int i = 0; i < attachments; ++i)
		{
			attachmentTypes[i] = ParseAttachmentType((string)json["attach_type" + i]);
			attachmentParams[i, 0] = json["attach_int" + i].AsInt;
			attachmentParams[i, 1] = json["attach_int" + i + "_attach"].AsInt;
		}
	}

	public static Mail CreateFromJson(JSONNode node)
	{
		Mail ret = new Mail();
		ret.ReadJson(node);
		return ret;
	}

	/// <summary>
	/// Unknown, null or differently-cased text gives None.
	/// </summary>
	public static AttachmentType ParseAttachmentType(string str)
	{
		AttachmentType ret;
		try
		{
			ret = (AttachmentType) Enum.Parse(typeof(AttachmentType), str);
		}
		catch(Exception e)
		{
			ret = AttachmentType.None;
		}
		return ret;
	}
}
