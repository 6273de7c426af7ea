/*
 * Shows one ranking entry and refreshes it once each time needUpdate is set: icons and labels are
 * filled on the next frame, then the flag is cleared.
 */
using UnityEngine;

public class RankingPanelItem : MonoBehaviour {

	public UI2DSprite avatarRenderer;
	public UI2DSprite headgearRenderer;
	public UI2DSprite cardRenderer;
	public UI2DSprite badgeRenderer;
	public UILabel battlePointLabel;
	public UILabel nameLabel;

	public Player player;
	public bool needUpdate;

	void Start () {
		player = new Player();
	}
	
	void Update () {
		if (needUpdate) {
			
			ItemIconCache.Request(player.cardAvatarTemplateId, avatarRenderer);
			ItemIconCache.Request(player.cardHeadgearTemplateId, headgearRenderer);
			// The card sprite is assigned later, in OnCardImageReady, when the cache supplies it.
			ItemImageCache.RequestItemImage(player.cardBackgroundTemplateId, OnCardImageReady);
			
			nameLabel.text = player.name;
			battlePointLabel.text = string.Empty + player.battlePoint;
			
			needUpdate = false;
		}
	}
	
	void OnCardImageReady(Sprite sprite) {
		cardRenderer.sprite2D = sprite;
	}
}
