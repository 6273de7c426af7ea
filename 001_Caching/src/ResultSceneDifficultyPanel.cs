/*
 * Labels and colors the result screen by the current play's difficulty, which indexes the names,
 * the song's levels and the strip colors alike.
 */
using UnityEngine;

public class ResultSceneDifficultyPanel : MonoBehaviour {

	private static string[] difficultyNames = new string[] {
		"EASY",
		"NORMAL",
		"HARD",
		"ULTIMATE",
	};
	public UILabel difficultyLabel;
	public UILabel levelLabel;
	public UI2DSprite stripRenderer;

	public Color[] stripColors;

	void OnEnable () {
		Play play = GlobalVariables.play;
		SongMetaData songMetaData = GlobalVariables.GetSongMetaData(play.songId);
		// Must be in range for difficultyNames, levels and stripColors, or indexing throws.
		int difficulty = play.difficulty;

		difficultyLabel.text = difficultyNames[difficulty];
		levelLabel.text = "LV." + songMetaData.levels[difficulty];

		stripRenderer.color = stripColors[difficulty];
	}
}
