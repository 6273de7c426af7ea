using UnityEngine;
#if UNITY_IPHONE
using FlurryPluginWrapperN; // Note: For running Flurry example, make sure you change this to FlurryPluginWrapperN if you are using the Unity 4 or higher. Otherwise for older Unity, you will have to keep it as FlurryPluginWrapper.
#endif

public class FlurryManager : MonoBehaviour
{
    // https://developer.yahoo.com/flurry/docs/integrateflurry/unity/1.0/
    // https://github.com/flurry/unity_plugin

    private string FLURRY_API_KEY_IOS = Config.environment == Config.Environment.Production
        ? "FLURRY_IOS_PRODUCTION_KEY" : "FLURRY_IOS_DEVELOPMENT_KEY";

    private string FLURRY_API_KEY_ANDROID = Config.environment == Config.Environment.Production
        ? "FLURRY_ANDROID_PRODUCTION_KEY" : "FLURRY_ANDROID_DEVELOPMENT_KEY";

    public static FlurryManager instance;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            #if UNITY_IPHONE
                FlurryWrapperiOSN.StartSession(FLURRY_API_KEY_IOS);
            #endif
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            #if UNITY_ANDROID
                FlurryWrapperN.StartSession(FLURRY_API_KEY_ANDROID);
            #endif
        }
    }

    public void LogEvent(string eventId)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            #if UNITY_IPHONE
                FlurryWrapperiOSN.LogEvent(eventId);
            #endif
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            #if UNITY_ANDROID
                FlurryWrapperN.LogEvent(eventId);
            #endif
        }

    }

    void Update()
    {
        if (Time.frameCount % 3000 == 0)
        {
            LogEvent("Foreground");
        }
    }


    void OnDestroy()
    {
    }

}
