// Actions the friend detail panel sends through AddFriendLoader.
public class FriendLoader
{
	public const string ACTION_ACCEPT = "accept";
	public const string ACTION_REJECT = "reject";
}
