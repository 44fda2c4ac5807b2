/*
 * Form for creating an account with a username or email, a password, a name, a gender and a birth
 * date. The toggle handlers record gender and registration type; type 1 shows the username field
 * and any other value shows the email field. OnInputChanged drops the last typed character when a
 * field's text breaks its pattern. RegisterClick parses the birth date, builds a userData,
 * validates it in checkFormData and sends it through HTTPController.Register. onRegister stores
 * the returned username and login_state and finishes through GameManager.LoginSucceeded with the
 * entered password.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Newtonsoft.Json;
using Facebook.Unity;
using System.Text.RegularExpressions;

public class Register : MonoBehaviour
{ 
    public InputField nameInput; 
	public InputField surname;
	public InputField email;
	public InputField username;
	public InputField password;
	public InputField birthDay;
	public InputField birthMonth;
	public InputField birthYear;
    private userData newUserData;
    /// <summary>
    /// Both start at 1, matching the first gender choice and the username registration type until a
    /// toggle changes them.
    /// </summary>
    private byte gender =1;
    private byte registerType = 1;

    public GameObject goEmail;
    public GameObject goUsername;

    public void GenderToggleChanged(int index)
    {
        // Goes through the index's string form; byte.Parse throws for indices below 0 or above
        // 255.
        gender = byte.Parse(index.ToString());
    }

    public void zenvonoRegisterTypeToggleChanged(int index)
    {
        // The value is sent as userData.zenvono and decides which checks checkFormData applies: 1
        // checks username length and 2 checks email format.
        registerType = byte.Parse(index.ToString());

        if (registerType == 1)
        {
            goEmail.SetActive(false);
            goUsername.SetActive(true);
        }
        else
        {
            goEmail.SetActive(true);
            goUsername.SetActive(false);
        }
    }


    void Start()
    {
        // Random.Range with int arguments excludes the maximum, so the defaults are day 1–27,
        // month 1–11 and year 1980–1989.
        birthDay.text = Random.Range(1, 28) + string.Empty;
        birthMonth.text = Random.Range(1, 12) + string.Empty;
        birthYear.text = Random.Range(1980, 1990) + string.Empty;
    }

	public void OnInputChanged(InputField f)
	 {
        try
        {
            // Empty or whitespace-only text is left alone.
            if (string.IsNullOrEmpty(f.text) || f.text.Trim().Length == 0)
            {
                return;
            }
        }
        catch (System.Exception e)
        {

        }
		// On a mismatch only the last character is removed. Typing "ab1" into the name field
		// leaves "ab".
		if(!checkRegexCompability(f.text, f.name) && f.text.Length > 0)
		{
			f.text=f.text.Substring(0,f.text.Length-1);
		}

	 }

	/// <summary>
	/// Keyed by the InputField's GameObject name, matched case-sensitively. name and surname accept
	/// letters of any script, userName accepts letters, digits, _ and ., and email accepts those
	/// plus @. Any other field passes.
	/// </summary>
	bool checkRegexCompability(string val,string inpField)
	{
		if (string.IsNullOrEmpty(val))return false;

		if(inpField=="name" || inpField=="surname")
			return Regex.IsMatch(val, @"^[\p{L}]+$");

		if(inpField=="userName")
			return Regex.IsMatch(val,@"^[a-zA-Z0-9_.]*$");

		if(inpField == "email")
			return Regex.IsMatch (val, @"^[a-zA-Z0-9_.@]*$");
          
		return true;
	}

    bool checkFormData(userData data)
    {
        // Every failing rule sets result to false, but text keeps only the last failing message.
        // With type 1, a 3-character password and a 2-character username, only the username
        // message is shown.
        bool result = true;
        string text=string.Empty;

        if (data.source == "zenvono")
        {
            if (data.namesurname.Trim() == string.Empty)
            {
                Tools.Log("Ad Soyad boş geçilemez", true);
                text = "Ad Soyad alanı boş geçilemez.";
                result = false;
            }

            // The email check applies only for type 2. It matches the whole string, ignoring case.
            if (data.zenvono == 2 && !Regex.IsMatch(data.email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
            {
                Tools.Log("Mail adresi hatalı:" + data.email, true);
                text = "Uygun formatta bir mail adresi giriniz.";
                result = false;
            }

            if (data.password.Length < 6)
            {
                Tools.Log("Şifre minimum 6 karakter olmak zorundadır", true);
                text = "Şifre minimum 6 karakter olmak zorundadır.";
                result = false;
            }

            if (data.zenvono == 1 && data.username.Length < 4)
            {
                Tools.Log("Kullanıcı adı minimum 4 karakter olmak zorundadır", true);
                text = "Kullanıcı adı minimum 4 karakter olmak zorundadır.";
                result = false;
            }

        }
        else
        {
            // Social requests are checked only for an empty source or access token.
            if (data.source == string.Empty || data.access_token == string.Empty)
            {
                Tools.Log("Access token veya source eksik", true);
                text="Lütfen tekrar deneyiniz.";
                result = false;
            }
        }

        if(!result)
        {
			GUIManager.Instance.ShowMessage(text, "HATA", null, "Tamam", null, "iptal");
        }
        return result;
    }

    public void RegisterClick()
    {
        Tools.Log("click...", true);
        int day, month, year;
        // A birth field that is not a whole number stops here with a message, before any userData
        // is built.
        if (!int.TryParse(birthDay.text, out day) || !int.TryParse(birthMonth.text, out month) || !int.TryParse(birthYear.text, out year))
        {
            GUIManager.Instance.ShowMessage("Doğum tarihini rakamlarla giriniz.", "HATA", null, "Tamam", null, "iptal");
            return;
        }
        // namesurname joins the two fields with a space, so both empty gives " ", which the trim
        // in checkFormData treats as empty.
        newUserData = new userData
        {
            source = "zenvono",
            access_token = string.Empty,
            namesurname = nameInput.text +" "+ surname.text,
            gender = gender,
            birthDay = day,
            birthMonth = month,
            birthYear = year,
            password = password.text,
            zenvono = registerType,
            username = username.text,
            email = email.text
        };

        if (checkFormData(newUserData))
        {
            Tools.Log("kayıt için veri gönderiliyor...", true);
            GUIManager.Instance.ShowPreloader();
			HTTPController.instance.Register(newUserData,onRegister);
        }

       
    }

	private void onRegister(string data)
	{
		Tools.Log("zenvonoRegisterResult :" + data, true);
		// An empty or failed reply, or one without a status, parses to an empty status and ends
		// in the else branch, which hides the preloader.
		JSONNode node = JSON.Parse(data);
		// JSON.Parse is used without a null check here, unlike the Login callbacks, which test the
		// raw reply first.
		string status = node["status"].Value;

		if(status == "1")  //başarılı
		{
			Constants.username = node["username"].Value;
			Constants.loginData = node["login_state"].Value;

			Constants.loginState = LoginState.ZENVONO;

			// Uses the password from this request's userData; the preloader is not hidden on
			// success.
			GameManager.Instance.LoginSucceeded(Constants.username, LoginState.ZENVONO, newUserData.password);
		}
		else
		{
            GUIManager.Instance.HidePreloader();
            // Status "0" shows the server's error text as the dialog message.
            if (status == "0") //hata
			{
				string error = node["error"].Value;
				string source = node["source"].Value;
				Tools.Log("Kayıt başarısız", true);
				GUIManager.Instance.ShowMessage(error, "HATA", null, "Tamam", null, "iptal");
			}
			
		}

	}


    public void FBRegister()
    {
		if (FB.IsInitialized)
        {
			userData data = new userData
			{
				source = "facebook",
				access_token = AccessToken.CurrentAccessToken.TokenString
			};
        }
        else
        {
			Tools.LogError("FB init error", null, true);
        }

    }
	

    public void ReturnLoginScreen()
    {
    }
}

/// <summary>
/// Request body for HTTPController.Register and SocialLogin. The Facebook calls fill only source
/// and access_token. zenvono holds the registration type chosen with the toggle.
/// </summary>
public class userData
{
    public string source { get; set; }
	public string access_token { get; set; }
    public string namesurname { get; set; }
    public byte gender { get; set; }
    public int birthDay { get; set; }
    public int birthMonth { get; set; }
    public int birthYear { get; set; }
    public string password { get; set; }
    public byte zenvono { get; set; }
    public string username { get; set; }
    public string email { get; set; }
}
