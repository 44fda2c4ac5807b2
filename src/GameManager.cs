using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Facebook.Unity;
using SimpleJSON;
using SimpleSQL;
using UnityEngine;

/// <summary>
/// Lives for the whole run (DontDestroyOnLoad). This part holds the login, the data fetched from
/// the web API after it, the local chat database and the Facebook start; the room server side is
/// in GameManagerRooms.cs.
/// </summary>
public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// The client's own version, the same number the login screen shows.
    /// </summary>
    public const float Version = 1.421f;

    private const string LastLoginStateKey = "LastLoginState";
    private const string ZenvonoUsernameKey = "ZenvonoUsername";
    private const string ZenvonoPasswordKey = "ZenvonoPassword";
    private const string DatabaseFileName = "okey.db";

    private static GameManager instance;

    public static bool isFbInited = false;

    /// <summary>
    /// Time.time of the last player-count request. It starts a minute back so MainMenu asks at once.
    /// </summary>
    public static float lastQuestionTimeForPlayerCount = -60f;

    /// <summary>
    /// Raised when the player's score in Constants.profile has changed.
    /// </summary>
    public static Action OnPlayerScoreUpdated;

    public SimpleSQLManager dbManager;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;

                if (instance == null)
                {
                    instance = new GameObject("GameManager").AddComponent<GameManager>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // The first manager is kept across scene loads; a copy from reloading a scene destroys
        // itself.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        // A first start keeps no login from an earlier run (LoginSucceeded stores the last one).
        Constants.isFirstRound = !PlayerPrefs.HasKey(LastLoginStateKey);

        if (FindObjectOfType(typeof(HTTPController)) == null)
        {
            gameObject.AddComponent<HTTPController>();
        }

        OpenDatabase();
    }

    public LoginState LastLoginState
    {
        get
        {
            return (LoginState)PlayerPrefs.GetInt(LastLoginStateKey, (int)LoginState.GUEST);
        }
        set
        {
            PlayerPrefs.SetInt(LastLoginStateKey, (int)value);
        }
    }

    /// <summary>
    /// Called once a login answered with success (Constants.loginData already holds the API's login
    /// state). Stores the login, fetches the initial data and goes to the main menu.
    /// </summary>
    public void LoginSucceeded(string username, LoginState state, string password)
    {
        Constants.username = username;
        Constants.loginState = state;
        LastLoginState = state;

        if (state == LoginState.ZENVONO)
        {
            PlayerPrefs.SetString(ZenvonoUsernameKey, username);
            PlayerPrefs.SetString(ZenvonoPasswordKey, password);
        }

        string url = HTTPController.ApiUrl + "initialData.php?loginState=" + HTTPController.Escape(Constants.loginData);
        StartCoroutine(HTTPController.instance.MakeHTTPGET(url, OnInitialData, true));
    }

    private void OnInitialData(string data)
    {
        GUIManager.Instance.HidePreloader();

        if (string.IsNullOrEmpty(data) || data == "-1")
        {
            GUIManager.Instance.ShowMessage("Oyun bilgileri alınamadı. Lütfen tekrar deneyiniz.", "Giriş", null, "Tamam", null, "iptal");
            return;
        }

        RootObject root = new RootObject(JSON.Parse(data));
        Constants.initialData = root.zenvono;
        Constants.profile = Constants.initialData.profile;

        SceneLoader.Instance.LoadScene("MainMenu");
    }

    /// <summary>
    /// Asks the web API for the current version and asks the player to update when it is newer
    /// than this client.
    /// </summary>
    public static void CheckVersion()
    {
        HTTPController.instance.StartCoroutine(HTTPController.instance.MakeHTTPGET(HTTPController.ApiUrl + "version.php", OnVersionReceived, false));
    }

    private static void OnVersionReceived(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        float latest;
        string version = (string)JSON.Parse(data)["version"];
        if (float.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out latest) && latest > Version)
        {
            GUIManager.Instance.ShowMessage("Oyunun yeni bir sürümü var. Lütfen güncelleyiniz.", "Güncelleme", null, "Tamam", null, "iptal");
        }
    }

    public static void CheckConnectivity()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GUIManager.Instance.ShowMessage("İnternet bağlantınızı kontrol ediniz.", "Bağlantı Hatası", null, "Tamam", null, "iptal");
        }
    }

    /// <summary>
    /// Forgets the stored portal password, and the username too when clearUsername is set.
    /// </summary>
    public static void CleanZenvoNoAccount(bool clearUsername)
    {
        PlayerPrefs.DeleteKey(ZenvonoPasswordKey);
        if (clearUsername)
        {
            PlayerPrefs.DeleteKey(ZenvonoUsernameKey);
        }
    }

    /// <summary>
    /// Starts the Facebook SDK; isFbInited turns true once it reports being initialised.
    /// </summary>
    public void SetFBInit()
    {
        if (FB.IsInitialized)
        {
            isFbInited = true;
            return;
        }

        FB.Init(() =>
        {
            isFbInited = FB.IsInitialized;
        });
    }

    public IEnumerator GetPlayerCount()
    {
        yield return HTTPController.instance.MakeHTTPGET(HTTPController.ApiUrl + "playerCount.php", OnPlayerCountReceived, false);
    }

    private void OnPlayerCountReceived(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        int count;
        if (int.TryParse((string)JSON.Parse(data)["count"], out count))
        {
            Constants.playerCount = count;
        }
    }

    /// <summary>
    /// Offers the rate-us link once per run, while Constants.RateUsAllowed holds and the initial
    /// data carries a link.
    /// </summary>
    public void CheckRateGift()
    {
        if (!Constants.RateUsAllowed || Constants.initialData == null || Constants.initialData.rateUs == null || string.IsNullOrEmpty(Constants.initialData.rateUs.url))
        {
            return;
        }

        Constants.RateUsAllowed = false;
        string url = Constants.initialData.rateUs.url;
        GUIManager.Instance.ShowMessage("Oyunumuzu beğendiyseniz bizi değerlendirin!", "Bizi Değerlendirin", () =>
        {
            Application.OpenURL(url);
        }, "Değerlendir", () => { }, "Daha Sonra");
    }

    /// <summary>
    /// The local database of private chats, next to the PlayerPrefs file. Tables are created on
    /// first use.
    /// </summary>
    private void OpenDatabase()
    {
        string folder = Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.FilePath));
        dbManager = gameObject.AddComponent<SimpleSQLManager>();
        dbManager.databasePath = Path.Combine(folder, DatabaseFileName);

        dbManager.Execute("CREATE TABLE IF NOT EXISTS PrivateChat (mid INTEGER PRIMARY KEY AUTOINCREMENT, SendDate INTEGER, IdAccount TEXT, IdSender TEXT, IsPublic INTEGER, Subject TEXT, Message TEXT, IsSent INTEGER, IsRead INTEGER, SessionId INTEGER)");
        dbManager.Execute("CREATE TABLE IF NOT EXISTS PrivateChatList (_id INTEGER PRIMARY KEY AUTOINCREMENT, me TEXT, user_name TEXT, creatingDate INTEGER)");
        dbManager.Execute("CREATE TABLE IF NOT EXISTS WeaponType (WeaponTypeID INTEGER PRIMARY KEY, Description TEXT)");
        dbManager.Execute("CREATE TABLE IF NOT EXISTS Weapon (WeaponID INTEGER PRIMARY KEY, WeaponName TEXT, Damage REAL, Cost REAL, Weight REAL, WeaponTypeID INTEGER)");
    }
}
