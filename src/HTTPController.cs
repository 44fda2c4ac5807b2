/*
 * Runs web API requests as coroutines on this behaviour. Each public call builds a GET URL from
 * escaped values, or a form for a POST, and starts the matching coroutine. That coroutine waits
 * for the request, then Finish passes the reply text to the callback, or null on error, and may
 * also show an error message. The static instance belongs to the first controller to wake, or is
 * created on GameManager's object when none exists.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls the web API. Every request runs as a coroutine on this behaviour and hands the reply text
/// to the callback, or null when the request failed; the bool parameters say whether a failure is
/// also shown to the player.
/// </summary>
public class HTTPController : MonoBehaviour
{
    /// <summary>
    /// Every endpoint name is appended directly, so this must end with a slash.
    /// </summary>
    public const string ApiUrl = "http://game.example/mobileClient/";

    private static HTTPController mInstance;

    /// <summary>
    /// Set in Awake. When missing (none in the scene yet, or destroyed), GameManager makes sure one
    /// exists on its own object.
    /// </summary>
    public static HTTPController instance
    {
        get
        {
            if (mInstance == null)
            {
                GameManager gameManager = GameManager.Instance;
                // Checked again because GameManager.Instance may create the manager, whose Awake
                // adds a controller that sets mInstance at once.
                if (mInstance == null)
                {
                    mInstance = gameManager.gameObject.AddComponent<HTTPController>();
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // Only the first controller to wake is used; later ones stay attached but instance ignores
        // them.
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    public void Login(string username, string password, Action<string> callback, bool showErrorMessage)
    {
        // Each value is escaped, so an & or = in a username or password cannot break the query
        // string.
        string url = ApiUrl + "login.php?username=" + Escape(username) + "&password=" + Escape(password);
        StartCoroutine(MakeHTTPGET(url, callback, showErrorMessage));
    }

    public void GuestLogin(Action<string> callback)
    {
        StartCoroutine(MakeHTTPGET(ApiUrl + "guestLogin.php", callback, false));
    }

    public void SocialLogin(userData data, Action<string> callback, bool showErrorMessage)
    {
        string url = ApiUrl + "socialLogin.php?source=" + Escape(data.source) + "&access_token=" + Escape(data.access_token);
        StartCoroutine(MakeHTTPGET(url, callback, showErrorMessage));
    }

    public void Register(userData data, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        // Null strings go as empty fields; the numeric and bool fields go as their ToString text.
        form.AddField("source", data.source ?? string.Empty);
        form.AddField("access_token", data.access_token ?? string.Empty);
        form.AddField("namesurname", data.namesurname ?? string.Empty);
        form.AddField("gender", data.gender.ToString());
        form.AddField("birthDay", data.birthDay.ToString());
        form.AddField("birthMonth", data.birthMonth.ToString());
        form.AddField("birthYear", data.birthYear.ToString());
        form.AddField("password", data.password ?? string.Empty);
        form.AddField("zenvono", data.zenvono.ToString());
        form.AddField("username", data.username ?? string.Empty);
        form.AddField("email", data.email ?? string.Empty);
        StartCoroutine(MakeHTTPFORM(ApiUrl + "register.php", form, callback));
    }

    public void QuickPlay(Action<string> callback)
    {
        // Constants.loginData holds the login state stored when the login succeeded.
        StartCoroutine(MakeHTTPGET(ApiUrl + "quickPlay.php?loginState=" + Escape(Constants.loginData), callback, false));
    }

    public void PrivateRooms(string username, Action<string> callback, bool showErrorMessage)
    {
        StartCoroutine(MakeHTTPGET(ApiUrl + "privateRooms.php?username=" + Escape(username), callback, showErrorMessage));
    }

    public IEnumerator MakeHTTPGET(string url, Action<string> callback, bool showErrorMessage)
    {
        WWW www = new WWW(url);
        // Yielding the WWW object pauses the coroutine until the request has finished.
        yield return www;
        Finish(url, www, callback, showErrorMessage);
    }

    public IEnumerator MakeHTTPFORM(string url, WWWForm form, Action<string> callback)
    {
        WWW www = new WWW(url, form);
        yield return www;
        // Form posts never show the error message to the player.
        Finish(url, www, callback, false);
    }

    private void Finish(string url, WWW www, Action<string> callback, bool showErrorMessage)
    {
        string reply = null;
        // An empty error means success; on failure reply stays null, so callbacks must handle
        // null.
        if (string.IsNullOrEmpty(www.error))
        {
            reply = www.text;
        }
        else
        {
            Debug.Log("HTTP request failed: " + url + " " + www.error);
            if (showErrorMessage)
            {
                GUIManager.Instance.ShowMessage("Sunucuya bağlanılamadı. Lütfen daha sonra tekrar deneyiniz.", "Bağlantı Hatası", null, "Tamam", null, "iptal");
            }
        }

        // A null callback is allowed: the request still runs and any failure is still logged.
        if (callback != null)
        {
            callback(reply);
        }
    }

    public static string Escape(string text)
    {
        // Null becomes the empty string; for example "a b&c" turns into "a%20b%26c".
        return Uri.EscapeDataString(text ?? string.Empty);
    }
}
