/*
 * Coin button set up by the shop panel. A press passes its productId to the panel, logging first
 * when it is null.
 */
using UnityEngine;

public class MenuSceneShopPanelButton : MonoBehaviour
{
	public MenuSceneShopPanel shopPanel;

	public string productId;

	public UILabel coinLabel;

	public UILabel priceLabel;

	public bool needUpdate;

	public void OnButtonPressed()
	{
		if (productId == null)
		{
			SkyLogger.Log("productId is missing");
		}
		shopPanel.OnButtonPressed(productId);
	}
}
