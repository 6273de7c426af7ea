/*
 * Shows the top ranking entries, which come from a GetRankingLoader on the same GameObject. Start
 * puts medal badges on the first three items, so the array needs at least three, and then fetches
 * at once. Update counts down and fetches again every 60 seconds, and enabling the panel zeroes
 * the countdown so the next frame fetches.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class RankingPanel : MonoBehaviour
{
	public RankingPanelItem[] items;
	public float countdownUntilNextFetch;
	
	// Use this for initialization
	void Start ()
	{
		items[0].badgeRenderer.sprite2D = BadgeIconHolder.rankingGoldIcon;
		items[1].badgeRenderer.sprite2D = BadgeIconHolder.rankingSilverIcon;
		items[2].badgeRenderer.sprite2D = BadgeIconHolder.rankingBronzeIcon;
		FetchRanking();
	}

	// Update is called once per frame
	void Update ()
	{
		countdownUntilNextFetch -= Time.deltaTime;

		if (countdownUntilNextFetch <= 0)
		{
			FetchRanking();
			countdownUntilNextFetch = 60f;
		}
	}

	void OnEnable()
	{
		countdownUntilNextFetch = 0;
	}
	
	public void FetchRanking()
	{
		GetRankingLoader loader = GetComponent<GetRankingLoader>();
		loader.StartLoading(GlobalVariables.GetPlayerId(), GlobalVariables.GetAccessToken(), 3, OnRankingFetched, null);
	}

	void OnRankingFetched(List<JSONNode> playerJsons)
	{
		for (int i = 0; i < items.Length; i++)
		{
			// When fewer players come back than there are items, the remaining items keep their
			// earlier data.
			if (i >= playerJsons.Count)
				break;
			items[i].player.ReadJsonForRanking(playerJsons[i]);
			items[i].needUpdate = true;
		}
	}

	public void OnMoreRankingButtonPressed()
	{
		SpecialScreenCreator.instance.CreateWebViewScreen(Localization.Get("more_ranking"), GlobalVariables.config.rankingPageUrl, null);
	}
}
