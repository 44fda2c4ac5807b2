// Stand-in for the Facebook SDK for Unity (sign-in is not rebuilt): the token comes from FB.TestToken or OKEY_FB_TOKEN.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    public static class FB
    {
        /// <summary>
        /// Set by a test; when null the environment variables OKEY_FB_TOKEN and OKEY_FB_USER are read.
        /// </summary>
        public static string TestToken { get; set; }
        public static string TestUserId { get; set; }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Answers at once: a token when one is set up, otherwise a cancelled result with an error.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LoginResult result = new LoginResult();
            string token = TestToken ?? Environment.GetEnvironmentVariable("OKEY_FB_TOKEN");
            if (!IsInitialized)
            {
                result.Error = "FB.Init has not been called.";
            }
            else if (string.IsNullOrEmpty(token))
            {
                result.Cancelled = true;
                result.Error = "No Facebook account is set up (OKEY_FB_TOKEN).";
            }
            else
            {
                string userId = TestUserId ?? Environment.GetEnvironmentVariable("OKEY_FB_USER") ?? string.Empty;
                AccessToken.CurrentAccessToken = new AccessToken(token, userId);
                result.AccessToken = AccessToken.CurrentAccessToken;
            }

            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        private class LoginResult : ILoginResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
            public AccessToken AccessToken { get; set; }
        }
    }
}
