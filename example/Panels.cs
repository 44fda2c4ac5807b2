// Plays the host's part: the popups and panels that several scenes carry (as a scene file would
// hold a copy of each), with their serialized fields filled. All of them start inactive; the
// code (or a `call`) opens them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the popups and panels the scene builders hang under a parent object, each as an inactive
/// child holding its component, with that component's serialized fields pointed at children made by
/// SceneKit and the returned component used to fill fields of the caller's own script. Because each
/// popup root starts inactive, its component's Awake and OnEnable run only when the popup is first
/// activated, by which time every field set here is already in place. List templates come from
/// Assets, and the UI events each popup needs are hooked up here with listeners, so the handlers
/// must exist on the popup's component.
/// </summary>
static class Panels
{
    public static ProfilePopup Profile(GameObject parent)
    {
        // Created inactive, so ProfilePopup stays asleep until it is opened.
        GameObject go = SceneKit.Child(parent, "ProfilePopup", 640f, 360f, false);
        ProfilePopup popup = go.AddComponent<ProfilePopup>();
        popup.isimText = SceneKit.Label(go, "isimText", 0f, 200f);
        popup.puanText = SceneKit.Label(go, "puanText", 0f, 160f);
        popup.kazandiText = SceneKit.Label(go, "kazandiText", -150f, 120f);
        popup.kaybettiText = SceneKit.Label(go, "kaybettiText", 0f, 120f);
        popup.kactiText = SceneKit.Label(go, "kactiText", 150f, 120f);
        popup.avatarImage = SceneKit.Picture(go, "avatarImage", -250f, 180f);

        // The three filter toggles share one ToggleGroup, so turning one on turns the other two
        // off.
        GameObject filter = SceneKit.Child(go, "KufurFiltresi", 0f, 40f);
        ToggleGroup filterGroup = filter.AddComponent<ToggleGroup>();
        popup.goKufurFiltresi = filter;
        popup.tglEngellemeYok = SceneKit.Switch(filter, "tglEngellemeYok", -150f, 0f, filterGroup);
        popup.tglKelimeEngelle = SceneKit.Switch(filter, "tglKelimeEngelle", 0f, 0f, filterGroup);
        popup.tglCumleEngelle = SceneKit.Switch(filter, "tglCumleEngelle", 150f, 0f, filterGroup);

        GameObject mine = SceneKit.Child(go, "MyProfile", 0f, -80f);
        popup.pnlMyProfile = mine;
        popup.btnSuperNick = SceneKit.PlainButton(mine, "btnSuperNick", 200f, 280f);
        popup.inputSuperNick = SceneKit.Field(mine, "inputSuperNick", 0f, 280f);
        // The placeholder is a Text on a child of the field's own object.
        popup.inputSuperNick.placeholder = SceneKit.Label(popup.inputSuperNick.gameObject, "Placeholder");
        popup.btnOdalarim = SceneKit.PlainButton(mine, "btnOdalarim", -100f, -100f);
        popup.btnPaketlerim = SceneKit.PlainButton(mine, "btnPaketlerim", 100f, -100f);
        // Unlike the two buttons above it, this one starts inactive.
        popup.btnPaketlerdenGeri = SceneKit.PlainButton(mine, "btnPaketlerdenGeri", 0f, -100f, false);

        // MyProfile and OtherUsersProfile sit at the same spot and both start active.
        GameObject others = SceneKit.Child(go, "OtherUsersProfile", 0f, -80f);
        popup.pnlOtherUsersProfile = others;
        popup.BtnEngelle = SceneKit.PlainButton(others, "BtnEngelle", 4f, -100f);
        popup.EngelleButtonText = SceneKit.Label(popup.BtnEngelle.gameObject, "EngelleButtonText");
        popup.BtnSikayet = SceneKit.PlainButton(others, "BtnSikayet", -127.2f, -100f);

        // The packet and private-room lists start hidden; each Content is 400 wide with zero
        // height, and the list item templates are the shared Assets objects.
        popup.goPaketlerimContainer = SceneKit.Child(go, "PaketlerimContainer", 0f, -20f, false);
        popup.packetScroolListContent = SceneKit.Content(popup.goPaketlerimContainer, "Content", 400f);
        popup.packetListItem = Assets.PacketListItem;

        popup.PrivateRoomListContainer = SceneKit.Child(go, "PrivateRoomListContainer", 0f, -20f, false);
        popup.PrivateRoomListContent = SceneKit.Content(popup.PrivateRoomListContainer, "Content", 400f);
        popup.PrivateListItem = Assets.PrivateRoomListItem;
        return popup;
    }

