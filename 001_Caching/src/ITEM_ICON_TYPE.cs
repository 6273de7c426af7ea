/// <summary>
/// Numbers of item icons to keep when ItemIconCache is flushed.
/// </summary>
public static class ITEM_ICON_TYPE
{
	// Icons kept for the reward popups shown after a game.
	public const int getPopup = 3;
}
