// Plays the host's part: the project's assets. Registered with EngineHost.RegisterResource, a
// GameObject becomes a prefab asset (out of the scene, no messages). The Resources paths the code
// loads (Prefabs/..., Avatars/...) are here, and so are the prefabs the scenes point to from
// their fields (stone, list rows), registered under ScenePrefabs/.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab and sprite asset once, in Register. The static prefab fields stay null until
/// Register has run, and GameScene.Board reads Assets.Stone into board.stonePrefab, so Register has
/// to come first.
/// </summary>
static class Assets
{
    /// <summary>Avatar codes with a picture under Avatars/av&lt;code&gt;.</summary>
    public const int AvatarCount = 21;

    /// <summary>
    /// The same object that is registered under ScenePrefabs/StoneObject, kept typed as StoneObject
    /// so scene code can assign it to a StoneObject field without a lookup.
    /// </summary>
    public static StoneObject Stone;
    /// <summary>
    /// The list-row prefabs, each stored here and also registered under ScenePrefabs/, so a scene
    /// can assign the field directly instead of loading the path.
    /// </summary>
    public static GameObject ChatListItem;
    public static GameObject InRoomListItem;
    public static GameObject InviteListItem;
    public static GameObject KickUserListItem;
    public static GameObject PacketListItem;
    public static GameObject PrivateRoomListItem;

    public static void Register()
    {
        // Dialog(null) gives a root instead of a child. It is the only asset registered inactive,
        // so every copy made from it starts hidden.
        Register("Prefabs/Dialog", Dialog(null).gameObject, false);
        Register("Prefabs/Preloader", SceneKit.Root("Preloader"), true);
        Register("Prefabs/FirstRoundSplash", SceneKit.Root("FirstRoundSplash"), true);
        Register("Prefabs/goToolTip", ToolTip("goToolTip"), true);
        Register("Prefabs/goToolTipContact", ToolTip("goToolTipContact"), true);
        Register("Prefabs/UIPrivateChatPanel", PrivateChatPanel(), true);
        Register("Prefabs/UISikayet", Sikayet(), true);

        // Avatar codes are the loop index: with AvatarCount 21 this registers Avatars/av0 through
        // Avatars/av20.
        for (int i = 0; i < AvatarCount; i++)
        {
            RegisterSprite("Avatars/av" + i);
        }
        // These three sprites have fixed names and are registered in addition to the numbered
        // avatars.
        RegisterSprite("Avatars/avrobotSeffaf");
        RegisterSprite("Avatars/roboticon");
        RegisterSprite("Avatars/silh");

        // AddStone puts the component on the root it is given. Stone keeps the component, and its
        // gameObject is what gets registered.
        Stone = AddStone(SceneKit.Root("StoneObject"));
        Register("ScenePrefabs/StoneObject", Stone.gameObject, true);
        ChatListItem = ChatRow();
        Register("ScenePrefabs/ChatListItem", ChatListItem, true);
        InRoomListItem = InRoomRow();
        Register("ScenePrefabs/InRoomListItem", InRoomListItem, true);
        InviteListItem = PlayerRow<InviteListItem>("InviteListItem");
        Register("ScenePrefabs/InviteListItem", InviteListItem, true);
        KickUserListItem = PlayerRow<KickUserListItem>("KickUserListItem");
        Register("ScenePrefabs/KickUserListItem", KickUserListItem, true);
        PacketListItem = PacketRow();
        Register("ScenePrefabs/PacketListItem", PacketListItem, true);
        PrivateRoomListItem = PrivateRoomRow();
        Register("ScenePrefabs/PrivateRoomListItem", PrivateRoomListItem, true);
    }

    /// <summary>The asset leaves the scene first; then its own active state is set, which for
    /// an asset runs no Awake (copies made by Instantiate take that state).</summary>
    static void Register(string path, GameObject asset, bool active)
    {
        EngineHost.RegisterResource(path, asset);
        asset.SetActive(active);
    }

    static void RegisterSprite(string path)
    {
        // Each sprite is an empty Sprite named after the last path segment. For example,
        // Avatars/av7 gives av7. A path without '/' gets LastIndexOf -1, so the whole path becomes
        // the name.
        Sprite sprite = new Sprite();
        sprite.name = path.Substring(path.LastIndexOf('/') + 1);
        EngineHost.RegisterResource(path, sprite);
    }

    /// <summary>A message box (UICustomDialog); starts inactive, ShowMessage opens it. With a
    /// parent it is a scene object (a MenuPanel's dialog), else a prefab root.</summary>
    public static UICustomDialog Dialog(GameObject parent)
    {
        // Both cases get identical wiring below; only the object it hangs on differs. The parent
        // case also passes a 640x360 size and the false flag.
        GameObject go = parent == null ? SceneKit.Root("Dialog") : SceneKit.Child(parent, "Dialog", 640f, 360f, false);
        UICustomDialog dialog = go.AddComponent<UICustomDialog>();
        dialog.txtTitle = SceneKit.Label(go, "txtTitle", 0f, 120f);
        dialog.txtMessage = SceneKit.Label(go, "txtMessage", 0f, 40f);
        // OK sits at x 100 and Cancel at x -100, both 100 below centre. Only Cancel's GameObject
        // is stored (btnCancel). The OK button is not kept in any field, only its label.
        Button ok = SceneKit.PlainButton(go, "btnOk", 100f, -100f);
        dialog.txtOk = SceneKit.Label(ok.gameObject, "txtOk");
        Button cancel = SceneKit.PlainButton(go, "btnCancel", -100f, -100f);
        dialog.txtCancel = SceneKit.Label(cancel.gameObject, "txtCancel");
        dialog.btnCancel = cancel.gameObject;
        return dialog;
    }

