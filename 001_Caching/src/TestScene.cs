/*
 * When enabled, queues three delayed actions on this game object: a title scene load at delay 10,
 * a call to its Cancel at delay 5, and a log message at delay 8.
 */
using UnityEngine;

public class TestScene : MonoBehaviour 
{
	void OnEnable()
	{
		var inv = ReliableDelayedInvokation.AddInvokation(gameObject, 
			() => 
			{
				Application.LoadLevel("TitleScene");
			}, 10);
		
		ReliableDelayedInvokation.AddInvokation(gameObject, () => inv.Cancel(), 5);

		ReliableDelayedInvokation.AddInvokation (gameObject, 
			() => 
			{
				SkyLogger.Log ("Task done");
			}, 8);
	}
}
