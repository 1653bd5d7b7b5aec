// The sound disclaimer between the menu and the first level.
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void InstallMenuSettings()
    {
        Engine.SceneBuilders["SoundDisclaimer"] = SoundDisclaimer;
    }

    // The disclaimer's text fades in and out (a click shortens the wait), then the first level loads.
    static void SoundDisclaimer()
    {
        Camera(new Vector3(0f, 0f, -10f));
        var canvas = Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas)).transform;
        Ui("Disclaimer", canvas, typeof(Text), typeof(LocalizationUITranslator), typeof(DisclaimerFade)).GetComponent<Text>().text = "disclaimer_sound";
        Obj("Light", null, typeof(Light), typeof(BrightnessController));
        var ambiance = Obj("Ambiance", null, typeof(GlobalSoundComponent)).AddComponent<InstantiateAudioSource>();
        ambiance.clip = Resources.Load<AudioClip>("sounds/atmospheric/Forest - ambiance");
        ambiance.loop = ambiance.startOnPlay = true;
    }
}
