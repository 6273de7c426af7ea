/*
 * Fills one difficulty button on the song menu from the song's metadata and the player's saved
 * progress for the difficulty index it holds. Start picks between two child sets. If unlocked, it
 * shows best percentage, full-combo state, max combo and rank sprites. If locked, it shows a
 * locked message. Every per-difficulty lookup indexes arrays by `difficulty`, so those arrays must
 * cover that index. Presses reach the owning panel only for unlocked difficulties.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneDifficultyPanelButton : MonoBehaviour
{
	public SongMetaData meta;

	public PlayerSongProgress songProgress;

	public int difficulty;

	public UILabel difficultyLabel;

	public UI2DSprite colorRenderer;

	public MenuSceneDifficultyPanel difficultyPanel;

	private ResultSceneRankSpriteHolder rankSpriteHolder;

	public GameObject unlockedSet;

	public UILabel levelLabel;

	public UILabel percentageLabel;

	public GameObject fullComboDisplay;

	public UILabel maxComboCaption;

	public UILabel maxComboLabel;

	public UI2DSprite rankRenderer1;

	public UI2DSprite rankRenderer2;

	public GameObject lockedSet;

	public UILabel lockedMessageLabel;

	public Color[] difficultyColors;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		// A button without metadata keeps its prefab appearance and skips all setup, including
		// fetching the rank sprite holder.
		if (meta == null)
		{
			return;
		}
		rankSpriteHolder = difficultyPanel.GetComponent<ResultSceneRankSpriteHolder>();
		colorRenderer.color = difficultyColors[difficulty];
		difficultyLabel.text = (string.Empty + (Song.Difficulty)difficulty).ToUpper();
		levelLabel.text = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(264778) + meta.levels[difficulty];
		if (IsUnlocked())
		{
			unlockedSet.SetActive(value: true);
			lockedSet.SetActive(value: false);
			float bestPercentage = songProgress.bestPercentages[difficulty];
			if (bestPercentage > 0f)
			{
				// Passes the whole part and the hundredths separately. For example, 97.456 gives
				// 97 and RoundToInt(9745.6) % 100 = 46.
				percentageLabel.text = string.Format(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(238950), (int)bestPercentage, Mathf.RoundToInt(bestPercentage * 100f) % 100);
			}
			else
			{
				percentageLabel.text = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(264794);
			}
			// A full combo shows its badge, hides the caption and turns the combo count white.
			// Otherwise the count is black under its caption.
			if (songProgress.fullCombos[difficulty])
			{
				fullComboDisplay.SetActive(value: true);
				maxComboCaption.gameObject.SetActive(value: false);
				maxComboLabel.color = Color.white;
			}
			else
			{
				fullComboDisplay.SetActive(value: false);
				maxComboCaption.gameObject.SetActive(value: true);
				maxComboLabel.color = Color.black;
			}
			maxComboLabel.text = string.Empty + songProgress.maxCombos[difficulty];
			UpdateRankRenderers();
			return;
		}
		unlockedSet.SetActive(value: false);
		lockedSet.SetActive(value: true);
		// For difficulty 3, once extremeUnlockPoint reaches the song's requirement, the message
		// stored for index 2 is shown instead of its own.
		if (difficulty != 3)
		{
			lockedMessageLabel.text = meta.lockedMessages[difficulty].ToString();
		}
		else if (songProgress.extremeUnlockPoint >= meta.requiredExtremeUnlockPoint)
		{
			lockedMessageLabel.text = meta.lockedMessages[2].ToString();
		}
		else
		{
			lockedMessageLabel.text = meta.lockedMessages[difficulty].ToString();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateRankRenderers()
	{
		float percentage = songProgress.bestPercentages[difficulty];
		// A zero best percentage means no rank to show, so both sprites are cleared.
		if (percentage == 0f)
		{
			rankRenderer1.sprite2D = null;
			rankRenderer2.sprite2D = null;
			return;
		}
		// Single-sprite ranks clear the second renderer, and two-part ranks fill both. If the
		// string matches none of the eight cases, the sprites stay as they were.
		string bestRank = Rank.GetRankFromPercentage(percentage);
		if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(172474))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.fSprite;
			rankRenderer2.sprite2D = null;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(145684))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.dSprite;
			rankRenderer2.sprite2D = null;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(70478))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.cSprite;
			rankRenderer2.sprite2D = null;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(202600))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.bSprite;
			rankRenderer2.sprite2D = null;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(145672))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.aSprite;
			rankRenderer2.sprite2D = null;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(145642))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.sSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.sSprite2;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(245028))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.ssSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.ssSprite2;
		}
		else if (bestRank == JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(245036))
		{
			rankRenderer1.sprite2D = rankSpriteHolder.sssSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.sssSprite2;
		}
		// The second renderer is only ever switched on here. A renderer whose sprite was cleared
		// stays active.
		if (rankRenderer2.sprite2D != null)
		{
			rankRenderer2.gameObject.SetActive(value: true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnPressed()
	{
		// Locked buttons ignore presses.
		if (IsUnlocked())
		{
			difficultyPanel.OnDifficultySelected(difficulty);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsUnlocked()
	{
		return songProgress.IsUnlocked(difficulty);
	}
}
