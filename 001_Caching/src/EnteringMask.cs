/*
 * Destroys its own game object when the animation-finished callback arrives.
 */
using UnityEngine;

public class EnteringMask : MonoBehaviour
{
	public void OnAnimatioFinished()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
