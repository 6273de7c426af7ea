/*
 * Shows the local player's card, badges and rank on the result screen, read from the scene's
 * verdict or, when none is set, from a default winning multiplayer verdict at 100 percent with a
 * new record. OnEnable wires a chained reveal: when the ticker finishes, the rank sprites are
 * chosen and the rank stamp plays, and when that stamp finishes, the crown and the second rank
 * sprite appear. The panel's layout and background depend on whether the match was multiplayer.
 */
using UnityEngine;

public class ResultSceneOwnPlayerPanel : MonoBehaviour {

	private Vector3 resultViewHolderPositionOnSingleplayer;
	private Vector3 resultViewHolderPositionOnMultiplayer;

	public GameObject resultViewHolder;
	public GameObject backgroundObject;
	public UICard card;
	public UI2DSprite disconnectedRenderer;
	public UI2DSprite randomModeBadgeRenderer;
	public UI2DSprite rankRenderer1;
	public UI2DSprite rankRenderer2;
	private Verdict verdict;
	public ResultSceneResultViewTicker ticker;
	public ResultSceneStampAnimator rankDisplayAnimator;
	public ResultSceneStampAnimator crownAnimator;
	public ResultSceneAnimator newRecordAnimator;
	public ResultSceneRankSpriteHolder rankSpriteHolder;

	// Use this for initialization
	void OnEnable () {
		verdict = SceneParameters.Result.verdict;
		if (verdict == null) {
			verdict = new Verdict();
			verdict.ownPercentage = 100;
			verdict.ownWin = true;
			verdict.isMultiplayer = true;
			verdict.ownIsNewRecord = true;
		}
		card.player = GlobalVariables.player;
		card.needUpdate = true;
		disconnectedRenderer.enabled = verdict.ownDisconnected;
		randomModeBadgeRenderer.enabled = verdict.ownIsRandomMode;
		// Single-player results hide the background.
		if(!verdict.isMultiplayer) {
			resultViewHolder.transform.localPosition = resultViewHolderPositionOnSingleplayer;
			backgroundObject.SetActive(false);
		} else {
			resultViewHolder.transform.localPosition = resultViewHolderPositionOnMultiplayer;
			backgroundObject.SetActive(true);
		}
		// The callbacks are set on every enable, so the chain restarts each time the panel is
		// shown.
		ticker.onComplete = OnTickingCompleted;
		rankDisplayAnimator.onComplete = OnRankDisplayAnimationCompleted;
	}

	void OnTickingCompleted()
	{
		UpdateRankRenderers();
		// UpdateRankRenderers must run before the stamp starts, because the stamp's completion
		// handler checks rankRenderer2's sprite.
		rankDisplayAnimator.enabled = true;

		if(verdict.ownIsNewRecord)
		{
			newRecordAnimator.enabled = true;
		}
	}

	void OnRankDisplayAnimationCompleted()
	{
		if (verdict.ownWin)
		{
			crownAnimator.enabled = true;
		}
		// Only the two-part ranks leave a second sprite, so single-sprite ranks keep the second
		// renderer hidden.
		if (rankRenderer2.sprite2D != null)
		{
			rankRenderer2.gameObject.SetActive(true);
		}
	}

	void UpdateRankRenderers()
	{
		string rank=Rank.GetRankFromPercentage(verdict.ownPercentage);
		// A rank string matching no case leaves both renderers unchanged.
		switch (rank) 
		{
		case "B":
			rankRenderer1.sprite2D = rankSpriteHolder.bSprite;
			rankRenderer2.sprite2D = null;
			break;
			
		case "C":
			rankRenderer1.sprite2D =rankSpriteHolder.cSprite;
			rankRenderer2.sprite2D = null;
			break;
			
		// S, SS and SSS use two sprites; every other rank clears the second one.
		case "S":
			rankRenderer1.sprite2D = rankSpriteHolder.sSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.sSprite2;
			break;
			
		case "A":
			rankRenderer1.sprite2D = rankSpriteHolder.aSprite;
			rankRenderer2.sprite2D = null;
			break;
			
		case "SSS":
			rankRenderer1.sprite2D =rankSpriteHolder.sssSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.sssSprite2;
			break;
			
		case "SS":
			rankRenderer1.sprite2D = rankSpriteHolder.ssSprite1;
			rankRenderer2.sprite2D = rankSpriteHolder.ssSprite2;
			break;
			
		case "D":
			rankRenderer1.sprite2D =rankSpriteHolder.dSprite;
			rankRenderer2.sprite2D = null;
			break;
			
		case "F":
			rankRenderer1.sprite2D =rankSpriteHolder.fSprite;
			rankRenderer2.sprite2D = null;
			break;
		}
	}
}
