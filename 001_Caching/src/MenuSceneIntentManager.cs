/*
 * Handles an Android intent that reaches the menu scene: HandleIntent runs from Start once
 * MenuSceneDialogChainOnEnter has completed, and again on each resume. It reads the current
 * activity's intent and skips it when its hash matches the last one handled. It continues only for
 * one expected action, parsing a query string from the intent's data to get a friend id. It then
 * loads that player's name behind a loading dialog; once that dialog is dismissed a confirm prompt
 * appears. Confirming adds the friend through AddFriendLoader, then the list in friendPanel is
 * refreshed, or an OK dialog is shown if there is no panel.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MenuSceneIntentManager : MonoBehaviour {
    
    public FriendPanel friendPanel;
    
    /// <summary>
    /// Hash of the last intent processed. Start and every resume both call HandleIntent, so this
    /// stops the same intent from being acted on twice. It starts at 0.
    /// </summary>
    public int lastIntentHashCode = 0;

    /// <summary>
    /// Returns true only when the friend-add flow was started; every early exit returns false.
    /// </summary>
    public bool HandleIntent() {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject intent = unityActivityObject.Call<AndroidJavaObject>("getIntent");
        // Without an intent there is nothing to handle.
        if(intent == null) {
            return false;
        }
        int hashCode = intent.Call<int>("hashCode");
        if(lastIntentHashCode == hashCode) {
            return false;
        }
        // This is recorded before the data and action checks, so an intent rejected below still
        // counts as seen and is not examined again on the next resume.
        lastIntentHashCode = hashCode;
        AndroidJavaObject data = intent.Call<AndroidJavaObject>(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258642));
        if(data == null) {
            return false;
        }
        string action = data.Call<string>(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258660));
        string queryString = data.Call<string>(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258678));
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258698) + action);
        AnalyticHelper.TrackEvent(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258716), action);
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258732) + action);
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258776) + queryString);
        // Any other action ends here, after the logging and analytics above have already run.
        if(!action.Equals(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258834))) {
            return false;
        }
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(258850) + queryString);
        Dictionary<string, string> queries = ParseIntentQuery(queryString);
        string friendId = queries[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(25234)];
        GetPlayerNameLoader loader = GetComponent<GetPlayerNameLoader>();
        int playerId = GlobalVariables.GetPlayerId();
        string accessToken = GlobalVariables.GetAccessToken();
        // The lambda captures friendId so it reaches OnPlayerNameReceived together with the loaded
        // name; failures go to OnServerFailure.
        loader.StartLoading(playerId, accessToken, friendId, (playerName, dialogReference) => {
            OnPlayerNameReceived(friendId, playerName, dialogReference);
        }, OnServerFailure, DialogCreator.instance.CreateMinorLoadingDialog());
        return true;
    }

    void Start() {
        if(MenuSceneDialogChainOnEnter.completed) {
            HandleIntent();
        }
    }

    void Update() {
        
    }

    void OnApplicationPause(bool paused) {
        if(!paused) { // On Resume
            HandleIntent();
        }
    }

    void OnPlayerNameReceived(string friendId, string playerName, Dialog dialogReference) {
        // The prompt is attached to dismissAction before Dismiss is called, so the confirm dialog
        // opens only after the loading dialog has closed.
        dialogReference.dismissAction += () => {
            PromptAddFriend(friendId, playerName);
        };
        dialogReference.Dismiss();
    }

    void PromptAddFriend(string friendId, string friendName) {
        DialogCreator.instance.CreateConfirmDialog(
            string.Format(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(243574)), friendName),
            () => {
                AddFriend(friendId);
            },
            null
        );
    }

    void AddFriend(string friendId) {
        AddFriendLoader loader = GetComponent<AddFriendLoader>();
        loader.StartLoading(
            GlobalVariables.GetPlayerId(),
            GlobalVariables.GetAccessToken(),
            friendId,
            JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(141118),
            OnAddFriendde,
            null,
            DialogCreator.instance.CreateMinorLoadingDialog()
        );
    }

    /// <summary>
    /// The parameters are typed as object, so the casts require the loader to pass an ApiFailure
    /// and a Dialog.
    /// </summary>
    static void OnServerFailure(object failure, object dialogReference) {
        ApiFailureHelper.HandleApiFailureAfterDialogDismissed((Dialog)dialogReference, (ApiFailure)failure, null, true);
    }

    void OnAddFriendde(List<JSONNode> friendJsons, List<JSONNode> friendEventJsons, Dialog dialogReference) {
        dialogReference.dismissAction += () => {
            // This runs after the loading dialog closes. Every returned JSON node becomes a
            // Friend, and friendEventJsons is not read.
            List<Friend> friends = new List<Friend>();
            foreach(JSONNode json in friendJsons) {
                Friend f = Friend.CreateFromJson(json);
                friends.Add(f);
            }
            // With no friend panel in this scene the list cannot be shown, so only a localized
            // message is displayed.
            if(friendPanel == null) {
                DialogCreator.instance.CreateOkDialog(Localization.Get(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(277582)), null);
            } else {
                friendPanel.UpdateFriendList(friends);
            }
        };
        dialogReference.Dismiss();
    }

    /// <summary>
    /// Splits on '&amp;' and then on '='; for example "a=1&amp;b=2" gives {a: 1, b: 2}. A repeated
    /// key keeps its last value, and anything after a second '=' in a segment is dropped.
    /// </summary>
    static Dictionary<string, string> ParseIntentQuery(object queryString) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string[] kvList = ((string)queryString).Split('&');
        foreach(string kv in kvList) {
            string[] pair = kv.Split('=');
            dict[pair[0]] = pair[1];
        }
        return dict;
    }
}
