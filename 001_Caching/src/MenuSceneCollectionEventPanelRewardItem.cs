/*
 * Shows one collection-event reward. While needUpdate is set, each Update parses data, requests
 * the song cover or item icon from its cache, and sets the locked mask and the required-count
 * view.
 */
using UnityEngine;
public class MenuSceneCollectionEventPanelRewardItem : MonoBehaviour
{
	public UI2DSprite iconRenderer;
	public GameObject requirementViewObject;
	public UI2DSprite collectibleIconRenderer;
	public UILabel requiredCountLabel;
	public GameObject lockedMaskObject;
	public GameObject songTagObject;
	
	/// <summary>
	/// Comma-separated "count,type,id" with an optional fourth field. Fewer than three fields makes
	/// the indexing below throw, and a count or id that fails to parse stays 0.
	/// </summary>
	public string data;
	
	public bool needUpdate;
	
	void Start()
	{
	}
	
	void Update ()
	{
		if (!needUpdate)
			return;
		
		bool unlockedByCollectibles = false;
		string[] parts = data.Split(new char[] { ',' }, System.StringSplitOptions.None);
		int requiredCount = 0;
		int.TryParse(parts[0], out requiredCount);
		string type = parts[1];
		int id = 0;
		int.TryParse(parts[2], out id);
		// Only a fourth field equal to this fixed string makes the unlock depend on the event's
		// collectible count instead of the global song or item state.
		if (parts.Length >= 4 && parts[3].Equals(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(257856)))
			unlockedByCollectibles = true;
		
		if (type.Equals("Song"))
		{
			SongCoverCache.Request(id, iconRenderer);
			bool unlocked = false;
			if (unlockedByCollectibles)
			{
				PlayerCollectionEvent collectionEvent = GlobalVariables.playerCollectionEvent;
				unlocked = collectionEvent != null && collectionEvent.collectibleCount >= requiredCount;
			}
			else
			{
				unlocked = GlobalVariables.IsSongUnlocked(id);
			}
			lockedMaskObject.SetActive(!unlocked);
			if (songTagObject != null)
				songTagObject.SetActive(true);
		}
		else if (type.Equals("Item"))
		{
			ItemIconCache.Request(id, iconRenderer);
			bool unlocked = false;
			if (unlockedByCollectibles)
			{
				PlayerCollectionEvent collectionEvent = GlobalVariables.playerCollectionEvent;
				unlocked = collectionEvent != null && collectionEvent.collectibleCount >= requiredCount;
			}
			else
			{
				unlocked = GlobalVariables.IsItemUnlocked(id);
			}
			lockedMaskObject.SetActive(!unlocked);
			if (songTagObject != null)
				songTagObject.SetActive(false);
		}
		
		// A count of 0 hides the requirement view, e.g. "0,Item,7".
		if (requiredCount != 0)
		{
			requirementViewObject.SetActive(true);
			requiredCountLabel.text = string.Empty + requiredCount;
		}
		else
		{
			requirementViewObject.SetActive(false);
		}
		collectibleIconRenderer.sprite2D = CollectibleIconCache.GetCurrentImmediate();
		needUpdate = true;
	}
}
