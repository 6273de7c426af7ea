/*
 * Lets the player toggle a low-quality visuals setting kept in PlayerPrefs, and moves a highlight
 * to show the current choice. The highlight is repositioned once after the component is enabled
 * and once after each toggle.
 */
using UnityEngine;

public class VisualEffectToggler : MonoBehaviour
{
    bool needUpdate;

    public GameObject highlightObject;

    void OnEnable ()
    {
        needUpdate = true;
    }

    void Update ()
    {
        if (needUpdate) {
            if (IsForceLowQuality ()) {
                // The highlight sits at x 135 for low quality and at x 8 otherwise.
                highlightObject.transform.localPosition = new Vector3 (135f, -19.2f, 0);
            }
            else {
                highlightObject.transform.localPosition = new Vector3 (8f, -19.2f, 0);
            }

            needUpdate = false;
        }
    }

    public void Toggle ()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx ();

        bool is_enabled = IsForceLowQuality ();

        is_enabled = !is_enabled;

        PlayerPrefs.SetInt ("visual_low", is_enabled ? 1 : 0);
        PlayerPrefs.Save ();

        needUpdate = true;
    }

    public static bool IsForceLowQuality ()
    {
        // Without a saved choice, devices with 1024 MB of memory or less default to low quality.
        return PlayerPrefs.GetInt ("visual_low",
            SystemInfo.systemMemorySize > 1024 ? 0 : 1) != 0;
    }
}
