// The Unity player's part: registers the scenes, loads the start scene, then runs the frames,
// taps, keys and GUI presses that typed commands ask for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
    public static void Start(string scene)
    {
        Scenes.Register();
        Application.LoadLevelAdditiveAsync(scene);
    }

    /// <summary>Runs one command; false once the game has ended.</summary>
    public static bool Do(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                GameObject target = Engine.Objects.FirstOrDefault(o => o.name == arg);
                if (target == null) Console.WriteLine(arg + " is not on screen");
                else Engine.Tap(target.transform.position);
                break;
            case "key":
                if (Enum.TryParse(arg, out KeyCode key)) Engine.Key(key);
                else Console.WriteLine("no key " + arg);
                break;
            case "gui":
                if (arg == "") GUI.lastPass.ForEach(Console.WriteLine);
                else if (!GUI.lastPass.Contains("[" + arg + "]")) Console.WriteLine(arg + " is not on screen");
                else
                {
                    GUI.pressed = arg;
                    Engine.Frame();
                    Engine.Frame();
                }
                break;
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.Wait(seconds);
                else Console.WriteLine("wait takes seconds");
                break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "show": Show(); break;
            case "quit": Engine.Quit(); break;
            case "": break;
            default: Console.WriteLine("commands: tap NAME, key NAME, gui [LABEL], wait SECONDS, pause, resume, show, quit"); break;
        }
        return !Engine.ended;
    }

    /// <summary>A line for each active object that shows something.</summary>
    static void Show()
    {
        foreach (GameObject o in Engine.Objects)
        {
            List<string> shown = new List<string>();
            tk2dTextMesh text = o.GetComponent<tk2dTextMesh>();
            MeshRenderer renderer = o.GetComponent<MeshRenderer>();
            if (renderer != null && !renderer.enabled) shown.Add("(hidden)");
            else if (text != null) shown.Add(text.text.Replace("\n", " | ") + (text.color.a < 1 ? " alpha " + text.color.a : ""));
            tk2dBaseSprite sprite = o.GetComponent<tk2dBaseSprite>();
            if (sprite != null) shown.Add("sprite " + sprite.spriteId + " alpha " + sprite.color.a + (sprite.scale.x != 1 ? " scale " + sprite.scale.x : ""));
            tk2dUIProgressBar bar = o.GetComponent<tk2dUIProgressBar>();
            if (bar != null) shown.Add("progress " + bar.Value);
            tk2dCameraAnchor anchor = o.GetComponent<tk2dCameraAnchor>();
            if (anchor != null) shown.Add("offset " + anchor.AnchorOffsetPixels);
            Vector3 now = o.transform.localPosition;
            if (Scenes.home.TryGetValue(o, out Vector3 at) && (at.x != now.x || at.y != now.y)) shown.Add("at " + now);
            if (shown.Count > 0) Console.WriteLine(o.name + ": " + string.Join(", ", shown));
        }
    }

    static void Main(string[] args)
    {
        PlayerPrefs.Load();
        Start(args.Length > 0 ? args[0] : "logo");
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Do(line)) return;
        Engine.Quit();
    }
}
