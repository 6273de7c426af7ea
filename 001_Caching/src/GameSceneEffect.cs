/*
 * Destroys its own object once its animation reports completion.
 */
using UnityEngine;

public class GameSceneEffect : MonoBehaviour {

    public void OnAnimationCompleted() {
        Destroy(gameObject);
    }
}
