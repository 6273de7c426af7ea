using System;
using System.Collections.Generic;
using System.Text;

using BestHTTP;
using BestHTTP.Authentication;
using MiniJSON;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Base class for json and media loading
/// </summary>
public abstract class Loader : MonoBehaviour
{
    /// <summary>
    /// Holds Time.time from the moment the request was sent.
    /// </summary>
    private float timeElapse;
    public bool logResult;

    /// <summary>
    /// Allows only one request in flight per loader; cleared in WaitForRequest whatever state the
    /// request ends in.
    /// </summary>
    private bool loading = false;

    string apiUsername;
    string apiPassword;

    // Each API class gets to define what are the relevant api path
    protected abstract string GetApiPath();

    // Each API class gets to determine how they want to handle loader errors
    protected abstract void OnLoaderError(ApiFailure apiFailure);

    // Return true is we are starting a new API request POST
    public virtual bool StartLoading()
    {
        string url;
        WWWForm postrequestData;

        Dictionary<string, string> headers;
        HTTPRequest request;
        string strpostrequest;
        string[] retArr;

        // We don't have internet reachability to even start the request
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // This is reported before the loading flag is set, so a retry can start a request
            // right away.
            OnLoaderError(new ApiFailure(ApiFailure.Reason.NoInternetConnection, ApiFailure.Action.PromptRetry));
            return false;
        }

        // Semi-Synchronous calls will not get through
        if (loading)
        {
            return false;
        }

        // Set before sending, so any further call returns false until the response callback runs.
        loading = true;

        url = ApiHostHelper.GetApiHost() + GetApiPath();
        postrequestData = GetPostData();

        timeElapse = Time.time;

        // Basic header is for server authentication
        headers = new Dictionary<string, string>();
        headers["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(apiUsername + ":" + apiPassword));

        request = new HTTPRequest(new Uri(url), WaitForRequest);

        // For api call with credentials
        request.Credentials = new Credentials(apiUsername, apiPassword);

        // The form body is URL-encoded "key=value" pairs joined by '&'. Each pair is copied as its
        // own field, with the value unescaped so it is not encoded twice.
        strpostrequest = postrequestData != null ? Encoding.UTF8.GetString(postrequestData.data) : null;

        SkyLogger.Log("StartLoading( " + GetApiPath() + ") with post data: " + strpostrequest);

        if (!string.IsNullOrEmpty(strpostrequest))
        {
            // split data
            retArr = strpostrequest.Split('&');

            foreach (string retarr in retArr)
            {
                string[] splitter = retarr.Split('=');

                request.AddField(splitter[0], WWW.UnEscapeURL(splitter[1]));
            }
        }

        request.MethodType = HTTPMethods.Post;

        // Device and platform fields are added to every request after the subclass's own fields.
        request.AddField("SW", Application.platform.ToString());
        request.AddField("ApiSearch", 71.ToString()); //ApiSearch
        request.AddField("Model", SystemInfo.deviceModel.ToString());
        request.AddField("OS", SystemInfo.operatingSystem.ToString());
        request.AddField("Memory", SystemInfo.systemMemorySize.ToString());
        request.AddField("HW", Screen.width.ToString());

        request.CustomCertificateVerifyer = new CertificateVerifyerHelper();
        request.UseAlternateSSL = true;

        request.Send();

        StartCoroutine(request);

        return true;
    }

    void WaitForRequest(HTTPRequest request, HTTPResponse response)
    {
        bool resultSuccess = false;

        string result = null;
        JSONNode JSON = null;

        HTTPRequestStates state = request.State;

        switch (state)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:

                Debug.Log("Request finished! Text received: " + response.DataAsText);

                resultSuccess = true;

                break;
            // There was an error processing the request.
            case HTTPRequestStates.Error:

                Debug.LogError("Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
                break;
            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:

                Debug.LogWarning("Request Aborted!");
                break;
            // Ceonnecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:

                Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:

                Debug.LogError("Processing the request Timed Out!");
                break;
        }

        // Cleared before OnJsonLoaded or OnLoaderError runs, so a handler can start a new request,
        // such as a retry.
        loading = false;

        if (resultSuccess)
        {
            if (logResult)
            {
                SkyLogger.Log("===> " + GetApiPath() + ": " + response.DataAsText + " took " + timeElapse + " at time: ");
            }

            SkyLogger.Log("Parsing response at " + Time.realtimeSinceStartup);

            // Replace with correct reading of '/' vs #92;
            result = response.DataAsText;
            // Undoes JSON escapes for slashes and backslashes before parsing. For example "a\/b"
            // becomes "a/b" and "c\\d" becomes "c\d".
            result = result.Replace(@"\/", "/").Replace(@"\\", "\\");

            // Parse the result as an assigned key/value
            try
            {
                JSON = SimpleJSON.JSON.Parse(result);

            }
            catch (Exception e)
            {
                JSON = null;
            }

            // A response that parses to an empty node is handled the same way as one that fails to
            // parse.
            if (JSON != null && JSON.Count == 0)
            {
                JSON = null;
            }

            SkyLogger.Log("SimpleJSON parse done at " + Time.realtimeSinceStartup);

            if (JSON != null)
            {
                OnJsonLoaded(JSON);
            }
            else
            {
                // A bad or empty body is reported with the same reason as a failed connection.
                OnLoaderError(new ApiFailure(ApiFailure.Reason.FailedToConnectToServer, ApiFailure.Action.PromptRetry));
            }
        }
        else
        {
            OnLoaderError(new ApiFailure(ApiFailure.Reason.FailedToConnectToServer, ApiFailure.Action.PromptRetry));
        }
    }

    protected virtual void OnJsonLoaded(JSONNode json)
    {

    }

    protected virtual WWWForm GetPostData()
    {
        return null;
    }
}
