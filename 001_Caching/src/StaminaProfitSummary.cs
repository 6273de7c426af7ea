/*
 * Reads the maximum, initial and final stamina from a profit entry. Note that the initial value
 * comes from the plain "stamina" key.
 */
using UnityEngine;
using SimpleJSON;

public class StaminaProfitSummary : ProfitSummary
{
    public int maxStamina;
    public int staminaInitial;
    public int staminaFinal;

    public override void ReadJson(JSONNode json)
    {
        maxStamina = json["maxStamina"].AsInt;
        staminaInitial = json["stamina"].AsInt;
        staminaFinal = json["staminaFinal"].AsInt;
    }
}
