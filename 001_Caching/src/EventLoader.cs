// Friend event type sent by the friend panel's challenge.
public class EventLoader
{
	// The type FriendEventViewManager shows as a challenge.
	public const string DEFAULT_PACKET_NUMBER = "CHALLENGE";
}
