// The start: Unity is the host, and this program plays its part: it starts the engine stand-in with
// the first scene, Scene_Logo, ends the logo animation as the engine would (the animation event
// OnAnimationEnd), and runs frames at the player's pace, the game's log and each scene as it loads
// going to the console, for the number of frames given (default: until stopped with Ctrl+C).
// A console has no screen to touch, so the options play the player at the login screen:
//   --signup ID PASSWORD NICKNAME  a new account (the first language, the terms agreed), then its login
//   --login [ID PASSWORD]          log in, with the account given or the one the game offers (saved)
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = -1;
        List<Func<bool>> player = new List<Func<bool>>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--signup" && i + 3 < args.Length)
            {
                string id = args[++i], password = args[++i], nickname = args[++i];
                player.Add(() => Click("_panelSNSLogin/_idLoginButton"));
                player.Add(() => Click("_panelZHLogin/_signUpButton"));
                player.Add(() => Type("_panelZHSignUp/_id", id) && Type("_panelZHSignUp/_name", nickname)
                    && Type("_panelZHSignUp/_Email", id + "@example.com") && Type("_panelZHSignUp/_password", password)
                    && Type("_panelZHSignUp/_confirmPassword", password) && Click("_panelZHSignUp/_nameCheckButton"));
                player.Add(() => Scene_Login.Get().nameChecked && Click("_panelZHSignUp/_signUpButton"));
                player.Add(() => PopupOK(LocalizerUtility.Localized("CreateAccountSuccessNew")));
            }
            else if (args[i] == "--login")
            {
                bool typed = i + 2 < args.Length && !args[i + 1].StartsWith("-") && !int.TryParse(args[i + 1], out _);
                string id = typed ? args[++i] : null, password = typed ? args[++i] : null;
                player.Add(() => Click("_panelSNSLogin/_idLoginButton"));
                player.Add(() => (id == null || (Type("_panelZHLogin/_id", id) && Type("_panelZHLogin/_password", password)))
                    && Click("_panelZHLogin/_loginButton"));
            }
            else
            {
                frames = int.Parse(args[i]);
            }
        }

        bool stop = false;
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };

        Engine.Start("Scene_Logo");
        Engine.RunFrames(1);
        UnityEngine.Object.FindObjectOfType<Scene_Logo>().OnAnimationEnd();

        Console.WriteLine("[Scene] Scene_Logo");
        List<string> scenes = new List<string> { "Scene_Logo" };
        for (int frame = 0; (frames < 0 || frame < frames) && !stop && !Engine.QuitRequested; frame++)
        {
            Engine.RunFrames(1);
            List<string> loaded = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                loaded.Add(SceneManager.GetSceneAt(i).name);
                if (!scenes.Contains(loaded[i]))
                {
                    Console.WriteLine("[Scene] " + loaded[i]);
                }
            }
            scenes = loaded;
            string scene = SceneManager.GetActiveScene().name;
            // The player waits for the login choices, which come once the game data has loaded.
            if (player.Count > 0 && scene == "Scene_Login" && Find("_panelLoading") != null && !Shown("_panelLoading"))
            {
                Click("_panelLanguageSelect/_languageButton");
                Click("_panelTerms/_agreeButton");
                if (player[0]())
                {
                    player.RemoveAt(0);
                }
            }
            Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
        return 0;
    }

    private static Transform Find(string path)
    {
        GameObject root = GameObject.Find(SceneManager.GetActiveScene().name);
        return root == null ? null : root.transform.Find(path);
    }

    private static bool Shown(string path)
    {
        Transform t = Find(path);
        return t != null && t.gameObject.activeInHierarchy;
    }

    private static bool Click(string path)
    {
        if (!Shown(path))
        {
            return false;
        }
        Find(path).GetComponent<Button>().onClick.Invoke();
        return true;
    }

    private static bool Type(string path, string text)
    {
        if (!Shown(path))
        {
            return false;
        }
        Find(path).GetComponent<InputField>().text = text;
        return true;
    }

    // Presses the button of the one-button popup showing that message.
    private static bool PopupOK(string message)
    {
        foreach (Popup_OneBtn popup in UnityEngine.Object.FindObjectsOfType<Popup_OneBtn>())
        {
            if (popup.isOpen && popup.transform.Find("_message").GetComponent<Text>().text == message)
            {
                popup.transform.Find("_button").GetComponent<Button>().onClick.Invoke();
                return true;
            }
        }
        return false;
    }
}
