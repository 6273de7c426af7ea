using UnityEngine;

/// <summary>
/// The menu's news bar; the heartbeat keeps the number of unread news here.
/// </summary>
public class MenuSceneNewsBar : MonoBehaviour
{
	public int unreadNewsCount;
}
