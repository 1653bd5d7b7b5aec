// The scenes and prefabs of the game, built as the Unity scenes would hold them: only the objects,
// names, tags and components that the game's scripts look up. The tests use the same builders.
using System;
using System.Collections.Generic;
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // Registers every scene builder and prefab with the engine.
    public static void Install()
    {
        Engine.SceneNames.AddRange(new[] { "Splash", "Menu", "SoundDisclaimer", "Reload", "Credit" });
        Engine.SceneBuilders["Splash"] = Splash;
        Engine.SceneBuilders["Menu"] = Menu;
        Engine.DefaultSceneBuilder = Room;
        InstallSaves(); InstallMenuSettings(); InstallExplore(); InstallObjects(); InstallEnigmas();
        InstallMiniGames(); InstallJournal(); InstallCutScenes(); InstallSound();
    }
    // Each part of the game registers its own scenes and prefabs in its own file.
    static partial void InstallSaves();
    static partial void InstallMenuSettings();
    static partial void InstallExplore();
    static partial void InstallObjects();
    static partial void InstallEnigmas();
    static partial void InstallMiniGames();
    static partial void InstallJournal();
    static partial void InstallCutScenes();
    static partial void InstallSound();

    // ---- input, as a player gives it ----
    public static void Wait(float seconds)
    {
        for (float t = 0f; t < seconds - 1e-4f && !Engine.QuitRequested; t += Engine.FrameLength) Engine.Step();
    }
    public static void Key(KeyCode key)
    {
        Input.SetKey(key, true); Engine.Step();
        Input.SetKey(key, false); Engine.Step();
    }
    public static void Mouse(float x, float y)
    {
        Input.SetMousePosition(new Vector3(x, y, 0f)); Engine.Step();
    }
    public static void Click(float x, float y)
    {
        Input.SetMousePosition(new Vector3(x, y, 0f));
        Input.SetMouseButton(0, true); Engine.Step();
        Input.SetMouseButton(0, false); Engine.Step();
    }
    // Clicks the active, interactable UI button or toggle of that name, or the option of that text
    // in an active dropdown's list.
    public static bool Button(string name)
    {
        var control = UnityEngine.Object.FindObjectsOfType<Selectable>().Where(s => s.IsInteractable())
            .FirstOrDefault(s => s is Button || s is Toggle ? s.name == name : s is Dropdown d && d.options.Any(o => o.text == name));
        if (control is Button button) button.onClick.Invoke();
        else if (control is Toggle toggle) toggle.isOn = !toggle.isOn;
        else if (control is Dropdown dropdown) dropdown.value = dropdown.options.FindIndex(o => o.text == name);
        else return false;
        Engine.Step();
        return true;
    }
    // Types the text into the focused input field, a character a frame.
    public static bool Type(string text)
    {
        var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
        if (field == null) return false;
        foreach (char c in text) { field.text += c; Engine.Step(); }
        return true;
    }
    // The panels on screen: the active children of each root canvas, but those parked far off screen.
    public static IEnumerable<string> ShownPanels()
    {
        return UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null)
            .SelectMany(c => c.transform.Cast<Transform>()).Where(t => t.gameObject.activeSelf && Mathf.Abs(t.localPosition.x) < Screen.width)
            .Select(t => t.name);
    }

    // ---- building blocks ----
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }
    public static Button UiButton(string name, Transform parent, UnityAction onClick)
    {
        var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }
    public static GameObject Camera(Vector3 position)
    {
        var cam = Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = position;
        return cam;
    }
    public static GameObject Sprite(string name, Transform parent, Color color)
    {
        var g = Obj(name, parent, typeof(SpriteRenderer));
        var r = g.GetComponent<SpriteRenderer>();
        r.sprite = Resources.Load<UnityEngine.Sprite>("blank");
        r.color = color;
        return g;
    }
    public static GameObject Fader(Transform parent)
    {
        var f = Sprite("Fader", parent, new Color(0f, 0f, 0f, 0f));
        f.tag = "Fader";
        f.AddComponent<FaderComponent>();
        return f;
    }

    // ---- the first scene: the logos fade in and out, then the splash fades to black ----
    static void Splash()
    {
        var cam = Camera(new Vector3(0f, 0f, -10f));
        cam.GetComponent<Camera>().backgroundColor = Color.white;
        var splash = Obj("SplashScreen").AddComponent<SplashScreenController>();
        splash.logos = new[] { Sprite("Logo", null, Color.clear), Sprite("EngineLogo", null, Color.clear) };
        splash.nextScene = "Menu";
        splash.time = 1.5f;
        splash.timerStart = 0.5f;
        splash.particleLeft = Obj("ParticleLeft", null, typeof(ParticleSplashController)).GetComponent<ParticleSplashController>();
        splash.particleLeft.transform.position = new Vector3(-12f, 0f, 0f);
        splash.particleLeft.openPos = new Vector3(-4f, 0f, 0f);
        splash.particleRight = Obj("ParticleRight", null, typeof(ParticleSplashController)).GetComponent<ParticleSplashController>();
        splash.particleRight.transform.position = new Vector3(12f, 0f, 0f);
        splash.particleRight.openPos = new Vector3(4f, 0f, 0f);
    }
}
