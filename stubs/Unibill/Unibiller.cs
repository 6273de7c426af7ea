// Stand-in for the Unibill in-app purchase plugin (global Unibiller and PurchasableItem, namespace
// Unibill): a store holding the consumables in StandInProducts. Initialise reports SUCCESS on the
// main thread (Engine.Post). A purchase is ALWAYS answered unpaid (onPurchaseFailed): there is no
// store to pay. Only a test's own call to StandInPaysNextPurchase(receipt) makes the next purchase
// complete, with that receipt; no setting, variable or command does.
using System;
using System.Collections.Generic;
using System.Linq;
using Unibill;
using UnityEngine;

namespace Unibill
{
	public enum UnibillState { SUCCESS, CRITICAL_ERROR }
}

public class PurchasableItem
{
	public string LocalId { get; private set; }
	public string localizedPriceString { get; private set; }
	public string receipt { get; internal set; }

	public PurchasableItem(string localId, string localizedPriceString)
	{
		LocalId = localId;
		this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller
{
	/// <summary>
	/// The store's consumables. Coin packs come in the two id shapes the game reads: the shop's
	/// "coin_" prefix plus one character, and BillingManager's 6-character prefix literal (which its
	/// CryptoMaster.Obfuscate call passes through as it is); both are followed by the coin amount.
	/// The arena ticket ids are the ones the game buys and prices by literal; the offer's and the
	/// song's are the ones the game server's stand-in sends (its billing offer, song 3's billing product).
	/// </summary>
	public static readonly List<PurchasableItem> StandInProducts = new List<PurchasableItem>
	{
		new PurchasableItem("coin_x120", "$0.99"),
		new PurchasableItem("coin_x600", "$4.99"),
		new PurchasableItem("coin_x1300", "$9.99"),
		new PurchasableItem("coin_x2800", "$19.99"),
		new PurchasableItem("Jz26T0120", "$0.99"),
		new PurchasableItem("Jz26T0600", "$4.99"),
		new PurchasableItem("Jz26T01300", "$9.99"),
		new PurchasableItem("Jz26T02800", "$19.99"),
		new PurchasableItem("com.dorrinor.singandroid.magic.beats.tickets", "$1.99"),
		new PurchasableItem("com.hb.ddr.pro.arena_ticket", "$1.99"),
		new PurchasableItem("offer_1", "$2.99"),
		new PurchasableItem("song_3", "$0.99"),
	};

	static string paidReceipt;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;

	public static PurchasableItem[] AllConsumablePurchasableItems { get { return StandInProducts.ToArray(); } }

	/// <summary>Test hook only: the next purchase completes with this receipt.</summary>
	public static void StandInPaysNextPurchase(string receipt)
	{
		paidReceipt = receipt;
	}

	public static void Initialise()
	{
		Engine.Post(() =>
		{
			if (onBillerReady != null)
				onBillerReady(UnibillState.SUCCESS);
		});
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item = StandInProducts.FirstOrDefault(p => p.LocalId == id);
		if (item == null)
			throw new ArgumentException("Unknown product id: " + id);
		return item;
	}

	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		string receipt = paidReceipt;
		paidReceipt = null;
		Debug.Log("Unibill purchase " + item.LocalId + (receipt == null ? ": unpaid, failed" : ": paid"));
		Engine.Post(() =>
		{
			if (receipt != null)
			{
				item.receipt = receipt;
				if (onPurchaseComplete != null)
					onPurchaseComplete(item);
			}
			else if (onPurchaseFailed != null)
			{
				onPurchaseFailed(item);
			}
		});
	}
}
