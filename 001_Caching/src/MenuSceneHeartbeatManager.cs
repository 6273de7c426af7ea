/*
 * Polls the server at a fixed interval while the menu is open and spreads each response over
 * global state and menu widgets. Update counts the timer down by frame time; because it starts at
 * 0, the first heartbeat is sent on the first frame. Heartbeat passes the player id and access
 * token to the loader along with both callbacks. On success, player data, ad chest id, mails and
 * billing offers are replaced, and the optional panels are refreshed.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class MenuSceneHeartbeatManager : MonoBehaviour
{
	public MenuSceneMailButtonHolder mailButtonHolder;
	public MenuSceneAdChestManager adChestManager;
	public FriendPanel friendPanel;
	public FriendEventViewManager friendEventViewManager;
	public MenuSceneNewsBar newsBar;
	public float countdownUntilNextHeartBeat = 0f;

	void Update()
	{
		countdownUntilNextHeartBeat -= Time.deltaTime;
		if(countdownUntilNextHeartBeat <= 0)
		{
			Heartbeat();
			// The interval restarts when the request is sent, not when it answers, and any
			// overshoot is dropped: with an interval of 30, a frame that leaves the timer at -0.02
			// resets it to 30.
			countdownUntilNextHeartBeat = GlobalVariables.config.heartbeatInterval;
		}
	}

	public void Heartbeat()
	{
		HeartbeatForMenuSceneLoader loader = GetComponent<HeartbeatForMenuSceneLoader>();
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), OnHeartbeatSuccess, OnHeartbeatFailure);
	}

	public void OnHeartbeatSuccess(JSONNode playerJson, long adChestId, List<JSONNode> mailJsons, string rankingString, List<JSONNode> playerBillingOfferJsons, int unreadNewsCount, List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, List<JSONNode> profitSummaryJsons)
	{
		GlobalVariables.player.ReadJson(playerJson);
		GlobalVariables.adChestId = adChestId;

		List<Mail> mails = new List<Mail>();
		foreach(JSONNode mailJson in mailJsons)
		{
			Mail mail = Mail.CreateFromJson(mailJson);
			mails.Add(mail);
		}
		// The list is replaced whole, not merged, and CheckMail runs after the assignment so it
		// sees the new mails.
		GlobalVariables.mails = mails;
		mailButtonHolder.CheckMail();

		MenuSceneUI.instance.rankingLabel.text = rankingString;

		List<PlayerBillingOffer> playerBillingOffers = new List<PlayerBillingOffer>();
		foreach(JSONNode playerBillingOfferJson in playerBillingOfferJsons)
		{
			PlayerBillingOffer playerBillingOffer = PlayerBillingOffer.CreateFromJson(playerBillingOfferJson);
			playerBillingOffers.Add(playerBillingOffer);
		}
		GlobalVariables.billingOffers = playerBillingOffers;

		// Init runs after adChestId and billing offers have been updated from this response.
		adChestManager.Init();

		if(newsBar != null)
		{
			newsBar.unreadNewsCount = unreadNewsCount;
		}

		// When a panel reference is null, its JSON is not parsed at all.
		if(friendPanel != null)
		{
			List<Friend> friends = new List<Friend>();
			foreach(JSONNode friendJson in friendJsons)
			{
				Friend friend = Friend.CreateFromJson(friendJson);
				friends.Add(friend);
			}

			friendPanel.UpdateFriendList(friends);
		}

		if(friendEventViewManager != null)
		{
			List<FriendEvent> friendEvents = new List<FriendEvent>();
			foreach(JSONNode friendEventJson in friendEventJsons)
			{
				FriendEvent friendEvent = FriendEvent.CreateFromJson(friendEventJson);
				friendEvents.Add(friendEvent);
			}

			friendEventViewManager.UpdateFriendEvents(friendEvents);
		}

		List<ProfitSummary> profitSummaries = new List<ProfitSummary>();
		foreach(JSONNode profitSummaryJson in profitSummaryJsons)
		{
			ProfitSummary profitSummary = ProfitSummary.CreateFromJson(profitSummaryJson);
			profitSummaries.Add(profitSummary);
		}
		// Called on every successful heartbeat, even when the list is empty.
		DialogCreator.instance.CreateProfitSummaryDialog(profitSummaries, null);
	}
	public void OnHeartbeatFailure(ApiFailure failure)
	{

	}
}
