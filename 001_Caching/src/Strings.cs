using JLSGUbWRWlHBPFk832;

/// <summary>
/// Fixed strings: the settings panel's language values and texts, and the JSON keys of the chart
/// notes (NoteModel, PathNoteModel) and of a play (Play).
/// </summary>
public static class Strings
{
	// Saved language preference: the GlobalVariables.Language member name, which
	// GlobalVariables.ReadPerferedLanguage parses back with Enum.Parse.
	public const string english = nameof(GlobalVariables.Language.Eng);
	public const string chineseTraditional = nameof(GlobalVariables.Language.Cht);
	public const string chineseSimplified = nameof(GlobalVariables.Language.Chs);
	public const string japanese = nameof(GlobalVariables.Language.Jpn);
	public const string korean = nameof(GlobalVariables.Language.Kor);
	public const string latinAmericaSpanish = nameof(GlobalVariables.Language.Eso);
	public const string brazilianPortuguese = nameof(GlobalVariables.Language.Ptb);
	public const string german = nameof(GlobalVariables.Language.Deu);
	public const string russian = nameof(GlobalVariables.Language.Rus);

	// Localization.language names; the first five are the ones GlobalVariables.ReadPerferedLanguage
	// sets.
	public static readonly string englishLocalization = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(201358);
	public static readonly string chineseTraditionalLocalization = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246670);
	public static readonly string chineseSimplifiedLocalization = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246710);
	public static readonly string japaneseLocalization = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246748);
	public static readonly string koreanLocalization = sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(246768);
	public const string latinAmericaSpanishLocalization = nameof(GlobalVariables.Language.Eso);
	public const string brazilianPortugueseLocalization = nameof(GlobalVariables.Language.Ptb);
	public const string germanLocalization = nameof(GlobalVariables.Language.Deu);
	public const string russianLocalization = nameof(GlobalVariables.Language.Rus);

	public const string percentSymbol = "%";
	public const string version = GlobalVariables.versionName;
	// Appended to the contact page URL: {0} display id, {1} language (lower case), {2} platform,
	// {3} version code.
	public const string contactUsUrlParameters = "?player={0}&language={1}&platform={2}&version={3}";

	// Chart note keys; the Alt keys are read when the first key gives 0.
	public const string _id = "id";
	public const string _idAlt = "note-id";
	public const string _type = "type";
	public const string _time = "time";
	public const string _timeAlt = "note-time";
	public const string _channel = "channel";
	public const string _channelAlt = "note-channel";
	public const string _algorithm = "algorithm";

	// Note type names accepted by NoteModel.ParseType.
	public const string _TapNote = nameof(NoteModel.Type.TapNote);
	public const string _LongNote = nameof(NoteModel.Type.LongNote);
	public const string _PathNote = nameof(NoteModel.Type.PathNote);

	// Play keys, in the kebab-case of Play's other keys.
	public const string _songId = "song-id";
	public const string _gameMode = "game-mode";
	public const string _difficulty = "difficulty";
	public const string _randomMode = "random-mode";
	public const string _score = "score";
}