    public static UIBuyNow BuyNow(GameObject parent)
    {
        // Created inactive; the six purchase rows below are built while UIBuyNow is still asleep.
        GameObject go = SceneKit.Child(parent, "UIBuyNow", 640f, 360f, false);
        UIBuyNow buyNow = go.AddComponent<UIBuyNow>();
        buyNow.textMainTitle = SceneKit.Label(go, "textMainTitle", 0f, 250f);
        // These two toggles get no group and no listener here, and both containers start active.
        buyNow.tglPoint = SceneKit.Switch(go, "tglPoint", -100f, 200f);
        buyNow.tglPacket = SceneKit.Switch(go, "tglPacket", 100f, 200f);
        buyNow.goPointContainer = SceneKit.Child(go, "PointContainer");
        buyNow.goPacketContainer = SceneKit.Child(go, "PacketContainer");
        // A fresh list, filled in interleaved order: points_1000, packet_social, points_5000,
        // packet_super, points_10000, packet_charismatic, so index 3 is packet_super.
        buyNow.uiPurchaseList = new System.Collections.Generic.List<UIPurchaseItem>();
        string[] points = { "points_1000", "points_5000", "points_10000" };
        string[] packets = { "packet_social", "packet_super", "packet_charismatic" };
        // The loop reads three entries from each array, so both arrays must keep at least three
        // SKUs.
        for (int i = 0; i < 3; i++)
        {
            buyNow.uiPurchaseList.Add(PurchaseRow(buyNow.goPointContainer, points[i], i));
            buyNow.uiPurchaseList.Add(PurchaseRow(buyNow.goPacketContainer, packets[i], i));
        }
        return buyNow;
    }

    static UIPurchaseItem PurchaseRow(GameObject parent, string sku, int row)
    {
        // The row object is named after its SKU; row 0, 1 and 2 land at y 100, 0 and -100 inside
        // their container.
        GameObject go = SceneKit.Child(parent, sku, 0f, 100f - row * 100f);
        UIPurchaseItem item = go.AddComponent<UIPurchaseItem>();
        // The SKU is stored on the item as well as in the object's name.
        item.sku = sku;
        item.txtTitle = SceneKit.Label(go, "txtTitle", -200f, 0f);
        item.txtDescription = SceneKit.Label(go, "txtDescription", 0f, 0f);
        item.txtState = SceneKit.Label(go, "txtState", 200f, 0f);
        return item;
    }

    /// <summary>The create-table popup; its Kur button taps CrateBoard.</summary>
    public static UICreateBoard CreateBoard(GameObject parent)
    {
        GameObject go = SceneKit.Child(parent, "UICreateBoard", 640f, 360f, false);
        UICreateBoard popup = go.AddComponent<UICreateBoard>();
        popup.tglPartner = SceneKit.Switch(go, "tglPartner", -150f, 100f);
        popup.tglGosterge = SceneKit.Switch(go, "tglGosterge", 150f, 100f);
        // Both sliders run from 0: hand count to 5 and board type to 2, giving six and three whole
        // steps.
        popup.sliderHandCount = SceneKit.Steps(go, "sliderHandCount", 5f, 0f, 20f);
        popup.handCountToolTip = SceneKit.Child(go, "handCountToolTip", 130f, 50f);
        // Each tooltip gets a child named Text to show the slider's value.
        SceneKit.Label(popup.handCountToolTip, "Text");
        popup.sliderBoardType = SceneKit.Steps(go, "sliderBoardType", 2f, 0f, -60f);
        popup.boardTypeToolTip = SceneKit.Child(go, "boardTypeToolTip", 137f, -30f);
        SceneKit.Label(popup.boardTypeToolTip, "Text");
        // The listeners drop the float and hand over the slider itself, so the handlers read its
        // value; they run on every change of the value.
        popup.sliderHandCount.onValueChanged.AddListener(value => popup.slideHandCount(popup.sliderHandCount));
        popup.sliderBoardType.onValueChanged.AddListener(value => popup.slideBoardType(popup.sliderBoardType));
        // The tap sends "CrateBoard" to the popup's own object, so that name must match a method
        // on a component there.
        SceneKit.TapButton(go, "btnKur", go, "CrateBoard", 0f, -160f);
        return popup;
    }

