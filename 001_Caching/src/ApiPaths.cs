// API paths of the menu scene's purchase-item, replenish-stamina and arena-robot calls.
public class ApiPaths
{
	public const string MENU_SCENE_PURCHASE_ITEM = "menu_scene/purchase_item";
	public const string MENU_SCENE_REPLENISH_STEMINA = "menu_scene/replenish_stamina";
	public const string MENU_SCENE_REQUEST_ARENA_ROBOT = "menu_scene/request_arena_robot";
}
