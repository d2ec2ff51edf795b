/*
 * Subscribes once to Unity's log callback and forwards each exception entry to the report
 * endpoint, along with build, patch, user and device details. It also lets callers post their own
 * log or error messages. Init must run before exceptions are caught. Clear unsubscribes and
 * forgets what was sent, so the same exception can be reported again after a later Init.
 */
using System.Collections.Generic;
using UnityEngine;

// 처리되지 않은 예외와 진단 로그를 보고 서버에 보낸다.
// 보고 주소는 설정 GAME_REPORT_URL (기본값: 패치 서버 주소 + "report", 이 기계).
public class ExceptionHandler
{
    private static readonly ExceptionHandler _singleton = new ExceptionHandler();

    /// <summary>
    /// Read once when the class loads; if the variable is unset, "report" is appended to the update
    /// URL prefix.
    /// </summary>
    private static readonly string REPORT_URL = System.Environment.GetEnvironmentVariable("GAME_REPORT_URL") ?? Constants.UPDATE_URL_PREFIX + "report";

    private bool _registered = false;
    /// <summary>
    /// Keyed by condition text only, so a repeat with a different stack trace is still skipped.
    /// </summary>
    private HashSet<string> _reported = new HashSet<string>();

    public static ExceptionHandler Get()
    {
        return _singleton;
    }

    public void Init()
    {
        if (_registered)
            return;

        Application.logMessageReceived += OnLogMessageReceived;
        _registered = true;
    }

    // 예외 보고를 멈춘다 (GameData.exceptionHandling 이 꺼져 있을 때).
    public void Clear()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
        _registered = false;
        _reported.Clear();
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
            HandleException(condition, stackTrace);
    }

    // 같은 예외는 한 번만 보낸다.
    public void HandleException(string condition, string stackTrace)
    {
        if (_reported.Contains(condition))
            return;

        _reported.Add(condition);
        PostError(condition + "\n" + stackTrace);
    }

    public void PostLog(string message)
    {
        Post("log", message);
    }

    public void PostError(string message)
    {
        Post("error", message);
    }

    private void Post(string type, string message)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", type);
        form.AddField("message", message);
        form.AddField("version", CurrentBundleVersion.version);
        form.AddField("patch", GameManager.Get().patchsetVersion);
        form.AddField("userID", PlayerPrefs.GetString("USER_ID", string.Empty));
        form.AddField("device", SystemInfo.deviceModel);
        form.AddField("os", SystemInfo.operatingSystem);
        // The request starts on construction; the object is not kept, so no reply or error is read
        // here.
        new WWW(REPORT_URL, form);
    }
}
