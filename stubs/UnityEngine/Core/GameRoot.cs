// Part of the engine stand-in (not Unity's code): the game's folder, where its Resources folders are.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Both paths are worked out once and cached, so later changes to GAME_ROOT or to the folders
    /// on disk go unseen; the Resources search recurses through every subfolder, skipping bin, obj,
    /// dot-named folders and any folder it cannot list.
    /// </summary>
    internal static class GameRoot
    {
        private static string _path;
        private static List<string> _resourceFolders;

        // GAME_ROOT, else the first folder holding Assembly-CSharp.csproj above the program, else above
        // the current directory, else the current directory.
        internal static string Path
        {
            get
            {
                if (_path == null)
                {
                    string fromEnvironment = Environment.GetEnvironmentVariable("GAME_ROOT");
                    _path = !string.IsNullOrEmpty(fromEnvironment) ? System.IO.Path.GetFullPath(fromEnvironment)
                        : (FindUp(AppContext.BaseDirectory) ?? FindUp(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory());
                }
                return _path;
            }
        }

        private static string FindUp(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (File.Exists(System.IO.Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
                {
                    return dir.FullName;
                }
            }
            return null;
        }

        // Every folder named Resources below the root (bin and obj skipped).
        internal static List<string> ResourceFolders
        {
            get
            {
                if (_resourceFolders == null)
                {
                    List<string> found = new List<string>();
                    Collect(new DirectoryInfo(Path), found);
                    _resourceFolders = found;
                }
                return _resourceFolders;
            }
        }

        private static void Collect(DirectoryInfo dir, List<string> found)
        {
            DirectoryInfo[] children;
            try
            {
                children = dir.GetDirectories();
            }
            catch (Exception)
            {
                return;
            }
            foreach (DirectoryInfo child in children)
            {
                if (child.Name == "bin" || child.Name == "obj" || child.Name.StartsWith("."))
                {
                    continue;
                }
                if (child.Name == "Resources")
                {
                    found.Add(child.FullName);
                }
                Collect(child, found);
            }
        }
    }
}
