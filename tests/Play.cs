using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine and the game's static state afresh, with its own folder for saves and
// preferences.
public abstract class Play : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable(Application.PathVariable, dataPath);
        Debug.Output = TextWriter.Null;
        Engine.Reset();
        ResetGameStatics();
    }

    // As at the program's start: the game's static fields get back the values they had then.
    static List<(FieldInfo field, object value)> gameStatics;
    static void ResetGameStatics()
    {
        if (gameStatics == null)
        {
            gameStatics = new List<(FieldInfo, object)>();
            foreach (var type in typeof(Goetia.GameSingleton).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) gameStatics.Add((f, f.GetValue(null)));
            }
        }
        foreach (var (f, v) in gameStatics)
            f.SetValue(null, v is IList list && !(v is Array) ? Activator.CreateInstance(v.GetType(), list) : v);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    protected static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(); }
}

// A test that plays from the program's start, with the host's scenes and prefabs.
public abstract class Game : Play
{
    protected Game() { Scenes.Install(); }

    protected static void Start() { Engine.LoadSceneNow("Splash"); }

    // Steps frames until the condition holds, at most the given seconds.
    protected static bool Until(System.Func<bool> condition, float seconds = 20f)
    {
        for (float t = 0f; t < seconds; t += Engine.FrameLength)
        {
            if (condition()) return true;
            Engine.Step();
        }
        return condition();
    }

    // A new game as MenuController.StartGame makes it (from the menu), then straight into that
    // level, the mouse resting in the middle of the screen.
    protected static void NewGame(string level = "00_01_depart")
    {
        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        Engine.LoadSceneNow("Menu");
        Frames(1);
        var helper = new GameObject();
        helper.name = "LevelHelper";
        helper.AddComponent<Goetia.GameSingleton>();
        UnityEngine.Object.DontDestroyOnLoad(helper);
        Goetia.GameSingleton.Instance.LoadGame(Path.Combine(Application.persistentDataPath, SteamDRM.getUserName() + "_saveFile.json"), true);
        // A game past the new game's intro (CutSceneTests plays it from the menu).
        Goetia.GameSingleton.Instance.GameDataManager.UpdateCutScene("CutSceneIntro");
        Goetia.GameSingleton.Instance.NextLevelName = level;
        Engine.LoadSceneNow(level);
        Frames(5);
    }

    protected static void ClickOn(GameObject g)
    {
        var p = Camera.main.WorldToScreenPoint(g.transform.position);
        Scenes.Click(p.x, p.y);
    }

    // Clicks an object, then one of the buttons of the action bar that opens on it.
    protected static void Choose(string name, string button)
    {
        ClickOn(GameObject.Find(name));
        Frames(10);
        ClickOn(Goetia.MenuComponent.Instance.transform.Find(button).gameObject);
    }

    protected static Goetia.PosessibleComponent Possessed { get { return GameObject.FindWithTag("Player").GetComponent<Goetia.PossessorComponent>().Possessed; } }
    protected static GameObject Box { get { return GameObject.FindWithTag("MessageBox"); } }
    // Closes a message box with a click on an empty spot once it has been shown long enough.
    protected static void Dismiss() { Frames(110); Scenes.Click(1176f, 540f); Frames(2); }

    // A saved game with these enigmas solved, continued from the menu.
    protected void Continue(string level, params string[] enigmas)
    {
        var save = new Goetia.GameDataManager(Path.Combine(dataPath, SteamDRM.getUserName() + "_saveFile.json"), true);
        save.LoadGame();
        foreach (var e in enigmas) save.UpdateEnigma(e);
        save.SaveGame(level);
        PlayerPrefs.SetFloat("brightness", 0.5f);
        Engine.LoadSceneNow("Menu");
        Frames(2);
        Assert.True(Scenes.Button("Continue"));
        Assert.True(Until(() => Application.loadedLevelName == level && GameObject.FindWithTag("Player") != null));
        Frames(5);
    }

    protected static bool Shown(string name)
    {
        var g = GameObject.Find(name);
        return g != null && g.activeInHierarchy;
    }
}
