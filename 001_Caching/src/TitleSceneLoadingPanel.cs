/*
 * Each frame it shows the manager's loading percentage as a whole number and clears the Animator's
 * isEnter flag once the state is Enter.
 */
using UnityEngine;

public class TitleSceneLoadingPanel : MonoBehaviour {
		public TitleSceneInitManager initManager;
		public UILabel percentageLabel;
		
		public void Update() {
				this.percentageLabel.text = string.Format ("{0}%", Mathf.RoundToInt (this.initManager.GetLoadingPercentage()));
				switch(this.initManager.currentState) {
				case TitleSceneInitManager.State.Enter:
						GetComponent<Animator>().SetBool("isEnter", false);
						break;
				default:
						break;
				}
		}
}
