/*
 * Shows a tutorial sprite and caption chosen by download progress.
 */
using UnityEngine;

public class TutorialDisplayingDownloadDialog : DownloadDialog
{
	public UI2DSprite tutorialRenderer;

	public UILabel label;

	public Sprite[] sprites;

	public string[] localizationKeys;

	protected override void OnIndexChanged()
	{
		// Index 5 of 10 tasks with 4 sprites gives 2; a result past the end is clamped to the last
		// sprite.
		int spriteIndex = (int)(downloadIndex * 1f / tasks.Count * sprites.Length);
		if (spriteIndex >= sprites.Length)
		{
			spriteIndex = sprites.Length - 1;
		}
		tutorialRenderer.sprite2D = sprites[spriteIndex];
		label.text = Localization.Get(localizationKeys[spriteIndex]);
	}
}
