using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the player in this process, as its own start would, with a save file of the test's own.</summary>
public static class Game
{
    /// <summary>A new start of the player; prefs are the save file's lines, or null to keep the last run's save.</summary>
    public static void Start(string scene = "logo", string prefs = "")
    {
        Engine.Reset();
        if (prefs != null) File.WriteAllText(PlayerPrefs.path = Path.GetTempFileName(), prefs);
        PlayerPrefs.Load();
        Output(() => Player.Start(scene));
    }

    /// <summary>Starts the logo scene on the save of a first run, with these "key=value" changes.</summary>
    public static void StartSaved(params string[] changes)
    {
        Start();
        Do("wait 0.1", "quit");
        PlayerPrefs.SetString("lastTime", "-1");
        foreach (string change in changes) PlayerPrefs.SetString(change.Split('=')[0], change.Split('=')[1]);
        PlayerPrefs.Save();
        Start("logo", null);
    }

    /// <summary>A value of the save file as the game last wrote it.</summary>
    public static string Saved(string key)
    {
        return File.ReadAllLines(PlayerPrefs.path).Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    }

    /// <summary>Runs the commands and returns what the game and the player printed.</summary>
    public static string Do(params string[] commands)
    {
        return Output(() => { foreach (string command in commands) Player.Do(command); });
    }

    /// <summary>The `show` line of an object, without its name, or null when it is not on screen.</summary>
    public static string Shown(string name)
    {
        string prefix = name + ": ";
        return Do("show").Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).TrimEnd()).FirstOrDefault();
    }

    public static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(o => o.name == name); }

    static string Output(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out, errors = Console.Error;
        Console.SetOut(output);
        Console.SetError(output);
        try { action(); }
        finally { Console.SetOut(console); Console.SetError(errors); }
        return output.ToString();
    }
}
