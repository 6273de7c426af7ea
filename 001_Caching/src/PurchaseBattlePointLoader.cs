/*
 * Calls the purchase_battle_point/v3 API for a player and returns the result together with a
 * caller-supplied dialog. StartLoading stores the player, token, callbacks and dialog, then starts
 * the base load, and FillParamJson sends only the player id and token. When is_created reads true,
 * the player node and the profit_summary entries go to the success callback; otherwise an
 * ApiFailure goes to the failure callback. Both listeners are cleared afterwards.
 */
#pragma warning disable
public class PurchaseBattlePointLoader : SignedLoader
{
	public PurchaseBattlePointLoader() : base()
	{
	}

	public delegate void SuccessListener(SimpleJSON.JSONNode playerJson, System.Collections.Generic.List<SimpleJSON.JSONNode> profitSummaryJsons, Dialog dialogReference);

	public delegate void FailureListener(ApiFailure failure, Dialog dialogReference);

	public int playerId;

	public string accessToken;

	/// <summary>
	/// Never sent to the server; it is handed back unchanged to whichever listener fires, and it is
	/// not cleared afterwards.
	/// </summary>
	public Dialog dialogReference;

	public SuccessListener successListener;

	public FailureListener failureListener;

	public void StartLoading(int playerId, string accessToken, SuccessListener successListener, FailureListener failureListener,
		Dialog dialogReference)
	{
		this.playerId = playerId;
		this.accessToken = accessToken;
		this.successListener = successListener;
		this.failureListener = failureListener;
		this.dialogReference = dialogReference;
		StartLoading();
	}

	protected override string GetApiPath()
	{
		return "purchase_battle_point/v3";
	}

	public override void FillParamJson(SimpleJSON.JSONNode paramJson)
	{
		base.FillParamJson(paramJson);
		// The player id goes out as a decimal string; the token goes out as given.
		paramJson["player_id"] = System.String.Empty + playerId;
		paramJson["access_token"] = accessToken;
	}

	protected override void OnJsonLoaded(SimpleJSON.JSONNode json)
	{
		SimpleJSON.JSONNode playerJson;
		SimpleJSON.JSONNode profitSummaryJsonArray;
		System.Collections.Generic.List<SimpleJSON.JSONNode> profitSummaryJsons;

		ApiFailure apiFailure2 = default;

		{
			if (json["is_created"].AsBool)
			{
				if (successListener != null)
				{
					playerJson = json["player"];
					// Copied entry by entry into a new list: three summaries give a three-item
					// list in the same order, and a null node gives an empty list.
					profitSummaryJsonArray = json["profit_summary"];
					profitSummaryJsons = new System.Collections.Generic.List<SimpleJSON.JSONNode>();

					if (profitSummaryJsonArray != null)
					{
						for (int i = 0; i < profitSummaryJsonArray.Count; i++)
						{
							profitSummaryJsons.Add(profitSummaryJsonArray[i]);
						}
					}

					successListener(playerJson, profitSummaryJsons, dialogReference);
				}
			}
			else
			{
				if (failureListener != null)
				{
					apiFailure2 = ApiFailure.CreateFromJson(json);
					failureListener(apiFailure2, dialogReference);
				}
			}
		}

		// Cleared whether or not a listener ran, so callbacks fire at most once per start.
		successListener = null;
		failureListener = null;
	}

	protected override void OnLoaderError(ApiFailure failure)
	{
		if (failureListener != null)
		{
			// Errors raised by the base loader reach the same failure listener as failures the
			// server reports, with the dialog attached.
			failureListener(failure, dialogReference);
		}

		successListener = null;
		failureListener = null;
	}
}
