/*
 * Shows an arena week's three reward tiers, their icons and unlock state, and fills a bar by the
 * player's win count. Update works only while needUpdate is set and a week is assigned, then
 * clears the flag. Other code therefore sets week or currentWin and raises needUpdate to get one
 * refresh. The bar is split into equal thirds, one per tier, filled linearly between consecutive
 * win thresholds.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MenuSceneArenaUISet2ProgressBar : MonoBehaviour
{
	public ArenaWeek week;

	public Color winCountLabelOnColor;

	public Color winCountLabelOffColor;

	public int currentWin;

	public UILabel winCountLabel;

	public UILabel[] rewardableWinCountLabels;

	public UI2DSprite[] rewardIcons;

	public GameObject[] gotObjects;

	public UI2DSprite filling;

	public bool needUpdate;

	public ChildrenAlphaChanger alphaChanger;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		if (!needUpdate || week == null)
		{
			return;
		}

		// The loop assumes every array, on the week and here, holds at least three entries, with
		// rewardWins ascending.
		for (int i = 0; i < 3; i++)
		{
			rewardableWinCountLabels[i].text = string.Empty + week.rewardWins[i];
			// A tier's threshold label turns the "on" colour once currentWin reaches it.
			rewardableWinCountLabels[i].color = ((currentWin < week.rewardWins[i]) ? winCountLabelOffColor : winCountLabelOnColor);
			bool unlocked = false;
			// A reward type other than "Song" or "Item" requests no icon and is shown as locked.
			if (week.rewardTypes[i].Equals("Song"))
			{
				SongCoverCache.Request(week.rewardIds[i], rewardIcons[i]);
				unlocked = GlobalVariables.IsSongUnlocked(week.rewardIds[i]);
			}
			else if (week.rewardTypes[i].Equals("Item"))
			{
				ItemIconCache.Request(week.rewardIds[i], rewardIcons[i]);
				unlocked = GlobalVariables.IsItemUnlocked(week.rewardIds[i]);
			}
			if (unlocked)
			{
				// The icon's alpha is copied from alphaChanger only at refresh time, not on later
				// frames.
				rewardIcons[i].color = new Color(1f, 1f, 1f, alphaChanger.alpha);
				gotObjects[i].SetActive(true);
			}
			else
			{
				rewardIcons[i].color = new Color(0.4f, 0.4f, 0.4f, alphaChanger.alpha);
				gotObjects[i].SetActive(false);
			}
		}

		winCountLabel.text = string.Empty + currentWin;

		float fill = 0f;
		// For example, with rewardWins {5,10,20} and currentWin 7, the second branch gives 0.333 +
		// 0.333·(2/5) ≈ 0.467. A negative currentWin matches no branch and leaves the bar empty.
		if (currentWin >= 0 && currentWin < week.rewardWins[0])
		{
			fill = 0f + 0.333333f * (currentWin * 1f / week.rewardWins[0]);
		}
		else if (currentWin >= week.rewardWins[0] && currentWin < week.rewardWins[1])
		{
			fill = 0.3333333f + 0.333333f * ((currentWin - week.rewardWins[0]) * 1f / (week.rewardWins[1] - week.rewardWins[0]));
		}
		else if (currentWin >= week.rewardWins[1] && currentWin < week.rewardWins[2])
		{
			fill = 0.6666667f + 0.333333f * ((currentWin - week.rewardWins[1]) * 1f / (week.rewardWins[2] - week.rewardWins[1]));
		}
		else if (currentWin >= week.rewardWins[2])
		{
			fill = 1f;
		}
		filling.fillAmount = fill;
		// Clearing the flag makes later frames return early until it is raised again.
		needUpdate = false;
	}
}
