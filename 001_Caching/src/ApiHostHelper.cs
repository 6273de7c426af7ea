/*
 * Builds the API base address from the first hardcoded server entry plus the "/v1" path. A
 * separately stored fetched server list starts empty after InitFetchedServerIps.
 */
using UnityEngine;

public class ApiHostHelper {
	public static string[] hardcodedServerIps = new string[] {
		"primary.example",
		"api.primary.example",
		"servers.example"
	};

	public static string[] fetchedServerIps = null;

	public static void InitFetchedServerIps(){
		ApiHostHelper.fetchedServerIps = new string[0];
	}

	public static void SetFetchedServerIps(string[] fetchedServerIps){
		ApiHostHelper.fetchedServerIps = fetchedServerIps;
	}

	private static int getApiDomainCount = 0;
	public static string GetApiDomain() {
		return hardcodedServerIps[0];
	}

	public static string GetApiHost() {
		return ApiHostHelper.GetApiDomain() + "/v1";
	}
}
