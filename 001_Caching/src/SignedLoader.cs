/*
 * Sends a signed POST request to an API path chosen by a subclass, then hands the parsed JSON
 * reply back to that subclass. StartLoading builds a JSON parameter object: first the subclass
 * fields through FillParamJson, then device details. It takes a millisecond Unix timestamp, signs
 * the content with that timestamp and the access token, and posts the content, signature and
 * timestamp as form fields. WaitForRequest clears the loading flag, then either reports an
 * ApiFailure through OnLoaderError or passes a non-empty parsed reply to OnJsonLoaded. Depending
 * on how the reply text begins, a coroutine may also send it to a reporting endpoint.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using BestHTTP;
using BestHTTP.Authentication;
using Facebook.MiniJSON;
using UnityEngine;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Subclasses must supply the path and the error handling, and may override the parameters, the URL
/// and the result handling.
/// </summary>
public abstract class SignedLoader : MonoBehaviour
{
    /// <summary>
    /// Holds Time.time captured when the request is sent; the result log prints this value
    /// directly.
    /// </summary>
    private float timeElapse;
    /// <summary>
    /// When true, a finished reply is logged together with its path and the send time.
    /// </summary>
    public bool logResult;
    /// <summary>
    /// Set just before sending and cleared in WaitForRequest for every outcome, so StartLoading
    /// returns false while a request is pending.
    /// </summary>
    private bool loading;

    #region variables

    /// <summary>
    /// Passed as the request credentials in StartLoading.
    /// </summary>
    private string apiUsername;
    private string apiPassword;
    /// <summary>
    /// Milliseconds since the Unix epoch as a decimal string, set on each StartLoading call; the
    /// same value is both signed and sent, and GetTimestamp exposes it to subclasses.
    /// </summary>
    private string timestamp;

    #endregion

    #region routine

    /// <summary>
    /// Appended to the host to form the request URL, and also prefixed to warning reports.
    /// </summary>
    protected abstract string GetApiPath();
    /// <summary>
    /// Called for no connectivity, for any non-finished request state, and for unparsable or empty
    /// replies; every call here uses PromptRetry.
    /// </summary>
    protected abstract void OnLoaderError(ApiFailure apiFailure);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected string GetTimestamp()
    {
        return timestamp;
    }

    /// <summary>
    /// Hook for subclasses to add request fields; it runs before FillExtraParamJson, so any key
    /// both write ends up with the device value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void FillParamJson(SimpleJSON.JSONNode paramJson)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FillExtraParamJson(SimpleJSON.JSONNode paramJson)
    {
        // Writes the platform, a fixed integer, the device model, OS, memory size, screen width
        // and device identifier under fixed keys.
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(249788)] = Application.platform.ToString();
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(249808)].AsInt = 71;
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252686)] = SystemInfo.deviceModel;
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252702)] = SystemInfo.operatingSystem;
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252726)].AsInt = SystemInfo.systemMemorySize;
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252752)].AsInt = Screen.width;
        paramJson[JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255356)] = SystemInfo.deviceUniqueIdentifier;
    }



    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual string GetUrl()
    {
        // Plain concatenation: host and path are joined with no separator added.
        return ApiHostHelper.GetApiHost() + GetApiPath();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool StartLoading()
    {
        // Sets a process-wide callback for ServicePointManager connections, not just for this
        // request.
        ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        ServicePointManager.Expect100Continue = true;

        // Reachability is checked before the loading flag, so with no network an error is reported
        // even while a request is in flight.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OnLoaderError(new ApiFailure(ApiFailure.Reason.NoInternetConnection, ApiFailure.Action.PromptRetry));
            return false;
        }

        if (loading)
        {
            return false;
        }

        // Example: 1.5 seconds after the epoch gives TotalMilliseconds 1500 and a timestamp of
        // "1500"; Math.Round drops any fraction.
        var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        timestamp = "" + Math.Round((DateTime.UtcNow - start).TotalMilliseconds);

        // Starts from a fixed JSON template, which the two fill methods then extend in order.
        var paramJson = SimpleJSON.JSONNode.Parse(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(149966));

        FillParamJson(paramJson);
        FillExtraParamJson(paramJson);

        // This serialized string is what is both signed and posted, so the signature covers
        // exactly the text of the content field.
        var content = paramJson.ToString();
        var sign = Sign(content, timestamp);

        // From here until WaitForRequest runs, further StartLoading calls return false.
        loading = true;

        var url = GetUrl();
        timeElapse = Time.time;

        // WaitForRequest is the completion callback for this request.
        var www = new HTTPRequest(new Uri(url), WaitForRequest);
        www.Credentials = new Credentials(apiUsername, apiPassword);
        www.MethodType = HTTPMethods.Post;
        www.AddField(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255378), content);
        www.AddField(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(107688), sign);
        www.AddField(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255396), timestamp);
        // Assigns a custom certificate verifier and enables the library's alternate SSL handling
        // for this request.
        www.CustomCertificateVerifyer = new CertificateVerifyerHelper();
        www.UseAlternateSSL = true;

        www.Send();
        StartCoroutine(www);

        return true;
    }

    /// <summary>
    /// Only the Finished state counts as success; Aborted, Error and both timeout states are logged
    /// and then reported as FailedToConnectToServer. The HTTP status code is not checked.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WaitForRequest(HTTPRequest request, HTTPResponse response)
    {
        var finished = false;
        var responseJson = null as SimpleJSON.JSONNode;

        var state = request.State;

        if (state == HTTPRequestStates.Aborted)
        {
            SkyLogger.LogWarning(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(154298));
        }
        else if (state == HTTPRequestStates.Error)
        {
            SkyLogger.LogError(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252870) + (request.Exception == null ? JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(141970) : request.Exception.Message + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(141964) + request.Exception.StackTrace));
        }
        else if (state == HTTPRequestStates.TimedOut)
        {
            SkyLogger.LogError(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(142180));
        }
        else if (state == HTTPRequestStates.ConnectionTimedOut)
        {
            SkyLogger.LogError(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(142134));
        }
        else if (state == HTTPRequestStates.Finished)
        {
            SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252780) + response.DataAsText);
            finished = true;
        }

        // Cleared before any callback, so OnLoaderError or OnJsonLoaded can start a new request at
        // once.
        loading = false;

        if (!finished)
        {
            OnLoaderError(new ApiFailure(ApiFailure.Reason.FailedToConnectToServer, ApiFailure.Action.PromptRetry));
            return;
        }

        if (logResult)
        {
            SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(252966) + GetApiPath() + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(4484) + response.DataAsText + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(155522) + timeElapse + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253018));
        }
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253030) + Time.realtimeSinceStartup);

        var www = response.DataAsText;

        // Two fixed text substitutions are applied before parsing; the altered text is also what
        // the prefix checks below examine.
        www = www.Replace(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253106), JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253124));
        www = www.Replace(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253142), JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253160));

        // A parse exception is treated the same as an empty reply.
        try
        {
            responseJson = SimpleJSON.JSON.Parse(www);
        }
        catch (Exception)
        {
            responseJson = null;
        }

        // A parsed node with no entries also counts as failure, so OnJsonLoaded only ever receives
        // non-empty JSON.
        if (responseJson != null && responseJson.Count == 0)
        {
            responseJson = null;
        }

        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(253178) + Time.realtimeSinceStartup);

        if (responseJson != null)
        {
            OnJsonLoaded(responseJson);
        }
        else
        {
            OnLoaderError(new ApiFailure(ApiFailure.Reason.FailedToConnectToServer, ApiFailure.Action.PromptRetry));
        }

        // The reply is reported if it starts with any of three fixed prefixes, or if it does not
        // start with a fourth; this runs after the reply has already been delivered or failed.
        if (www.Trim().StartsWith(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(202558)))
        {
            StartCoroutine(ReportAPIWarning(www));
        }
        else if (www.Trim().StartsWith(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255418)))
        {
            StartCoroutine(ReportAPIWarning(www));
        }
        else if (www.Trim().StartsWith(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255446)))
        {
            StartCoroutine(ReportAPIWarning(www));
        }
        else if (!www.Trim().StartsWith(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(10802)))
        {
            StartCoroutine(ReportAPIWarning(www));
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnJsonLoaded(SimpleJSON.JSONNode json)
    {
    }

    #region Signature

    /// <summary>
    /// Joins fixed separators with the content, the access token from GlobalVariables and the
    /// timestamp, then returns the MD5 of that string through MD5Helper.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string Sign(object content, object timestamp)
    {
        string plainText = JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255474) + (string)content + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(202588) + GlobalVariables.GetAccessToken() + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255500) + (string)timestamp;
        return MD5Helper.GetMD5FromString(plainText);
    }

    #endregion

    #region UserInput

    [MethodImpl(MethodImplOptions.NoInlining)]
    private IEnumerator ReportAPIWarning(string content)
    {
        // If both markers occur, the text from the first marker up to the start of the second is
        // cut; this expects the second marker to come after the first.
        var nIndex = content.IndexOf(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(286298));
        var paramIndex = content.IndexOf(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(286314));


        if (nIndex != -1 && paramIndex != -1)
        {
            content = content.Remove(nIndex, paramIndex - nIndex);
        }

        // Next, every match of a fixed regular expression is deleted.
        content = Regex.Replace(content, JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(286334), string.Empty);

        // The API path is prefixed so the report names the endpoint.
        content = GetApiPath() + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(276) + content;

        // The trimmed text is URL-escaped because it is appended to the URL.
        content = WWW.EscapeURL(content.Trim());

        var apiUrl = ApiHostHelper.GetApiDomain() + JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(286348) + content;
        // Caps the URL at 512 characters, so a 700-character URL keeps only its first 512; the cut
        // may fall inside an escape sequence.
        apiUrl = apiUrl.Substring(0, Mathf.Min(512, apiUrl.Length));
        SkyLogger.Log(apiUrl);

        // A plain GET through Unity's WWW; the coroutine waits for it and only logs the reply.
        var www = new WWW(apiUrl);
        yield return www;

        SkyLogger.Log(www.text);
    }
    #endregion

    /// <summary>
    /// Logs each call and accepts the certificate only when no SSL policy errors were raised.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        SkyLogger.Log(JLSGUbWRWlHBPFk832.sIUofD4GjFdvBpIyHZ.AiVF0Wc6T(255572));
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    #endregion
}
