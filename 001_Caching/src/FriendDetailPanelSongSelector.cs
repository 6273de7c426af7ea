/*
 * Runs a scrolling wheel of unlocked songs that the player drags vertically. Start filters the
 * sorted song list down to unlocked songs and calls Reposition. Reposition turns the container's y
 * offset into whole 100-unit steps of index and keeps the remainder. It then refills the item
 * sprites, with the middle one showing metas[index]. Update eases y back to 0 at 200 units per
 * second. GetCurrentPointerSongMeta returns the song of whichever item lies within 50 units of the
 * container origin.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendDetailPanelSongSelector : MonoBehaviour
{
	public int index;
	public Transform containerTransform;
	public bool snappingBack;
	public List<SongMetaData> metas;
	public List<UI2DSprite> itemSprites;
	private SongMetaData[] itemSpriteMetas;
		
	public string debugSongName;
	
	// Use this for initialization
	void Start ()
	{
		// Parallel to itemSprites, so a sprite found by position maps back to its song.
		itemSpriteMetas = new SongMetaData[itemSprites.Count];
		
		List<SongMetaData> sortedMetaList = SongSortingHelper.EvaluateSortedSongMetaList();
		
		metas = new List<SongMetaData>(); 
		
		foreach(SongMetaData meta in sortedMetaList)
		{
			if(GlobalVariables.IsSongUnlocked(meta.id))
			{
				metas.Add(meta);
			}
		}
		
		Reposition();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(snappingBack)
		{
			Vector3 position = containerTransform.localPosition;
			
			position.y = Mathf.MoveTowards(position.y, 0, 200f * Time.deltaTime);
			
			// MoveTowards lands exactly on 0, so this equality ends the snap.
			if(position.y == 0)
			{
				snappingBack = false;
			}
			
			containerTransform.localPosition = position;
		}
		
		SongMetaData pointerMeta = GetCurrentPointerSongMeta();
		debugSongName = pointerMeta != null ? pointerMeta.name : null;
	}
	
	public int GetSongId()
	{
		return metas[(index + metas.Count) % metas.Count].id;
	}
	
	public void Reposition()
	{
		Vector3 position = containerTransform.localPosition;
		
		if(position.y >= 50)
		{
			// For example, y = 260 gives steps = 3, index += 3 and y = -40.
			int steps = Mathf.RoundToInt(position.y / 100f);
			
			index += steps;
			position.y = position.y - steps * 100;
		}
		else if(position.y <= -50)
		{
			// For example, y = -160 gives steps = -2, index -= 2 and y = 40.
			int steps = -Mathf.RoundToInt(-position.y / 100f);
			
			index += steps;
			position.y = position.y - steps * 100;
		}
		
		containerTransform.localPosition = position;
		
		snappingBack = true;
		
		// Wraps index back into 0..metas.Count-1 however many laps below zero it went; the modulo
		// below keeps lookups in range.
		if(index < 0)
		{
			index = (index % metas.Count + metas.Count) % metas.Count;
		}
	
		// With 5 items, middleIndex is 3, so item 2 gets offset 0 and item 0 gets offset -2.
		int middleIndex = (itemSprites.Count + 1) / 2;
		
		for(int i = 0; i < itemSprites.Count; i++)
		{
			// The double modulo wraps negative offsets, such as index 0 with offset -2, onto the
			// end of the list.
			SongMetaData meta = metas[((index + (i + 1 - middleIndex)) % metas.Count + metas.Count) % metas.Count];
			
			int id = meta.id;
			
			itemSprites[i].sprite2D = SongSmallNameImageCache.Get(id);
			itemSpriteMetas[i] = meta;
		}
	}
	
	public void StopSnappingBack()
	{
		snappingBack = false;
	}
	
	public SongMetaData GetCurrentPointerSongMeta()
	{
		float containerPosY = containerTransform.localPosition.y;
		
		for(int i = 0; i < itemSprites.Count; i++)
		{
			Vector3 localPos = itemSprites[i].transform.localPosition;
			
			// Checks the item's position within the moving container against the origin.
			if(Mathf.Abs(localPos.y + containerPosY) <= 50)
			{
				return itemSpriteMetas[i];
			}
		}
		return null;
	}
}
