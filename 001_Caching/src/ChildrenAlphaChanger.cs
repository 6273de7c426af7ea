/*
 * Pushes one alpha value onto every UIWidget and UIButton found under this object at Start, then
 * reapplies it on any frame where alpha differs from the last applied value.
 */
using UnityEngine;

public class ChildrenAlphaChanger : MonoBehaviour {

	public UIWidget[] widgets;
	public UIButton[] buttons;
	private float lastAlpha;
	public float alpha;

	void Start () {
		// The arrays are filled only here, so children created after Start are not affected.
		widgets = GetComponentsInChildren<UIWidget>();
		buttons = GetComponentsInChildren<UIButton>();
		for (int i = 0; i < widgets.Length; i++) {
			if (widgets[i] == null) continue;
			widgets[i].alpha = alpha;
		}
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i] == null) continue;
			// The default colour becomes white with the new alpha, while the other state colours
			// keep their RGB and change only alpha.
			buttons[i].defaultColor = new Color(1f, 1f, 1f, alpha);
			buttons[i].hover.a = alpha;
			buttons[i].pressed.a = alpha;
			buttons[i].disabledColor.a = alpha;
		}
		lastAlpha = alpha;
	}
	
	void Update () {
		if (alpha == lastAlpha) return;
		for (int i = 0; i < widgets.Length; i++) {
			if (widgets[i] == null) continue;
			widgets[i].alpha = alpha;
		}
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons[i] == null) continue;
			buttons[i].defaultColor = new Color(1f, 1f, 1f, alpha);
			buttons[i].hover.a = alpha;
			buttons[i].pressed.a = alpha;
			buttons[i].disabledColor.a = alpha;
		}
		lastAlpha = alpha;
	}
}
