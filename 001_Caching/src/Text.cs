/*
 * Holds one string per GlobalVariables.Language value, read from JSON keys named after each
 * lowercased language name, and returns the string for the current GlobalVariables.language.
 */
using UnityEngine;
using SimpleJSON;
using System.Text.RegularExpressions;

public class Text : Model {
	public string id;
	public string[] contents;

	public Text (JSONObject json) {
		ReadFromJson (json);
	}

	public void ReadFromJson (JSONObject json) {
		this.id = json ["id"].S ();
		int length = System.Enum.GetNames (typeof (GlobalVariables.Language)).Length;
		this.contents = new string[length];
		for (int i = 0; i < length; i++) {
			// The array index is the enum's integer value, so this relies on the enum values
			// running from 0 to n-1 in declaration order.
			this.contents [i] = json.S (((GlobalVariables.Language)i).ToString().ToLower());
		}
		for (int i = 0; i < length; i++) {
			this.contents[i] = Regex.Unescape (this.contents[i]);
		}
	}

	public string Get () {
		return this.contents [(int)GlobalVariables.language];
	}

	public override string ToString () {
		return this.contents [(int)GlobalVariables.language];
	}
}
