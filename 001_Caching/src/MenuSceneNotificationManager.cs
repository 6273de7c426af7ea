/*
 * Schedules an Android local notification for when the player's stamina will be full, and
 * registers or unregisters the device with GCM push messaging to match the notification toggle.
 * Start stores the component in a static field, registers if notifications are enabled, then
 * schedules. OnPlayerUpdate reschedules after player changes. The GCM callbacks keep the current
 * registration ID in PlayerPrefs under "gcmRegistrationId".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuSceneNotificationManager : MonoBehaviour
{

    public static MenuSceneNotificationManager instance;

    // Use this for initialization
    void Start()
    {
        // The static reference is set only in Start, so it stays null until the first Start has
        // run.
        instance = this;
        if (NotificationToggler.IsNotificationEnabled())
        {
            RegisterForAndroid();
        }
        ScheduleFullStaminaNotification();
    }

    public void OnPlayerUpdate()
    {
        ScheduleFullStaminaNotification();
    }

    void ScheduleFullStaminaNotification()
    {
        long timeUntilFullStam;
        DateTime currentTime;

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Pending notifications are cancelled before the enabled and stamina checks, so disabling
        // notifications or reaching full stamina leaves none scheduled.
        DalberixAndroidHelper.CancelLocalNotifictions();
        if (!NotificationToggler.IsNotificationEnabled())
        {
            return;
        }
        if (GlobalVariables.player.Stamina >= GlobalVariables.player.maxStamina)
        {
            return;
        }
        timeUntilFullStam = GlobalVariables.player.GetTimeUntilStaminaFull();
        // 1800 seconds is 30 minutes; for example, 1200 seconds left means no notification is
        // scheduled.
        if (timeUntilFullStam < 1800)
        {
            SkyLogger.Log("Time until full stam < 30 min, don't schedule notification");
            return;
        }
        DalberixAndroidHelper.ScheduleLocalNotifiction(Localization.Get("FullStaminaNotification"), timeUntilFullStam);
        currentTime = DateTime.Now;
        // The target time comes from a second call to GetTimeUntilStaminaFull and is used only in
        // the log line below.
        currentTime = currentTime.AddSeconds(GlobalVariables.player.GetTimeUntilStaminaFull());
        SkyLogger.Log("Schedule if full stam notification for " + currentTime.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    public void OnNotificationToggled(bool enabledNow)
    {
        if (!enabledNow)
        {
            UnregisterForAndroid();
        }
        else
        {
            RegisterForAndroid();
        }
    }

    private void RegisterForAndroid()
    {
        // Initialize runs before the callbacks are attached and before Register, so replies reach
        // the handlers below.
        GCM.Initialize();
        GCM.SetErrorCallback(OnRegistrationErrorReceived);
        GCM.SetMessageCallback(OnMessageReceived);
        GCM.SetRegisteredCallback(OnRegisteredReceived);
        GCM.SetUnregisteredCallback(OnUnregisteredReceived);
        GCM.SetDeleteMessagesCallback(OnMessagesDeletedCallback);
        GCM.Register(new string[] { GlobalVariables.config.androidGCMProjectId });
    }

    private void UnregisterForAndroid()
    {
        DalberixAndroidHelper.CancelLocalNotifictions();
        GCM.Initialize();
        GCM.Unregister();
    }

    private static void OnMessagesDeletedCallback(int total)
    {
        Debug.Log("Messages deleted! : " + total);
        GCM.ShowToast("Messages deleted! : ");
    }

    private static void OnRegistrationErrorReceived(object errorId)
    {
        Debug.Log("Error! " + (string)errorId);
        GCM.ShowToast("Registration  Error! ");
    }

    private static void OnMessageReceived(Dictionary<string, object> table)
    {
        Debug.Log("Message Received");
        GCM.ShowToast("Message Received");
    }

    private static void OnRegisteredReceived(object registrationId)
    {
        SkyLogger.Log("Registered with ID: " + (string)registrationId);

        GCM.ShowToast("Regisered to ID: " + (string)registrationId);

        // Save writes the ID to persistent storage so it is kept across sessions.
        PlayerPrefs.SetString("gcmRegistrationId", (string)registrationId);
        PlayerPrefs.Save();
    }

    private static void OnUnregisteredReceived(object registrationId)
    {
        Debug.Log("Unregistered! " + (string)registrationId);

        GCM.ShowToast("Unregisered!");

        // An empty string marks that no registration ID is held.
        PlayerPrefs.SetString("gcmRegistrationId", "");
        PlayerPrefs.Save();
    }
}
