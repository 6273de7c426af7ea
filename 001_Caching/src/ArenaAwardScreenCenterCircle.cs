/*
 * Animates the award's center circle from crownCount, which other code sets. Each change replays
 * the sound at a higher pitch, the rainbow spins faster, and the gift scales toward a larger size.
 */
using UnityEngine;

public class ArenaAwardScreenCenterCircle : MonoBehaviour {

    public int crownCount;
    private int lastCrownCount;

    public Transform rainbowTransform;
    Vector3 rainbowRotation;

    public Transform giftTransform;
    Vector3 giftScale;
    float targetScale;
    float scale;

    public AudioSource audioSource;

    void OnEnable() {
        rainbowRotation = rainbowTransform.localEulerAngles;
        giftScale = giftTransform.localScale;
    }

	void Update () {
        if (crownCount != lastCrownCount) {
            audioSource.Stop();
            // Pitch is multiplied by 1.0595454 for each crown after the first. One crown gives
            // pitch 1, and three give about 1.123.
            audioSource.pitch = 1 * Mathf.Pow(1.0595454f, crownCount - 1);
            audioSource.Play();
        }

        // Spins at 90 degrees per second for each crown.
        rainbowRotation.z -= crownCount * 90 * Time.deltaTime;
        rainbowTransform.localEulerAngles = rainbowRotation;

        // Zero crowns give 0.5, six give 0.75 and twelve give 1.0.
        targetScale = (0.5f + 0.5f * (crownCount / 12f));

        if (targetScale < scale) {
            // Shrinking eases down by at most 0.3 per second.
            scale = Mathf.MoveTowards(scale, targetScale, 0.3f * Time.deltaTime);
        }
        else if (scale < targetScale) {
            scale += (targetScale - scale) * 3;
        }

        giftScale.x = scale;
        giftScale.y = scale;
        giftTransform.localScale = giftScale;

        // Storing the count makes the sound play only on a change.
        lastCrownCount = crownCount;
	}
}
