// Plays the host's part: the Game scene (build index 3). Screen coordinates, (0,0) bottom left,
// 1280x720. Roots, activated in this order: Managers (Scoreboard, AudioAssistant: BoardManager's
// Awake already needs Scoreboard.main), Board (BoardManager with its GraphicRaycaster; the 27
// slots on layer 9, stones, seats, timers), GameHud (the MenuPanel of the game screen with its
// buttons and popups, UIManager).
using UnityEngine;
using UnityEngine.UI;

static class GameScene
{
    public const int SlotLayer = 9;
    public const float SlotWidth = 60f;
    public const float SlotHeight = 80f;

    /// <summary>Rack slots 0..11 (top row, left to right) and 12..23 (bottom row); 24 the middle
    /// pile (drop a stone there to finish or to show the indicator); 25 this player's pick-up
    /// pile (the left neighbour's discards, collectAreas[0]); 26 this player's discard place
    /// (collectAreas[1], in front of the right neighbour).</summary>
    public static Vector3 SlotPosition(int index)
    {
        if (index < 12)
        {
            return new Vector3(255f + 70f * index, 150f, 0f);
        }
        if (index < 24)
        {
            return new Vector3(255f + 70f * (index - 12), 60f, 0f);
        }
        if (index == 24)
        {
            return new Vector3(640f, 360f, 0f);
        }
        return index == 25 ? CollectAreaPositions[0] : CollectAreaPositions[1];
    }

    /// <summary>Discard piles by local seat (0 this player, 1 right, 2 top, 3 left): pile i is the
    /// one seat i may draw from, where the seat before it discards.</summary>
    public static readonly Vector3[] CollectAreaPositions =
    {
        new Vector3(140f, 150f, 0f), new Vector3(1140f, 150f, 0f), new Vector3(1140f, 560f, 0f), new Vector3(140f, 560f, 0f),
    };

    /// <summary>Seats by local seat: bottom, right, top, left.</summary>
    public static readonly Vector3[] SeatPositions =
    {
        new Vector3(640f, 0f, 0f), new Vector3(1240f, 360f, 0f), new Vector3(640f, 700f, 0f), new Vector3(40f, 360f, 0f),
    };

    public static readonly Vector3 GostergePosition = new Vector3(550f, 360f, 0f);
    public static readonly Vector3 Offscreen = new Vector3(-1000f, -1000f, 0f);

    public static void Build()
    {
        SceneKit.MainCamera();
        SceneKit.Fader();

        GameObject managers = SceneKit.Root("Managers");
        Scoreboard scoreboard = managers.AddComponent<Scoreboard>();
        // The scores by seat position (JoinType - 3), top right.
        scoreboard.scoreTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            scoreboard.scoreTexts[i] = SceneKit.Label(managers, "Score" + (JoinType)(i + 3), 1200f, 700f - 20f * i);
        }
        AudioAssistant audio = managers.AddComponent<AudioAssistant>();
        audio.audioDrop = Clip("DropSound");
        audio.audioGosterge = Clip("Gosterge");
        audio.audioDeskbell = Clip("Deskbell");
        audio.audioTurnSound = Clip("TurnSound");
        audio.audioHandOver = Clip("ElBitiris");
        audio.audioFinishOK = Clip("FinishOK");
        audio.audioNewBoard = Clip("NewBoardSound");
        audio.audioSitBoard = Clip("SitBoardSound");

        GameObject boardRoot = SceneKit.Root("Board");
        boardRoot.AddComponent<GraphicRaycaster>();
        BoardManager board = boardRoot.AddComponent<BoardManager>();
        boardRoot.AddComponent<ObserverRemover>();
        Board(board, boardRoot);

        GameObject hudRoot = SceneKit.Root("GameHud");
        MenuPanel hud = hudRoot.AddComponent<MenuPanel>();
        Hud(hud, hudRoot, board);

