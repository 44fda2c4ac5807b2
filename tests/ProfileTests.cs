/*
 * Checks the profile popup for another player and for oneself: stats and avatar, the chat filter
 * choice, blocking, the super nick, packages, private rooms and complaints. Member resets a test
 * account to no nick, no package expiries and no private rooms. AtTableWithProfile seats a second
 * client, a RoomPerson for mehmet13, at the table and opens his profile from his seat. Server-side
 * effects are read back from play.Server.Rooms, and popup contents from the screen text that Show
 * returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// ayse13 and mehmet13's profiles, through the profile popup.
public class ProfileTests
{
    /// <summary>
    /// Clears only the nick, the expiries and the private rooms. AtTableWithProfile calls this
    /// again on mehmet13, and the points and stats set earlier still show, which the first test
    /// relies on.
    /// </summary>
    static Account Member(string username)
    {
        Account account = Accounts.Add(WebApi.NewAccount(username, "secret1", false));
        account.Nick = account.SuperExpire = account.PaidExpire = string.Empty;
        account.PrivateRooms.Clear();
        return account;
    }

    // Logs in (null: a guest) and plays now; mehmet13 sits down and his seat opens his profile.
    static RoomPerson AtTableWithProfile(Play play, string user)
    {
        play.Server.Rooms.DelayScale = 0.1;
        Member("mehmet13");
        play.Login(user);
        play.PlayNow();
        RoomPerson client = new RoomPerson(play, "mehmet13");
        client.SitAtTheGamesTable();
        string seat = null;
        // Scans the screen text for the seat line ending in mehmet13's name. The assignment inside
        // the lambda keeps the line that was found.
        play.WaitUntil(() => (seat = play.Show().Split('\n').FirstOrDefault(l => l.EndsWith("/usernameText: mehmet13"))) != null);
        // The character right after SeatView in that line is the seat number passed to the profile
        // button.
        play.Run("call BoardManager.OnProfileButtonPressed " + seat.Split("SeatView")[1][0]);
        play.WaitForText("ProfilePopup/isimText: mehmet13");
        return client;
    }

    static RoomPerson InTablesMenuWithOther(Play play)
    {
        // Both accounts are reset with Member. mehmet13 joins as a second client in the menus
        // without taking a seat.
        play.Login(Member("ayse13").Username);
        play.GoToTables();
        return new RoomPerson(play, Member("mehmet13").Username);
    }

    [Fact]
    public void SeatOpensAnotherPlayersProfile()
    {
        using var play = new Play();
        Account other = Member("mehmet13");
        other.Points = 1234; other.Won = 3; other.Lost = 2; other.Abandoned = 1; other.Avatar = "5";

        using RoomPerson client = AtTableWithProfile(play, Member("ayse13").Username);

        // The popup under GameHud shows the points, wins, losses and abandons in this order.
        Assert.Contains("puanText: 1234\nGameHud/ProfilePopup/kazandiText: 3\nGameHud/ProfilePopup/kaybettiText: 2\nGameHud/ProfilePopup/kactiText: 1\n", play.Show());
        // The avatar value 5 loads the sprite Avatars/av5.
        Assert.Same(Resources.Load<Sprite>("Avatars/av5"), play.Find<ProfilePopup>().avatarImage.sprite);
    }

    [Fact]
    public void ProfileAnswerInTheMenusOpensTheMenuPopup()
    {
        using var play = new Play();
        using RoomPerson client = InTablesMenuWithOther(play);

        // When the profile answer arrives in the tables menu, it opens that menu's popup instead
        // of the game HUD's.
        play.Run("call SocketController.mInstance.SendProfileRequest mehmet13");

        play.WaitForText("TablesMenu/ProfilePopup/isimText: mehmet13");
    }

    [Theory]
    [InlineData(1, "ah tahtakurusu")]
    [InlineData(3, "*** *** ***")]
    public void SwearFilterChoiceAppliesToIncomingChat(int choice, string shown)
    {
        using var play = new Play();
        using RoomPerson client = InTablesMenuWithOther(play);
        // mehmet13 is given a social package, and the filter list is set to the single word used
        // in the message.
        Accounts.Find("mehmet13").Grant("social", 30);
        Pattern.patt = new[] { "tahtakurusu" };

        // Choice 1 leaves the incoming message as it is. Choice 3 shows the masked text.
        play.Run("call TablesMenu.OnProfilePressed", "call ProfilePopup.radioButtonClicked " + choice);
        client.Send(Cmd.SEND_GET_CHAT_MESSAGE, "1;-1;mehmet13;1;;0;-;ah tahtakurusu");

        // Waits for the first chat entry and reads the last one.
        play.WaitUntil(() => Constants.allChats.Count > 0);
        Assert.Equal(shown, Constants.allChats.Last().chatMessage);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BlockTogglesTheIgnoreListAndTellsTheServerForPaidMembers(bool paid)
    {
        using var play = new Play();
        Account account = Member("ayse13");
        if (paid)
            account.Grant("social", 30);
        using RoomPerson client = AtTableWithProfile(play, "ayse13");

        // Each click flips the button text and the local ignore list straight away.
        play.Run("call ProfilePopup.ignorePlayerClicked");
        Assert.Contains("EngelleButtonText: Engeli Kaldır", play.Show());
        Assert.True(Constants.profile.isIgnoredPlayer("mehmet13"));
        // The server records the block only for a paid member.
        play.WaitUntil(() => play.Server.Rooms.Ignores("ayse13", "mehmet13") == paid);

        play.Run("call ProfilePopup.ignorePlayerClicked");
        Assert.Contains("EngelleButtonText: Engelle\n", play.Show());
        Assert.False(Constants.profile.isIgnoredPlayer("mehmet13"));
        // After unblocking, the server holds no block in either case.
        play.WaitUntil(() => !play.Server.Rooms.Ignores("ayse13", "mehmet13"));
    }

    /// <summary>
    /// Logs in and opens one's own profile from the main menu. The caller disposes the returned
    /// Play.
    /// </summary>
    static Play WithOwnProfile(Account account)
    {
        Play play = new Play();
        play.Login(account.Username);
        play.Run("call MainMenu.OnProfilePressed");
        return play;
    }

    [Fact]
    public void SuperNickIsCheckedSavedThenTurnedOff()
    {
        Account account = Member("ayse13");
        account.Grant("super", 30);
        using var play = WithOwnProfile(account);
        Assert.True(play.Find<ProfilePopup>().btnSuperNick.gameObject.activeSelf);
        // The first edit call opens the nick editor and the second submits the text.
        const string edit = "call ProfilePopup.ClickSuperNickEdit", nick = "set ProfilePopup.inputSuperNick.text ";

        play.Run(edit, nick + "abc", edit);
        // Three characters are fewer than the minimum of 4.
        play.WaitForText("txtMessage: Rumuz en az 4 en fazla 32 karakter olmalıdır.");
        play.Run(nick + "Kral 1!", edit);
        // The space and the ! are refused.
        play.WaitForText("txtMessage: Rumuzunuz alfabe karakterleri dışındaki");
        play.Run(nick + "Kral_1", edit);
        // An accepted nick replaces the username in the popup and is saved on the account.
        play.WaitForText("ProfilePopup/isimText: Kral_1");
        Assert.Equal("Kral_1", account.Nick);

        // Submitting an empty nick turns the nick off: the username shows again and the account's
        // nick is empty.
        play.Run(edit, nick, edit);
        play.WaitForText("ProfilePopup/isimText: ayse13");
        Assert.Equal(string.Empty, account.Nick);
    }

    [Fact]
    public void SuperNickWithoutTheSuperPackageIsRefusedByTheServer()
    {
        Account account = Member("ayse13");
        account.Grant("social", 30);
        using var play = WithOwnProfile(account);

        // With a social package only, the client still sends the nick, and the server refuses it.
        play.Run("call ProfilePopup.ClickSuperNickEdit", "set ProfilePopup.inputSuperNick.text Kral_1", "call ProfilePopup.ClickSuperNickEdit");

        play.WaitForText("txtMessage: Süper rumuz için süper paket sahibi olmalısınız.");
        Assert.Equal(string.Empty, account.Nick);
    }

    [Fact]
    public void PackagesAndPrivateRoomsAreListedThenClosed()
    {
        Account account = Member("ayse13");
        account.Grant("super", 30); account.Grant("social", 30);
        account.PrivateRooms.Add("Dostlar");
        using var play = WithOwnProfile(account);

        play.Run("call ProfilePopup.ClickPackets");
        string screen = play.Show();
        Assert.Contains("txtPacketName: Süper Paket", screen);
        Assert.Contains("txtPacketName: Sosyal Paket", screen);
        // The expiry text shown is the account's SuperExpire, which Grant set.
        Assert.Contains("txtExpireDate: " + account.SuperExpire, screen);
        play.Run("call ProfilePopup.ClosePacketList", "call ProfilePopup.GetPrivateRoom");
        // Closing the package list removes its items before the room list opens.
        Assert.DoesNotContain("PacketListItem", play.Show());

        play.WaitForText("PrivateRoomListItem(Clone)/txtRoomName: Dostlar");
        play.Run("call ProfilePopup.ClosePrivateRoomList");
        Assert.DoesNotContain("Dostlar", play.Show());
        // With both lists closed, the filter section is visible again.
        Assert.True(play.Find<ProfilePopup>().goKufurFiltresi.activeSelf);
    }

    [Theory]
    [InlineData("ClickPackets", "Satın alınmış bir paketiniz bulunmamaktadır.")]
    [InlineData("GetPrivateRoom", "Erişiminiz olan özel bir oda bulunmamaktadır.")]
    public void NoPackageOrPrivateRoomIsSaid(string button, string message)
    {
        // A fresh Member has neither packages nor private rooms, so each button only shows its
        // message.
        using var play = WithOwnProfile(Member("ayse13"));

        play.Run("call ProfilePopup." + button);

        play.WaitForText("txtMessage: " + message);
    }

    const string Complain = "call ProfilePopup.OnClickSikayet @GameHud";

    [Fact]
    public void ComplaintNeedsTextReachesTheServerAndStopsAtTheLimit()
    {
        using var play = new Play();
        using RoomPerson client = AtTableWithProfile(play, Member("ayse13").Username);
        // The count starts at 9, so after one accepted complaint the next attempt hits the limit.
        // The first send has no text and is refused.
        play.Run("set Constants.complaintCount 9", Complain, "call UISikayet.SendSikayet");
        play.WaitForText("txtMessage: Lütfen şikayetinizi kısaca yazınız.");

        play.Run("set UISikayet.inputSikayet.text kufur etti", "call UISikayet.SendSikayet");
        play.WaitForText("txtMessage: Şikayet kaydınız oluşturulmuştur.");
        Assert.Null(play.Find<UISikayet>());
        // The server received the complaint with its category and text.
        play.WaitUntil(() => play.Server.Rooms.Complaints.Contains("mehmet13;mehmet13;ayse13;Küfür - kufur etti"));

        play.Run(Complain);
        play.WaitForText("txtMessage: Şikayet limitini doldurunuz.");
        // At the limit the complaint form does not open at all.
        Assert.Null(play.Find<UISikayet>());
    }

    [Fact]
    public void GuestIsAskedToLogInToComplain()
    {
        using var play = new Play();
        using RoomPerson client = AtTableWithProfile(play, null);

        play.Run(Complain, "set UISikayet.inputSikayet.text kufur etti", "call UISikayet.SendSikayet");

        play.WaitForText("txtMessage: Şikayette bulunabilmek için üye girişi yapmanız gerekmektedir.");
        // The guest's complaint never reached the server.
        Assert.Empty(play.Server.Rooms.Complaints);
    }
}
