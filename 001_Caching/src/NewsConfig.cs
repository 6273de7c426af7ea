/*
 * Parses a news configuration from JSON: a multilingual announcement, one downloadable art file
 * for each ArtType value before Count, a popup flag and a multilingual popup URL. CreateFromJson
 * builds and fills an instance. After that, GetFileProfileByName finds an art by its field name,
 * and AddAllIncompletedDownloadTasksIntoList queues a FileDownloader.Task for each art whose file
 * is not up to date.
 */
using System.Collections.Generic;
using System.Runtime;
using JLSGUbWRWlHBPFk832;
using SimpleJSON;

public class NewsConfig : Model {
    public enum ArtType {
        DrawSongPanel0Eng,
        DrawSongPanel0Cht,
        DrawSongPanel0Chs,
        DrawSongPanel0Jpn,
        DrawSongPanel0Kor,

        Count,
    };

    /// <summary>
    /// Parallel to ArtType: entry i is the JSON field prefix for arts[i], so this array and the
    /// enum must keep the same order and count.
    /// </summary>
    static public string[] artFieldNames = {
        sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(259174), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(259232), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(259290), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(259348), sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(259406)
    };

    public MultiLanguageString announcement;
    public FileProfile[] arts;
    public bool hasPopup;

    public MultiLanguageString popupUrl;

#region Constructing
    public NewsConfig() {
    }

    public virtual void ReadJson(JSONNode json) {
        announcement = MultiLanguageString.FromJson(json, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270362));

        // Each art's url, md5 and size come from keys made by adding fixed suffixes to its field
        // name, while the local filename comes from the enum name, not from the JSON.
        arts = new FileProfile[(int)ArtType.Count];
        for (int i = 0; i < (int)ArtType.Count; ++i) {
            arts[i] = new FileProfile();
            arts[i].url = NullIfNecessary((string) json[artFieldNames[i] + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267800)]);
            arts[i].md5 = NullIfNecessary((string) json[artFieldNames[i] + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267812)]);
            arts[i].fileSize = json[artFieldNames[i] + sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(267824)].AsInt;
            arts[i].filename = GetFilename((ArtType)i);
        }

        // Any nonzero integer turns the popup on.
        hasPopup = !((json[sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270390)].AsInt) == 0);
        popupUrl = MultiLanguageString.FromJson(json, sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270412));
    }
#endregion

#region Other methods
    public FileProfile GetFileProfileByName(string name) {
        for (int i = 0; i < artFieldNames.Length; ++i) {
            if (name.Equals(artFieldNames[i])) {
                return arts[i];
            }
        }

        // An unknown name is logged and yields null, so callers have to check the result.
        SkyLogger.LogError(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270434) + name);
        return null;
    }
#endregion

#region Static methods
    static public NewsConfig CreateFromJson(JSONNode json) {
        NewsConfig config = new NewsConfig();
        config.ReadJson(json);

        return config;
    }

    static public string GetFilename(ArtType artType) {
        return string.Format(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(270498), (artType.ToString()));
    }

    /// <summary>
    /// Null, an empty string and one fixed marker string all become null, so a missing or
    /// placeholder url or md5 is stored as null.
    /// </summary>
    static private string NullIfNecessary(object input) {
        if (input == null || ((string)input).Length == 0 || ((string)input).Equals(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10790))) {
            return null;
        }
        return (string) input;
    }

    /// <summary>
    /// Reads arts, so it must run after ReadJson; new tasks are appended to the list, which is
    /// never cleared.
    /// </summary>
    public void AddAllIncompletedDownloadTasksIntoList(List<FileDownloader.Task> tasks) {
        for (int i = 0; i < (int)ArtType.Count; ++i) {
            if (FileDownloader.IsFileUpToDate(arts[i])) {
                continue;
            }
            tasks.Add(new FileDownloader.Task(arts[i]));
        }
    }
#endregion
}
