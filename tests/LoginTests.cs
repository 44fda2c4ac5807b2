/*
 * Exercises the ways through the LoginMenu scene: portal login, guest login, Facebook login with a
 * known or a new token, and registration with its form checks. It also covers failed API answers,
 * panel switching, and the start-up version and network checks. Some tests set shared statics
 * before a Play starts, such as FB.TestToken, WebApi.ErrorPage, WebApi.Version and
 * Application.internetReachability. They restore them in finally blocks, because later tests in
 * the process read them. The LoginPlay extensions read the current dialog message and find a live
 * preloader.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// The LoginMenu scene's ways in, each ending in MainMenu with the player's profile.
public class LoginTests
{
    [Fact]
    public void PortalLoginReachesMainMenuWithNickAndScore()
    {
        using var play = new Play();
        Accounts.Add(WebApi.NewAccount("alice", "secret1", false));

        play.Login("alice", "secret1");

        // The new account's score shows as 1000 once its profile has loaded.
        play.WaitUntil(() => play.Find<MainMenu>().scoreText.text == "1000");
        Assert.Equal("alice", play.Find<MainMenu>().usernameText.text);
        Assert.Equal(LoginState.ZENVONO, GameManager.Instance.LastLoginState);
        Assert.Equal("alice", Constants.loginData);
    }

    [Fact]
    public void PortalLoginFailuresShowTheirMessage()
    {
        using var play = new Play();
        Accounts.Add(WebApi.NewAccount("alice", "secret1", false));
        // A saved username that a failed login has to remove.
        PlayerPrefs.SetString("ZenvonoUsername", "alice");

        play.Run("call Login.LoginPressed");
        // With both fields empty, the dialog appears right after the press, with no frames run.
        Assert.Equal("Kullanıcı adı ve şifre giriniz", play.Dialog());

        play.Run("set Login.username.text alice", "set Login.password.text wrong");
        // Pressing directly, not through a command, lets the next line see the preloader up while
        // the request is pending.
        play.Find<Login>().LoginPressed();
        Assert.NotNull(play.Preloader());
        // The wrong password gives its message, the preloader goes away again, and the saved
        // username is gone.
        play.WaitUntil(() => play.Dialog().StartsWith("Hatalı üye adı ve/veya şifre!"));
        play.WaitUntil(() => play.Preloader() == null);
        Assert.False(PlayerPrefs.HasKey("ZenvonoUsername"));

        // ForgotPasswordPressed opens the address it is given.
        play.Run("call Login.ForgotPasswordPressed http://game.example/forgot");
        Assert.Equal("http://game.example/forgot", Application.lastOpenedURL);
    }

    [Fact]
    public void GuestLoginReachesMainMenuAsMisafir()
    {
        using var play = new Play();

        play.Run("call Login.GuestLoginPressed");
        play.WaitUntil(() => play.Scene == "MainMenu");

        // The guest's username carries a prefix; the digits after it appear in MainMenu after
        // "misafir ".
        string number = Constants.profile.un.Substring("mymobile_".Length);
        play.WaitUntil(() => play.Find<MainMenu>().usernameText.text == "misafir " + number);
    }

    // A token the API knows logs in; status 0 registers the token and then logs in.
    [Theory]
    [InlineData("fb-known-token", "fbuser")]
    [InlineData("fb-new-token", "facebook_")]
    public void FacebookLoginReachesMainMenu(string token, string username)
    {
        // fbuser holds the known token. A new token has no account, so it registers as a facebook_
        // user first.
        Accounts.Add(WebApi.NewAccount("fbuser", string.Empty, false)).FacebookToken = "fb-known-token";
        FB.TestToken = token;
        try
        {
            using var play = new Play();
            // The first press only initialises the SDK; the second press logs in.
            play.Run("call Login.FBLoginPressed");
            Assert.True(GameManager.isFbInited);

            play.Run("call Login.FBLoginPressed");
            play.WaitUntil(() => play.Scene == "MainMenu");

            Assert.StartsWith(username, play.Find<MainMenu>().usernameText.text);
            Assert.Equal(LoginState.FACEBOOK, GameManager.Instance.LastLoginState);
        }
        finally
        {
            // Clearing the token and logging out keeps later tests from inheriting this login.
            FB.TestToken = null;
            FB.LogOut();
        }
    }

    // user is the username (type 1) or the e-mail address (type 2).
    [Theory]
    [InlineData("", 1, "abcd", "123456", "Ad Soyad alanı boş geçilemez.")]
    [InlineData("Ali", 2, "bad@", "123456", "Uygun formatta bir mail adresi giriniz.")]
    [InlineData("Ali", 1, "abcd", "12345", "Şifre minimum 6 karakter olmak zorundadır.")]
    [InlineData("Ali", 1, "abc", "123456", "Kullanıcı adı minimum 4 karakter olmak zorundadır.")]
    [InlineData("Ali", 1, "alice", "123456", "Bu kullanıcı adı zaten alınmış.")]
    [InlineData("Ali", 1, "abcd", "123456", "Doğum tarihini rakamlarla giriniz.", "")]
    public void RegistrationRefusesBadForms(string name, int type, string user, string password, string message, string day = "1")
    {
        using var play = new Play();
        Accounts.Add(WebApi.NewAccount("alice", "secret1", false));
        // user fills both the username and the e-mail fields, and the type toggle picks which one
        // is used. Each row has a single fault, and day defaults to "1" so only the last row has a
        // bad birth date.
        play.Run("call Login.OpenRegisterPanel", "call Register.zenvonoRegisterTypeToggleChanged " + type,
            "set Register.nameInput.text " + name, "set Register.surname.text " + name, "set Register.username.text " + user,
            "set Register.email.text " + user, "set Register.password.text " + password, "set Register.birthDay.text " + day,
            "call Register.RegisterClick");

        // Each refusal shows its own message and leaves no preloader up, including the
        // taken-username row that the API answers.
        play.WaitUntil(() => play.Dialog() == message);
        Assert.Null(play.Preloader());
    }

    // The web API answering an empty body or an error page: each way in hides its preloader again.
    [Theory]
    [InlineData("", "call Login.GuestLoginPressed")]
    [InlineData("", "call Register.RegisterClick")]
    [InlineData("<b>Fatal error</b>", "call Login.LoginPressed")]
    [InlineData("<b>Fatal error</b>", "call Login.FBLoginPressed")]
    public void FailedAnswerHidesThePreloader(string reply, string press)
    {
        FB.TestToken = "fb-known-token";
        try
        {
            using var play = new Play();
            play.Run("call GameManager.SetFBInit", "set Login.username.text alice", "set Login.password.text secret1",
                "call Login.OpenRegisterPanel", "set Register.nameInput.text Ali", "set Register.username.text newplayer",
                "set Register.password.text secret1");
            // Set after the form is filled, so only the press under test meets the empty or error
            // reply.
            WebApi.ErrorPage = reply;

            play.Run(press);

            // Whether the reply is empty or an error page, every way in must hide its preloader
            // within ten seconds.
            play.WaitUntil(() => play.Preloader() == null, 10);
        }
        finally
        {
            WebApi.ErrorPage = null;
            FB.TestToken = null;
            FB.LogOut();
        }
    }

    [Fact]
    public void RegistrationPanelsSwitchAndAGoodFormLogsIn()
    {
        using var play = new Play();
        Login login = play.Find<Login>();
        // Which of the login, portal login and register panels are shown, after each call.
        foreach (var (call, shown) in new[] { ("OpenZenvonoLoginPanel", "010"), ("OpenRegisterPanel", "001"),
            ("CloseRegisterPanel", "010"), ("OpenLoginPanel", "100"), ("changeScreen false", "001") })
        {
            play.Run("call Login." + call);
            // The flags are the login, portal login and register panels, in that order. Prefixing
            // the call name makes a failure show which step went wrong.
            Assert.Equal(call + shown, call + string.Concat(new[] { login.goLoginPanel, login.goZenvonoLoginPanel, login.goRegister }.Select(g => g.activeSelf ? 1 : 0)));
        }

        Register register = play.Find<Register>();
        play.Run("call Register.zenvonoRegisterTypeToggleChanged 2");
        // Type 2 shows the e-mail field and hides the username field.
        Assert.True(register.goEmail.activeSelf && !register.goUsername.activeSelf);
        play.Run("call Register.zenvonoRegisterTypeToggleChanged 1", "call Register.GenderToggleChanged 2",
            "set Register.nameInput.text Ali1", "set Register.surname.text Veli",
            "set Register.username.text newplayer!", "set Register.password.text secret1");
        // Digits are dropped from the name and punctuation from the username, so "Ali1" and
        // "newplayer!" end up as "Ali" and "newplayer".
        Assert.Equal("Ali newplayer", register.nameInput.text + " " + register.username.text);

        play.Run("call Register.RegisterClick");
        play.WaitUntil(() => play.Scene == "MainMenu" && play.Find<MainMenu>().usernameText.text == "newplayer");
        // A good form creates the account with the typed password and goes on to MainMenu.
        Assert.Equal("secret1", Accounts.Find("newplayer").Password);
    }

    // Login.Start: a newer version on the API asks for an update; no network shows a message.
    [Theory]
    [InlineData("9.9", NetworkReachability.ReachableViaLocalAreaNetwork, "Oyunun yeni bir sürümü var. Lütfen güncelleyiniz.")]
    [InlineData("1.421", NetworkReachability.NotReachable, "İnternet bağlantınızı kontrol ediniz.")]
    public void StartChecksVersionAndNetwork(string version, NetworkReachability network, string message)
    {
        WebApi.Version = version;
        Application.internetReachability = network;
        try
        {
            using var play = new Play();
            // The label always shows the build's 1.421, whatever the API reports. Then a newer API
            // version asks for an update, and no network shows its own message.
            Assert.Equal("V 1.421", play.Find<Login>().txtVersion.text);
            play.WaitUntil(() => play.Dialog() == message);
        }
        finally
        {
            WebApi.Version = "1.421";
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}

/// <summary>
/// Extension helpers that read LoginMenu's dialog and preloader from a Play.
/// </summary>
static class LoginPlay
{
    // The message of the scene's dialog, or "" when it is hidden.
    public static string Dialog(this Play play)
    {
        UICustomDialog dialog = play.Find<UICustomDialog>();
        return dialog == null ? string.Empty : dialog.txtMessage.text;
    }

    /// <summary>
    /// Only an active preloader counts, so a hidden one reads as null.
    /// </summary>
    public static GameObject Preloader(this Play play)
        => EngineHost.AllObjects.FirstOrDefault(o => o.name == "Preloader(Clone)" && o.activeInHierarchy && o != null);
}
