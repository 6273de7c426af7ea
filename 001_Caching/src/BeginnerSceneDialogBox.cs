/*
 * Fades a dialog panel's alpha in and out. Buttons for the chosen ButtonType appear only once the
 * panel is fully visible. After a full fade-out the buttons are hidden and the dismiss action runs
 * once.
 */
using UnityEngine;
using System;

public class BeginnerSceneDialogBox : MonoBehaviour {
	public enum ButtonType {
		Anywhere,
		OK,
		SkipOrRetry,
		RestartSkipOrRetry
	}

	public ButtonType buttonType = ButtonType.Anywhere;
	public UIPanel panel;
	public UILabel contentLabel;
	public bool show = false;
	public float progress = 0.0f;
	public float speed = 5.0f;
	public GameObject anywhereButtonSet;
	public GameObject okButtonSet;


	private Action dismissAction;
	private Action okAction;

	public void Show (string content, ButtonType buttonType, Action okAction)
	{
		Show (content, buttonType, okAction, null, null);
	}
	
	public void Show (string content, ButtonType buttonType, Action okAction, Action skipAction, Action restartAction)
	{
		this.buttonType = buttonType;
		// This is NGUI colour markup, where [-] ends the colour.
		contentLabel.text = "[002BB0]" + content + "[-]";
		this.okAction = okAction;
		show = true;
		// When already fully shown, Update returns early and never reaches ShowButtons, so the
		// buttons for the new type are set here.
		if (progress == 1) {
			ShowButtons ();
		}
	}
	
	public void Hide ()
	{
		Hide (null);
	}
	
	public void Hide (Action dismissAction)
	{
		Debug.Log ("Set dismiss action");
		this.dismissAction = dismissAction;
		show = false;
	}
	
	void Update () {
		if (!show) {
			if (progress > 0) {
				// The step is capped at 1/30 s per frame, so at speed 5 a fade takes at least 0.2
				// s.
				progress -= speed * Mathf.Min(Time.deltaTime, 1f / 30);
				if (progress <= 0) {
					progress = 0;
					// Buttons are hidden before dismissAction runs, so a callback that reopens the
					// dialog starts with none visible.
					HideButtons();
					if (dismissAction != null) {
						dismissAction ();
						dismissAction = null;
					}
				}
			}else {
				return;
			}
		} else {
			if (progress < 1) {
				progress += speed * Mathf.Min(Time.deltaTime, 1f / 30);
				if (progress >= 1) {
					progress = 1;
					ShowButtons();
				}
			} else {
				return;
			}
		}
		float alpha = Mathf.Lerp (0f, 1f, Mathf.Sqrt (progress));
		panel.alpha = alpha;
	}

	void ShowButtons ()
	{
		// Only Anywhere and OK have button sets. For SkipOrRetry and RestartSkipOrRetry both sets
		// stay inactive.
		anywhereButtonSet.SetActive (buttonType == ButtonType.Anywhere);
		okButtonSet.SetActive (buttonType == ButtonType.OK);
	}

	void HideButtons ()
	{
		anywhereButtonSet.SetActive(false);
		okButtonSet.SetActive(false);
	}

	public void OnOKButtonPressed ()
	{
		SoundEffectPlayer.instance.PlayPositiveButtonSfx ();
		// The panel stays visible after OK; only Hide fades it out.
		HideButtons ();
		okAction ();
	}
}
