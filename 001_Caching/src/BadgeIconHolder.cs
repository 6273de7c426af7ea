/*
 * Publishes the four ranking badge sprites set in the inspector through static fields, so other
 * code can read them without a reference to this component.
 */
using UnityEngine;

public class BadgeIconHolder : MonoBehaviour {
	public static Sprite rankingGoldIcon;
	public static Sprite rankingSilverIcon;
	public static Sprite rankingBronzeIcon;
	public static Sprite rankingTop100Icon;
	public Sprite rankingGold;
	public Sprite rankingSilver;
	public Sprite rankingBronze;
	public Sprite rankingTop100;

	// Use this for initialization
	void Awake () {
		// The statics stay null until this Awake runs, and a later instance overwrites them.
		rankingGoldIcon = rankingGold;
		rankingSilverIcon = rankingSilver;
		rankingBronzeIcon = rankingBronze;
		rankingTop100Icon = rankingTop100;
	}
}
