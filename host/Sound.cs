// Music and ambience: the "SoundManager" that each scene holds (MusicSingleton keeps the first one
// across scenes), its enigma sound prefab, and a room's ambient lights and animations.
using Goetia;
using UnityEngine;

public static partial class Scenes
{
    static partial void InstallSound()
    {
        Resources.RegisterPrefab("Prefabs/sound/enigma", () =>
        {
            var g = Obj("SoundEnigma", null, typeof(AudioSource));
            g.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sounds/Sounds FX/enigma");
            g.GetComponent<AudioSource>().playOnAwake = false;
            return g;
        });
        Resources.RegisterPrefab("Prefabs/graphic/nature/halo", () => Sprite("halo", null, Color.white));
    }

    // The zone's ambience by the level name's number, as each level's SoundManager is set.
    public static GameObject SoundManager(MusicSingleton.Ambiants ambiant)
    {
        var g = Obj("SoundManager", null, typeof(AudioSource));
        Obj("Ambiant", g.transform, typeof(AudioSource));
        var music = g.AddComponent<MusicSingleton>();
        music.idxSetAmbiant = ambiant;
        music.PrefabSoundEnigma = (GameObject)Resources.Load("Prefabs/sound/enigma");
        return g;
    }

    static partial void RoomSound(string level)
    {
        SoundManager(level.StartsWith("0") ? MusicSingleton.Ambiants.Forest_ambiance : MusicSingleton.Ambiants.Blackwood_Inside_ambiance);
        var candle = Obj("Candle", null, typeof(Light), typeof(CanddleComponent));
        var flicker = candle.GetComponent<CanddleComponent>();
        flicker.limitBas = 0.6f; flicker.limitHaut = 1f; flicker.pas = 0.05f; flicker.minIntens = 0.3f;
        Sprite("Firefly", null, Color.yellow).AddComponent<FireflyAnimation>().speed = 0.5f;
    }
}
