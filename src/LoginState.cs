/// <summary>
/// How the player signed in. The numbers are stored in PlayerPrefs ("LastLoginState"), so they
/// must not change.
/// </summary>
public enum LoginState
{
    GUEST = 0,
    ZENVONO = 1,
    FACEBOOK = 2
}
