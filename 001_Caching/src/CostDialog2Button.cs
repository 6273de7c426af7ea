/*
 * Sets up one button of a cost dialog and, when pressed, hands its cancel flag and cost back to
 * the dialog. At start it fills the currency slots from the cost, turns red any amount the player
 * cannot afford, and shows one of three icons. Start must set the default icon before
 * InitializeCurrencyViews runs, because that method may switch it to the shop icon.
 */
using UnityEngine;

public class CostDialog2Button : MonoBehaviour
{
	public CostDialog2 dialog;
	public Cost cost;
	public GameObject cancelObject;
	public GameObject[] currencyViewObjects;
	public GameObject crossIconObject;
	public GameObject tickIconObject;
	public GameObject shopIconObject;
	/// <summary>
	/// Icon selector read at the end of Start: 0 shows the cross, 1 the tick and 2 the shop icon.
	/// Start overwrites any value set in the inspector.
	/// </summary>
	public int iconToShow;
	public bool isCancel;
	
	void Start()
	{
		iconToShow = 1;

		if (isCancel)
		{
			cancelObject.SetActive(true);
			iconToShow = 0;
		}

		InitializeCurrencyViews();

		if (iconToShow == 0)
		{
			crossIconObject.SetActive(true);
			tickIconObject.SetActive(false);
			shopIconObject.SetActive(false);
		}
		else if (iconToShow == 1)
		{
			crossIconObject.SetActive(false);
			tickIconObject.SetActive(true);
			shopIconObject.SetActive(false);
		}
		else if (iconToShow == 2)
		{
			crossIconObject.SetActive(false);
			tickIconObject.SetActive(false);
			shopIconObject.SetActive(true);
		}
	}

	void InitializeCurrencyViews()
	{
		int i = 0;

		if (cost.coin > 0)
		{
			// Slots are filled in the fixed order coin, diamond, song token, collectible, and each
			// positive amount takes the next free slot. For example, diamond 50 and songToken 3
			// fill slots 0 and 1.
			currencyViewObjects[i].GetComponentInChildren<UI2DSprite>().sprite2D = CurrencyIconHolder.coinIcon;
			currencyViewObjects[i].GetComponentInChildren<UILabel>().text = "" + cost.coin;

			if (GlobalVariables.player != null && GlobalVariables.player.coin < cost.coin)
			{
				currencyViewObjects[i].GetComponentInChildren<UILabel>().color = Color.red;
			}

			i++;
		}

		if (cost.diamond > 0)
		{
			currencyViewObjects[i].GetComponentInChildren<UI2DSprite>().sprite2D = CurrencyIconHolder.diamondIcon;
			currencyViewObjects[i].GetComponentInChildren<UILabel>().text = "" + cost.diamond;

			if (GlobalVariables.player != null && GlobalVariables.player.diamond < cost.diamond)
			{
				currencyViewObjects[i].GetComponentInChildren<UILabel>().color = Color.red;
				// Only a diamond shortfall switches the button to the shop icon; other shortfalls
				// just turn the label red.
				iconToShow = 2;
			}

			i++;
		}

		if (cost.songToken > 0)
		{
			currencyViewObjects[i].GetComponentInChildren<UI2DSprite>().sprite2D = CurrencyIconHolder.songTokenIcon;
			currencyViewObjects[i].GetComponentInChildren<UILabel>().text = "" + cost.songToken;

			if (GlobalVariables.player != null && GlobalVariables.player.songToken < cost.songToken)
			{
				currencyViewObjects[i].GetComponentInChildren<UILabel>().color = Color.red;
			}

			i++;
		}

		if (cost.collectible > 0)
		{
			currencyViewObjects[i].GetComponentInChildren<UI2DSprite>().sprite2D = CollectibleIconCache.GetCurrentImmediate();
			currencyViewObjects[i].GetComponentInChildren<UILabel>().text = "" + cost.collectible;

			if (GlobalVariables.playerCollectionEvent != null)
			{
				if (GlobalVariables.playerCollectionEvent.collectibleCount < cost.collectible)
				{
					currencyViewObjects[i].GetComponentInChildren<UILabel>().color = Color.red;
				}
			}

			i++;
		}

		// Slots after the last used one are hidden, so a cost with no positive amount hides them
		// all.
		for(int j = i; j < currencyViewObjects.Length; j++)
		{
			currencyViewObjects[j].SetActive(false);
		}

		if (i == 1)
		{
			currencyViewObjects[0].transform.localPosition = new Vector3(0, 41, 0);
		}
	}

	public void OnPressed()
	{
		dialog.OnButtonPressed(isCancel, cost);
	}
}
