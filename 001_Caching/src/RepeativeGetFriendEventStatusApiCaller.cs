/*
 * Polls the friend event status through the required loader every interval seconds while isCalling
 * is set, and maps status -9, -2 and -1 to onExpire, onCancel and onReject.
 */
using UnityEngine;

[RequireComponent(typeof(GetFriendEventStatusLoader))]
public class RepeativeGetFriendEventStatusApiCaller : MonoBehaviour {

	public bool isCalling; 
	public float countdown;
	public float interval;
	public long friendEventId;
	public System.Action onCancel;
	public System.Action onReject;
	public System.Action onExpire;
	
	public void StartCalling(long friendEventId) {
		this.friendEventId = friendEventId;
		isCalling = true;
		// Zero makes the first call happen on the next Update; later calls wait interval seconds.
		countdown = 0;
	}
	
	public void StopCalling() {
		isCalling = false;
	}
	
	void Update() {
		if (isCalling) {
			countdown -= Time.deltaTime;
			if (countdown <= 0) {
				Call();
				countdown = interval;
			}
		}
	}
	
	void Call() {
		GetComponent<GetFriendEventStatusLoader>().StartLoading(GlobalVariables.GetPlayerId(), 
		                                                        GlobalVariables.GetAccessToken(), 
		                                                        friendEventId, 
		                                                        OnSuccess, null);
	}
	
	void OnSuccess(int status) {
		// Polling stops and the callbacks are cleared only when the matching callback is set; any
		// other status, or a null callback, leaves polling running.
		if (status == -9) {
			if (onExpire != null) {
				onExpire();
				StopCalling();
				ClearCallbacks();
			}
		}
		else if (status == -2) {
			if (onCancel != null) {
				onCancel();
				StopCalling();
				ClearCallbacks();
			}
		}
		else if (status == -1) {
			if (onReject != null) {
				onReject();
				StopCalling();
				ClearCallbacks();
			}
		}
	}

	public void ClearCallbacks() {
		onExpire = null;
		onCancel = null;
		onReject = null;
	}
}
