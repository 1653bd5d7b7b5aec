// The sound disclaimer between the menu and the first level, and the message box that the menu's
// text size preview shows.
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void InstallMenuSettings()
    {
        Engine.SceneBuilders["SoundDisclaimer"] = SoundDisclaimer;
        Resources.RegisterPrefab("Prefabs/MessageBox", () =>
        {
            var box = Ui("MessageBox", null, typeof(Image));
            Ui("Label", box.transform, typeof(Text));
            return box;
        });
    }

    // The disclaimer's text fades in and out (a click shortens the wait), then the first level loads.
    static void SoundDisclaimer()
    {
        Camera(new Vector3(0f, 0f, -10f));
        var canvas = Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas)).transform;
        Ui("Disclaimer", canvas, typeof(Text), typeof(LocalizationUITranslator), typeof(DisclaimerFade)).GetComponent<Text>().text = "disclaimer_sound";
        Obj("Light", null, typeof(Light), typeof(BrightnessController));
        var rain = Obj("Ambiance", null, typeof(GlobalSoundComponent)).AddComponent<InstantiateAudioSource>();
        rain.clip = Resources.Load<AudioClip>("sounds/atmospheric/Forest - ambiance");
        rain.loop = rain.startOnPlay = true;
    }
}
