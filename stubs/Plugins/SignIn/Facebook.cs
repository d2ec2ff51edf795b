// Stands in for the Facebook SDK for Unity (namespace Facebook.Unity): FB and the login result.
// Nobody is signed in: FB.Init succeeds, a login comes back cancelled, IsLoggedIn stays false.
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
    }

    public class AccessToken
    {
        public string UserId { get; private set; }

        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }
    }

    internal class LoginResult : ILoginResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return true; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The callback runs at once, before this returns, with a cancelled result and no error,
        /// where the SDK shows a login dialog and reports the person's choice later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        public static void LogOut()
        {
        }
    }
}
