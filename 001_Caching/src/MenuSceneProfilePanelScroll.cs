using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Virtualized three-column grid: only rows near the viewport own a button, and hidden buttons
/// return to a shared pool.
/// </summary>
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
			// Redraws only when the panel has moved, so a still grid costs nothing per frame.
			UpdateDisplay(y);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh()
	{
		foreach (MenuSceneItemButton menuSceneItemButton in itemButtonPool)
		{
			menuSceneItemButton.needUpdate = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Display(Item.Type type)
	{
		base.gameObject.SetActive(value: true);
		itemsToList.Clear();
		itemsToList = ItemSortingHelper.EvaluateSortedItemitemList(type);
		// Placeholder sits one row below the last full row so the scroll area covers every item;
		// e.g. 7 items gives -(2+1)*374 = -1122.
		bottomPlaceholderTransform.localPosition = new Vector3(0f, -(itemsToList.Count / 3 + 1) * ITEM_HEIGHT, 0f);
		itemsToListCount = itemsToList.Count;
		// Forces the next Update to redraw, since no real position equals float.MaxValue.
		lastY = float.MaxValue;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateDisplay(float offsetY)
	{
		// Buttons are released before any are claimed, so a button freed this frame can be reused
		// for a newly visible index.
		for (int i = 0; i < itemsToList.Count; i++)
		{
			if (!IsIndexVisible(i, offsetY) && itemButtonByIndex.ContainsKey(i))
			{
				MenuSceneItemButton menuSceneItemButton2 = itemButtonByIndex[i];
				menuSceneItemButton2.gameObject.SetActive(value: false);
				itemButtonByIndex.Remove(i);
			}
		}
		for (int num = 0; num < itemsToList.Count; num++)
		{
			if (IsIndexVisible(num, offsetY) && !itemButtonByIndex.ContainsKey(num))
			{
				MenuSceneItemButton menuSceneItemButton = ObtainItemButton();
				itemButtonByIndex.Add(num, menuSceneItemButton);
				menuSceneItemButton.gameObject.SetActive(value: true);
				// Column is index % 3 and row is index / 3; index 4 lands at (374, -374).
				menuSceneItemButton.transform.localPosition = new Vector3(374 * (num % 3), -374 * (num / 3), 0f);
				menuSceneItemButton.model = itemsToList[num];
				// The button redraws itself later from its new model.
				menuSceneItemButton.needUpdate = true;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private MenuSceneItemButton ObtainItemButton()
	{
		foreach (MenuSceneItemButton item in itemButtonPool)
		{
			// An inactive button is free; active ones are the ones held in itemButtonByIndex.
			if (!item.isActiveAndEnabled)
			{
				return item;
			}
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(itemButtonPrefab);
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		MenuSceneItemButton component = gameObject.GetComponent<MenuSceneItemButton>();
		component.cardEditPanel = profilePanel;
		itemButtonPool.Add(component);
		return component;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsIndexVisible(int index, float offset)
	{
		// A row counts as visible from one row above the offset to 1152 plus one row below it, so
		// rows at the edges are filled before they scroll in.
		int num = index / 3;
		float num2 = num * 374;
		float num3 = (num + 1) * 374;
		if (!(offset - 374f < num3))
		{
			return false;
		}
		return num2 < offset + 1152f + 374f;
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
		// Position and clip offset are reset together so the next Display starts at the top.
		base.transform.localPosition = Vector3.zero;
		base.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
	}
}
