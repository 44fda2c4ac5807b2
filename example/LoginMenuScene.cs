// Plays the host's part: the LoginMenu scene (build index 0). It also holds the objects that live
// for the whole run: GUIManager, and GameManager with HTTPController when none exists yet (both
// keep themselves with DontDestroyOnLoad; a second GUIManager removes itself).
using UnityEngine;
using UnityEngine.UI;

static class LoginMenuScene
{
    public static void Build()
    {
        SceneKit.MainCamera();
        SceneKit.Fader();

        GameObject gui = SceneKit.Root("GUIManager");
        gui.AddComponent<GUIManager>();
        gui.SetActive(true);

        if (Object.FindObjectOfType(typeof(GameManager)) == null)
        {
            GameObject manager = SceneKit.Root("GameManager");
            manager.AddComponent<GameManager>();
            manager.AddComponent<HTTPController>();
            manager.SetActive(true);
        }

        GameObject root = SceneKit.Root("LoginMenu");
        Login login = root.AddComponent<Login>();
        login.txtVersion = SceneKit.Label(root, "txtVersion", 1180f, 20f);

        // The first choice: guest, Facebook or portal sign-in (Login.OpenZenvonoLoginPanel).
        login.goLoginPanel = SceneKit.Child(root, "LoginPanel", 640f, 360f);

        // Portal sign-in: the text comes from the NativeEditBox on each field.
        GameObject portal = SceneKit.Child(root, "ZenvonoLoginPanel", 640f, 360f, false);
        login.goZenvonoLoginPanel = portal;
        login.username = SceneKit.Field(portal, "username", 0f, 60f);
        login.username.gameObject.AddComponent<NativeEditBox>();
        login.password = SceneKit.Field(portal, "password", 0f, 0f);
        login.password.gameObject.AddComponent<NativeEditBox>();

        login.goRegister = RegisterPanel(root);
        login.dialog = Assets.Dialog(root);

        root.SetActive(true);
    }

    /// <summary>The registration form. Register's character filter goes by the fields' object
    /// names (name, surname, email, userName), and each of those fields reports its changes to
    /// Register.OnInputChanged.</summary>
    static GameObject RegisterPanel(GameObject root)
    {
        GameObject go = SceneKit.Child(root, "RegisterPanel", 640f, 360f, false);
        Register register = go.AddComponent<Register>();
        register.nameInput = Filtered(register, go, "name", 0f, 250f);
        register.surname = Filtered(register, go, "surname", 0f, 190f);

        // Sign-up by username (type 1, the default) or by e-mail (type 2).
        register.goUsername = SceneKit.Child(go, "UsernameRow", 0f, 130f);
        register.username = Filtered(register, register.goUsername, "userName", 0f, 0f);
        register.goEmail = SceneKit.Child(go, "EmailRow", 0f, 130f, false);
        register.email = Filtered(register, register.goEmail, "email", 0f, 0f);

        register.password = SceneKit.Field(go, "password", 0f, 70f);
        register.birthDay = SceneKit.Field(go, "birthDay", -120f, 10f);
        register.birthMonth = SceneKit.Field(go, "birthMonth", 0f, 10f);
        register.birthYear = SceneKit.Field(go, "birthYear", 120f, 10f);
        return go;
    }

    static InputField Filtered(Register register, GameObject parent, string name, float x, float y)
    {
        InputField field = SceneKit.Field(parent, name, x, y);
        field.onValueChanged.AddListener(text => register.OnInputChanged(field));
        return field;
    }
}
