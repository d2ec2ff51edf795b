// Stands in for the Google Analytics Unity plug-in (GoogleAnalytics): there is no analytics service
// here, so screens and events go to the log. The plug-in's object sits in the first scene and lives
// across scenes; here it is made, kept across scene loads, on the first use of instance.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    static GoogleAnalytics()
    {
        GameObject go = new GameObject("GoogleAnalytics");
        instance = go.AddComponent<GoogleAnalytics>();
        Object.DontDestroyOnLoad(go);
    }

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string screenName)
    {
        Debug.Log("[GA] screen " + screenName);
    }

    public void LogEvent(string category, string action)
    {
        Debug.Log("[GA] event " + category + " / " + action);
    }
}
