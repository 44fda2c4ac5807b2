/*
 * Checks parts of the game away from the table's rules. These are the first-start round, the shop
 * tabs, sound effects and muting, scene fades, tooltips, dialogs, and a sample scene that reads
 * the local database. Most tests either start as a guest in MainMenu through AsGuestInMainMenu or
 * take a bare Play at LoginMenu. They press buttons with command lines and check the screen dump,
 * live components, or counts of live objects by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// First round, shop, sounds, fades, tooltips and dialogs, and the local database sample.
public class ExtrasTests
{
    static Play AsGuestInMainMenu()
    {
        Play play = new Play();
        play.Server.Rooms.DelayScale = 0.5;
        play.Login(null);
        return play;
    }

    [Fact]
    public void FirstStartPlaysAsGuestAndLeavingAsksToRegister()
    {
        // With firstStart, no saved login state is written, so the game starts its first round on
        // its own, as a guest.
        using var play = new Play(firstStart: true);
        play.Server.Rooms.DelayScale = 0.1;
        // Game time keeps to real time here: the first round gives up after ten game seconds
        // without a table, which a cold start of the process could pass at full speed.
        EngineHost.RealSleepPerFrameMs = 50;
        play.WaitUntil(() => play.Scene == "Game" && Constants.tableData != null);
        Assert.True(Constants.profile.isGuest());

        // Leaving before the first hand is over asks the guest to register. Confirming goes to
        // LoginMenu and clears the first-round flag.
        play.Run("drag btnLeave btnLeave");
        play.WaitForText("txtMessage: İlk eli tamamlamadan oyundan çıkmak ve gerçek oyuncularla oynamak için üye olmak");
        play.Run("call UICustomDialog.OnClickedDialogButton true");
        play.WaitUntil(() => play.Scene == "LoginMenu");
        Assert.False(Constants.isFirstRound);
    }

    [Fact]
    public void FirstRoundWithoutGameReportsAndReturnsToLogin()
    {
        using var play = new Play(firstStart: true);
        // With the room server stopped, no table can come. The first round gives up, sends support
        // a message containing the unreachable-server text, and returns to login.
        play.Server.Rooms.Stop();

        play.WaitUntil(() => play.Scene == "LoginMenu" && play.Server.Web.SupportMails.Any(m => m.Contains("Servera ulasilamiyor.")));
        Assert.False(Constants.isFirstRound);
    }

    [Fact]
    public void ShopTabsSwitchShowTheTemplatesAndAreRemembered()
    {
        using var play = AsGuestInMainMenu();

        play.Run("call MainMenu.openBuyNow");
        Assert.Contains("PacketContainer/packet_super/txtTitle: Süper Paket", play.Show());
        // The points tab is chosen, then the shop is closed and reopened. It comes back on points,
        // with the packets gone, so the chosen tab outlives a close.
        play.Run("set UIBuyNow.tglPoint.isOn true", "call MainMenu.closeBuyNow", "call MainMenu.openBuyNow");

        string screen = play.Show();
        Assert.Contains("textMainTitle: Mağaza", screen);
        Assert.Contains("points_5000/txtDescription: Hesabınıza 5.000 puan eklenir.\nMainMenu/UIBuyNow/PointContainer/points_5000/txtState: Satın al\n", screen);
        Assert.DoesNotContain("PacketContainer", screen);
    }

    [Fact]
    public void SoundsPlayOnEventsUnlessMuted()
    {
        using var play = AsGuestInMainMenu();
        play.Run("call MainMenu.OnHemenOynaPressed");
        play.WaitUntil(() => play.Scene == "Game" && play.Find<AudioSource>() != null);
        var played = play.Find<AudioSource>().oneShots;
        // The new-board sound is awaited before muting, so the mute comes after the table's
        // opening sound.
        play.WaitUntil(() => played.Any(c => c.name == "NewBoardSound"));

        // The sound toggle flips MuteEffect to 1. By the time the game is Playing, no desk bell
        // has been recorded.
        play.Run("call UISettingsInGame.OnToggleClickedSounds");
        Assert.Equal(1, PlayerPrefs.GetInt("MuteEffect"));
        play.WaitUntil(() => BoardManager.GetGameModel().state == GameModel.GameStatus.Playing);
        Assert.DoesNotContain(played, c => c.name == "Deskbell");

        // A second toggle unmutes, after which the drop sound gets played.
        play.Run("call UISettingsInGame.OnToggleClickedSounds");
        play.WaitUntil(() => played.Any(c => c.name == "DropSound"));
    }

    [Fact]
    public void TransitionFadesOutLoadsByIndexAndGoesBack()
    {
        using var play = AsGuestInMainMenu();
        // Waits for MainMenu's fade-in to end, so the transition below starts from a clear screen.
        play.WaitUntil(() => !play.Find<TransitionManager>().fader.enabled);

        play.Run("call TransitionManager.Transition 2");
        // Right after the call, the scene is still MainMenu with the fader partly dark: the
        // fade-out comes before loading build index 2, TablesMenu.
        Assert.True(play.Scene == "MainMenu" && play.Find<TransitionManager>().fader.color.a > 0f);
        play.WaitUntil(() => play.Scene == "TablesMenu");
        play.WaitUntil(() => !play.Find<TransitionManager>().fader.enabled);

        // Back to MainMenu, which SceneLoader opened.
        play.Run("call TransitionManager.TransitionBack");
        play.WaitUntil(() => play.Scene == "MainMenu");
    }

    /// <summary>
    /// Counts live objects with that name. The null check skips objects that have been destroyed.
    /// </summary>
    static int Count(string name) => EngineHost.AllObjects.Count(o => o != null && o.name == name);

    [Fact]
    public void OneToolTipAtATime()
    {
        using var play = new Play();

        // Two tooltip calls and a contact tooltip leave a single tooltip and no contact one,
        // because a showing tooltip blocks the others.
        play.Run("call GUIManager.ShowToolTipSoon @LoginMenu", "call GUIManager.ShowToolTipSoon @LoginMenu", "call GUIManager.ShowToolTipContanct @LoginMenu");
        Assert.Equal(1, Count("goToolTip(Clone)"));
        Assert.Equal(0, Count("goToolTipContact(Clone)"));

        // Once the deactivator count is back to 0, the contact tooltip can show.
        play.WaitUntil(() => ToolTipBoxDeactivator.count == 0);
        play.Run("call GUIManager.ShowToolTipContanct @LoginMenu");
        Assert.Equal(1, Count("goToolTipContact(Clone)"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void InstantMessageIsShownUnderItsParentAndGoesAfterEitherButton(bool ok)
    {
        using var play = new Play();

        // The @ argument names the parent, and the dialog appears under LoginPanel.
        play.Run("call GUIManager.ShowInstantMessage @LoginPanel Merhaba Selam null");
        Assert.Contains("LoginMenu/LoginPanel/Dialog(Clone)/txtMessage: Merhaba", play.Show());

        // Either answer, followed by 0.1 seconds of frames, removes the dialog.
        play.Run("call UICustomDialog.OnClickedDialogButton " + ok, "wait 0.1");
        Assert.Equal(0, Count("Dialog(Clone)"));
    }

    [Theory]
    [InlineData(5, "Mızrak")]
    [InlineData(4, "No record found")]
    public void SimpleTableListsTheWeaponsAndTheFirstAboveFour(int weaponId, string first)
    {
        using var play = new Play();
        GameManager.Instance.dbManager.Execute("INSERT INTO WeaponType VALUES (1, 'Uzun')");
        // The weapon gets the test's id. Id 5 is the first record above 4; with id 4 no record is
        // above 4, so the sample prints its no-record text.
        GameManager.Instance.dbManager.Execute("INSERT INTO Weapon VALUES (?, 'Mızrak', 7, 3, 4, 1)", weaponId);

        play.Run("call SceneManager.LoadScene SimpleTable");

        play.WaitForText(@"outputText: Weapons\n\nName: 'Mızrak' Damage:7 Cost:3 Weight:4 Type:Uzun\n\nFirst record where the WeaponID > 4: " + first + @"\n");
    }
}
