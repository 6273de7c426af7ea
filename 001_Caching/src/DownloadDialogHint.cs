/*
 * Reads a hint id and builds one FileProfile per language for its hint image, then returns the one
 * for the current language. Each local filename comes from the id and field name, and availability
 * is decided once, at parse time, through FileDownloader.
 */
using System;
using SimpleJSON;
using UnityEngine;
using GameUtil.Extensions;

public class DownloadDialogHint : Model
{
    public int id;
    public FileProfile[] imageProfiles;
    private float remainingTime;
    private long remainingTimeLastUpdate;

    public DownloadDialogHint()
    {
    }

    public static DownloadDialogHint CreateFromJson(JSONNode json)
    {
        DownloadDialogHint downloadDialogHint = null;
        if (json != null)
        {
            downloadDialogHint = new DownloadDialogHint();
            downloadDialogHint.ReadJson(json);
        }
        return downloadDialogHint;
    }

    public override void ReadJson(JSONNode json)
    {
		id = json["id"].AsInt;
        // The slot order En, Ja, JaMale, Ko, Tc is what GetImageProfile indexes into, so it must
        // line up with the integer values of GlobalVariables.language.
        imageProfiles = new FileProfile[5];
        string[] fieldNames = new string[]
        {
            "textImageHintEn",
            "textImageHintJa",
            "textImageHintJaMale",
            "textImageHintKo",
            "textImageHintTc"
        };
        int index;
        for(index = 0; index < 5; index++)
        {
            string sJSON = fieldNames[index];
            FileProfile fileProfile = new FileProfile();
    		// Keys are flat strings such as "textImageHintKo.url", looked up directly rather than
    		// as nested objects.
    		fileProfile.url = NullIfNecessary((string)json[sJSON + ".url"]);
    		fileProfile.filename = GetFilename(id, sJSON);
    		fileProfile.md5 = NullIfNecessary((string)json[sJSON + ".md5"]);
    		fileProfile.fileSize = json[sJSON + ".fileSize"].AsInt;
    		fileProfile.available = FileDownloader.IsFileUpToDate(fileProfile);
            imageProfiles[index] = fileProfile;
        }
    }

    private static string NullIfNecessary(object input)
    {
        // Missing input, empty text and the literal text "null" all become null.
        if(input == null || ((string)input).Length <= 0 || ((string)input).Equals("null"))
        {
            return null;
        }    
        return (string)input;
    }

    public static string GetFilename(int offerId, string fieldName)
    {
        // Offer 12 and "textImageHintJa" give "file_offer_12_textImageHintJa.png".
        return string.Format("file_offer_{0}_{1}.png", offerId, fieldName);
    }

    public FileProfile GetImageProfile()
    {
        return imageProfiles[(int)GlobalVariables.language];
    }
}
