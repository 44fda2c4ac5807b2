// Plays the host's part: small helpers the scene builders use to lay out GameObjects the way a
// scene file does. A scene root is made inactive, its children and components are added and
// their fields filled, and only then is the root activated, so Awake/OnEnable see filled fields.
using UnityEngine;
using UnityEngine.UI;

static class SceneKit
{
    /// <summary>Size of a button's tap area.</summary>
    public const float ButtonWidth = 160f;
    public const float ButtonHeight = 60f;

    /// <summary>A root object, inactive until the builder activates it.</summary>
    public static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A child at (x, y) relative to its parent; parented before any component is
    /// added, so nothing wakes up early.</summary>
    public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }

    /// <summary>A child with a RectTransform of that size (what a raycast can hit).</summary>
    public static GameObject Area(GameObject parent, string name, float x, float y, float width, float height, bool active = true)
    {
        GameObject go = Child(parent, name, x, y, active);
        go.AddComponent<RectTransform>();
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    public static Text Label(GameObject parent, string name, float x = 0f, float y = 0f, string text = "")
    {
        Text label = Child(parent, name, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(GameObject parent, string name, float x = 0f, float y = 0f, bool active = true)
    {
        return Child(parent, name, x, y, active).AddComponent<Image>();
    }

    /// <summary>A tap area on the "button" layer: a tap on it (MenuPanel.Update) sends
    /// functionName to receiver.</summary>
    public static CustomButton TapButton(GameObject parent, string name, GameObject receiver, string functionName, float x, float y, bool active = true)
    {
        GameObject go = Area(parent, name, x, y, ButtonWidth, ButtonHeight, active);
        go.layer = LayerMask.NameToLayer("button");
        CustomButton button = go.AddComponent<CustomButton>();
        button.goScriptContainer = receiver;
        button.functionName = functionName;
        return button;
    }

    public static Button PlainButton(GameObject parent, string name, float x = 0f, float y = 0f, bool active = true)
    {
        return Area(parent, name, x, y, ButtonWidth, ButtonHeight, active).AddComponent<Button>();
    }

    public static InputField Field(GameObject parent, string name, float x = 0f, float y = 0f)
    {
        return Child(parent, name, x, y).AddComponent<InputField>();
    }

    public static Toggle Switch(GameObject parent, string name, float x = 0f, float y = 0f, ToggleGroup group = null)
    {
        Toggle toggle = Child(parent, name, x, y).AddComponent<Toggle>();
        if (group != null)
        {
            toggle.group = group;
        }
        return toggle;
    }

    /// <summary>A slider from 0 to maxValue (the code reads whole steps), with a handle.</summary>
    public static Slider Steps(GameObject parent, string name, float maxValue, float x = 0f, float y = 0f)
    {
        Slider slider = Child(parent, name, x, y).AddComponent<Slider>();
        slider.minValue = 0f;
        slider.maxValue = maxValue;
        GameObject handle = Area(slider.gameObject, "Handle", 0f, 0f, 20f, 20f);
        slider.handleRect = (RectTransform)handle.transform;
        return slider;
    }

    /// <summary>A dropdown with its caption text and options; the first option is selected.</summary>
    public static Dropdown Choice(GameObject parent, string name, float x, float y, params string[] options)
    {
        Dropdown dropdown = Child(parent, name, x, y).AddComponent<Dropdown>();
        dropdown.captionText = Label(dropdown.gameObject, "Label");
        foreach (string option in options)
        {
            dropdown.options.Add(new Dropdown.OptionData(option));
        }
        dropdown.RefreshShownValue();
        return dropdown;
    }

    /// <summary>A list's content object: a RectTransform whose height the code sets.</summary>
    public static GameObject Content(GameObject parent, string name, float width)
    {
        return Area(parent, name, 0f, 0f, width, 0f);
    }

    /// <summary>The scene's camera (Camera.main maps screen to world one to one).</summary>
    public static void MainCamera()
    {
        GameObject go = Root("Main Camera");
        go.AddComponent<Camera>();
        go.SetActive(true);
    }

    /// <summary>The screen fader every scene carries (TransitionManager reads the Image on its
    /// own object).</summary>
    public static void Fader()
    {
        GameObject go = Root("Fader");
        go.AddComponent<Image>();
        go.AddComponent<TransitionManager>();
        go.SetActive(true);
    }
}
