/*
 * Tries server addresses one at a time until one answers with a server IP list, which is then
 * stored through ApiHostHelper. The first attempt resets the fetched IPs and rebuilds ipToTest
 * from the hardcoded addresses; each failure advances testingIndex and retries with the next
 * address, stopping after the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleSceneServerIpManager : MonoBehaviour
{
	public List<string>		ipToTest;
	public int				testingIndex					= 0;

	//--------------------------------------------------------------------------
	// Start.
	//--------------------------------------------------------------------------
	void Start ()
	{
		StartTestingServerIp ();
	}

	void StartTestingServerIp ()
	{
		if (testingIndex == 0)
		{
			ApiHostHelper.InitFetchedServerIps ();
			ipToTest = new List<string> ();
			AppendArrayToList (ipToTest, ApiHostHelper.hardcodedServerIps);
		}
		GetComponent<GetServerIpLoader> ().StartLoading (ipToTest [testingIndex], GlobalVariables.GetPlayerId (), GlobalVariables.GetAccessToken (),
			(ipList) => ApiHostHelper.SetFetchedServerIps (ipList.ToArray ()),
			(failure) => { if (++testingIndex < ipToTest.Count) StartTestingServerIp (); });
	}

	/// <summary>
	/// newElements must be a string array, because the cast throws otherwise.
	/// </summary>
	static void AppendArrayToList (List<string> targetList, System.Object newElements)
	{
		foreach (string appendIP in (string[])newElements)
		{
			targetList.Add (appendIP);
		}
	}
}
