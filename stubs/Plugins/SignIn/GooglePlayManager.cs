// Stands in for the Google Play Games sign-in plug-in's GooglePlayManager.
// Nobody is signed in: Login answers false, there is no player ID, achievements show nothing.
using System;

public class GooglePlayManager
{
    private static readonly GooglePlayManager _instance = new GooglePlayManager();

    public static GooglePlayManager Get()
    {
        return _instance;
    }

    public void Login(Action<bool> callback)
    {
        if (callback != null)
        {
            callback(false);
        }
    }

    public string GetID()
    {
        return string.Empty;
    }

    public void ShowAchievements()
    {
    }
}
