/*
 * Runs the title screen's login panel. Button handlers play a sound, switch Animator bools or
 * input-box visibility, and start one of five login flows: transfer code, Google, Facebook,
 * developer or auto account. Each flow passes credentials to a loader component on the same
 * GameObject, and on success stores the returned player id and access token in GlobalVariables.
 * Flows that open a minor loading dialog put their next step into the dialog's dismissAction and
 * then call Dismiss, so the next screen or OK dialog opens only as the loading dialog closes.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class TitleSceneLoginPanel : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so the button handlers that drive the Animator depend on the panel having
    /// been enabled first.
    /// </summary>
    Animator	anim;
    public TitleSceneLoginPanelNameInputBox	nameInputBox;
    public TitleSceneLoginPanelDeveloperInputBox	developerInputBox;
    public TitleSceneLoginPanelTransferCodeInputBox	transferCodeInputBox;
    public GameObject	developerLoginButtonObject;

    public GameObject	googleLoginButton1Object;
    public GameObject	googleLoginButton2Object;
    public UIInput		nameInput;

    void OnEnable()
    {
        anim = GetComponent<Animator>();
        // Both Google buttons are shown only when the Google Play service is enabled, and this is
        // checked again on each enable.
        googleLoginButton1Object.SetActive( GooglePlayGameServiceManager.serviceEnabled );
        googleLoginButton2Object.SetActive( GooglePlayGameServiceManager.serviceEnabled );
    }

    public void Update() {
    }

    public void OnNewPlayerButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();

        anim.SetBool("enteredNameInputBox", true);
        anim.SetBool("enteredMainButtons", false);
        // Hides the transfer code box so it does not stay open while the name input box animates
        // in.
        transferCodeInputBox.show = false;
    }

    public void OnOldPlayerButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        anim.SetBool("enteredNameInputBox", false);
        anim.SetBool("enteredMainButtons", true);
        // The mirror of the new-player handler: it goes back to the main buttons and hides the
        // name box.
        nameInputBox.show = false;
    }

    public void OnTransferCodeButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        transferCodeInputBox.show = true;
    }

    public void OnCreateAutoAccountButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        CreateAutoAccount();
    }

    public void LoginWithTransferCode(string displayId, string transferCode)
    {
        // The loading dialog is created first and handed to the loader, which passes it back to
        // whichever callback runs.
        Dialog dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        LoginWithTransferCodeLoader loader = GetComponent<LoginWithTransferCodeLoader>();
        loader.StartLoading(displayId, transferCode, OnLoginWithTransferCodeSuccess, OnLoginWithTransferCodeFailure, dialog);
    }
    void OnLoginWithTransferCodeSuccess (int playerId, string accessToken, Dialog dialog)
    {
        // Credentials are saved before the dialog closes, so the reloaded TitleScene starts with
        // the transferred account.
        GlobalVariables.SetPlayerId(playerId);
        GlobalVariables.SetAccessToken(accessToken);
        // The action is set before Dismiss so that it runs as the loading dialog closes. The OK
        // dialog's callback reloads the title scene.
        dialog.dismissAction = () => {
            DialogCreator.instance.CreateOkDialog(Localization.Get("transfer_code_changed"), () => {
                // restart app
                Application.LoadLevel ("TitleScene");
            });
        };
        dialog.Dismiss();
    }

    void OnLoginWithTransferCodeFailure (ApiFailure failure, Dialog dialogReference)
    {
        // Passes the loading dialog so the failure is reported only after that dialog is
        // dismissed.
        ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialogReference, failure, null, true);
    }

    public void OnGoogleButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        var dialog = DialogCreator.instance.CreateMinorLoadingDialog();
        // The first callback receives the Google id and name on success; the second runs when
        // Google sign-in fails.
        GooglePlayGameServiceManager.StartLogin((id, name) => {
            var loader = GetComponent<LoginWithGoogleLoader>();
            loader.StartLoading(id, name, string.Empty, (playerJson)=> {
                GlobalVariables.SetPlayerId(playerJson["player_id"].AsInt);
                GlobalVariables.SetAccessToken(playerJson["access_token"]);

                // Read before building the closure. A level of 1 sends the player to the beginner
                // scene; any other level, for example 3, shows the OK dialog and reloads
                // TitleScene.
                var level = playerJson["player_level"].AsInt;
                dialog.dismissAction = () => {
                    if (level == 1) {
                        TitleSceneUI.instance.RequestEnterBeginnerScene();
                    }
                    else {
                        DialogCreator.instance.CreateOkDialog(Localization.Get("transfer_code_changed"), () => {
                            // restart app
                            Application.LoadLevel ("TitleScene");
                        });
                    }
                };
                dialog.Dismiss();
            }, (failure) => {
                ApiFailureHelper.HandleApiFailureAfterDialogDismissed(dialog, failure, null, true);
            });
        }, () => {
            // On Google failure the dismissAction is replaced, so closing the loading dialog opens
            // the failure message instead.
            dialog.dismissAction = () => {
                DialogCreator.instance.CreateOkDialog(Localization.Get("google_login_failure"), null);
            };
            dialog.Dismiss();
        });
    }

    public void OnFacebookButtonPressed()
    {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // If the Facebook SDK is not initialized, no login is tried and only an offline message is
        // shown.
        if (FB.IsInitialized) {
            FB.Login("email", OnFacebookAuthenicationCompleted);
        }
        else {
            DialogCreator.instance.CreateOkDialog(Localization.Get("current_is_offline"));
        }
    }

    void OnFacebookAuthenicationCompleted(FBResult fbResult)
    {
        SkyLogger.Log(fbResult.Text);
        JSONNode resultJson = JSON.Parse(fbResult.Text);
        // Only a result whose "success" field parses as true goes on to fetch the profile;
        // anything else shows a network-error retry dialog.
        if (resultJson["success"].AsBool) {
            LoadFacebookInfo();
        }
        else {
            DialogCreator.instance.CreateOkDialog(Localization.Get("retry_because_of_network_error"), null);
        }
    }

    void LoadFacebookInfo()
    {
        // Asks the Graph API for the user's id and email. The loader receives those fields plus
        // the raw response text as its third argument.
        FB.API("/me?fields=id,email", Facebook.HttpMethod.GET, (result)=> {
            JSONNode json = JSON.Parse(result.Text);
            string id = json["id"];
            string email = json["email"];
            string accessToken = result.Text;
            var loader = GetComponent<LoginWithFacebookLoader>();
            loader.StartLogin(id, email, accessToken, OnLoginWithFacebookSuccess, OnLoginWithFacebookFailure);
        });
    }

    /// <summary>
    /// No loading dialog is used here, so routing by player_level happens at once rather than on a
    /// dismissal.
    /// </summary>
    void OnLoginWithFacebookSuccess (JSONNode playerJson)
    {
        GlobalVariables.SetPlayerId(playerJson["player_id"].AsInt);
        GlobalVariables.SetAccessToken(playerJson["access_token"]);

        var level = playerJson["player_level"].AsInt;
        if (level == 1) {
            TitleSceneUI.instance.RequestEnterBeginnerScene();
        }
        else {
            DialogCreator.instance.CreateOkDialog(Localization.Get("transfer_code_changed"), () => {
                // restart app
                Application.LoadLevel ("TitleScene");
            });
        }

    }

    void OnLoginWithFacebookFailure (ApiFailure failure)
    {
        // Uses the dialog-free failure handler because this flow opened no loading dialog.
        ApiFailureHelper.HandleApiFailure(failure, null);
    }

    #region developer login

    public void OnDeveloperLoginButtonPressed() {
        SoundEffectPlayer.instance.PlayPositiveButtonSfx();
        // Moves the developer box in and the name box out through their own Animators.
        developerInputBox.GetComponent<Animator>().SetBool("enteredDeveloperBox", true);
        nameInputBox.GetComponent<Animator>().SetBool("enteredDeveloperBox", false);
    }

    public void RequestLoginAsDeveloper(string loginId, string password) {
        var loginLoader = GetComponent<LoginLoader>();
        loginLoader.StartLogin(LoginLoader.LoginType.Developer, loginId, password, OnLoginAsDeveloperSuccess, OnLoginAsDeveloperFailure);
        // The button stays hidden while the request is pending. Only the failure handler shows it
        // again; on success it stays hidden while the menu scene loads.
        developerLoginButtonObject.SetActive(false);
    }


    /// <summary>
    /// Builds the full player state before entering the menu. A repeated songId or itemId makes
    /// Dictionary.Add throw, which stops the handler before the scene change.
    /// </summary>
    void OnLoginAsDeveloperSuccess (JSONNode playerJson, List<JSONNode> songProgressJsons, List<JSONNode> playerItemJsons, List<JSONNode> missionJsons)
    {
        Player entityPlayer = new Player();
        entityPlayer.ReadJson(playerJson);
        GlobalVariables.player = entityPlayer;

        GlobalVariables.SetPlayerId(playerJson["player_id"].AsInt);
        GlobalVariables.SetAccessToken(playerJson["access_token"]);
        // The Facebook and Google binding flags are updated only when oauth_status is an object;
        // otherwise their earlier values stay.
        if (playerJson["oauth_status"] != null && playerJson["oauth_status"].AsObject != null) {
            GlobalVariables.playerBoundToFacebook = playerJson["oauth_status"]["facebook"].AsBool;
            GlobalVariables.playerBoundToGoogle = playerJson["oauth_status"]["google"].AsBool;
        }


        var entitySongProgresses = new Dictionary<int, PlayerSongProgress>();
        foreach (var json in songProgressJsons) {
            var entity = PlayerSongProgress.CreateFromJson(json);
            entitySongProgresses.Add(entity.songId, entity);
        }
        GlobalVariables.songProgresses = entitySongProgresses;

        var entityPlayerItems = new Dictionary<int, PlayerItem>();
        foreach (var json in playerItemJsons) {
            var entity = PlayerItem.CreateFromJson(json);
            entityPlayerItems.Add(entity.itemId, entity);
        }
        GlobalVariables.playerItems = entityPlayerItems;

        var entityMissions = new List<Mission>();
        foreach (var json in missionJsons) {
            var entity = Mission.CreateFromJson(json);
            entityMissions.Add(entity);
        }
        GlobalVariables.missions = entityMissions;

        // Unlike the other flows, this one goes straight to the menu scene without a dialog or a
        // reload.
        TitleSceneUI.instance.RequestEnterMenuScene();
    }

    void OnLoginAsDeveloperFailure()
    {
        SkyLogger.Log("fail to login");
        developerLoginButtonObject.SetActive(true);
    }

    #endregion

    #region create auto account

    public void CreateAutoAccount() {
        var loader = GetComponent<CreateAutoAccountLoader>();
        // The callbacks receive the player JSON and the dialog as untyped values and cast them
        // back.
        loader.StartLoading((playerJson, dialogReference) => {
            var json = (JSONNode)playerJson;
            GlobalVariables.SetPlayerId(json["player_id"].AsInt);
            GlobalVariables.SetAccessToken(json["access_token"]);
            GlobalVariables.player = Player.CreateFromJson(json);
            var dialog = (Dialog)dialogReference;
            // Appends to any action already on the dialog instead of replacing it, so both run
            // when it closes, then the beginner scene is requested.
            dialog.dismissAction = dialog.dismissAction + (() => {
                TitleSceneUI.instance.RequestEnterBeginnerScene();
            });
            dialog.Dismiss();
        }, (failure, dialogReference) => {
            ApiFailureHelper.HandleApiFailureAfterDialogDismissed((Dialog)dialogReference, (ApiFailure)failure, null, true);
        }, DialogCreator.instance.CreateMinorLoadingDialog());
    }

    #endregion
}
