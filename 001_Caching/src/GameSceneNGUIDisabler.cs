/*
 * Each frame, keeps the NGUI root active only while some overlay is showing: the match,
 * calibration or pause panel, an enter or exit mask, or a dialog.
 */
using UnityEngine;

public class GameSceneNGUIDisabler : MonoBehaviour {

	public GameObject nguiRootObject;
	public DialogCreator dialogCreator;

	public GameObject enterMaskObject, exitMaskObject;
	public GameObject matchPanelObject, calibrationPanelObject, pausePanelObject;

	void Update(){
		bool show = false;
		if (matchPanelObject != null && matchPanelObject.activeSelf) {
			show = true;
		} else if (calibrationPanelObject.activeSelf) {
			show = true;
		} else if (pausePanelObject.activeSelf) {
			show = true;
		} else if (enterMaskObject != null && enterMaskObject.activeSelf) {
			show = true;
		} else if (exitMaskObject != null && exitMaskObject.activeSelf) {
			show = true;
		} else if (dialogCreator.transform.childCount > 1) {
			show = true;
		}
		nguiRootObject.SetActive (show);
	}

}
