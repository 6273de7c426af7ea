// Request and reply keys of the purchase-item, replenish-stamina and arena-robot calls.
public class ApiKeyNames
{
	public const string PLAYER_ID = "player_id";
	public const string ACCESS_TOKEN = "access_token";
	/// <summary>
	/// Name and default card avatar, headgear and background template ids; DEFAULT_CARD_TEMPLATE_ID
	/// is the background one.
	/// </summary>
	public const string NAME = "name";
	public const string DEFAULT_AVATAR_TEMPLATE_ID = "card_avatar_template_id";
	public const string DEFAULT_HEADGEAR_TEMPLATE_ID = "card_headgear_template_id";
	public const string DEFAULT_CARD_TEMPLATE_ID = "card_background_template_id";
	public const string ITEM_ID = "item_id";
	public const string DISPLAY_PRICE = "display_price";
	public const string ARENA_ID = "arena_id";

	/// <summary>
	/// Reply keys whose constant names differ from their strings: RESULT reads "success", INFO
	/// "player", DETAIL "player_items", ERROR "reason".
	/// </summary>
	public const string RESULT = "success";
	public const string INFO = "player";
	public const string DETAIL = "player_items";
	public const string PROFIT_SUMMARY = "profit_summaries";
	public const string ERROR = "reason";
	public const string ROBOT = "robot";
}
