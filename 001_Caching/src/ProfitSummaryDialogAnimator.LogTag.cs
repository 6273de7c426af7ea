public partial class ProfitSummaryDialogAnimator
{
	/// <summary>
	/// The tag for the animator's current stage. Each caller uses it in its own way: while the next
	/// view is coming in it is the name Update invokes (and OnContentReady logs); once the view
	/// rests, Update shows its text after a 10-character prefix as the "next" label key; while the
	/// view is going out, OnContentDismissed logs it after a 17-character prefix.
	/// </summary>
	private string LogTag()
	{
		if (!switching)
		{
			return "[Profit]: profit_summary_next";
		}
		if (target == -1)
		{
			return "[ProfitSummary]: OnContentDismissed";
		}
		return "OnContentReady";
	}
}
