// Stand-in for the Facebook SDK for Unity (sign-in is not rebuilt): the token comes from FB.TestToken or OKEY_FB_TOKEN.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString)
        {
            TokenString = tokenString;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        /// <summary>
        /// Set by a test; when null the environment variable OKEY_FB_TOKEN is read.
        /// </summary>
        public static string TestToken { get; set; }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Answers at once: with a token when FB.Init was called and one is set up, otherwise without.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string token = TestToken ?? Environment.GetEnvironmentVariable("OKEY_FB_TOKEN");
            if (IsInitialized && !string.IsNullOrEmpty(token))
            {
                AccessToken.CurrentAccessToken = new AccessToken(token);
            }

            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        private class LoginResult : ILoginResult
        {
        }
    }
}
