// Plays the host's part: the MainMenu scene (build index 1): the player's nick, score and avatar,
// the daily bonus, the online count, the rotating menu (ParallaxMenu), a row of tap buttons and
// the popups opened from here.
using UnityEngine;

static class MainMenuScene
{
    /// <summary>The tap buttons: object name and the MainMenu method a tap on it sends.</summary>
    public static readonly string[,] MenuItems =
    {
        { "btnHemenOyna", "OnHemenOynaPressed" },
        { "btnMasalar", "GoRoomSelection" },
        { "btnMasaKur", "openCreateBoard" },
        { "btnMagaza", "openBuyNow" },
        { "btnProfil", "OnProfilePressed" },
        { "btnBildirimler", "OnNotificationsPressed" },
    };

    public static void Build()
    {
        SceneKit.MainCamera();
        SceneKit.Fader();

        GameObject root = SceneKit.Root("MainMenu");
        MainMenu menu = root.AddComponent<MainMenu>();
        menu.usernameText = SceneKit.Label(root, "usernameText", 200f, 680f);
        menu.scoreText = SceneKit.Label(root, "scoreText", 200f, 640f);
        menu.avatarImage = SceneKit.Picture(root, "avatarImage", 80f, 660f);
        menu.playerCount = SceneKit.Label(root, "playerCount", 1150f, 680f);

        // ParallaxMenu places its six items on a circle around itself in Start and turns them
        // by horizontal drags.
        GameObject parallax = SceneKit.Child(root, "ParallaxMenu", 640f, 380f);
        menu.parallaxMenu = parallax.AddComponent<ParallaxMenu>();
        menu.parallaxMenu.menuPanel = menu;
        for (int i = 0; i < 6; i++)
        {
            SceneKit.Picture(parallax, "Item" + i);
        }

        // The menu's tap buttons, in a row along the bottom.
        for (int i = 0; i < MenuItems.GetLength(0); i++)
        {
            SceneKit.TapButton(root, MenuItems[i, 0], root, MenuItems[i, 1], 140f + 200f * i, 60f);
        }

        menu.goDailybonus = SceneKit.Child(root, "DailyBonus", 640f, 560f);
        menu.animDailyBonus = menu.goDailybonus.AddComponent<Animation>();
        menu.txtDailyBonus = SceneKit.Label(menu.goDailybonus, "txtDailyBonus");

        menu.goToolTip = SceneKit.Child(root, "ToolTip", 1000f, 600f, false);
        menu.goMasaKur = Panels.CreateBoard(root).gameObject;
        menu.goBuyNow = Panels.BuyNow(root).gameObject;
        menu.profilePop = Panels.Profile(root);
        Panels.Settings(root);
        Panels.Notifications(root);
        menu.dialog = Assets.Dialog(root);

        root.SetActive(true);
    }
}
