/*
 * Toggles the global collection setting from a button and redraws the labels, light and line
 * animation to match. Turning on may first ask for confirmation with the event's on prompt, then
 * shows a multiplier picker. The chosen index is stored along with the enabled flag. Turning off
 * uses the off prompt if one is set. Refresh runs at Start and after each completed change, and it
 * reads state back from GlobalVariables rather than keeping its own.
 */
using UnityEngine;

public class MenuSceneCollectionEventPanelOnOffSwitch: MonoBehaviour {
	public CollectionEvent collectionEvent;

	public MenuSceneCollectionEventPanelOnOffSwitchLineAnimator animator;

	public GameObject lightObject;

	public UILabel captionLabel;
	public UILabel onOffLabel;
	public UILabel effectHintLabel;

	void Start() {
		Refresh();
	}

	public void OnPressed() {
		SoundEffectPlayer.instance.PlayPositiveButtonSfx();

		if(!GlobalVariables.IsCollectionEnabled()) {
			// Held in a delegate so it can run at once or be passed as the confirm dialog's accept
			// action.
			System.Action showMultipliersDialog = delegate() {
				// The picker preselects the stored index. Collection is enabled and the index
				// saved only inside the selection callback.
				var dialog = DialogCreator.instance.CreateCollectionMultiplierDialog(
					collectionEvent.collectionMultipliers, GlobalVariables.GetCollectionMultiplierIndex(),
					delegate(int selectedIndex) {
						Debug.Log(selectedIndex);
						var multiplier = collectionEvent.collectionMultipliers[selectedIndex];

						GlobalVariables.SetCollectionEnabled(true);
						GlobalVariables.SetCollectionMultiplierIndex(selectedIndex);

						Refresh();
						return;
					}, null);
			};

			if(collectionEvent.collectionToggleOnPrompt != null) {
				DialogCreator.instance.CreateConfirmDialog(collectionEvent.collectionToggleOnPrompt,
					showMultipliersDialog, null);
			}
			else {
				showMultipliersDialog();
			}
		}
		else {
			// Without an off prompt, the switch turns off at once.
			if(collectionEvent.collectionToggleOffPrompt != null) {
				DialogCreator.instance.CreateConfirmDialog(collectionEvent.collectionToggleOffPrompt,
					delegate() {
					GlobalVariables.SetCollectionEnabled(false);

					Refresh();
				},
				null);
			}
			else {
				GlobalVariables.SetCollectionEnabled(false);

				Refresh();
			}
		}
	}

	void Refresh() {
		if(GlobalVariables.IsCollectionEnabled()) {
			captionLabel.text = "[" + Localization.Get("Bttn_Collection_On");
			onOffLabel.text = "[" + Localization.Get("Bttn_On");
			lightObject.SetActive(true);

			var multiplier = collectionEvent.GetSelectedMultiplier();

			// The budget hint appears only for a multiplier that costs coins.
			if(multiplier.costCoin > 0) {
				effectHintLabel.text = string.Format(Localization.Get("Parts/Collection_Budget_ON_Effect_Description"),
					multiplier.costCoin);
			}
			else {
				effectHintLabel.text = "";
			}

            // While on, the line animation is told not to start another pass, and any pass under
            // way still finishes. While off, it loops.
            GetComponent<MenuSceneCollectionEventPanelOnOffSwitchLineAnimator>().shouldContinue = false;
		}
		else {
			captionLabel.text = Localization.Get("Bttn_Collection_Off");
			onOffLabel.text = Localization.Get("Bttn_Off");
			lightObject.SetActive(false);

			effectHintLabel.text = "";

			GetComponent<MenuSceneCollectionEventPanelOnOffSwitchLineAnimator>().shouldContinue = true;
		}
	}
}
