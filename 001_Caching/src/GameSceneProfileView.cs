/*
 * Drives one profile panel in the game scene. Start binds the card to the local player or to the
 * opponent from the multiplayer manager, links the score display to the shared score counter, and
 * either loads the glow sprites or hides the glows depending on the memory profile. Each frame,
 * Update turns the counter's percentage into a rank sprite and, only in multiplayer, sets whether
 * both glows show as winning.
 */
using UnityEngine;

public class GameSceneProfileView : MonoBehaviour {
	public bool isOwn;
	public Card card;
	public SpriteRenderer rankRenderer;
	public GameSceneWinningGlow winningGlow;
	public GameSceneWinningGlow2 winningGlow2;
	public GameSceneScoreDisplay scoreDisplay;
	public GameSceneRankSpriteHolder rankSpriteHolder;
	public GameSceneScoreCounter scoreCounter;

	void Start () {
		if (isOwn) {
			card.player = GlobalVariables.player;
			card.needUpdate = true;
		}else{
            // The opponent can be null, for example before one is known; the card then keeps its
            // player and needUpdate is not set.
            Player p = GameSceneMultiplayerManager.instance.GetPlayer();
            if (p != null) {
				card.player = p;
				card.needUpdate = true;
			}
		}

		scoreDisplay.scoreCounter = scoreCounter;

		// Any profile other than Normal deactivates the glow objects, yet Update still toggles
		// their renderers each frame.
		if(GlobalVariables.GetMemoryProfile() == GlobalVariables.MemoryProfile.Normal)
		{
			winningGlow.spriteRenderer.sprite = Resources.Load<Sprite>("WinningGlow");
			winningGlow2.spriteRenderer.sprite = Resources.Load<Sprite>("WinningGlow2");
		}
		else
		{
			winningGlow.gameObject.SetActive(false);
			winningGlow2.gameObject.SetActive(false);
		}
	}

	void Update(){
        string rank = "";
		if (isOwn)
        {
            rank = Rank.GetRankFromPercentage(scoreCounter.percentage);
		}
		else{
            rank = Rank.GetRankFromPercentage(scoreCounter.foePercentage);
		}

        // A rank string outside these eight leaves the previously assigned sprite in place.
        if (rank == "SSS")
        {
            rankRenderer.sprite = rankSpriteHolder.sssSprite;
        }
        else if (rank == "SS")
        {
            rankRenderer.sprite = rankSpriteHolder.ssSprite;
        }
        else if (rank == "S")
        {
            rankRenderer.sprite = rankSpriteHolder.sSprite;
        }
        else if (rank == "A")
        {
            rankRenderer.sprite = rankSpriteHolder.aSprite;
        }
        else if (rank == "B")
        {
            rankRenderer.sprite = rankSpriteHolder.bSprite;
        }
        else if (rank == "C")
        {
            rankRenderer.sprite = rankSpriteHolder.cSprite;
        }
        else if (rank == "D")
        {
            rankRenderer.sprite = rankSpriteHolder.dSprite;
        }
        else if (rank == "F")
        {
            rankRenderer.sprite = rankSpriteHolder.fSprite;
        }

		if(GameSceneMultiplayerManager.instance.IsMultiplayer())
		{
			if (isOwn)
			{
				// A tie counts as winning for both panels, so 50 vs 50 lights both glows, while 0
				// vs 0 lights neither because a zero percentage never wins.
				winningGlow.winning = scoreCounter.percentage > 0 && scoreCounter.percentage >= scoreCounter.foePercentage;
			}
			else
			{
				winningGlow.winning = scoreCounter.foePercentage > 0 && scoreCounter.foePercentage >= scoreCounter.percentage;
			}
			winningGlow2.winning = winningGlow.winning;
			winningGlow.spriteRenderer.enabled = true;
			winningGlow2.spriteRenderer.enabled = true;
		}
		else
		{
			winningGlow.spriteRenderer.enabled = false;
			winningGlow2.spriteRenderer.enabled = false;
		}
	}
}
