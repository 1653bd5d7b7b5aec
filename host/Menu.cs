// The main menu scene: MenuController with its panels, popups and buttons wired as the scene wires them.
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Menu()
    {
        Camera(new Vector3(0f, 0f, -10f));
        var canvas = Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas)).transform;
        Fader(null);
        var menu = Obj("MenuController").AddComponent<MenuController>();

        var panelMenu = Ui("PanelMenu", canvas);
        var buttons = Ui("Buttons", panelMenu.transform);
        UiButton("NewGame", buttons.transform, menu.RunNewGame);
        menu.buttonContinue = UiButton("Continue", buttons.transform, menu.LoadGame).gameObject;
        UiButton("Options", buttons.transform, menu.ShowOption);
        UiButton("Exit", buttons.transform, menu.ExitGame);
        menu.buttons = buttons;
        menu.popup = Ui("Popup", canvas);
        UiButton("Yes", menu.popup.transform, menu.StartNewGame);
        UiButton("Cancel", menu.popup.transform, menu.CancelPopup);
        menu.errorPopup = Ui("ErrorPopup", canvas);
        UiButton("Ok", menu.errorPopup.transform, menu.CancelPopup);
        menu.loading = Ui("Loading", canvas);
        menu.loading.SetActive(false);

        var options = Ui("PanelOption", canvas);
        UiButton("Brightness", options.transform, menu.ShowBrightness);
        UiButton("Resolution", options.transform, menu.ShowResolution);
        UiButton("Audio", options.transform, menu.ShowAudio);
        UiButton("ResetPreferences", options.transform, menu.resetPref);
        UiButton("Back", options.transform, menu.ShowMenu);

        var brightness = Ui("PanelBrightness", canvas);
        UiButton("back", brightness.transform, menu.ShowOption);
        UiButton("continue", brightness.transform, menu.ShowMenuAfterBright);
        var light = Obj("BrightnessLight", null, typeof(Light)).AddComponent<BrightnessMenuController>();
        light.scroll = Ui("BrightnessScrollbar", brightness.transform, typeof(Scrollbar)).GetComponent<Scrollbar>();

        var resolution = Ui("PanelResolution", canvas);
        UiButton("Back", resolution.transform, menu.ShowOption);
        var audio = Ui("PanelAudio", canvas);
        UiButton("Back", audio.transform, menu.ShowOption);

        menu.panelMenu = panelMenu;
        menu.panelOption = options;
        menu.panelBrightness = brightness;
        menu.panelResolution = resolution;
        menu.panelAudio = audio;
        foreach (var panel in new[] { options, brightness, resolution, audio }) panel.SetActive(false);
        MenuSettings(menu, canvas);
    }
    static partial void MenuSettings(MenuController menu, Transform canvas);
}
