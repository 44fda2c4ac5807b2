// Plays the host's part: the TablesMenu scene (build index 2): the three-card table carousel
// (TableListPositionControl with TableItemView cards, four SeatButtons each), the play-now tap
// button, the filter bar and the popups opened from here.
using UnityEngine;

static class TablesMenuScene
{
    /// <summary>Where the carousel's centre is; the cards stand around it (ListBoxItem).</summary>
    public static readonly Vector3 CarouselCentre = new Vector3(640f, 380f, 0f);

    /// <summary>Seat places on a card, in seat order SOUTH, EAST, NORTH, WEST.</summary>
    static readonly Vector2[] SeatPlaces =
    {
        new Vector2(0f, -110f), new Vector2(110f, 0f), new Vector2(0f, 110f), new Vector2(-110f, 0f),
    };

    public static void Build()
    {
        SceneKit.MainCamera();
        SceneKit.Fader();

        GameObject root = SceneKit.Root("TablesMenu");
        TablesMenu menu = root.AddComponent<TablesMenu>();

        // TableListPositionControl divides drags by its parent's scale, so it has a parent.
        GameObject carousel = SceneKit.Child(root, "Carousel", CarouselCentre.x, CarouselCentre.y);
        GameObject list = SceneKit.Child(carousel, "TableList");
        TableListPositionControl control = list.AddComponent<TableListPositionControl>();
        control.alignToCenter = true;
        control.sensivity = 0.3f;
        control.listBoxes = new ListBoxItem[3];
        for (int i = 0; i < control.listBoxes.Length; i++)
        {
            control.listBoxes[i] = Card(list, "TableItemView" + i);
        }

        root.AddComponent<UITopBar>();
        SceneKit.TapButton(root, "btnPlayNow", root, "OnPlayNow", 640f, 60f);

        menu.masaKurPopup = Panels.MasaKur(root);
        menu.goBuyNow = Panels.BuyNow(root).gameObject;
        menu.profilePop = Panels.Profile(root);
        menu.dialog = Assets.Dialog(root);

        root.SetActive(true);
    }

    static TableItemView Card(GameObject parent, string name)
    {
        GameObject go = SceneKit.Child(parent, name);
        TableItemView card = go.AddComponent<TableItemView>();
        card.textTableId = SceneKit.Label(go, "textTableId", 0f, 0f);
        card.textTableScore = SceneKit.Label(go, "textTableScore", 0f, -20f);
        card.textTableOptions = SceneKit.Label(go, "textTableOptions", 0f, -160f);
        card.goWithPartnerImage = SceneKit.Picture(go, "WithPartnerImage", 0f, 30f, false).gameObject;
        card.seatButtons = new SeatButton[4];
        for (int i = 0; i < 4; i++)
        {
            card.seatButtons[i] = Seat(go, "Seat" + (JoinType)(i + 3), SeatPlaces[i]);
        }
        return card;
    }

    /// <summary>A seat: the sitter's avatar and nick (shown by the CanvasGroup's alpha) or the
    /// empty-seat mark.</summary>
    static SeatButton Seat(GameObject card, string name, Vector2 place)
    {
        GameObject go = SceneKit.Child(card, name, place.x, place.y);
        SeatButton seat = go.AddComponent<SeatButton>();
        seat.goProfileParent = SceneKit.Child(go, "Profile");
        seat.goProfileParent.AddComponent<CanvasGroup>();
        seat.avatarCircleImage = SceneKit.Picture(seat.goProfileParent, "avatarCircleImage");
        seat.textName = SceneKit.Label(seat.goProfileParent, "textName", 0f, -40f);
        seat.goemptySeatParent = SceneKit.Picture(go, "EmptySeat").gameObject;
        return seat;
    }
}
