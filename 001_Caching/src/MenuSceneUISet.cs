/*
 * Base for menu panels. It can switch off all child colliders while remembering their earlier
 * states, and it closes itself by setting an animator flag and then deactivating after a short
 * delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSceneUISet : MonoBehaviour {

  protected bool interactable = true;
  public Dictionary<Collider, bool> savedColliderStates = new Dictionary<Collider, bool>();

  public virtual void SetInteractable(bool b) {
    // The equality check makes repeated calls do nothing, so a second disable cannot overwrite the
    // saved states with all false.
    if (interactable != b) {
      if (b) {
        foreach (var pair in savedColliderStates) {
          var k = pair.Key;
          var v = pair.Value;
          k.enabled = v;
        }
        savedColliderStates.Clear();
      } else {
        Collider[] interactableColliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < interactableColliders.Length; i++) {
          var col = interactableColliders[i];
          var c = col.enabled;
          savedColliderStates[col] = c;
          col.enabled = false;
        }
      }
    }
    interactable = b;
  }

  public virtual void Dismiss() {
    GetComponent<Animator>().SetBool("is_open", false);
  }

  public void OnDismissAnimationCompleted() {
    Invoke("OnDismissAnimationCompletedDelayed", 0.1f);
  }

  protected virtual void OnDismissAnimationCompletedDelayed() {
    gameObject.SetActive(false);
  }
}