        managers.SetActive(true);
        boardRoot.SetActive(true);
        hudRoot.SetActive(true);
    }

    static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    static void Board(BoardManager board, GameObject root)
    {
        board.slots = new Slot[27];
        for (int i = 0; i < board.slots.Length; i++)
        {
            Vector3 place = SlotPosition(i);
            GameObject go = SceneKit.Area(root, "Slot" + i, place.x, place.y, SlotWidth, SlotHeight);
            go.layer = SlotLayer;
            board.slots[i] = go.AddComponent<Slot>();
            board.slots[i].index = i;
        }
        board.pileSlot = board.slots[24].gameObject;
        board.gostergeSlot = SceneKit.Child(root, "GostergeSlot", GostergePosition.x, GostergePosition.y);
        board.remainingStoneText = SceneKit.Label(root, "remainingStoneText", 640f, 420f);

        board.seats = new GameObject[4];
        board.collectAreas = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            board.seats[i] = SceneKit.Child(root, "Seat" + i, SeatPositions[i].x, SeatPositions[i].y);
            board.collectAreas[i] = SceneKit.Child(root, "CollectArea" + i, CollectAreaPositions[i].x, CollectAreaPositions[i].y);
        }

        // Stones are made from the StoneObject prefab under StoneArea, which the board empties
        // between hands; the fake stone (a draw from the pile) and the indicator live outside it.
        board.stonePrefab = Assets.Stone;
        board.stoneArea = SceneKit.Child(root, "StoneArea");
        board.goGostergeParent = SceneKit.Child(root, "GostergeParent").transform;
        board.gosterge = SceneStone(board.goGostergeParent.gameObject, "Gosterge", new Vector3(9999f, 9999f, 0f));
        board.fakeStone = SceneStone(root, "FakeStone", Offscreen);

        board.istakaShine = SceneKit.Child(root, "istakaShine", 640f, 105f, false);
        board.toplamaShine = SceneKit.Child(root, "toplamaShine", CollectAreaPositions[0].x, CollectAreaPositions[0].y, false);
        board.ortaShine = SceneKit.Child(root, "ortaShine", 640f, 360f, false);
        board.sagShine = SceneKit.Child(root, "sagShine", CollectAreaPositions[1].x, CollectAreaPositions[1].y, false);

        // Seat views by local seat: nick, avatar, invite button (shown on an empty seat), turn timer.
        board.usernameTexts = new Text[4];
        board.avatarImages = new Image[4];
        board.davetButtons = new Button[4];
        board.timers = new Timer[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 place = SeatViewPosition(i);
            GameObject view = SceneKit.Child(root, "SeatView" + i, place.x, place.y);
            board.usernameTexts[i] = SceneKit.Label(view, "usernameText", 0f, -40f);
            board.avatarImages[i] = SceneKit.Picture(view, "avatarImage");
            board.davetButtons[i] = SceneKit.PlainButton(view, "btnDavet", 0f, 0f, false);
            GameObject timer = SceneKit.Child(view, "Timer", 0f, 40f, false);
            board.timers[i] = timer.AddComponent<Timer>();
            board.timers[i].txtTime = SceneKit.Label(timer, "txtTime");
        }
    }

    /// <summary>Where each local seat's nick, avatar and timer are shown.</summary>
    static Vector3 SeatViewPosition(int localSeat)
    {
        switch (localSeat)
        {
            case 0: return new Vector3(60f, 40f, 0f);
            case 1: return new Vector3(1220f, 440f, 0f);
            case 2: return new Vector3(800f, 660f, 0f);
            default: return new Vector3(60f, 440f, 0f);
        }
    }

    static StoneObject SceneStone(GameObject parent, string name, Vector3 place)
    {
        GameObject go = SceneKit.Child(parent, name);
        go.transform.position = place;
        StoneObject stone = Assets.AddStone(go);
        stone.targetPosition = place;
        return stone;
    }

    static void Hud(MenuPanel hud, GameObject root, BoardManager board)
    {
        GameObject boardRoot = board.gameObject;

        // The top bar: leave the table, open the chat.
        GameObject topBar = SceneKit.Child(root, "UIGameTopBar", 0f, 0f);
        board.uiGameTopBar = topBar.AddComponent<UIGameTopBar>();
        SceneKit.TapButton(topBar, "btnLeave", boardRoot, "OnClickedLeaveBoardRequest", 1190f, 680f);
        SceneKit.TapButton(topBar, "btnChat", boardRoot, "OnClickedChatButton", 90f, 680f);

        // Shown before a hand is dealt and after the match: change table. Going double shows
        // during a hand.
        hud.CPBottomCommands = SceneKit.Child(root, "CPBottomCommands", 0f, 0f);
        SceneKit.TapButton(hud.CPBottomCommands, "btnChangeBoard", boardRoot, "OnClickedChangeBoardRequest", 640f, 260f);
        hud.goBtnCifteGit = SceneKit.TapButton(root, "btnCifteGit", boardRoot, "OnClickedToCifteGit", 1180f, 280f, false).gameObject;

        hud.goDoubleIndicators = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 place = SeatViewPosition(i);
            hud.goDoubleIndicators[i] = SceneKit.Picture(root, "DoubleIndicator" + i, place.x + 60f, place.y, false).gameObject;
        }

        hud.goToast = SceneKit.Child(root, "Toast", 640f, 480f, false);
        hud.txtToast = SceneKit.Label(hud.goToast, "txtToast");

        hud.goGameOver = SceneKit.Child(root, "GameOver", 640f, 360f, false);
        hud.txtGameOverTitle = SceneKit.Label(hud.goGameOver, "txtGameOverTitle", 0f, 100f);
        hud.txtGameOverMessage = SceneKit.Label(hud.goGameOver, "txtGameOverMessage", 0f, 20f);
        SceneKit.TapButton(hud.goGameOver, "btnClose", root, "CloseGameOver", 200f, -100f);

        // Chat: the unread badge (shared by BoardManager and the chat panel) and the balloons of
        // the other three seats.
        GameObject unread = SceneKit.Child(root, "UnreadBoardChatNotification", 130f, 700f, false);
        Text unreadCount = SceneKit.Label(unread, "txtUnreadBoardChatCount");
        board.goUnreadBoardChatNotification = unread;
        board.txtUnreadBoardChatCount = unreadCount;
        board.goRightPlayerChatBaloon = Baloon(root, "RightPlayerChatBaloon", 1100f, 420f);
        board.goTopPlayerChatBaloon = Baloon(root, "TopPlayerChatBaloon", 800f, 600f);
        board.goLeftPlayerChatBaloon = Baloon(root, "LeftPlayerChatBaloon", 180f, 420f);

        board.showHand = ShowHandPanel(root);
        board.profilePop = Panels.Profile(root);
        board.goChatPanel = Panels.Chat(root, unread, unreadCount).gameObject;
        UISettingsInGame settings = Panels.SettingsInGame(root);
        UIInvite invite = Panels.Invite(root);
        UIKickUser kick = Panels.KickUser(root);
        hud.goBuyNow = Panels.BuyNow(root).gameObject;
        hud.dialog = Assets.Dialog(root);

        UIManager pages = root.AddComponent<UIManager>();
        pages.pages = new GameObject[]
        {
            hud.goGameOver, hud.goToast, board.showHand.gameObject, board.profilePop.gameObject, board.goChatPanel,
            settings.gameObject, invite.gameObject, kick.gameObject, hud.goBuyNow,
        };
    }

    static GameObject Baloon(GameObject parent, string name, float x, float y)
    {
        GameObject go = SceneKit.Child(parent, name, x, y, false);
        ChatBaloon baloon = go.AddComponent<ChatBaloon>();
        baloon.txtMessage = SceneKit.Label(go, "txtMessage");
        return go;
    }

    /// <summary>The finished hand: the finisher's nick, the 24 rack places and the last stone.</summary>
    static ShowHand ShowHandPanel(GameObject parent)
    {
        GameObject go = SceneKit.Child(parent, "ShowHand", 640f, 360f, false);
        ShowHand showHand = go.AddComponent<ShowHand>();
        showHand.txtPlayerName = SceneKit.Label(go, "txtPlayerName", 0f, 150f);
        showHand.stoneTexts = new Text[24];
        for (int i = 0; i < 24; i++)
        {
            showHand.stoneTexts[i] = SceneKit.Label(go, "stone" + i, -385f + 70f * (i % 12), i < 12 ? 50f : -40f);
        }
        showHand.txtFinishStone = SceneKit.Label(go, "txtFinishStone", 0f, -120f);
        return showHand;
    }
}
