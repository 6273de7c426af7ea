/*
 * Shows and flips a notification on/off setting stored in PlayerPrefs under "Notification". Toggle
 * flips and saves the value, then sets needUpdate so that the next Update writes the highlight
 * position once rather than on every frame.
 */
using UnityEngine;

public class NotificationToggler : MonoBehaviour
{
    private bool needUpdate;
    public GameObject highlightObject;

    void OnEnable()
    {
        needUpdate = true;
    }

    void Update()
    {
        if (needUpdate)
        {
            if (IsNotificationEnabled())
            {
                highlightObject.transform.localPosition = new Vector3(8f, -19.2f, 0f);
            }
            else
            {
                highlightObject.transform.localPosition = new Vector3(135f, -19.2f, 0f);
            }
            needUpdate = false;
        }
    }

    public void Toggle()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // A missing key reads as 1, so notifications count as enabled until the first toggle. The
        // highlight then sits at x 8, and at x 135 when disabled.
        bool isNotificationEnabled = PlayerPrefs.GetInt("Notification", 1) != 0;
        isNotificationEnabled = !isNotificationEnabled;
        PlayerPrefs.SetInt("Notification", isNotificationEnabled ? 1 : 0);
        PlayerPrefs.Save();
        needUpdate = true;
        if (MenuSceneNotificationManager.instance != null)
        {
            MenuSceneNotificationManager.instance.OnNotificationToggled(isNotificationEnabled);
        }
    }

    static public bool IsNotificationEnabled()
    {
        return PlayerPrefs.GetInt("Notification", 1) != 0;
    }
}
