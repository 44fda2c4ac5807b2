/*
 * Drives the sign-in panel, which offers three paths: name and password, guest, and Facebook. Each
 * path shows the preloader, sends a request through HTTPController and handles the reply in a
 * callback. The callback either passes the player to GameManager.LoginSucceeded or hides the
 * preloader. The password path keeps the entered credentials in fields until its asynchronous
 * reply arrives. A Facebook reply with status "0" chains into a Register request answered in
 * onFBRegister, which reads the showErrorMessage flag left by whichever Facebook path started the
 * flow. The remaining methods switch which of the login, register and alternate login panels is
 * active.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using Newtonsoft.Json;
using SimpleJSON;
using UnityEngine.UI;

public class Login : MenuPanel
{
  
    /// <summary>
    /// The InputFields are checked for emptiness, but the text actually sent is read from the
    /// NativeEditBox component on the same objects.
    /// </summary>
    public InputField username;
    public InputField password;

    public GameObject goRegister;
    public GameObject goLoginPanel;
    public GameObject goZenvonoLoginPanel;

    public Text txtVersion;
    

    /// <summary>
    /// Written by ProcessZenvonoLogin before the request goes out and read by OnLogin when the
    /// reply comes back; the values belong to the latest call.
    /// </summary>
    private string text_username;
    private string text_pass;

    /// <summary>
    /// Set by ProcessFacebookLogin or FBLoginPressed and read later in onFBRegister to decide
    /// whether the access token error is shown.
    /// </summary>
    bool showErrorMessage = false;

 

    /// <summary>
    /// Json.NET target for the password login reply: status "1" is success, "0" shows the
    /// wrong-credentials message, and login_state is copied to Constants.loginData.
    /// </summary>
    public class LoginData
    {
        public string username { get; set; }
        public string status { get; set; }
        public string login_state { get; set; }
    };

    /// <summary>
    /// With either field empty it shows a warning dialog and returns; otherwise it sends the
    /// trimmed NativeEditBox texts with the error-message flag set to false.
    /// </summary>
    public void LoginPressed()
    {

        Tools.Log("LoginPressed", true);

        if (username.text.Length == 0 || password.text.Length == 0)
        {
            GUIManager.Instance.ShowMessage("Kullanıcı adı ve şifre giriniz", "Uyarı", null, "Tamam", null, "iptal");
            
            return;
        }

        ProcessZenvonoLogin(username.GetComponent<NativeEditBox>().GetText().Trim(), password.GetComponent<NativeEditBox>().GetText().Trim(), false);
    }

    /// <summary>
    /// The preloader shown here is hidden by OnLogin on every failure path;
    /// showZenvonoLoginErrorMessage goes to HTTPController.Login unchanged.
    /// </summary>
    public void ProcessZenvonoLogin(string username, string password, bool showZenvonoLoginErrorMessage)
    {
        text_username = username;
        text_pass = password;

        GUIManager.Instance.ShowPreloader();
		HTTPController.instance.Login(username,password,OnLogin,showZenvonoLoginErrorMessage);
    }

	private void OnLogin(string data)
	{
		// An empty reply or "-1" counts as a failed request and gets the same cleanup as a
		// rejected login: the preloader is hidden and GameManager.CleanZenvoNoAccount(true) is
		// called.
		if(string.IsNullOrEmpty(data) || data == "-1") {
			GUIManager.Instance.HidePreloader();
			GameManager.CleanZenvoNoAccount(true);
			return;
		}

		// The response may arrive wrapped as test(...); stripping the wrapper leaves plain JSON
		// for Json.NET. For example, test({"status":"1"}); becomes {"status":"1"}. A reply that is
		// not JSON (an error page) counts as one without a status.
		string json = data.Replace("test(",string.Empty).Replace(");",string.Empty);
		LoginData loginData = new LoginData();
		try {
			loginData = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginData>(json);
		} catch(JsonException) {
		}
		// login_state is stored before status is checked, so a failed login also overwrites
		// Constants.loginData, with null when the field is absent.
		Constants.loginData = loginData.login_state;

		// The success branch passes the stored name, ZENVONO and the stored password to
		// LoginSucceeded and does not hide the preloader itself.
		if(loginData.status == "1") {
			GameManager.Instance.LoginSucceeded(text_username, LoginState.ZENVONO, text_pass);
		}
		else
		{
			// Only status "0" shows a message; any other value, null included, just hides the
			// preloader and clears the account.
			if(loginData.status == "0")
			{
				GUIManager.Instance.ShowMessage("Hatalı üye adı ve/veya şifre!\nLütfen tekrar deneyin.", string.Empty, null, "Tamam", null, "iptal");
			}
			
			GUIManager.Instance.HidePreloader();
			GameManager.CleanZenvoNoAccount(true);
		}
	}

	/// <summary>
	/// Shows the preloader first; OnGuestLogin hides it only when the reply is empty or "-1".
	/// </summary>
	public void GuestLoginPressed()
	{
		GUIManager.Instance.ShowPreloader();
		HTTPController.instance.GuestLogin(OnGuestLogin);
	}

	/// <summary>
	/// No status is checked here. Any non-empty reply other than "-1" stores its cvalue node as
	/// login data, fixes the name to "Misafir" with GUEST state, and finishes with an empty
	/// password.
	/// </summary>
	private void OnGuestLogin(string data)
	{
		if(string.IsNullOrEmpty(data) || data == "-1") {
			GUIManager.Instance.HidePreloader();
			return;
		}

		JSONNode node = JSON.Parse(data);
		JSONNode userNode = node["cvalue"];

		Constants.loginData = userNode;
		Constants.username = "Misafir";
		Constants.loginState = LoginState.GUEST;
		

		GameManager.Instance.LoginSucceeded(Constants.username, LoginState.GUEST, string.Empty);
	}



    /// <summary>
    /// Opens the given address with Application.OpenURL; nothing is sent to the server.
    /// </summary>
    public void ForgotPasswordPressed(string url)
    {
        Application.OpenURL(url);
    }


    /// <summary>
    /// Registers this panel with GUIManager as the current one before any Start runs.
    /// </summary>
    void Awake()
    {
        GUIManager.Instance.SetPanel(this);
    }

    /// <summary>
    /// The done-button handler is attached only while the panel is enabled; OnDisable removes it,
    /// so a disabled panel cannot start a login.
    /// </summary>
    void OnEnable()
    {
		this.password.GetComponent<NativeEditBox>().OnDoneBtnPreesed += OnDoneButtonPressedHandler;
    }

	void OnDisable() 
	{
		this.password.GetComponent<NativeEditBox>().OnDoneBtnPreesed -= OnDoneButtonPressedHandler;
	}
	/// <summary>
	/// Logs in only when both the password's done text and the trimmed username are non-empty;
	/// LoginPressed then checks the InputFields again.
	/// </summary>
	private void OnDoneButtonPressedHandler(string text)
	{
		if(!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(username.GetComponent<NativeEditBox>().GetText().Trim())) {
			LoginPressed();
		}
	}

    
    /// <summary>
    /// Shows the version, hides the touch keyboard's input line and runs GameManager's version and
    /// connectivity checks. FirstRoundController runs only when Constants.isFirstRound is set.
    /// </summary>
    void Start()
    {
		txtVersion.text = "V " + GameManager.Version.ToString();

        TouchScreenKeyboard.hideInput = true;

        GameManager.CheckVersion();
        GameManager.CheckConnectivity();

        if (Constants.isFirstRound)
        {
            FirstRoundController.Instance.Run();
        }
        
    }

    /// <summary>
    /// Does nothing unless the SDK is initialised and a Facebook session exists.
    /// </summary>
    public void ProcessFacebookLogin(bool showErrorMesssage)
    {
        showErrorMessage = showErrorMesssage;

        if (GameManager.isFbInited && Facebook.Unity.FB.IsLoggedIn)
        {
            GUIManager.Instance.ShowPreloader();

            userData data = new userData
            {
                source = "facebook",
                access_token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString
            };

            // An empty token is not sent; UISettings.LogOut is called instead.
            if (!string.IsNullOrEmpty(data.access_token))
            {
                HTTPController.instance.SocialLogin(data, this.onFBLogin, showErrorMesssage);
            }
            else
            {
                UISettings.LogOut();
            }
        }
    }

    public void GooglePlayPressed()
    {
    }

    /// <summary>
    /// Once the SDK is initialised, a successful prompt sends the current token with error messages
    /// turned on.
    /// </summary>
    public void FBLoginPressed()
    {
        if (GameManager.isFbInited)
        {
            FBLogin.PromptForLogin((res) =>
            {
                if (res)
                {
                    GUIManager.Instance.ShowPreloader();

                    userData data = new userData
                    {
                        source = "facebook",
                        access_token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString
                    };

					Tools.Log("FACEBOOK ACCESS TOKEN received", true);

                    showErrorMessage = true;
					HTTPController.instance.SocialLogin(data, this.onFBLogin, true);
                    
                }
            });
        }
        else
        {
            // When the SDK is not initialised, this only calls GameManager.SetFBInit and sends no
            // login.
            GameManager.Instance.SetFBInit();
        }
    }


    /// <summary>
    /// With status "1" it stores username and login_state and finishes as FACEBOOK. Status "0"
    /// leads to a Register request with the same token, and the preloader stays up for
    /// onFBRegister. Any other status hides the preloader.
    /// </summary>
    private void onFBLogin(string data)
    {
		if(string.IsNullOrEmpty(data) || data == "-1") {
			GUIManager.Instance.HidePreloader();
			return;
		}

		JSONNode node = JSON.Parse(data);
		string status = node["status"].Value;

		// A reply without a status (Value is then empty) fails like any other status.
		if(status == "1")  
		{
			Constants.username = node["username"].Value;
			Constants.loginData = node["login_state"].Value;
			GameManager.Instance.LoginSucceeded(Constants.username, LoginState.FACEBOOK, string.Empty);
		}
		else
		{
			// The token is read again from AccessToken.CurrentAccessToken at reply time, not from
			// the request that was sent.
			if(status == "0")  //register
			{
				userData newUserData = new userData {
					source = "facebook",
					access_token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString
				};

				HTTPController.instance.Register(newUserData, this.onFBRegister);
			}
			else
			{
				GUIManager.Instance.HidePreloader();
			}
		}
    }


	/// <summary>
	/// Handles the register reply the same way onFBLogin handles a login reply, but ends on status
	/// "0" instead of chaining.
	/// </summary>
	private void onFBRegister(string data) 
	{
		if(string.IsNullOrEmpty(data) || data == "-1") {
			GUIManager.Instance.HidePreloader();
			return;
		}

		JSONNode node = JSON.Parse(data);
		string status = node["status"].Value;

		if(status == "1")  //başarılı
		{
			Constants.username = node["username"].Value;
			Constants.loginData = node["login_state"].Value;
			GameManager.Instance.LoginSucceeded(Constants.username, LoginState.FACEBOOK, string.Empty);
		}
		else
		{
			// The access token message appears only when showErrorMessage was set by the flow that
			// started this; the preloader is hidden for every non-success status.
			if(status == "0") //hata
			{
				string error = node["error"].Value;
				string source = node["source"].Value; 

                if(showErrorMessage) GUIManager.Instance.ShowMessage("Access token hatalı...", "Login", null, "Tamam", null, "iptal");
			}
			GUIManager.Instance.HidePreloader();
		}

	}
    /// <summary>
    /// Passing true shows the login panel and hides register; passing false does the reverse. The
    /// alternate login panel is not touched.
    /// </summary>
    public void changeScreen(bool loginScreenViewStatus)
    {
        if (loginScreenViewStatus)
        {
            goLoginPanel.SetActive(true);
            goRegister.SetActive(false);
        }
        else
        {
            goRegister.SetActive(true);
            goLoginPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Each of these methods swaps exactly two panels and leaves the third as it is, so the caller
    /// must match the panel currently on screen.
    /// </summary>
    public void OpenLoginPanel()
    {
        goZenvonoLoginPanel.SetActive(false);
        goLoginPanel.SetActive(true);
    }

    public void OpenZenvonoLoginPanel()
    {
        goLoginPanel.SetActive(false);
        goZenvonoLoginPanel.SetActive(true);
    }

    public void OpenRegisterPanel()
    {
        goZenvonoLoginPanel.SetActive(false);
        goRegister.SetActive(true);
    }

    public void CloseRegisterPanel()
    {
        goRegister.SetActive(false);
        goZenvonoLoginPanel.SetActive(true);
    }
}