    static GameObject ToolTip(string name)
    {
        GameObject go = SceneKit.Root(name);
        go.AddComponent<ToolTipBoxDeactivator>();
        return go;
    }

    static GameObject PrivateChatPanel()
    {
        GameObject go = SceneKit.Root("UIPrivateChatPanel");
        UIPrivateChatPanel panel = go.AddComponent<UIPrivateChatPanel>();
        panel.txtConversations = SceneKit.Label(go, "txtConversations", -200f, 0f);
        panel.txtMessages = SceneKit.Label(go, "txtMessages", 150f, 0f);
        return go;
    }

    static GameObject Sikayet()
    {
        GameObject go = SceneKit.Root("UISikayet");
        UISikayet sikayet = go.AddComponent<UISikayet>();
        // goUISikayet points back at the panel's own root object.
        sikayet.goUISikayet = go;
        sikayet.ddlSikayetTuru = SceneKit.Choice(go, "ddlSikayetTuru", 0f, 80f, "Küfür", "Hakaret", "Diğer");
        sikayet.inputSikayet = SceneKit.Field(go, "inputSikayet", 0f, 0f);
        return go;
    }

    /// <summary>A stone on go: one face per colour (0..3, and 4 for the false okey, code 53),
    /// shown by Initialize, and its number.</summary>
    public static StoneObject AddStone(GameObject go)
    {
        StoneObject stone = go.AddComponent<StoneObject>();
        // The array length drives the loop, so the faces are named Color0..Color4 and all are made
        // by the same call.
        stone.colorObj = new GameObject[5];
        for (int i = 0; i < stone.colorObj.Length; i++)
        {
            stone.colorObj[i] = SceneKit.Picture(go, "Color" + i, 0f, 0f, false).gameObject;
        }
        // The number label is a child named Text, placed with no offset.
        stone.text = SceneKit.Label(go, "Text");
        return stone;
    }

    static GameObject ChatRow()
    {
        GameObject go = SceneKit.Root("ChatListItem");
        ChatItem item = go.AddComponent<ChatItem>();
        item.avatar = SceneKit.Picture(go, "avatar", -150f, 0f);
        item.txtUsername = SceneKit.Label(go, "txtUsername", -60f, 30f);
        item.txtChat = SceneKit.Label(go, "txtChat", 0f, -10f);
        item.txtTime = SceneKit.Label(go, "txtTime", 150f, 30f);
        return go;
    }

    static GameObject InRoomRow()
    {
        GameObject go = SceneKit.Root("InRoomListItem");
        // The in-room row gets no row component and no stored reference to its label. The Text
        // child named Text is reachable only through the hierarchy.
        SceneKit.Label(go, "Text");
        return go;
    }

    /// <summary>
    /// Both row types get the same three children at the same places; the type test then copies
    /// them into that type's own fields. Any other T still gets the children, but none of them is
    /// wired to a field.
    /// </summary>
    static GameObject PlayerRow<T>(string name) where T : MonoBehaviour
    {
        GameObject go = SceneKit.Root(name);
        T row = go.AddComponent<T>();
        Text username = SceneKit.Label(go, "txtUsername", -60f, 15f);
        Text score = SceneKit.Label(go, "txtScore", -60f, -15f);
        Image avatar = SceneKit.Picture(go, "imgAvatar", -150f, 0f);
        if (row is InviteListItem)
        {
            InviteListItem invite = row as InviteListItem;
            invite.txtUsername = username;
            invite.txtScore = score;
            invite.imgAvatar = avatar;
        }
        else if (row is KickUserListItem)
        {
            KickUserListItem kick = row as KickUserListItem;
            kick.txtUsername = username;
            kick.txtScore = score;
            kick.imgAvatar = avatar;
        }
        return go;
    }

    static GameObject PacketRow()
    {
        GameObject go = SceneKit.Root("PacketListItem");
        PacketListItem row = go.AddComponent<PacketListItem>();
        row.txtPacketName = SceneKit.Label(go, "txtPacketName", -80f, 0f);
        row.txtExpireDate = SceneKit.Label(go, "txtExpireDate", 80f, 0f);
        return go;
    }

    static GameObject PrivateRoomRow()
    {
        GameObject go = SceneKit.Root("PrivateRoomListItem");
        PrivateRoomList row = go.AddComponent<PrivateRoomList>();
        // The background Image goes on the row's root object itself, not on a child like the three
        // labels.
        row.imgBackground = go.AddComponent<Image>();
        row.txtRoomName = SceneKit.Label(go, "txtRoomName", -100f, 0f);
        row.txtPlayerCount = SceneKit.Label(go, "txtPlayerCount", 60f, 0f);
        row.txtInfo = SceneKit.Label(go, "txtInfo", 140f, 0f);
        return go;
    }
}
