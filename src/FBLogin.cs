using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Asks the player to sign in with Facebook. The callback gets true when an access token is there
/// afterwards.
/// </summary>
public static class FBLogin
{
    private static readonly List<string> readPermissions = new List<string> { "public_profile", "email" };

    public static void PromptForLogin(Action<bool> callback)
    {
        FB.LogInWithReadPermissions(readPermissions, result =>
        {
            bool loggedIn = AccessToken.CurrentAccessToken != null && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString);
            callback(loggedIn);
        });
    }
}
