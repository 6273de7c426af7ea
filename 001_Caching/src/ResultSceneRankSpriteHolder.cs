using UnityEngine;

/// <summary>
/// A sprite per rank, named for it (S, SS and SSS have two); the result panels and the difficulty
/// buttons pick them by rank.
/// </summary>
public class ResultSceneRankSpriteHolder : MonoBehaviour {	
	public Sprite sssSprite1;
	public Sprite sssSprite2;
	public Sprite ssSprite1;
	public Sprite ssSprite2;
	public Sprite sSprite1;
	public Sprite sSprite2;
	public Sprite aSprite;
	public Sprite bSprite;
	public Sprite cSprite;
	public Sprite dSprite;
	public Sprite fSprite;
}
