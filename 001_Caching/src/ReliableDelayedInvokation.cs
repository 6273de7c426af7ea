/*
 * Runs an action once after a delay by adding a component that counts down each frame and removes
 * itself after it fires or is cancelled.
 */
using UnityEngine;

public class ReliableDelayedInvokation : MonoBehaviour {

	public float countdown;
	public System.Action action;

	public static ReliableDelayedInvokation AddInvokation(GameObject parent, System.Action action, float delayInSecond) {
		var invokation = parent.AddComponent<ReliableDelayedInvokation>();
		invokation.action = action;
		invokation.countdown = delayInSecond;
		return invokation;
	}

	public static void CancelInvokation(ReliableDelayedInvokation inv) {
		if (inv != null) {
			inv.Cancel();
		}
	}

	public void Update() {
		countdown -= Time.deltaTime;
		if (countdown <= 0) {
			if (action != null) {
				action();
			}
			// Destroy only takes effect at the end of the frame, so moving countdown far away
			// stops the action from firing a second time before then.
			countdown = float.MaxValue;
			Destroy(this);
		}
	}

	public void Cancel() {
		action = null;
		Destroy(this);
	}
}
