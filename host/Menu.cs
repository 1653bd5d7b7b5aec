// The main menu scene: MenuController with its panels, popups and buttons, and the settings scripts
// (language, brightness, resolution, text size, audio, keyboard navigation) with their dropdowns,
// toggle and scrollbars, wired as the scene wires them.
using Goetia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the main menu scene in order. The MenuController is created before any button,
    /// because the buttons bind its methods as click actions. Each panel or popup then gets its
    /// children, and the controller gets references to the panels at the end.
    /// </summary>
    static void Menu()
    {
        Camera(new Vector3(0f, 0f, -10f));
        var canvas = Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas)).transform;
        Fader(null);
        SoundManager(MusicSingleton.Ambiants.none);
        var menu = Obj("MenuController").AddComponent<MenuController>();

        var panelMenu = Ui("PanelMenu", canvas, typeof(AssetRatioController));
        // The menu's buttons and each popup have their own KeyController: the keys drive only what is shown.
        var buttons = Ui("Buttons", panelMenu.transform, typeof(KeyController));
        // Indices 0 to 3 set the order in which this group's KeyController reaches the four
        // buttons.
        MenuButton("NewGame", buttons.transform, 0, "menu_new_game", menu.RunNewGame);
        // MenuButton returns the Button; only its GameObject is kept on the controller.
        menu.buttonContinue = MenuButton("Continue", buttons.transform, 1, "menu_continue", menu.LoadGame).gameObject;
        MenuButton("Options", buttons.transform, 2, "menu_options", menu.ShowOption);
        MenuButton("Exit", buttons.transform, 3, "menu_exit", menu.ExitGame);
        menu.buttons = buttons;
        // The popup's buttons start again at index 0 because the popup has its own KeyController,
        // separate from the menu buttons.
        menu.popup = Ui("Popup", canvas, typeof(KeyController));
        Label(menu.popup.transform, "menu_new_game_confirm");
        MenuButton("Yes", menu.popup.transform, 0, "menu_yes", menu.StartNewGame);
        MenuButton("Cancel", menu.popup.transform, 1, "menu_cancel", menu.CancelPopup);
        menu.errorPopup = Ui("ErrorPopup", canvas, typeof(KeyController));
        Label(menu.errorPopup.transform, "menu_save_error");
        MenuButton("Ok", menu.errorPopup.transform, 0, "menu_ok", menu.CancelPopup);
        menu.loading = Ui("Loading", canvas);
        Label(menu.loading.transform, "menu_loading");
        // Of the popups, only the loading one is switched off here; the four option panels are
        // switched off at the end of this method.
        menu.loading.SetActive(false);

        var options = Ui("PanelOption", canvas, typeof(KeyController));
        var language = Ui("Language", options.transform, typeof(Image), typeof(Dropdown), typeof(SetLanguage));
        var languages = language.GetComponent<Dropdown>();
        languages.captionText = Ui("Label", language.transform, typeof(Text)).GetComponent<Text>();
        // The option order fixes the dropdown indices: 0 is Français and 1 is English.
        languages.options.Add(new Dropdown.OptionData("Français"));
        languages.options.Add(new Dropdown.OptionData("English"));
        // The listener drops the new index i and calls Set() with no argument.
        languages.onValueChanged.AddListener(i => language.GetComponent<SetLanguage>().Set());
        // The language dropdown has no KeyButton, so the keys reach only these five buttons,
        // indices 0 to 4.
        MenuButton("Brightness", options.transform, 0, "menu_brightness", menu.ShowBrightness);
        MenuButton("Resolution", options.transform, 1, "menu_resolution", menu.ShowResolution);
        MenuButton("Audio", options.transform, 2, "menu_audio", menu.ShowAudio);
        MenuButton("ResetPreferences", options.transform, 3, "menu_reset_preferences", menu.resetPref);
        MenuButton("Back", options.transform, 4, "menu_back", menu.ShowMenu);

        var brightness = Ui("PanelBrightness", canvas, typeof(KeyController));
        Label(brightness.transform, "menu_brightness_help");
        // The light is a scene root with a null parent, outside the canvas, and is not a UI
        // element.
        var light = Obj("BrightnessLight", null, typeof(Light)).AddComponent<BrightnessMenuController>();
        // Passing null as onChange adds no listener to this scrollbar.
        light.scroll = Bar("BrightnessScrollbar", brightness.transform, 0, null);
        MenuButton("back", brightness.transform, 1, "menu_back", menu.ShowOption);
        // The listeners run in the order they are passed: ShowMenuAfterBright first, then
        // updateBright.
        MenuButton("continue", brightness.transform, 2, "menu_continue", menu.ShowMenuAfterBright, light.updateBright);

        var resolution = Ui("PanelResolution", canvas, typeof(KeyController));
        var setResolution = resolution.AddComponent<SetResolution>();
        // No options are added to this dropdown here. Like the toggle below, its listener ignores
        // the value it is given.
        var modes = Ui("Resolution", resolution.transform, typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
        modes.captionText = Ui("Label", modes.transform, typeof(Text)).GetComponent<Text>();
        modes.onValueChanged.AddListener(i => setResolution.SetRes());
        var windowed = Ui("Windowed", resolution.transform, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        Label(windowed.transform, "menu_windowed");
        windowed.onValueChanged.AddListener(on => setResolution.SetFullscreen());
        // The FontController is added to the same object that already carries a MessageBoxMenu, so
        // the next line can fetch that component from it.
        var font = Ui("Font", resolution.transform, typeof(MessageBoxMenu)).AddComponent<FontController>();
        font.mbm = font.GetComponent<MessageBoxMenu>();
        Label(font.transform, "menu_font_size");
        // This scrollbar sits under the Font object, not directly under the panel, yet its index 0
        // precedes Apply (1) and Back (2).
        font.barFont = Bar("FontScrollbar", font.transform, 0, font.UpdateFont);
        setResolution.font = font;
        MenuButton("Apply", resolution.transform, 1, "menu_apply", setResolution.Apply);
        MenuButton("Back", resolution.transform, 2, "menu_back", menu.ShowOption);

        var audio = Ui("PanelAudio", canvas, typeof(KeyController));
        var setAudio = audio.AddComponent<SetAudio>();
        // Resources.Load returns null when no asset exists at this path.
        setAudio.clipTest = Resources.Load<AudioClip>("sounds/menu/sound_test");
        Label(audio.transform, "menu_sound");
        setAudio.barSound = Bar("SoundScrollbar", audio.transform, 0, setAudio.SetSound);
        Label(audio.transform, "menu_music");
        setAudio.barMusic = Bar("MusicScrollbar", audio.transform, 1, setAudio.SetMusic);
        // Going back from the audio panel shows the options, then calls DesactivateAmbiant.
        MenuButton("Back", audio.transform, 2, "menu_back", menu.ShowOption, setAudio.DesactivateAmbiant);

        menu.panelMenu = panelMenu;
        menu.panelOption = options;
        menu.panelBrightness = brightness;
        menu.panelResolution = resolution;
        menu.panelAudio = audio;
        // The controller already holds each panel, so they can be hidden now. PanelMenu is not in
        // this list.
        foreach (var panel in new[] { options, brightness, resolution, audio }) panel.SetActive(false);
    }

    // A button with its translated label, reached by the panel's KeyController in index order.
    static Button MenuButton(string name, Transform parent, int index, string key, params UnityAction[] onClick)
    {
        // onClick[0] is passed to UiButton, so callers must give at least one action. Any further
        // actions are added after it, in order.
        var b = UiButton(name, parent, onClick[0]);
        for (int i = 1; i < onClick.Length; i++) b.onClick.AddListener(onClick[i]);
        b.gameObject.AddComponent<KeyButton>().index = index;
        Label(b.transform, key);
        return b;
    }
    static GameObject Label(Transform parent, string key)
    {
        var label = Ui("Text", parent, typeof(Text), typeof(LocalizationUITranslator));
        // The Text starts out holding the localisation key itself; a LocalizationUITranslator sits
        // on the same object.
        label.GetComponent<Text>().text = key;
        return label;
    }
    // A scrollbar that the arrow keys move when the panel's KeyController has reached it.
    static Scrollbar Bar(string name, Transform parent, int index, UnityAction onChange)
    {
        var bar = Ui(name, parent, typeof(Image), typeof(Scrollbar), typeof(KeyScroll)).GetComponent<Scrollbar>();
        bar.GetComponent<KeyScroll>().index = index;
        // The float value is dropped, so onChange gets no argument. A null onChange leaves the bar
        // with no listener.
        if (onChange != null) bar.onValueChanged.AddListener(v => onChange());
        return bar;
    }
}
