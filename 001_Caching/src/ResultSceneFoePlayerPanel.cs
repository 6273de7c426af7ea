/*
 * Shows the opponent's side of a result screen: the player card, the disconnect and random-mode
 * badges, then a staged rank reveal. OnEnable wires the callbacks in order. When the ticker
 * completes, the rank sprites are chosen and the rank stamp animation starts. When that animation
 * completes, the crown appears for a foe win and the second rank sprite is shown if one was set.
 */
using UnityEngine;

public class ResultSceneFoePlayerPanel : MonoBehaviour {

	public UnityEngine.GameObject backgroundObject;
	public UICard card;
	public UI2DSprite disconnectedRenderer;
	private Verdict verdict;

	public UI2DSprite randomModeBadgeRenderer;

	public UI2DSprite rankRenderer1;
	public UI2DSprite rankRenderer2;
	public ResultSceneResultViewTicker ticker;
	public ResultSceneStampAnimator rankDisplayAnimator;
	public ResultSceneStampAnimator crownAnimator;
	public ResultSceneRankSpriteHolder rankSpriteHolder;

	void OnEnable () {

		verdict = SceneParameters.Result.verdict;
		// Without a verdict, a placeholder winning multiplayer foe with an empty Player is shown.
		if (verdict == null) {
			verdict = new Verdict();
			verdict.foeWin = true;
			verdict.isMultiplayer = true;
			verdict.foePlayer = new Player();
		}

		card.player = verdict.foePlayer;
		// Flags the card to refresh with the newly assigned player.
		card.needUpdate = true;

		disconnectedRenderer.enabled = verdict.foeDisconnected;
		randomModeBadgeRenderer.enabled = verdict.foeIsRandomMode;

		ticker.onComplete = new System.Action(OnTickingCompleted);
		rankDisplayAnimator.onComplete = new System.Action(OnRankDisplayAnimationCompleted);

	}

	void OnTickingCompleted () {
		UpdateRankRenderers();
		rankDisplayAnimator.enabled = true;
	}

	void OnRankDisplayAnimationCompleted () {
		if (verdict.foeWin) {
			crownAnimator.enabled = true;
		}
		// S, SS and SSS set a second sprite, while F, C, B, A and D clear it to null.
		if (rankRenderer2.sprite2D != null) {
			rankRenderer2.gameObject.SetActive(true);
		}
	}

	void UpdateRankRenderers () {
		switch (Rank.GetRankFromPercentage(verdict.foePercentage)) {
		case "F":
			rankRenderer1.sprite2D = rankSpriteHolder.fSprite;
			rankRenderer2.sprite2D = null;
			break;

		case "C":
			rankRenderer1.sprite2D = rankSpriteHolder.cSprite;
			rankRenderer2.sprite2D = null;
			break;

		case "B":
			rankRenderer1.sprite2D = rankSpriteHolder.bSprite;
			rankRenderer2.sprite2D = null;
			break;

		case "A":
			rankRenderer1.sprite2D = rankSpriteHolder.aSprite;
			rankRenderer2.sprite2D = null;
			break;

		case "S":
			rankRenderer1.sprite2D = rankSpriteHolder.sSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.sSprite2;
			break;

		case "SS":
			rankRenderer1.sprite2D = rankSpriteHolder.ssSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.ssSprite2;
			break;

		case "SSS":
			rankRenderer1.sprite2D = rankSpriteHolder.sssSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.sssSprite2;
			break;

		case "D":
			rankRenderer1.sprite2D = rankSpriteHolder.dSprite;
			rankRenderer2.sprite2D = null;
			break;

		// Any other rank string leaves both sprites as they were.
		default:
			break;
		}
	}
}
