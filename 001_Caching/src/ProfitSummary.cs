/*
 * Builds the profit-summary subclass named by a JSON node's "type" string and fills it from that
 * node. Each type is matched by exact, case-sensitive equality, and the chosen instance reads its
 * own fields through ReadJson. "Coin" is handled differently: it is read as a coin summary and
 * then copied into a currency summary, so this factory never returns a coin object.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class ProfitSummary : Model
{
    public static ProfitSummary CreateFromJson(JSONNode json)
    {
        ProfitSummary ret = null;
        if(json["type"].Value.Equals("Mission"))
        {
            ret = new MissionProfitSummary();
        }
        else if(json["type"].Value.Equals("Song"))
        {
            ret = new SongProfitSummary();
        }
        else if(json["type"].Value.Equals("Stamina"))
        {
            ret = new StaminaProfitSummary();
        }
        else if(json["type"].Value.Equals("Exp"))
        {
            ret = new ExpProfitSummary();
        }
        else if(json["type"].Value.Equals("Coin"))
        {
            // Coin amounts are read through CoinProfitSummary, then carried over as the initial
            // and final amounts of a currency named "Coin". The early return skips the shared
            // ReadJson call below.
            CoinProfitSummary coin = new CoinProfitSummary();
            coin.ReadJson(json);
            CurrencyProfitSummary currency = new CurrencyProfitSummary();
            currency.currency = "Coin";
            currency.initial = coin.coinInitial;
            currency.final = coin.coinFinal;
            return currency;
        }
        else if(json["type"].Value.Equals("Item"))
        {
            ret = new ItemProfitSummary();
        }
        else if(json["type"].Value.Equals("Currency"))
        {
            ret = new CurrencyProfitSummary();
        }
        else if(json["type"].Value.Equals("Image"))
        {
            ret = new ImageProfitSummary();
        }
        else if(json["type"].Value.Equals("ExtremeUnlockPoint"))
        {
            ret = new ExtremeUnlockPointProfitSummary();
        }
        else if(json["type"].Value.Equals("UnlockPoint"))
        {
            ret = new UnlockPointProfitSummary();
        }
        else if(json["type"].Value.Equals("Collectible"))
        {
            ret = new CollectibleProfitSummary();
        }
        else if(json["type"].Value.Equals("FirstSevenDayAttendance"))
        {
            ret = new FirstSevenDayAttendanceProfitSummary();
        }
        else if(json["type"].Value.Equals("Text"))
        {
            ret = new TextProfitSummary();
        }
        else
        {
            SkyLogger.Log("ItemList Parameter Type Error:" + json["type"].Value);
            return null;
        }
        // Only the branches that assign ret reach this line, so ret is never null here.
        ret.ReadJson(json);
        return ret;
    }
}
