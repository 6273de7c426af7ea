/*
 * Player ownership record for one item, read from JSON, where any nonzero unlocked value means
 * unlocked.
 */
using SimpleJSON;

public class PlayerItem : Model
{
    public int itemId;
    public bool unlocked;
    public static PlayerItem CreateFromJson(JSONNode json)
    {
        PlayerItem result = new PlayerItem();
        result.ReadJson(json);
        return result;
    }

    public override void ReadJson(JSONNode json)
    {
        itemId = json["item_id"].AsInt;
        unlocked = (json["unlocked"].AsInt != 0);
    }
}
