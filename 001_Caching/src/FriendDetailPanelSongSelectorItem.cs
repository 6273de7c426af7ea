using UnityEngine;

public class FriendDetailPanelSongSelectorItem : MonoBehaviour
{
	public FriendDetailPanelSongSelector selector;
	private bool wasDragging;
	
	// when the button is let up after a drag
	void OnPress(bool pressed)
	{
		if(!pressed)
		{
			// Only a release that ends a drag snaps the wheel; plain taps do not.
			if(wasDragging)
			{
				wasDragging = false;
				
				selector.Reposition();
			}
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if(!wasDragging)
		{
			// Only the first drag event cancels snap-back so the wheel follows the finger.
			selector.StopSnappingBack();
		}
		
		wasDragging = true;
	}
}
