/*
 * Player progress in one collection event, read from JSON; GetEvent looks up the event definition
 * in the global table by its id.
 */
using SimpleJSON;

public class PlayerCollectionEvent : Model
{
    public int eventId;
    public int collectibleCount;
    public bool collectionBoosted;

    public static PlayerCollectionEvent CreateFromJson(JSONNode json)
    {
        PlayerCollectionEvent result = new PlayerCollectionEvent();
        result.ReadJson(json);
        return result;
    }

    public override void ReadJson(JSONNode json)
    {
        eventId = json["collection_event_id"].AsInt;
        collectibleCount = json["collectible_count"].AsInt;
        // The boost flag arrives as an integer; any nonzero value counts as true.
        collectionBoosted = (json["collection_boosted"].AsInt != 0);
    }

	public CollectionEvent GetEvent()
	{
		return GlobalVariables.collectionEvents[eventId];
	}
}
