/*
 * Turns a recommendation into a confirmation dialog chosen by its type string, then reports the
 * player's answer. HandleRecommendation picks the dialog and passes in accept and decline
 * callbacks. Each callback performs the suggested action, if there is one, and then calls
 * ReportRecomAcceptance. The static instance set in Awake lets other scripts reach this component.
 */
using JLSGUbWRWlHBPFk832;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuSceneRecommendationManager : MonoBehaviour
{
	public static MenuSceneRecommendationManager instance;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Awake()
	{
		instance = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleRecommendation(Recommendation recom)
	{
		// Types other than the four cases below fall through the switch and show nothing.
		if (recom == null || recom.type == null)
		{
			return;
		}
		switch (recom.type)
		{
		case "Time to replenisht":
			DialogCreator.instance.CreateReplenishStaminaRecommendationDialog(recom, OnReplenishStaminaRecomAccepted, OnReplenishStaminaRecomDeclined);
			return;
		case "Purchase":
		{
			// parameters[0] is the local id of a consumable. The recommendation is dropped with a
			// log entry when billing is unsupported or when no consumable matches that id.
			string value = recom.parameters[0];
			if (BillingManager.instance.billingNotSupported)
			{
				SkyLogger.Log(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(263406));
				return;
			}
			PurchasableItem purchasableItem = null;
			PurchasableItem[] consumables = BillingManager.instance.GetConsumables();
			for (int num = 0; num < consumables.Length; num++)
			{
				if (consumables[num].LocalId.Equals(value))
				{
					purchasableItem = consumables[num];
					break;
				}
			}
			if (purchasableItem == null)
			{
				SkyLogger.Log(sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(263452) + value);
				return;
			}
			DialogCreator.instance.CreateBillingRecommendationDialog(recom, purchasableItem, OnBillingRecomAccepted, OnBillingRecomDeclined);
			return;
		}
		case "Play":
		{
			// int.Parse throws on non-numeric text, so Play recommendations need the song id first
			// and the difficulty second, both as integers.
			int songId = int.Parse(recom.parameters[0]);
			int difficulty = int.Parse(recom.parameters[1]);
			DialogCreator.instance.CreatePlayRecommendationDialog(recom, songId, difficulty, delegate(Recommendation r)
			{
				ReportRecomAcceptance(r, true);
				MenuScenePhotonManager2.instance.StartMatchingForNormalCasual(songId, difficulty, false);
			}, delegate(Recommendation r)
			{
				ReportRecomAcceptance(r, false);
			});
			return;
		}
		case "Song Token Hint":
			// This dialog takes only one callback, and that callback reports the recommendation as
			// declined.
			DialogCreator.instance.CreateSongTokenHintRecommendationDialog(recom, delegate(Recommendation r)
			{
				ReportRecomAcceptance(r, false);
			});
			return;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnReplenishStaminaRecomAccepted(Recommendation recom)
	{
		MenuScene.instance.ReplenishStamina(recom);
		ReportRecomAcceptance(recom, accepted: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnReplenishStaminaRecomDeclined(Recommendation recom)
	{
		ReportRecomAcceptance(recom, accepted: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBillingRecomAccepted(Recommendation recom)
	{
		BillingManager.instance.InitiatePurchase(recom.parameters[0]);
		ReportRecomAcceptance(recom, accepted: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnBillingRecomDeclined(Recommendation recom)
	{
		ReportRecomAcceptance(recom, accepted: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ReportRecomAcceptance(Recommendation recom, bool accepted)
	{
		// A recommendation with id 0 is not reported. The loader component has to sit on this same
		// GameObject.
		if (recom != null && recom.id != 0)
		{
			GetComponent<ReportRecommendationAcceptanceLoader>().StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), recom.id, accepted);
		}
	}
}
