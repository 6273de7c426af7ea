/// <summary>
/// Localization keys passed to Localization.Get.
/// </summary>
public static class Key
{
	// Has a {0} slot for the friend's name.
	public const string MenuAddFriendDeleteConfirm = "menu_add_friend_delete_confirm";
	// Has no slot: it is formatted with no arguments.
	public const string DownloadConfirmMessage = "download_confirm_message";
}
