/*
 * Base dialog: Dismiss clears the Animator's show flag if there is one, otherwise it finishes at
 * once. Finishing runs dismissAction after a short delay, then destroys the object.
 */
using UnityEngine;
using System;

public class Dialog : MonoBehaviour
{
	public System.Action dismissAction;
	
	public virtual void HandleBackButton()
	{
		Dismiss();
	}

	public virtual void Dismiss()
	{
		if (GetComponent<Animator>() != null)
		{
			GetComponent<Animator>().SetBool("show", false);
		}
		else
		{
			OnDismissAnimationCompleted();
		}
	}
	
	public virtual void OnDismissAnimationCompleted()
	{
		Invoke("OnDismissAnimationCompletedDelayed", 0.01f);
	}

	public virtual void OnDismissAnimationCompletedDelayed()
	{
		if (dismissAction != null)
		{
			dismissAction();
		}

		Destroy(gameObject);
	}
}
