// The start: does the Unity player's part. It registers the scenes, builds the first, runs frames
// in real time and takes typed commands, one a line, from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Player
{
    public static void Main(string[] args)
    {
        // The data folder is the word after --data, or "data" if the flag is absent or last. For
        // example, ["--data", "save"] gives at = 0 and 1 < 2, so "save"; ["--data"] gives 1 < 1,
        // which is false, so "data".
        int at = Array.IndexOf(args, "--data");
        Engine.LogHandler = Console.WriteLine;
        Start(at >= 0 && at + 1 < args.Length ? args[at + 1] : "data");
        Console.WriteLine("Scene " + Application.loadedLevelName + " loaded. Commands: click, type, key, walk, wait, load, show, quit.");
        string line;
        // The loop ends when a quit is requested or standard input ends, at which point ReadLine
        // returns null.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Execute(line);
            if (output.Length > 0) Console.Write(output);
        }
    }

    /// <summary>Points the game at the data folder (filled with the shipped StreamingAssets when missing) and loads MainMenu.</summary>
    public static void Start(string dataFolder)
    {
        // The path is made absolute, so later relative paths do not depend on the current
        // directory.
        Application.dataPath = Path.GetFullPath(dataFolder);
        string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");
        // Copies shipped files recursively, keeping their relative paths: shipped/X/a.json goes to
        // streamingAssetsPath/X/a.json, since the substring keeps the leading separator. Files
        // already present are never overwritten, so saved data survives.
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string target = Application.streamingAssetsPath + file.Substring(shipped.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (!File.Exists(target)) File.Copy(file, target);
        }
        Directory.CreateDirectory(Application.streamingAssetsPath + "/Characters");
        PlayerPrefs.Reload();
        // The quit flag is cleared so Start can run again after an earlier quit.
        Engine.QuitRequested = false;
        Engine.RegisterScene("MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("Overworld", OverworldScene.Build);
        Engine.RegisterScene("TutorialCombat", CombatScenes.Tutorial);
        Engine.RegisterScene("TestCombat", CombatScenes.Test);
        // Scenes must be registered before LoadScene can name them; MainMenu is loaded, then 0.2 s
        // of frames run.
        Engine.LoadScene("MainMenu");
        Engine.Run(0.2f);
    }

    /// <summary>Runs one typed command, then frames briefly, and answers what it has to say.</summary>
    public static string Execute(string line)
    {
        // At most three parts, so type keeps spaces in its text: "type Name/Field hello world"
        // gives ["type", "Name/Field", "hello world"].
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // The argument is everything after the command, joined with single spaces, so click and
        // walk accept names with spaces.
        string argument = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        GameObject target;
        switch (words[0])
        {
            case "click":
                target = Engine.FindPath(argument);
                if (!Engine.Click(target)) return "Nothing to click at " + argument + "\n";
                break;
            case "type":
                target = words.Length > 1 ? Engine.FindPath(words[1]) : null;
                if (!Engine.Type(target, words.Length > 2 ? words[2] : "")) return "No input field at " + (words.Length > 1 ? words[1] : "") + "\n";
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(argument, true, out key)) return "Unknown key " + argument + "\n";
                Engine.PressKey(key);
                break;
            case "walk":
                // The player is placed one unit behind the target on z, not walked there frame by
                // frame.
                target = GameObject.Find(argument);
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                if (target == null || player == null) return "Nothing to walk to at " + argument + "\n";
                player.transform.position = target.transform.position + new Vector3(0, 0, -1);
                break;
            case "wait":
                float seconds;
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait takes seconds\n";
                // wait runs exactly the given seconds and returns, skipping the extra 0.3 s below.
                Engine.Run(seconds);
                return "";
            case "load":
                Engine.LoadScene(argument);
                break;
            case "show":
                // show reports the scene and screen without running any frames.
                return "Scene " + Application.loadedLevelName + "\n" + Engine.Screen();
            case "quit":
                Application.Quit();
                return "";
            default:
                return "Unknown command " + words[0] + "\n";
        }
        // Every other successful command is followed by 0.3 s of frames, so its effects appear
        // before the next line is read.
        Engine.Run(0.3f);
        return "";
    }
}
