/*
 * Exercises the main menu from a freshly loaded Menu scene. Save files are written by hand at
 * SavePath before loading, and buttons are pressed by name or reached with arrow keys and A. Tests
 * then check which panels show, what the player preferences hold, and what later scenes take from
 * them. Menu() stores a brightness first where none exists. The brightness and reset tests skip it
 * so that the brightness panel appears. Engine.Reset is used to check what a restart keeps.
 */
using System.IO;
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    /// <summary>
    /// Built like the per-user save name the game uses, but on dataPath; an instance member, unlike
    /// the static helpers.
    /// </summary>
    string SavePath { get { return Path.Combine(dataPath, SteamDRM.getUserName() + "_saveFile.json"); } }

    // The menu as a player finds it once a brightness is stored.
    static void Menu()
    {
        // 0.5 is written only when no brightness exists, so a value a test stored beforehand is
        // kept.
        if (!PlayerPrefs.HasKey("brightness")) PlayerPrefs.SetFloat("brightness", 0.5f);
        // Loads Menu at once and runs one step before any button is looked up.
        Engine.LoadSceneNow("Menu");
        Engine.Step();
    }
    static void Keys(params KeyCode[] keys) { foreach (var k in keys) Scenes.Key(k); }
    static float Volume(string name) { return GameObject.Find(name).GetComponent<AudioSource>().volume; }
    /// <summary>
    /// Reads the label from a child named Text under the given path.
    /// </summary>
    static string Label(string path) { return GameObject.Find(path + "/Text").GetComponent<Text>().text; }
    static bool NewGameToDisclaimer()
    {
        // && skips the wait when the button cannot be pressed; the disclaimer scene must then load
        // within 3.
        return Scenes.Button("NewGame") && Until(() => Application.loadedLevelName == "SoundDisclaimer", 3f);
    }

    [Fact]
    public void AnUnreadableSaveShowsTheErrorPopupAndTheMenuCanTryAgain()
    {
        // Content that is no save at all. Each Continue must show ErrorPopup in place of the
        // buttons, and Ok must bring the buttons back. The loop checks that a second try behaves
        // like the first.
        File.WriteAllText(SavePath, "not a save");
        Menu();
        for (int attempt = 0; attempt < 2; attempt++)
        {
            Assert.True(Scenes.Button("Continue"));
            Assert.True(Shown("ErrorPopup"));
            Assert.False(Shown("Buttons"));
            Assert.True(Scenes.Button("Ok"));
            Assert.True(Shown("Buttons"));
            Assert.False(Shown("ErrorPopup"));
        }
        // Nothing from the failed load may remain: there must be no LevelHelper, and the scene
        // must still be Menu.
        Frames(2);
        Assert.Null(GameObject.Find("LevelHelper"));
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void ContinueLoadsTheSavedLevelWithItsSolvedEnigmas()
    {
        Menu();
        // Continue is hidden until a save is written and the menu loaded again.
        Assert.False(Shown("Continue"));
        // A run of brace blocks: objects, enigmas, cut scenes, codex, rooms, read journal entries,
        // version 10 and current level.
        File.WriteAllText(SavePath, "{objects:[]}{enigmas:[{id:00_02_jardin_E01}]}{cutScenes:[]}{codex:[]}{rooms:[]}"
            + "{readJournalEntries:[]}{version:10}{currentLevel:00_02_jardin}");
        Menu();
        Assert.True(Scenes.Button("Continue"));
        Assert.True(Until(() => Application.loadedLevelName == "00_02_jardin", 3f));
        Assert.Equal(new[] { "00_02_jardin_E01" }, GameSingleton.Instance.GameDataManager.Enigmas);
        Assert.True(Until(() => GameObject.FindWithTag("Player") != null, 1f));
    }

    [Fact]
    public void NewGameAsksFirstOverASaveThenPassesTheDisclaimerToTheFirstLevel()
    {
        // Even a save with only objects, enigmas, version and level makes NewGame ask first
        // through Popup.
        File.WriteAllText(SavePath, "{objects:[]}{enigmas:[{id:00_02_jardin_E01}]}{version:10}{currentLevel:00_02_jardin}");
        Menu();
        Assert.True(Scenes.Button("NewGame"));
        Assert.True(Shown("Popup"));
        Assert.True(Scenes.Button("Cancel"));
        Assert.True(Shown("Buttons"));
        Assert.True(Scenes.Button("NewGame"));
        // Yes starts afresh: the disclaimer scene loads with no enigmas held.
        Assert.True(Scenes.Button("Yes"));
        Assert.True(Until(() => Application.loadedLevelName == "SoundDisclaimer", 3f));
        Assert.Empty(GameSingleton.Instance.GameDataManager.Enigmas);
        Frames(1);
        var text = GameObject.Find("Disclaimer").GetComponent<Text>();
        Assert.Equal("This game is best played with headphones.", text.text);
        // The disclaimer text fades from under 0.1 alpha to over 0.9 within 2. A click at the
        // 1920x1080 centre then moves on.
        Assert.True(text.color.a < 0.1f);
        Assert.True(Until(() => text.color.a > 0.9f, 2f));
        Scenes.Click(960, 540);
        Assert.True(Until(() => Application.loadedLevelName == "00_01_depart", 2f));
        Assert.True(Until(() => GameObject.FindWithTag("Player") != null, 1f));
        // The save file is rewritten for the new game, with the old enigma gone and the first
        // level in.
        Assert.DoesNotContain("00_02_jardin_E01", File.ReadAllText(SavePath));
        Assert.Contains("00_01_depart", File.ReadAllText(SavePath));
    }

    [Fact]
    public void LanguageChosenInTheOptionsTranslatesTheMenuAndIsKept()
    {
        Menu();
        // English by default. Choosing French in Options switches Localization.language at once,
        // stores it under language, and relabels the menu after Back.
        Assert.Equal("English", Localization.language);
        Assert.Equal("New game", Label("NewGame"));
        Scenes.Button("Options");
        Assert.True(Scenes.Button("French"));
        Assert.Equal("French", Localization.language);
        Assert.Equal("French", PlayerPrefs.GetString("language"));
        Scenes.Button("Back");
        Assert.Equal("Nouvelle partie", Label("NewGame"));

        Menu();
        // Reloaded, the menu keeps French, and no translated label may still show a raw menu_ key.
        Assert.Equal("French", Localization.language);
        var labels = Object.FindObjectsOfType<LocalizationUITranslator>().Select(t => t.GetComponent<Text>().text).ToList();
        Assert.Contains("Quitter", labels);
        Assert.DoesNotContain(labels, t => t.StartsWith("menu_"));
        Scenes.Button("Options");
        Assert.Equal("Français", GameObject.Find("Language/Label").GetComponent<Text>().text);
    }

    [Fact]
    public void LocalizedSpritesAndPlacesFollowTheLanguageTheMenuSet()
    {
        // French is stored before the menu loads, and the sign is built afterwards inside
        // Engine.Build with two-entry arrays.
        PlayerPrefs.SetString("language", "French");
        Menu();
        GameObject sign = null;
        Engine.Build(() =>
        {
            sign = Scenes.Sprite("Sign", null, Color.white);
            sign.AddComponent<BoxCollider2D>();
            var place = sign.AddComponent<ChangeTransformWithLocalization>();
            place.positions = new[] { Vector3.left, Vector3.right };
            place.scales = new[] { Vector3.one, Vector3.one * 2f };
            place.colliderSizes = new[] { Vector2.one, Vector2.one * 2f };
            sign.AddComponent<miniGameLocalisationComponent>().spriteLanguage = new[] { Resources.Load<Sprite>("sign_en"), Resources.Load<Sprite>("sign_fr") };
        });
        var sprites = sign.GetComponent<miniGameLocalisationComponent>().spriteLanguage;
        Frames(1);
        // After a frame the sign must take the first position entry but the second sprite entry.
        Assert.Equal(Vector3.left, sign.transform.localPosition);
        Assert.Same(sprites[1], sign.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void BrightnessSetOnFirstLaunchLightsTheMenuAndLaterScenes()
    {
        // Without Menu(), no brightness is stored by this test, and the brightness panel must
        // show.
        Engine.LoadSceneNow("Menu");
        Engine.Step();
        Assert.True(Shown("PanelBrightness"));
        // Three right arrows set the preview light to 0.3, and continue stores 0.3 and opens the
        // menu.
        Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow);
        Assert.Equal(0.3f, GameObject.Find("BrightnessLight").GetComponent<Light>().intensity, 3);
        Assert.True(Scenes.Button("continue"));
        Assert.True(Shown("PanelMenu"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("brightness"), 3);
        Assert.True(NewGameToDisclaimer());
        Frames(1);
        // The disclaimer's Light and, after the click, the first level's Light must both use the
        // stored 0.3.
        Assert.Equal(0.3f, GameObject.Find("Light").GetComponent<Light>().intensity, 3);
        Scenes.Click(960, 540);
        Assert.True(Until(() => Application.loadedLevelName == "00_01_depart", 3f));
        Frames(1);
        Assert.Equal(0.3f, GameObject.Find("Light").GetComponent<Light>().intensity, 3);
    }

    [Fact]
    public void ResolutionAndWindowedModeApplyAndComeBackOnTheNextMenu()
    {
        Menu();
        Scenes.Button("Options");
        Scenes.Button("Resolution");
        // The default shown is 1920x1080.
        Assert.Equal("1920x1080", GameObject.Find("Resolution/Label").GetComponent<Text>().text);
        Assert.True(Scenes.Button("1024x768"));
        Assert.True(Scenes.Button("Windowed"));
        // Choosing a resolution and windowed mode changes the screen only on Apply.
        Assert.Equal(1920, Screen.width);
        Assert.True(Scenes.Button("Apply"));
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
        // Apply stores width, height, and 2 under Fullscreen for the windowed choice.
        Assert.Equal((1024, 768, 2), (PlayerPrefs.GetInt("width"), PlayerPrefs.GetInt("height"), PlayerPrefs.GetInt("Fullscreen")));

        Menu();
        // With 1024/768 ≈ 1.333 as the new aspect, the menu panel's x scale must be 1.333/1.6,
        // about 0.83.
        Assert.Equal(1.333f / 1.6f, GameObject.Find("PanelMenu").transform.localScale.x, 2);
        Scenes.Button("Options");
        Scenes.Button("Resolution");
        Assert.Equal("1024x768", GameObject.Find("Resolution/Label").GetComponent<Text>().text);
        Assert.True(GameObject.Find("Windowed").GetComponent<Toggle>().isOn);

        // Started again, the player is in the mode last set.
        Engine.Reset();
        Assert.Equal((1024, 768, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void AudioBarsPreviewAndStoreTheVolumesThatLaterScenesUse()
    {
        Menu();
        Scenes.Button("Options");
        Scenes.Button("Audio");
        // The sound bar starts at 0.5.
        Assert.Equal(0.5f, GameObject.Find("SoundScrollbar").GetComponent<Scrollbar>().value, 3);
        // After these keys, sound must be 0.525 and music 0.3. Each value is stored at once and
        // previewed on the Ambiant and SoundManager sources, with Ambiant playing.
        Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow);
        Assert.Equal(0.525f, PlayerPrefs.GetFloat("Sound"), 3);
        Assert.Equal(0.525f, Volume("Ambiant"), 3);
        Assert.True(GameObject.Find("Ambiant").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Music"), 3);
        Assert.Equal(0.3f, Volume("SoundManager"), 3);
        Scenes.Button("Back");
        // Leaving the audio panel unloads the preview clip.
        Assert.Null(GameObject.Find("Ambiant").GetComponent<AudioSource>().clip);
        Scenes.Button("Back");
        Assert.True(NewGameToDisclaimer());
        Frames(1);
        // The disclaimer scene's Ambiance source must use the stored 0.525.
        Assert.Equal(0.525f, Volume("Ambiance"), 3);
    }

    [Fact]
    public void FontSizePreviewsInTheMessageBoxAndApplyStoresIt()
    {
        Menu();
        Scenes.Button("Options");
        Scenes.Button("Resolution");
        var label = GameObject.Find("PanelResolution/MessageBox(Clone)/Label").GetComponent<Text>();
        Assert.Equal(14, label.fontSize);
        Assert.StartsWith("Who dares", label.text);
        // Two right arrows raise the preview from 14 to 16, but nothing is stored until Apply;
        // after Apply, 16 is stored and the label stays at 16.
        Keys(KeyCode.RightArrow, KeyCode.RightArrow);
        Assert.Equal(16, label.fontSize);
        Assert.False(PlayerPrefs.HasKey("FontSize"));
        Assert.True(Scenes.Button("Apply"));
        Assert.Equal(16, PlayerPrefs.GetInt("FontSize"));
        Frames(10);
        Assert.Equal(16, label.fontSize);
    }

    [Fact]
    public void ArrowKeysMoveThroughTheMenusAndTheKeyActivates()
    {
        Menu();
        // From the main menu, Up, Down and A open Options. Five Downs and A return to the menu,
        // Down and A reopen Options, and A alone there opens the brightness panel.
        Keys(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.A);
        Assert.True(Shown("PanelOption"));
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.A);
        Assert.True(Shown("PanelMenu"));
        Keys(KeyCode.DownArrow, KeyCode.A);
        Assert.True(Shown("PanelOption"));
        Keys(KeyCode.A);
        Assert.True(Shown("PanelBrightness"));

        // With a save present, A on the menu opens Popup, and Down then A goes back to the
        // buttons.
        File.WriteAllText(SavePath, "{objects:[]}{enigmas:[]}{version:10}{currentLevel:00_02_jardin}");
        Menu();
        Keys(KeyCode.A);
        Assert.True(Shown("Popup"));
        Keys(KeyCode.DownArrow, KeyCode.A);
        Assert.True(Shown("Buttons"));
    }

    [Fact]
    public void ResetPreferencesAsksBrightnessAgainAndExitEndsTheProgram()
    {
        Menu();
        Scenes.Button("Options");
        // ResetPreferences clears the stored settings; Back then Exit must request the program's
        // end.
        Assert.True(Scenes.Button("ResetPreferences"));
        Scenes.Button("Back");
        Assert.True(Scenes.Button("Exit"));
        Assert.True(Engine.QuitRequested);

        // Restarting with Reset, Install and Start must bring the brightness panel back within 15,
        // since no brightness remains stored.
        Engine.Reset();
        Scenes.Install();
        Start();
        Assert.True(Until(() => Shown("PanelBrightness"), 15f));
    }
}
