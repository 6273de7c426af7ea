/*
 * Turns currency profit summaries into views that slide into the bar one after another, and passes
 * the other summaries back to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultSceneProfitSummaryBar : MonoBehaviour {

	public List<ResultSceneProfitSummaryBarView> views;
	public GameObject currencyViewPrefab;

	public void AdaptAspectRatio(float virtualScreenHeight)
	{
		Vector3 pos=transform.localPosition;
		// Puts the bar at the bottom edge; for a height of 768, y becomes -384.
		pos.y=-(virtualScreenHeight/2);
		transform.localPosition=pos;
	}

	public List<ProfitSummary> DigestProfitSummaries(List<ProfitSummary> inProfits)
	{
		List<ProfitSummary> heldProfits=new List<ProfitSummary>(); 
		foreach(ProfitSummary profit in inProfits)
		{
			// Only the exact type matches, so subclasses of CurrencyProfitSummary are passed
			// through.
			if(profit.GetType()==typeof(CurrencyProfitSummary))
			{
				heldProfits.Add(profit);
				CurrencyProfitSummary curProfit=(CurrencyProfitSummary)profit;
				GameObject viewObject=(GameObject)GameObject.Instantiate(currencyViewPrefab);
				viewObject.transform.parent=transform;
				// Each view starts far off to the right and slides in later.
				viewObject.transform.localPosition=new Vector3(2048,0,0);
				viewObject.transform.localScale=Vector3.one;
				ResultSceneProfitSummaryBarCurrencyView view=viewObject.GetComponent<ResultSceneProfitSummaryBarCurrencyView>();
				view.SetProfitSummary(curProfit);
				views.Add(view);
			}
		}
		// Removes the handled summaries from the caller's own list, and that same list is
		// returned.
		inProfits.RemoveAll(x=>heldProfits.Contains(x));
		if(views.Count>0)
		{
			StartMoving(0, 0);
		}
		return inProfits;
	}

	private void StartMoving(int index, float targetPos) {
		if (index >= views.Count)
		{
			return;
		}
		views [index].MoveTo (targetPos, delegate() {
			// Each view's target is the previous target plus the previous width; with widths 150
			// and 130, the targets are 0, 150 and 280.
			StartMoving(index+1, targetPos+views[index].GetWidth());
		});
	}
}
