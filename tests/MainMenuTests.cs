/*
 * Drives the main menu after a login and checks what each menu feature shows and does. Each test
 * gets a logged-in Play from LoggedIn, finds live components with Find, drives them through Run
 * commands (drag, call, set, wait) and polls the result with WaitUntil. WebApi.DailyBonus and the
 * Accounts store are static, so their values carry over into later logins. That is why the bonus
 * test puts DailyBonus back to zero in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// MainMenu, where every login lands: score, bonus, player count, rate gift, profile, taps, settings, support.
public class MainMenuTests
{
    /// <summary>
    /// Returns a Play that is already past the login, after a 0.1 s wait so the menu can settle
    /// before anything is asserted. The caller owns it and disposes it, as every test here does
    /// with using.
    /// </summary>
    static Play LoggedIn(string user)
    {
        Play play = new Play();
        play.Login(user);
        play.Run("wait 0.1");
        return play;
    }

    [Fact]
    public void DailyBonusShowsThenScoreCountsUp()
    {
        // Set before the login because the bonus is expected on arrival. It is reset in finally so
        // that other tests' logins do not get a bonus.
        WebApi.DailyBonus = 2500;
        try
        {
            using Play play = LoggedIn("bonususer");
            MainMenu menu = play.Find<MainMenu>();
            // Straight after the login the bonus panel is open and animating, and the score still
            // shows the starting 1000 without the bonus.
            Assert.True(menu.goDailybonus.activeSelf && menu.animDailyBonus.isPlaying);
            Assert.Equal("2500", menu.txtDailyBonus.text);
            Assert.Equal("1000", menu.scoreText.text);

            List<int> seen = new List<int>();
            // Records every score shown while polling until it reaches 1000 + 2500 = 3500. If the
            // score jumped in one step, seen would hold only 1000s and 3500.
            play.WaitUntil(() => { seen.Add(int.Parse(menu.scoreText.text)); return menu.scoreText.text == "3500"; });
            // A value strictly between the two proves that the score counts up instead of jumping.
            Assert.Contains(seen, score => score > 1000 && score < 3500);
            Assert.False(menu.goDailybonus.activeSelf);
        }
        finally
        {
            WebApi.DailyBonus = 0;
        }
    }

    [Fact]
    public async Task PlayerCountAsksTheApiAtMostOnceAMinute()
    {
        using Play play = LoggedIn("countuser");
        MainMenu menu = play.Find<MainMenu>();
        // Only this user is online at first.
        play.WaitUntil(() => menu.playerCount.text == "1 KİŞİ");

        // A second account logs in over HTTP behind the client's back, so the server now counts
        // two while the client has not asked again.
        Accounts.Add(WebApi.NewAccount("other", "secret1", false));
        await new HttpClient().GetStringAsync("http://127.0.0.1:" + play.Server.HttpPort + "/initialData.php?loginState=other");

        // Thirty seconds later the label still shows the old count, so the client has not re-asked
        // yet. The next check relies on the WaitUntil timeout to cover the following poll.
        play.Run("wait 30");
        Assert.Equal("1 KİŞİ", menu.playerCount.text);
        play.WaitUntil(() => menu.playerCount.text == "2 KİŞİ");
    }

    [Fact]
    public void RateGiftIsOfferedOnceAndOpensTheRateLink()
    {
        using Play play = LoggedIn("rateuser");
        // The rate prompt appears on its own some time after the login, with no action from the
        // user.
        play.WaitUntil(() => play.Dialog() == "Oyunumuzu beğendiyseniz bizi değerlendirin!");

        // Accepting the dialog opens the rate link.
        play.Run("call UICustomDialog.OnClickedDialogButton true");
        Assert.Equal(WebApi.RateUsUrl, Application.lastOpenedURL);

        // A drag that starts and ends on the same button is a tap. Here it opens the tables scene.
        play.Run("drag btnMasalar btnMasalar");
        play.WaitUntil(() => play.Scene == "TablesMenu");
        // After a second in the new scene the prompt has not come back, which shows it is offered
        // only once.
        play.Run("wait 1");
        Assert.DoesNotContain("değerlendirin", play.Show());
    }

    [Fact]
    public void OwnProfileShowsStatsAndOwnButtons()
    {
        // The account and its stats exist before the login, so the profile shows them. The points
        // stay at the default 1000 seen in the other tests.
        Account account = Accounts.Add(WebApi.NewAccount("profileuser", "secret1", false));
        (account.Won, account.Lost, account.Abandoned) = (3, 2, 1);
        using Play play = LoggedIn("profileuser");

        play.Run("drag btnProfil btnProfil");

        ProfilePopup popup = play.Find<ProfilePopup>();
        Assert.Equal(new[] { "profileuser", "1000", "3", "2", "1" },
            new[] { popup.isimText.text, popup.puanText.text, popup.kazandiText.text, popup.kaybettiText.text, popup.kactiText.text });
        // By default the word filter is on and the other two filter choices are off.
        Assert.True(popup.tglKelimeEngelle.isOn && !popup.tglEngellemeYok.isOn && !popup.tglCumleEngelle.isOn);
        Assert.Equal("Engelle", popup.EngelleButtonText.text);
        // On one's own profile the own-profile panel and the rooms and packages buttons show. The
        // super-nick button stays hidden for this account.
        Assert.True(popup.pnlMyProfile.activeSelf && !popup.pnlOtherUsersProfile.activeSelf && !popup.btnSuperNick.gameObject.activeSelf
            && popup.btnOdalarim.gameObject.activeSelf && popup.btnPaketlerim.gameObject.activeSelf);
    }

    [Fact]
    public void TapsCallTheirButtonsAndDragsCallNothing()
    {
        using Play play = LoggedIn("tapuser");
        MainMenu menu = play.Find<MainMenu>();

        // A tap on the notifications button opens the tooltip.
        play.Run("drag btnBildirimler btnBildirimler");
        Assert.True(menu.goToolTip.activeSelf);

        // A release 200 pixels away is a drag: it turns the menu and snaps it to the next item.
        play.Run("drag btnMasalar btnMasaKur");
        // The drag neither opens the table-setup panel nor leaves the scene.
        Assert.False(menu.goMasaKur.activeSelf);
        Assert.Equal("MainMenu", play.Scene);
        // One step right turns the carousel to 60 degrees.
        play.WaitUntil(() => Mathf.Abs(menu.parallaxMenu.transform.rotation.eulerAngles.y - 60f) < 0.5f);
        // The child nearest the camera, with the largest z, is the item now in front, and it is
        // scaled to 0.95.
        Transform front = menu.parallaxMenu.transform.Cast<Transform>().OrderBy(t => t.position.z).Last();
        Assert.Equal("Item5", front.name);
        Assert.Equal(0.95f, front.localScale.x, 2);
        // One more to the right, then a fast swipe 600 pixels left, past the start: it snaps to
        // the nearest item on the far side, 300 degrees, having passed three items back.
        play.Run("drag btnMasalar btnMasaKur");
        play.WaitUntil(() => Mathf.Abs(menu.parallaxMenu.transform.rotation.eulerAngles.y - 120f) < 0.5f);
        play.Run("drag btnBildirimler btnMasaKur");
        // The long swipe takes more time, so the wait is given 10 seconds.
        play.WaitUntil(() => Mathf.Abs(menu.parallaxMenu.transform.rotation.eulerAngles.y - 300f) < 0.5f, 10);
        Assert.Equal((5, 1), (menu.parallaxMenu.currentItem, menu.parallaxMenu.index));

        // Once the menu is made unmovable (after 0.3 s), a drag turns it no more.
        play.Run("call MainMenu.ToggleMenuMovable false");
        // The flag is still true right after the call and only turns false after the delay, so the
        // test waits for it.
        Assert.True(menu.isMenuMovable);
        play.WaitUntil(() => !menu.isMenuMovable);
        play.Run("drag btnMasalar btnMasaKur", "wait 2");
        // With the menu unmovable, the angle stays at exactly 300.
        Assert.Equal(300f, menu.parallaxMenu.transform.rotation.eulerAngles.y, 0);

        // Taps still work while the menu is unmovable: the setup panel opens, and the tables
        // button still changes scene.
        play.Run("drag btnMasaKur btnMasaKur");
        Assert.True(menu.goMasaKur.activeSelf);
        play.Run("drag btnMasalar btnMasalar");
        play.WaitUntil(() => play.Scene == "TablesMenu");
    }

    [Fact]
    public void SettingsAreKeptAndChangingTheLoginLogsOut()
    {
        using Play play = LoggedIn("settingsuser");
        // The 0.2 s wait lets the settings panel open before its toggles are read.
        play.Run("call UISettings.OpenSettings", "wait 0.2");
        UISettings settings = play.Find<UISettings>();
        // For a fresh account login, the account-login toggle is on, the guest toggle is off and
        // sound is off.
        Assert.True(settings.tglZenvonoConnect.isOn && !settings.tglGuestConnect.isOn && !settings.tglSound.isOn);

        // Each toggle is set first and then its handler is called, and it is the handler that
        // keeps the choice.
        play.Run("set UISettings.tglSound.isOn true", "call UISettings.OnToggleClickedSounds",
            "set UISettings.tglDeclineTheInvite.isOn true", "call UISettings.OnToggleClickedDeclineTheInvites",
            "set UISettings.tglChat.isOn true", "call UISettings.OnToggleClickedChatClose");
        // Switching the guest toggle needs no handler call: the change alone logs out to the login
        // scene and removes the saved username.
        play.Run("set UISettings.tglGuestConnect.isOn true");
        play.WaitUntil(() => play.Scene == "LoginMenu");
        Assert.False(PlayerPrefs.HasKey("ZenvonoUsername"));

        // Logging in again with the password shows that the three choices made before the logout
        // were kept.
        play.Login("settingsuser", "secret1");
        play.Run("call UISettings.OpenSettings", "wait 0.2");
        settings = play.Find<UISettings>();
        Assert.True(settings.tglSound.isOn && settings.tglDeclineTheInvite.isOn && settings.tglChat.isOn);
        // The rate gift is not offered after a logout.
        Assert.DoesNotContain("değerlendirin", play.Show());
    }

    [Fact]
    public void SupportFormChecksTextAndReportsTheApiAnswer()
    {
        using Play play = LoggedIn("supportuser");
        // Sending the form with no text opens a dialog at once.
        play.Run("call UINotifications.Open", "call UINotifications.SendComplaintClicked");
        Assert.Equal("Lütfen şikayetinizi kısaca yazınız.", play.Dialog());

        // Text made only of spaces gets a different, later answer, so the check ignores blanks.
        play.Find<UINotifications>().inputComplaintText.text = "   ";
        play.Run("call UINotifications.SendComplaintClicked");
        play.WaitUntil(() => play.Dialog() == "Şikayet metni boş.");

        // The set command takes the rest of the line, spaces included, as the value.
        play.Run("set UINotifications.inputComplaintText.text oyun donuyor", "call UINotifications.SendComplaintClicked");
        play.WaitUntil(() => play.Dialog() == "Şikayetiniz oluşturuldu. En kısa sürede ilgilenilecektir.");
        // After the answer to a successful send, the form is gone.
        Assert.Null(play.Find<UINotifications>());
    }
}
