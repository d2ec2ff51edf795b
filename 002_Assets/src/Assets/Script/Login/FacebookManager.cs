using System;
using System.Collections.Generic;
using Facebook.Unity;

// 페이스북 로그인 (Facebook SDK 의 FB 를 부른다).
public class FacebookManager
{
    private static readonly FacebookManager _singleton = new FacebookManager();

    public static FacebookManager Get()
    {
        return _singleton;
    }

    // 로그인한 페이스북 사용자 ID (로그인하지 않았으면 빈 문자열)
    public string GetID()
    {
        AccessToken token = AccessToken.CurrentAccessToken;
        return FB.IsLoggedIn && token != null ? token.UserId : string.Empty;
    }

    // 로그인하고 callback(성공 여부) 를 부른다.
    public void Login(Action<bool> callback)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() => LogIn(callback));
        }
        else
        {
            LogIn(callback);
        }
    }

    private void LogIn(Action<bool> callback)
    {
        FB.ActivateApp();
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, result =>
        {
            bool success = FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
            if (callback != null)
            {
                callback(success);
            }
        });
    }
}
