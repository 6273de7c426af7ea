/*
 * Holds the eight rank sprites that the profile view assigns by rank string.
 */
using UnityEngine;

public class GameSceneRankSpriteHolder : MonoBehaviour {
	public Sprite sssSprite;
	public Sprite ssSprite;
	public Sprite sSprite;
	public Sprite aSprite;
	public Sprite bSprite;
	public Sprite cSprite;
	public Sprite dSprite;
	public Sprite fSprite;
}
