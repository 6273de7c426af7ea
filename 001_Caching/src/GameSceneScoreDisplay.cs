/*
 * Draws a percentage as five digit sprites, taking the counter's own or foe percentage depending
 * on isOwn. It refreshes only on every fifth frame, and only when the rounded value has changed.
 */
using UnityEngine;

public class GameSceneScoreDisplay : MonoBehaviour
{
	public bool isOwn;
	public GameSceneScoreCounter scoreCounter;
	public SpriteRenderer[] scoreRenderers = new SpriteRenderer[5];
	public Sprite[] digitSprites = new Sprite[10];

	int lastScore;
	int updateCount;

	void Update ()
	{
		if (++updateCount != 5) {
			return;
		}
		updateCount = 0;

		float percentage;
		if (isOwn) {
			percentage = scoreCounter.percentage;
		} else {
			percentage = scoreCounter.foePercentage;
		}
		// Keeps two decimal places as an integer: 87.456% becomes 8746, shown as blank, 8, 7, 4,
		// 6, and 100% becomes 10000.
		int score = Mathf.RoundToInt(percentage * 100f);
		// lastScore starts at 0, so a zero percentage is not drawn until the value first changes.
		if (lastScore != score) {
			lastScore = score;
		} else {
			return;
		}

		bool showSignificant = false;
		if (score >= 10000) {
			showSignificant = true;
			scoreRenderers[0].sprite = digitSprites[score / 10000];
		} else {
			scoreRenderers[0].sprite = null;
		}
		score %= 10000;
		// Only the two leading digits are blanked when zero. From the hundreds place on, a digit
		// is always shown, so 5.03% shows as 5, 0, 3.
		if (score >= 1000 || showSignificant) {
			showSignificant = true;
			scoreRenderers[1].sprite = digitSprites[score / 1000];
		} else {
			scoreRenderers[1].sprite = null;
		}
		score %= 1000;
		scoreRenderers[2].sprite = digitSprites[score / 100];
		score %= 100;
		scoreRenderers[3].sprite = digitSprites[score / 10];
		score %= 10;
		scoreRenderers[4].sprite = digitSprites[score];
	}
}