    /// <summary>The quick create-table popup: four option lines, its Kur button taps Kur.</summary>
    public static MasaKurPopup MasaKur(GameObject parent)
    {
        GameObject go = SceneKit.Child(parent, "MasaKurPopup", 640f, 360f, false);
        MasaKurPopup popup = go.AddComponent<MasaKurPopup>();
        // Exactly four labels, stacked at y 150, 80, 10 and -60.
        popup.optionsTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            popup.optionsTexts[i] = SceneKit.Label(go, "optionsText" + i, 0f, 150f - i * 70f);
        }
        // Like the create-board popup, the tap goes to the popup's own object, here naming Kur.
        SceneKit.TapButton(go, "btnKur", go, "Kur", 0f, -160f);
        return popup;
    }

    public static UISettings Settings(GameObject parent)
    {
        // Created inactive; only the three sign-in toggles get listeners here, while sound, invite
        // and chat have none.
        GameObject go = SceneKit.Child(parent, "UISettings", 640f, 360f, false);
        UISettings settings = go.AddComponent<UISettings>();
        settings.tglSound = SceneKit.Switch(go, "tglSound", 0f, 200f);
        settings.tglDeclineTheInvite = SceneKit.Switch(go, "tglDeclineTheInvite", 0f, 130f);
        settings.tglChat = SceneKit.Switch(go, "tglChat", 0f, 60f);
        settings.tglGuestConnect = SceneKit.Switch(go, "tglGuestConnect", -150f, -60f);
        settings.tglZenvonoConnect = SceneKit.Switch(go, "tglZenvonoConnect", 0f, -60f);
        settings.tglFacebookConnect = SceneKit.Switch(go, "tglFacebookConnect", 150f, -60f);
        // The sign-in toggles report every change (initToggles relies on its flag to ignore its own).
        settings.tglGuestConnect.onValueChanged.AddListener(settings.LogOutToggleClick);
        settings.tglZenvonoConnect.onValueChanged.AddListener(settings.LogOutToggleClick);
        settings.tglFacebookConnect.onValueChanged.AddListener(settings.LogOutToggleClick);
        return settings;
    }

    /// <summary>The support form; its own object is goUINotifications.</summary>
    public static UINotifications Notifications(GameObject parent)
    {
        // The popup's root is stored on itself as goUINotifications.
        GameObject go = SceneKit.Child(parent, "UINotifications", 640f, 360f, false);
        UINotifications notifications = go.AddComponent<UINotifications>();
        notifications.goUINotifications = go;
        notifications.txtID = SceneKit.Label(go, "txtID", -200f, 220f);
        notifications.txtVersion = SceneKit.Label(go, "txtVersion", 200f, 220f);
        // Choice selects the first option, so the reason starts as index 0.
        notifications.ddlComplaintReason = SceneKit.Choice(go, "ddlComplaintReason", 0f, 120f, "Genel", "Teknik sorun", "Ödeme");
        // The complaint field gets no NativeEditBox, so its text is whatever the InputField holds.
        notifications.inputComplaintText = SceneKit.Field(go, "inputComplaintText", 0f, 0f);
        return notifications;
    }

    /// <summary>The chat panel of the game screen (lobby and table tabs, the table's people).
    /// unread/unreadCount are the badge shared with BoardManager.</summary>
    public static UIChatPanel Chat(GameObject parent, GameObject unread, Text unreadCount)
    {
        // Built inactive; the badge objects passed in stay under the caller, not under this panel.
        GameObject go = SceneKit.Child(parent, "UIChatPanel", 640f, 360f, false);
        UIChatPanel chat = go.AddComponent<UIChatPanel>();
        GameObject tabs = SceneKit.Child(go, "Tabs", 0f, 300f);
        ToggleGroup tabGroup = tabs.AddComponent<ToggleGroup>();
        chat.lobbyToggle = SceneKit.Switch(tabs, "lobbyToggle", -100f, 0f, tabGroup);
        chat.tableToggle = SceneKit.Switch(tabs, "tableToggle", 100f, 0f, tabGroup);
        // Set after both tabs join the group, so the table tab starts on and the group can turn
        // the lobby tab off.
        chat.tableToggle.isOn = true;

        GameObject scroll = SceneKit.Child(go, "ChatScroll", -100f, 0f);
        // The chat list's Content is a child of the object that carries the ScrollRect.
        chat.chatScrollRect = scroll.AddComponent<ScrollRect>();
        chat.chatRoomListContent = SceneKit.Content(scroll, "Content", 400f);
        chat.chatListItem = Assets.ChatListItem;

        // The people list sits beside the chat list, with its own Content 200 wide.
        chat.onBoardUsersContainer = SceneKit.Child(go, "OnBoardUsers", 350f, 0f);
        chat.inRoomSliderContent = SceneKit.Content(chat.onBoardUsersContainer, "Content", 200f);
        chat.inRoomListItem = Assets.InRoomListItem;

        // The ready-made messages; each one's button sends its Text to InstantMessageClicked.
        chat.InstantMessageContainer = SceneKit.Child(go, "InstantMessages", 0f, -300f);
        // Three labels at x -200, 0 and 200, each showing its message as its text.
        string[] instantMessages = { "Merhaba", "İyi oyunlar", "Teşekkürler" };
        for (int i = 0; i < instantMessages.Length; i++)
        {
            SceneKit.Label(chat.InstantMessageContainer, "InstantMessage" + i, -200f + 200f * i, 0f, instantMessages[i]);
        }

        // The same badge object and count text are handed to the caller's BoardManager too, so
        // both scripts change one shared badge.
        chat.goUnreadBoardChatNotification = unread;
        chat.txtUnreadBoardChatCount = unreadCount;
        return chat;
    }

    /// <summary>The game options popup. The privacy toggles are one group and report changes to
    /// their handlers; the others are tap handlers (called after the tap sets isOn).</summary>
    public static UISettingsInGame SettingsInGame(GameObject parent)
    {
        GameObject go = SceneKit.Child(parent, "UISettingsInGame", 640f, 360f, false);
        UISettingsInGame settings = go.AddComponent<UISettingsInGame>();
        // The privacy row carries a CanvasGroup and the group that links its three toggles.
        GameObject privacy = SceneKit.Child(go, "Privacy", 0f, 200f);
        settings.tgroupPrivacy = privacy.AddComponent<ToggleGroup>();
        privacy.AddComponent<CanvasGroup>();
        settings.tglPublic = SceneKit.Switch(privacy, "tglPublic", -150f, 0f, settings.tgroupPrivacy);
        settings.tglPrivate = SceneKit.Switch(privacy, "tglPrivate", 0f, 0f, settings.tgroupPrivacy);
        settings.tglProtected = SceneKit.Switch(privacy, "tglProtected", 150f, 0f, settings.tgroupPrivacy);
        // The listeners drop the bool, so a handler runs both when its toggle turns on and when
        // the group turns it off; one tap can therefore reach two handlers.
        settings.tglPublic.onValueChanged.AddListener(on => settings.OnTogglePrivacyPublic());
        settings.tglPrivate.onValueChanged.AddListener(on => settings.OnTogglePrivacyPrivate());
        settings.tglProtected.onValueChanged.AddListener(on => settings.OnTogglePrivacyProtected());

        // tglSilent has its own CanvasGroup; it and the toggles below get no listeners here.
        settings.tglSilent = SceneKit.Switch(go, "tglSilent", 0f, 120f);
        settings.tglSilent.gameObject.AddComponent<CanvasGroup>();
        settings.tglShowMyHand = SceneKit.Switch(go, "tglShowMyHand", 0f, 60f);
        settings.tglOzelIstaka = SceneKit.Switch(go, "tglOzelIstaka", 0f, 0f);
        settings.tglSound = SceneKit.Switch(go, "tglSound", 0f, -60f);
        settings.tglVibrate = SceneKit.Switch(go, "tglVibrate", 0f, -120f);
        settings.tglInvite = SceneKit.Switch(go, "tglInvite", 0f, -180f);
        return settings;
    }

    /// <summary>The invite list; its own object is goInvite.</summary>
    public static UIInvite Invite(GameObject parent)
    {
        GameObject go = SceneKit.Child(parent, "UIInvite", 640f, 360f, false);
        UIInvite invite = go.AddComponent<UIInvite>();
        // The popup's root is stored on itself as goInvite.
        invite.goInvite = go;
        invite.inviteListItem = Assets.InviteListItem;
        // Content hangs straight under the popup's root, at its center.
        invite.inviteListItemContent = SceneKit.Content(go, "Content", 400f);
        return invite;
    }

    /// <summary>The kick list; its own object is goKickUser.</summary>
    public static UIKickUser KickUser(GameObject parent)
    {
        GameObject go = SceneKit.Child(parent, "UIKickUser", 640f, 360f, false);
        UIKickUser kick = go.AddComponent<UIKickUser>();
        // The popup's root is stored on itself as goKickUser; its list mirrors the invite list.
        kick.goKickUser = go;
        kick.kickUserListItem = Assets.KickUserListItem;
        kick.kickUserListItemContent = SceneKit.Content(go, "Content", 400f);
        return kick;
    }
}
