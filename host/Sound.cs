// Music and ambience: the "SoundManager" that each scene holds (MusicSingleton keeps the first one
// across scenes), its enigma sound prefab, and a room's ambient lights and animations. After the
// enigma rooms: a greenhouse holding the ambient animations and effects, then a music room.
using System;
using System.Collections.Generic;
using System.Linq;
using Goetia;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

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
        Resources.RegisterPrefab("Prefabs/graphic/nature/leaf", () => Obj("leaf", null, typeof(SkeletonAnimation), typeof(SpineManager)));
        Resources.RegisterPrefab("Prefabs/graphic/nature/wave", () => Obj("wave", null, typeof(SkeletonAnimation), typeof(SpineManager)));
    }

    // The zone's ambience by the level name's number, as each level's SoundManager is set.
    public static GameObject SoundManager(MusicSingleton.Ambiants ambiant)
    {
        var g = Obj("SoundManager", null, typeof(AudioSource));
        // The ambience goes on for as long as the zone lasts, as the music does.
        Obj("Ambiant", g.transform, typeof(AudioSource)).GetComponent<AudioSource>().loop = true;
        var music = g.AddComponent<MusicSingleton>();
        music.idxSetAmbiant = ambiant;
        music.PrefabSoundEnigma = (GameObject)Resources.Load("Prefabs/sound/enigma");
        return g;
    }

    // Each zone's ambience, by the level name's zone (its prefix, which also picks the music): the
    // grounds, the manor, the forest, the village, the caves, the labyrinth; none for the end.
    static readonly Dictionary<string, MusicSingleton.Ambiants> ZoneAmbiants = new Dictionary<string, MusicSingleton.Ambiants>
    {
        ["00"] = MusicSingleton.Ambiants.Blackwood_Outside_ambiance, ["01"] = MusicSingleton.Ambiants.Blackwood_Inside_ambiance,
        ["02"] = MusicSingleton.Ambiants.Forest_ambiance, ["03"] = MusicSingleton.Ambiants.Oakmarsh_Abandoned_town_ambiance_RE,
        ["04"] = MusicSingleton.Ambiants.Cavern, ["05"] = MusicSingleton.Ambiants.Labyrinth_Outside_ambiance,
    };

    static partial void RoomSound(string level)
    {
        SoundManager(ZoneAmbiants.TryGetValue(level.Split('_')[0], out var ambiant) ? ambiant : MusicSingleton.Ambiants.none);
        var candle = Obj("CandleLight", null, typeof(Light), typeof(CanddleComponent));
        var flicker = candle.GetComponent<CanddleComponent>();
        flicker.limitBas = 0.6f; flicker.limitHaut = 1f; flicker.pas = 0.05f; flicker.minIntens = 0.3f;
        Sprite("Firefly", null, Color.yellow).AddComponent<FireflyAnimation>().speed = 0.5f;
        // The sounds of the doors and lifts that the room holds: a door's played by its animations' events.
        foreach (var door in UnityEngine.Object.FindObjectsOfType<DoorComponent>())
        {
            door.soundDoorOpenPath = "Sounds FX/door_open"; door.soundDoorClosePath = "Sounds FX/door_close";
            door.animatorOpen = new RuntimeAnimatorController().AddState("open").AddEvent("open", 0f, "playOpenSound");
            door.animatorClose = new RuntimeAnimatorController().AddState("close").AddEvent("close", 0f, "playCloseSound");
        }
        foreach (var lift in UnityEngine.Object.FindObjectsOfType<ActionLiftComponent>())
        {
            lift.pathSoundComing = "Sounds FX/lift_coming"; lift.pathSoundGoing = "Sounds FX/lift_going";
            lift.pathSoundOpen = "Sounds FX/lift_open"; lift.pathSoundClose = "Sounds FX/lift_close"; lift.pathSoundInterrupt = "Sounds FX/lift_stop";
        }
        Chain(level, new[] { EnigmaRooms.Last(), AmbientRoom, MusicRoom });
        if (level == AmbientRoom) Greenhouse();
        if (level == MusicRoom) MusicRoomThings();
    }

    public const string AmbientRoom = "01_20_serre", MusicRoom = "01_21_salle-de-musique";
    // A milestone enigma (Data/StepsEnigmas) that the greenhouse's fog, motes, cloth and candles answer.
    public const string GreenhouseEnigma = "03_14_CHAMBRE-ALEXANDER_E01";

    static T At<T>(string name, float x, float y, Transform parent = null, params Type[] components) where T : Component
    {
        var g = Obj(name, parent, components);
        g.transform.position = new Vector3(x, y, 0f);
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    static SkeletonAnimation Skeleton(string name, float x, float y, Transform parent = null, params string[] slots)
    {
        var s = At<SkeletonAnimation>(name, x, y, parent, typeof(SkeletonAnimation));
        foreach (var slot in slots) s.skeleton.slots.Add(new Spine.Slot(new Spine.SlotData(slot)));
        return s;
    }

    static void Greenhouse()
    {
        // Animals and Spine
        var flock = At<BirdFlockAnimator>("Flock", 4f, 5f);
        flock.speed = 2f;
        foreach (var bird in new[] { "bird1", "bird2" }) Skeleton(bird, 4f, 5f, flock.transform).gameObject.AddComponent<SpineManager>();
        Skeleton("Crow", -6f, 3f).gameObject.AddComponent<CrowAnimator>().crow = 2;
        Skeleton("Bug", 2f, -3f, null, "body").gameObject.AddComponent<BugAnimator>().color = new Color(0f, 1f, 0f);
        Skeleton("Owl", 0f, 4f).gameObject.AddComponent<OwlAnimator>();
        Skeleton("Ivy", 6f, 2f, null, "leaves").gameObject.AddComponent<ChangeSpineTint>().color = new Color(1f, 0f, 0f);
        var ivy = Skeleton("IvyBloom", 7f, 2f).gameObject.AddComponent<SpineController>();
        ivy.enigma = GreenhouseEnigma; ivy.animName = "bloom"; ivy.isLooping = true;
        var reeds = Skeleton("Reeds", -12f, 0.5f);
        reeds.gameObject.AddComponent<ChangeTimeScaleComponent>().sk = reeds;
        At<LeavesAnimator>("Leaves", 0f, 0f).leafPrefab = Resources.Load<GameObject>("Prefabs/graphic/nature/leaf");
        var pond = At<WaterWaveTrigger>("Pond", -12f, -1f, null, typeof(BoxCollider2D));
        pond.GetComponent<BoxCollider2D>().isTrigger = true;
        pond.GetComponent<BoxCollider2D>().size = new Vector2(6f, 4f);
        pond.wavePrefab = Resources.Load<GameObject>("Prefabs/graphic/nature/wave");
        var falling = new RuntimeAnimatorController().AddState("idle", 0.1f).AddState("leave", 2f).AddState("bat_3,100", 2f);
        falling.AddTransition("idle", "leave", "go").AddTransition("leave", "idle");
        var leaf = At<LeavesController>("FallingLeaf", 50f, 2f, null, typeof(Animator));
        leaf.GetComponent<Animator>().runtimeAnimatorController = falling;
        leaf.zoneSpawn = new[] { new Vector2(-8f, 8f) }; leaf.timerMin = 0.5f; leaf.timerMax = 1f;
        var bat = At<BatController>("Bat", 50f, 4f, null, typeof(Animator));
        bat.GetComponent<Animator>().runtimeAnimatorController = falling;
        bat.zoneSpawn = new[] { new Vector2(-10f, 10f) }; bat.YRange = new Vector2(2f, 5f); bat.timerMin = 0.5f; bat.timerMax = 1f; bat.speed = 0.5f;

        // Lights
        var moon = At<Light>("moonlight", 0f, 6f, null, typeof(Light));
        var lamp = At<ElectricLightComponent>("Lamp", 3f, 3f);
        At<Light>("bulb", 3f, 3f, lamp.transform, typeof(Light)).intensity = 2f;
        lamp.blinkDuration = 0.1f; lamp.distanceInteractGhost = 40f; lamp.maxTimerBlink = 3f;
        At<SpriteRenderer>("Lightning", 0f, 0f, null, typeof(SpriteRenderer)).gameObject.AddComponent<LightningEffect>();
        var shadow = Sprite("Shadow", null, Color.black).AddComponent<ShadowComponent>();
        shadow.transform.position = new Vector3(6f, -2f, 0f);
        shadow.lightObject = lamp.transform.GetChild(0).gameObject;
        var candles = Obj("Candelabra");
        At<ParticleSystem>("flame", 0f, 0f, candles.transform, typeof(ParticleSystem)).startColor = Color.white;
        var kitchen = At<CandleKitchenComponent>("CandleName", -3f, 2f, null, typeof(EnigmaComponent));
        kitchen.name = GreenhouseEnigma;
        kitchen.lights = candles; kitchen.Name = Sprite("CandleLabel", null, Color.clear); kitchen.color = new Color(0.2f, 0.4f, 1f);

        // Fog and particles
        var motes = At<ParticleSystem>("Motes", 0f, 0f, null, typeof(ParticleSystem));
        At<ParticleSystemComponent>("MotesLayer", 0f, 0f, motes.transform, typeof(ParticleSystem)).sortingLayerName = "Foreground";
        At<ParticleFeatherSonComponent>("Feathers", 0f, 0f, motes.transform, typeof(ParticleSystem)).parent = motes;
        var mist = At<stopEmissionWhenEnigmaOk>("Mist", 0f, 0f);
        mist.system = motes; mist.enigma = GreenhouseEnigma; mist.fogForeground = Sprite("FogFront", null, Color.white).GetComponent<SpriteRenderer>();
        var dust = At<DustParticlesMovement>("Dust", -12f, 0f, null, typeof(ParticleSystem));
        dust.GetComponent<ParticleSystem>().Emit(20);
        var sparks = At<ParticleComponent>("Sparks", 0f, 0f, null, typeof(ParticleEmitter), typeof(ParticleRenderer));
        sparks.sortingLayerName = "Foreground"; sparks.order = 2;
        var fog = Obj("Fog");
        for (int i = 0; i < 2; i++) Sprite("fog" + i, fog.transform, Color.clear);

        // Image effects, on the camera
        var cam = UnityEngine.Camera.main.gameObject;
        var effects = Obj("ImageEffects", null, typeof(VignetteAndChromaticAberration), typeof(NoiseAndGrain));
        effects.GetComponent<NoiseAndGrain>().intensityMultiplier = 0.1f;
        cam.AddComponent<ActiveChromaticAberation>().prefabComponent = effects;
        cam.AddComponent<ActiveNoiseAndGrain>().prefabComponent = effects;
        var blur = cam.AddComponent<BlurMask>();
        blur.blurShader = Shader.Find("Hidden/BlurEffectConeTap"); blur.lerpShader = Shader.Find("Hidden/LerpMask");

        // The rest
        var halo = Sprite("GlowHalo", null, Color.white).AddComponent<GlowScaleEffect>();
        halo.RandRange = 0.3f; halo.timeDeform = 1f;
        var ferry = Obj("FerrymanLights").AddComponent<FerrymanAnimation>();
        var rings = Enumerable.Range(0, 5).Select(i => Sprite("z" + i, ferry.transform, Color.clear).GetComponent<SpriteRenderer>()).ToArray();
        ferry.z0 = rings[0]; ferry.z1 = rings[1]; ferry.z2 = rings[2]; ferry.z3 = rings[3]; ferry.z4 = rings[4];
        ferry.rotationSpeedZ0 = 1f; ferry.rotationSpeedZ1 = -0.5f; ferry.rotationSpeedZ2 = 0.2f;
        var moonSprite = Sprite("Moon", null, Color.clear);
        moonSprite.AddComponent<FadeInSprite>().sprite = moonSprite.GetComponent<SpriteRenderer>();
        At<CloudMoveComponent>("Clouds", 0f, 5f, null, typeof(MeshRenderer));
        var curtain = At<clothComponent>("Curtain", 8f, 1f, null, typeof(Cloth), typeof(SkinnedMeshRenderer));
        curtain.sortingLayerName = "Foreground"; curtain.sphereGhostie = Obj("ghostSphere");
        curtain.GetComponent<Cloth>().sphereColliders = new[] { new ClothSphereColliderPair() };
        var wind = curtain.gameObject.AddComponent<ClothAccelerationManager>();
        wind.enigmas = new[] { GreenhouseEnigma }; wind.accelerations = new[] { new Vector3(2f, 0f, 0f) };
        var menuAnim = new RuntimeAnimatorController().AddState("Waiting", 1f, true).AddState("MenuBackground", 1f);
        menuAnim.AddTransition("Waiting", "MenuBackground", "cpt > 2").AddTransition("MenuBackground", "Waiting");
        var title = At<Animator>("Title", 0f, 3f, null, typeof(Animator));
        title.runtimeAnimatorController = menuAnim;
        title.gameObject.AddComponent<MenuAnimation>().anim = title;
        var pot = Sprite("Pot", null, Color.white);
        pot.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
        At<UpdateSortingLayer>("PotShade", 0f, 0f, pot.transform, typeof(MeshRenderer)).sprite = pot.GetComponent<SpriteRenderer>();
        At<MeshRendererLayerController>("Vines", 0f, 0f, null, typeof(MeshRenderer)).sortingLayerName = "Foreground";

        // A storm played by an animator, its events calling the scripts on the same object
        var storm = Obj("Storm", null, typeof(Animator));
        storm.AddComponent<AnimatorLightController>().moonlight = new[] { moon };
        var spot = At<Light>("spot", 0f, 6f, null, typeof(Light));
        spot.intensity = 0f;
        storm.AddComponent<AnimatorMalphasLight>().spotLights = new[] { spot };
        storm.AddComponent<AnimatorChromaticEffect>();
        storm.AddComponent<FogMalphasBehaviour>().fog = fog;
        storm.AddComponent<ColorFadeAnimator>().ColorToFade = new Material(Shader.Find("Sprites/Default"));
        storm.AddComponent<CameraShake>();
        var stones = storm.AddComponent<MalphasStonesController>();
        stones.stones = Obj("Stones", null, typeof(Animator));
        stones.stones.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("hang").AddState("ejected").AddTransition("hang", "ejected", "eject");
        stones.littleStones = Obj("LittleStones");
        stones.stones.SetActive(false); stones.littleStones.SetActive(false);
        var statues = storm.AddComponent<MultipleSpineManager>();
        statues.Spines = new[] { Skeleton("statue0", -4f, 0f), Skeleton("statue1", 4f, 0f) };
        storm.AddComponent<ParticlesButtonComponent>().particles = sparks.gameObject;
        storm.AddComponent<ChangeSpriteSortingLayer>().sprites = new List<ChangeSpriteSortingLayer.Data>
            { new ChangeSpriteSortingLayer.Data { sprite = pot.GetComponent<SpriteRenderer>(), sortingLayer = "Foreground", sortingOrder = 5 } };
        storm.AddComponent<AnimatorChangeLayerMesh>().mesh = GameObject.Find("Vines").GetComponent<MeshRenderer>();
        var c = new RuntimeAnimatorController().AddState("calm", 0.5f).AddState("storm", 4f).AddState("clear", 1f, true);
        c.AddTransition("calm", "storm").AddTransition("storm", "clear");
        foreach (var (fn, arg) in new (string, object)[] { ("changeLightIntensity", 0.2f), ("startSpinning", null), ("startAberation", null),
            ("setAlphaFog", 0.6f), ("FadeIn", null), ("StartShake", 5f), ("fall", null), ("SelectSpine", 1), ("hideParticles", null) })
            c.AddEvent("storm", 0f, fn, arg);
        foreach (var (fn, arg) in new (string, object)[] { ("ChangeTimeScale", 0.5f), ("PlayLooping", "kneel"), ("SwapSortingLayer", null),
            ("changeLayerMesh", "Front"), ("changeLayerOrderMesh", 4) })
            c.AddEvent("storm", 0.1f, fn, arg);
        c.AddEvent("storm", 0.5f, "EndShake").AddEvent("storm", 0.5f, "eject").AddEvent("storm", 0.5f, "revealParticles");
        c.AddEvent("clear", 0f, "resetLight").AddEvent("clear", 0f, "StopSpinning").AddEvent("clear", 0f, "stopAberation");
        storm.GetComponent<Animator>().runtimeAnimatorController = c;

        // Music lasting over the next rooms: softer in the library, fading across the greenhouse when back
        if (UnityEngine.Object.FindObjectOfType<PlayLastingMusicOnce>() == null)
        {
            var lasting = Obj("LastingMusic", null, typeof(AudioSource)).AddComponent<PlayLastingMusicOnce>();
            lasting.GetComponent<AudioSource>().playOnAwake = false;
            lasting.clip = AudioClip.Create("oakm_event_02", 44100 * 20, 2, 44100, false);
            lasting.volumePerRoom = new List<RoomVolumePair>
            {
                new RoomVolumePair { room = AmbientRoom, volume = 1f, volumeGradient = true, volumeTo = 0.2f },
                new RoomVolumePair { room = EnigmaRooms.Last(), volume = 0.5f },
            };
        }
    }

    // A phonograph whose animation plays event music and its crackle through its horn, a bell rung by
    // its own animation, a music box whose tune follows its winding sound.
    static void MusicRoomThings()
    {
        var phonograph = At<AnimatorPlaySound>("Phonograph", 2f, 0f, null, typeof(Animator), typeof(AudioSource));
        phonograph.sourceObject = new[] { phonograph.gameObject, Obj("Horn", phonograph.transform, typeof(AudioSource)) };
        var play = new RuntimeAnimatorController().AddState("wind", 0.5f).AddState("play", 2f).AddState("stop", 1f, true);
        play.AddTransition("wind", "play").AddTransition("play", "stop");
        play.AddEvent("wind", 0.5f, "playSound", "Sounds FX/wind").AddEvent("play", 0f, "ChangeFadeInSpeed", 0.5f)
            .AddEvent("play", 0f, "playMusic", "oakm_event_01_(alexanders-room)").AddEvent("play", 0.5f, "selectSource", 1)
            .AddEvent("play", 0.5f, "playSound", "Sounds FX/crackle").AddEvent("stop", 0f, "stopSound");
        phonograph.GetComponent<Animator>().runtimeAnimatorController = play;
        var bell = At<SimpleSoundComponent>("Bell", -2f, 2f, null, typeof(Animator), typeof(AudioSource));
        bell.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sounds/Sounds FX/bell");
        bell.GetComponent<AudioSource>().playOnAwake = false;
        bell.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("swing", 3f, true).AddEvent("swing", 0.5f, "playSound");
        var box = At<PlaySoundAfter>("MusicBox", -4f, -1f, null, typeof(AudioSource));
        box.previousSound = box.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sounds/Sounds FX/winding");
        box.soundToPlay = Resources.Load<AudioClip>("sounds/musicbox/tune");
        box.loop = true;
        // A chest that opens while its action bar is shown, its animations' events playing its sounds.
        var chest = Clickable<MessageBoxComponent>("Chest", new Vector3(5f, -2f, 0f), null).gameObject;
        chest.AddComponent<AudioSource>().playOnAwake = false;
        var lid = new RuntimeAnimatorController().AddState("closed", 1f, true).AddState("open", 0.5f).AddState("opened", 1f, true).AddState("close", 0.5f);
        lid.AddTransition("closed", "open", "open").AddTransition("open", "opened").AddTransition("opened", "close", "close").AddTransition("close", "closed");
        lid.AddEvent("open", 0f, "playOpenSound").AddEvent("close", 0f, "playCloseSound");
        chest.AddComponent<Animator>().runtimeAnimatorController = lid;
        var look = chest.AddComponent<OpenStuffLookComponent>();
        look.openSoundPath = "Sounds FX/chest_open"; look.closeSoundPath = "Sounds FX/chest_close";
    }
}
