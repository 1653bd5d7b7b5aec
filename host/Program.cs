// The program's start: does the Unity player's part. It builds the first scene, steps fixed frames,
// feeds the input read from standard input (one command a line) and prints scene loads, the
// Debug.Log lines and the UI panels that come and go.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        Scenes.Install();
        Engine.SceneLoading += name => Console.WriteLine("scene: " + name);
        Engine.LoadSceneNow("Splash");
        string shown = "";
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string error = Run(line.Trim());
            if (error != null) Console.WriteLine("? " + error);
            string now = string.Join(", ", Scenes.ShownPanels());
            if (now != shown) Console.WriteLine("shown: " + now);
            shown = now;
        }
        if (!Engine.QuitRequested) Engine.Quit();
        return 0;
    }

    // One command: wait SECONDS | key KEYCODE | press KEYCODE | release KEYCODE | mouse X Y | click X Y | button NAME | type TEXT | quit.
    public static string Run(string command)
    {
        string[] words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait SECONDS";
                Scenes.Wait(seconds);
                return null;
            case "key":
                if (!Enum.TryParse(arg, true, out KeyCode key)) return "no key " + arg;
                Scenes.Key(key);
                return null;
            case "press":
            case "release":
                if (!Enum.TryParse(arg, true, out KeyCode held)) return "no key " + arg;
                Input.SetKey(held, words[0] == "press"); Engine.Step();
                return null;
            case "mouse":
            case "click":
                var xy = arg.Split(' ').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
                if (xy.Length != 2 || xy.Any(float.IsNaN)) return words[0] + " X Y";
                if (words[0] == "mouse") Scenes.Mouse(xy[0], xy[1]); else Scenes.Click(xy[0], xy[1]);
                return null;
            case "button":
                return Scenes.Button(arg) ? null : "no active button " + arg;
            case "type":
                return Scenes.Type(arg) ? null : "no input field";
            case "quit":
                Engine.Quit();
                return null;
            default:
                return "unknown command " + words[0];
        }
    }
}
