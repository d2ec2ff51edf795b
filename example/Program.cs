// The start: Unity is the host, and this program plays its part and no more. It starts the engine
// stand-in with the first scene, Scene_Logo, ends the logo animation as the engine would (the
// animation event OnAnimationEnd), and runs frames at the player's pace, the game's log going to the
// console with each scene as it loads, for the number of frames given (default: until stopped with Ctrl+C).
// With --login ID PASSWORD it also plays the player at the login screen: it types the ID and the
// password into the login panel and presses its login button once the panel is shown.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = -1;
        string id = null, password = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--login" && i + 2 < args.Length)
            {
                id = args[++i];
                password = args[++i];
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

        string scene = null;
        for (int frame = 0; (frames < 0 || frame < frames) && !stop && !Engine.QuitRequested; frame++)
        {
            Engine.RunFrames(1);
            if (SceneManager.GetActiveScene().name != scene)
            {
                scene = SceneManager.GetActiveScene().name;
                Console.WriteLine("[Scene] " + scene);
            }
            if (id != null && TypeLogin(id, password))
            {
                id = null;
            }
            Thread.Sleep((int)(Engine.FrameTime * 1000));
        }
        return 0;
    }

    // The player at the login panel: fills its fields and presses its login button.
    private static bool TypeLogin(string id, string password)
    {
        Panel_ZHLogin panel = UnityEngine.Object.FindObjectOfType<Panel_ZHLogin>();
        if (panel == null || !panel.gameObject.activeInHierarchy)
        {
            return false;
        }
        panel.transform.Find("_id").GetComponent<InputField>().text = id;
        panel.transform.Find("_password").GetComponent<InputField>().text = password;
        panel.transform.Find("_loginButton").GetComponent<Button>().onClick.Invoke();
        return true;
    }
}
