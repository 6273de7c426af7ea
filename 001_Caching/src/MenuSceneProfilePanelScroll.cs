/*
 * Renders a sorted item list as a three-column grid that keeps buttons only for rows near the
 * visible window, and recycles pooled buttons while the panel scrolls. Display loads the list and
 * forces a redraw. Update watches this transform's y position and calls UpdateDisplay each time it
 * changes. UpdateDisplay frees the buttons for indices that left the window before placing buttons
 * for indices that entered it, so ObtainItemButton can reuse the freed ones.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneProfilePanelScroll : MonoBehaviour
{
	public MenuSceneProfilePanel profilePanel;

	public Transform bottomPlaceholderTransform;

	public GameObject itemButtonPrefab;

	public List<MenuSceneItemButton> itemButtonPool;

	public Dictionary<int, MenuSceneItemButton> itemButtonByIndex = new Dictionary<int, MenuSceneItemButton>();

	public List<Item> itemsToList = new List<Item>();

	public int itemsToListCount;

	public float lastY;

	public int[] indicesVisible;

	public const int ITEM_HEIGHT = 374;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		float y = base.transform.localPosition.y;
		if (lastY != y)
		{
			lastY = y;
			UpdateDisplay(y);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh()
	{
		foreach (MenuSceneItemButton itemButton in itemButtonPool)
		{
			itemButton.needUpdate = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Display(Item.Type type)
	{
		base.gameObject.SetActive(value: true);
		itemsToList.Clear();
		itemsToList = ItemSortingHelper.EvaluateSortedItemitemList(type);
		// This puts the placeholder one row below the last full row. For example, 7 items give
		// -(7/3 + 1) * 374 = -1122.
		bottomPlaceholderTransform.localPosition = new Vector3(0f, -(itemsToList.Count / 3 + 1) * ITEM_HEIGHT, 0f);
		itemsToListCount = itemsToList.Count;
		// The real position never matches this value, so the next Update calls UpdateDisplay.
		lastY = float.MaxValue;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateDisplay(float offsetY)
	{
		for (int i = 0; i < itemsToList.Count; i++)
		{
			if (!IsIndexVisible(i, offsetY) && itemButtonByIndex.ContainsKey(i))
			{
				MenuSceneItemButton hiddenButton = itemButtonByIndex[i];
				hiddenButton.gameObject.SetActive(value: false);
				itemButtonByIndex.Remove(i);
			}
		}
		for (int index = 0; index < itemsToList.Count; index++)
		{
			if (IsIndexVisible(index, offsetY) && !itemButtonByIndex.ContainsKey(index))
			{
				MenuSceneItemButton itemButton = ObtainItemButton();
				itemButtonByIndex.Add(index, itemButton);
				itemButton.gameObject.SetActive(value: true);
				// The column is index % 3 and the row is index / 3, with each cell 374 units wide
				// and tall. Index 5 lands at (748, -374).
				itemButton.transform.localPosition = new Vector3(374 * (index % 3), -ITEM_HEIGHT * (index / 3), 0f);
				itemButton.model = itemsToList[index];
				itemButton.needUpdate = true;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private MenuSceneItemButton ObtainItemButton()
	{
		foreach (MenuSceneItemButton item in itemButtonPool)
		{
			// A button counts as free when it is inactive, which is how UpdateDisplay and Clear
			// release buttons.
			if (!item.isActiveAndEnabled)
			{
				return item;
			}
		}
		GameObject buttonObject = UnityEngine.Object.Instantiate(itemButtonPrefab);
		buttonObject.transform.parent = base.transform;
		buttonObject.transform.localScale = Vector3.one;
		MenuSceneItemButton itemButton = buttonObject.GetComponent<MenuSceneItemButton>();
		itemButton.cardEditPanel = profilePanel;
		itemButtonPool.Add(itemButton);
		return itemButton;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsIndexVisible(int index, float offset)
	{
		int row = index / 3;
		float rowTop = row * ITEM_HEIGHT;
		float rowBottom = (row + 1) * ITEM_HEIGHT;
		// A row is kept if it ends less than one row above offset and starts before offset + 1152
		// + 374. At offset 0 this keeps rows 0 to 4 (indices 0 to 14): row 4 starts at 1496, which
		// is below 1526, and row 5 starts at 1870, which is not.
		if (!(offset - ITEM_HEIGHT < rowBottom))
		{
			return false;
		}
		return rowTop < offset + 1152f + ITEM_HEIGHT;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Clear()
	{
		itemsToList.Clear();
		itemButtonByIndex.Clear();
		foreach (MenuSceneItemButton current in itemButtonPool)
		{
			if (current.isActiveAndEnabled)
			{
				current.gameObject.SetActive(value: false);
			}
		}
		base.transform.localPosition = Vector3.zero;
		base.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
	}
}
