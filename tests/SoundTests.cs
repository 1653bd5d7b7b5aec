/*
 * Tests of music, ambiance, voice and scene-effect components. Most start a game in a level with
 * NewGame or Game.Continue, then step frames with Until until a sound or value reaches what is
 * expected, within a time limit. The storm, glow and leaf tests instead build a bare object with
 * Scenes.Obj, add one component and watch it frame by frame. Music is the shared MusicSingleton's
 * source; Get finds a component by object name; TakePortal scrolls to a side's portal and crosses
 * it. Volumes are compared with MusicSingleton.MusicVolume or with the Sound and Music
 * preferences.
 */
using System.Linq;
using Goetia;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using Xunit;

public class SoundTests : Game
{
    /// <summary>
    /// One source carries the music across levels; the zone test checks that a single
    /// MusicSingleton is left after a level change.
    /// </summary>
    static AudioSource Music { get { return MusicSingleton.Instance.Source; } }

    [Fact]
    public void AZoneChangeFadesTheMusicOutAndTheNextZonesIn()
    {
        NewGame("00_01_depart");
        // 00_01_depart has to reach clip ext_01 at full music volume within six seconds.
        Assert.True(Until(() => Music.clip.name == "ext_01" && Music.volume == MusicSingleton.MusicVolume, 6f));
        var ambiance = GameObject.Find("Ambiant").GetComponent<AudioSource>();
        string outside = ambiance.clip.name;

        // After the change the old clip keeps playing until its volume reaches 0; one frame later
        // a clip whose name starts with blck_0 is playing and fades up to full, and the ambiance
        // has a new clip.
        GameSingleton.Instance.GoToLevel("01_01_hall");
        Assert.True(Until(() => Application.loadedLevelName == "01_01_hall", 5f));
        Assert.Equal("ext_01", Music.clip.name);
        Assert.True(Until(() => Music.volume == 0f, 5f));
        Frames(1);
        Assert.StartsWith("blck_0", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.True(Until(() => Music.volume == MusicSingleton.MusicVolume, 5f));
        Assert.Single(Object.FindObjectsOfType<MusicSingleton>());
        Assert.NotEqual(outside, ambiance.clip.name);
        Assert.True(ambiance.isPlaying);

        GameSingleton.Instance.GoToLevel("02_05_NEF-EGLISE");
        Assert.True(Until(() => Application.loadedLevelName == "02_05_NEF-EGLISE", 5f));
        // Ten frames after entering the church the music is still audible, so it fades out instead
        // of stopping at once.
        Frames(10);
        Assert.True(Music.volume > 0f);
        Assert.True(Until(() => Music.volume == 0f, 5f));
    }

    [Fact]
    public void TheCreditsPlayTheirSetInOrderWhateverTheNameSays()
    {
        // The Credit scene is built here with just a camera and a sound manager that has no
        // ambiance and music set 8.
        Engine.SceneBuilders["Credit"] = () =>
        {
            Scenes.Camera(Vector3.back * 10f);
            Scenes.SoundManager(MusicSingleton.Ambiants.none).GetComponent<MusicSingleton>().idxSetMusics = 8;
        };
        Engine.LoadSceneNow("Credit");
        // Set 8 must start on the clip named as the end credits and move on to the alexanders-room
        // clip within three seconds.
        Assert.Equal("Ghostly_Reminiscence_(generique_de_fin)", Music.clip.name);
        Assert.True(Until(() => Music.clip.name == "oakm_event_01_(alexanders-room)", 3f));
    }

    [Fact]
    public void TheGhostVoiceQueuesFadesAndStaysSilentWhenMuted()
    {
        NewGame();
        var voice = GameObject.FindWithTag("Player").GetComponent<CharacterSoundComponent>();
        var source = voice.GetComponent<AudioSource>();
        // A normal line starts at volume 0.15 and has to rise over the next ten frames.
        voice.playSound(CharacterSoundComponent.NORMAL);
        Assert.Equal("ghost_speech", source.clip.name);
        Assert.Equal(0.15f, source.volume);
        Frames(10);
        Assert.True(source.volume > 0.15f);

        // The laugh is not checked at once; it only has to take over within two seconds.
        voice.playSound(CharacterSoundComponent.LAUGH);
        Assert.True(Until(() => source.clip.name == "ghost_laugh", 2f));
        Assert.True(source.isPlaying);

        // Once muted, a new line must stay stopped with volume 0, while ForcePlayAfterMute has to
        // play at once, with no frame stepped.
        voice.Mute();
        voice.playSound(CharacterSoundComponent.NORMAL);
        Frames(5);
        Assert.False(source.isPlaying);
        Assert.Equal(0f, source.volume);

        voice.ForcePlayAfterMute(CharacterSoundComponent.ANGRY);
        Assert.Equal("ghost_angry", source.clip.name);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void TheRoomsCandleFlickersAndItsFireflyDrifts()
    {
        NewGame();
        var candle = GameObject.Find("CandleLight").GetComponent<Light>();
        var firefly = GameObject.Find("Firefly").transform;
        Vector3 start = firefly.position;
        float low = float.MaxValue, high = float.MinValue;
        // The lowest and highest intensity over 100 frames must span at least 0.35 to 0.6, so a
        // candle that barely moves fails.
        for (int i = 0; i < 100; i++)
        {
            Frames(1);
            low = Mathf.Min(low, candle.intensity);
            high = Mathf.Max(high, candle.intensity);
        }
        Assert.True(high >= 0.6f && low <= 0.35f);
        Assert.NotEqual(start, firefly.position);
    }

    // Scrolls to that side's edge (-1 left, 1 right) and clicks the portal there, into the next room.
    static void TakePortal(float side, string to)
    {
        // The mouse goes to x 10 or 1910, and the portal is reachable once its screen x is within
        // 860 of 960, that is between 100 and 1820.
        Scenes.Mouse(side < 0 ? 10f : 1910f, 540f);
        var portal = GameObject.Find(side < 0 ? "portalLeft" : "portalRight").transform.position;
        Assert.True(Until(() => Mathf.Abs(Camera.main.WorldToScreenPoint(portal).x - 960f) < 860f, 8f));
        var p = Camera.main.WorldToScreenPoint(portal);
        Scenes.Click(p.x, p.y);
        Assert.True(Until(() => Application.loadedLevelName == to && GameObject.FindWithTag("Player") != null, 10f));
    }

    /// <summary>
    /// GameObject.Find returns null for a missing name, so a missing object fails the test with a
    /// null reference instead of an assertion.
    /// </summary>
    static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    [Fact]
    public void TheGreenhouseComesAliveAndAnswersItsEnigma()
    {
        // The greenhouse is entered through the right portal of the last enigma room.
        NewGame(Scenes.EnigmaRooms.Last());
        TakePortal(1f, Scenes.AmbientRoom);
        Assert.True(Until(() => GameObject.Find("wave(Clone)") != null, 1f));
        var flock = GameObject.Find("Flock").transform;
        float flockX = flock.position.x;
        var bulb = Get<Light>("bulb");
        // Starting at 2, above any intensity checked here, the lowest bulb value over 300 frames
        // has to reach exactly 0.
        float darkest = 2f;
        for (int i = 0; i < 300; i++) { Frames(1); darkest = Mathf.Min(darkest, bulb.intensity); }
        Assert.Empty(Engine.Errors);
        Assert.NotEqual(flockX, flock.position.x);
        Assert.Equal("base_2", Get<SkeletonAnimation>("Crow").AnimationName);
        Assert.Equal(0f, Get<SkeletonAnimation>("Bug").skeleton.FindSlot("body").r);
        Assert.Equal(0f, darkest);
        Assert.True(Get<Light>("moonlight").intensity < 1f && Get<Light>("spot").intensity > 0f);
        Assert.True(UnityEngine.Camera.main.GetComponent<VignetteAndChromaticAberration>().axialAberration > 0f);
        Assert.True(Get<SpriteRenderer>("fog0").color.a > 0f);
        Assert.Equal(1f, Get<SpriteRenderer>("z0").color.a);
        Assert.True(GameObject.Find("Stones").activeSelf);
        Assert.Equal("kneel", Get<SkeletonAnimation>("statue1").AnimationName);
        Assert.NotEqual(1f, Get<SkeletonAnimation>("Reeds").timeScale);
        Assert.Equal("Foreground", Get<SpriteRenderer>("Pot").sortingLayerName);
        Assert.NotEqual(Vector2.zero, Get<MeshRenderer>("Clouds").materials[0].GetTextureOffset("_MainTex"));

        // Solving the enigma directly, thirty frames later its sound has to be playing and the
        // room's effects changed.
        GameObject.Find(Scenes.GreenhouseEnigma).GetComponent<EnigmaComponent>().activTrigg();
        Frames(30);
        Assert.Empty(Engine.Errors);
        Assert.True(GameObject.Find("SoundEnigma(Clone)").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0f, Get<ParticleSystem>("Feathers").emissionRate);
        Assert.True(Get<SpriteRenderer>("FogFront").color.a < 1f);
        Assert.Equal(new Vector3(2f, 0f, 0f), Get<Cloth>("Curtain").randomAcceleration);
        Assert.Equal("bloom", Get<SkeletonAnimation>("IvyBloom").AnimationName);
        Assert.True(Get<SpriteRenderer>("CandleLabel").color.a > 0f && Get<ParticleSystem>("flame").startColor.r < 1f);
        // Reads a single particle from Dust; its z velocity must be 0.
        var dust = new ParticleSystem.Particle[1];
        Get<ParticleSystem>("Dust").GetParticles(dust);
        Assert.Equal(0f, dust[0].velocity.z);
    }

    // The storm's lights and aberration turned back while still ramping: the lights fade out and go,
    // the aberration started again while falling rises to its full values and stays there.
    [Fact]
    public void TheStormsEffectsTurnBackWhileStillRamping()
    {
        var storm = Scenes.Obj("Storm");
        var spot = Scenes.Obj("spot", null, typeof(Light)).GetComponent<Light>();
        // The spot starts dark, so whatever light it has comes from the storm component.
        spot.intensity = 0f;
        var lights = storm.AddComponent<AnimatorMalphasLight>();
        lights.spotLights = new[] { spot };
        var effect = storm.AddComponent<AnimatorChromaticEffect>();
        effect.vignette = storm.AddComponent<VignetteAndChromaticAberration>();
        effect.noise = storm.AddComponent<NoiseAndGrain>();
        Frames(1);
        lights.startSpinning();
        effect.startAberation();
        // After 25 frames both effects are stopped mid-ramp; ten frames later only the aberration
        // is started again.
        Frames(25);
        lights.StopSpinning();
        effect.stopAberation();
        Frames(10);
        effect.startAberation();
        // The spot has to be destroyed; Unity's overloaded equality makes a destroyed Light
        // compare equal to null.
        Assert.True(Until(() => spot == null, 3f));
        Assert.True(Until(() => effect.vignette.axialAberration >= 5f && effect.noise.intensityMultiplier >= 0.4f, 6f));
        // A hundred more frames check that the aberration, blur and noise hold their full values
        // instead of falling again.
        Frames(100);
        Assert.True(effect.vignette.axialAberration >= 5f && effect.vignette.blurDistance >= 5f && effect.noise.intensityMultiplier >= 0.4f);
    }

    // A glow taller than wide keeps deforming around its own width and height.
    [Fact]
    public void AGlowDeformsAroundItsOwnWidthAndHeight()
    {
        var halo = Scenes.Obj("GlowHalo");
        halo.transform.localScale = new Vector3(1f, 4f, 1f);
        var glow = halo.AddComponent<GlowScaleEffect>();
        // RandRange 0.1 allows ten percent either way on each axis: x within 0.9 to 1.1 of 1 and y
        // within 3.6 to 4.4 of 4, checked every frame.
        glow.RandRange = 0.1f; glow.timeDeform = 0.2f;
        for (int i = 0; i < 100; i++)
        {
            Frames(1);
            Assert.InRange(halo.transform.localScale.x, 0.9f, 1.1f);
            Assert.InRange(halo.transform.localScale.y, 3.6f, 4.4f);
        }
    }

    // A falling leaf waits at least its shortest delay before each fall.
    [Fact]
    public void AFallingLeafWaitsAtLeastItsShortestDelay()
    {
        // An animator with a short idle state and a 2-second leave state, entered on the go
        // trigger and left automatically back to idle.
        var falling = new RuntimeAnimatorController().AddState("idle", 0.1f).AddState("leave", 2f);
        falling.AddTransition("idle", "leave", "go").AddTransition("leave", "idle");
        var leaf = Scenes.Obj("FallingLeaf", null, typeof(Animator));
        leaf.transform.position = new Vector3(50f, 2f, 0f);
        leaf.GetComponent<Animator>().runtimeAnimatorController = falling;
        var controller = leaf.AddComponent<LeavesController>();
        // Both timers are 20 seconds: the leaf must not move during the first 19.9 seconds, must
        // move within the next 0.5, be back at x 50 within 3, then wait again.
        controller.zoneSpawn = new[] { new Vector2(-8f, 8f) }; controller.timerMin = 20f; controller.timerMax = 20f;
        Assert.False(Until(() => leaf.transform.position.x != 50f, 19.9f));
        Assert.True(Until(() => leaf.transform.position.x != 50f, 0.5f));
        Assert.True(Until(() => leaf.transform.position.x == 50f, 3f));
        Assert.False(Until(() => leaf.transform.position.x != 50f, 19.9f));
    }

    [Fact]
    public void LastingMusicHushesTheZonesFollowsItsRoomVolumesThenGivesTheMusicBack()
    {
        NewGame(Scenes.EnigmaRooms.Last());
        TakePortal(1f, Scenes.AmbientRoom);
        var lasting = Get<AudioSource>("LastingMusic");
        // While the lasting music plays, the main music is muted and has to fade to 0 and stop
        // within three seconds.
        Assert.True(Until(() => lasting.isPlaying, 1f));
        Assert.True(Music.mute);
        Assert.Equal(MusicSingleton.MusicVolume, lasting.volume);
        Assert.True(Until(() => Music.volume == 0f && !Music.isPlaying, 3f));

        TakePortal(-1f, Scenes.EnigmaRooms.Last());
        // In the enigma room next door the lasting music is expected at half the music volume.
        Assert.True(Until(() => lasting.volume == 0.5f * MusicSingleton.MusicVolume, 2f));
        TakePortal(1f, Scenes.AmbientRoom);
        Frames(70);
        Assert.Empty(Engine.Errors);
        float left = lasting.volume;
        Assert.True(left > 0.5f * MusicSingleton.MusicVolume);
        // Holding the mouse at the right edge for 100 frames has to lower the lasting music below
        // its value on entry.
        Scenes.Mouse(1910f, 540f);
        Frames(100);
        Assert.True(lasting.volume < left);
        // The lasting music's object is then destroyed (Unity null) within twenty seconds, and the
        // main music is unmuted and back to full.
        Assert.True(Until(() => !lasting, 20f));
        Assert.False(Music.mute);
        Assert.True(Until(() => Music.volume == MusicSingleton.MusicVolume, 3f));
    }

    [Fact]
    public void LastingMusicFallsSilentInARoomOffItsListAfterTheGradientRoom()
    {
        NewGame(Scenes.EnigmaRooms.Last());
        TakePortal(1f, Scenes.AmbientRoom);
        var lasting = Get<AudioSource>("LastingMusic");
        Assert.True(Until(() => lasting.isPlaying, 1f));
        TakePortal(-1f, Scenes.EnigmaRooms.Last());
        TakePortal(1f, Scenes.AmbientRoom);
        Frames(70);
        // 01_05_cuisine is not one of the lasting music's rooms, so its volume has to reach 0 and
        // still be 0 twenty frames later.
        GameSingleton.Instance.GoToLevel("01_05_cuisine");
        Assert.True(Until(() => Application.loadedLevelName == "01_05_cuisine", 5f));
        Assert.True(Until(() => lasting.volume == 0f, 3f));
        Frames(20);
        Assert.Equal(0f, lasting.volume);
    }

    [Fact]
    public void TheMusicRoomsPhonographBellAndMusicBoxPlay()
    {
        NewGame(Scenes.MusicRoom);
        var phonograph = Get<AudioSource>("Phonograph");
        Assert.True(Until(() => phonograph.isPlaying, 1f));
        Assert.Equal("wind", phonograph.clip.name);
        bool silent = false;
        // The silent flag latches: once any checked frame had volume 0 it stays true, so the
        // condition holds only if the music has gone silent at some point and now plays the
        // alexanders-room clip.
        Assert.True(Until(() => (silent |= Music.volume == 0f) && Music.clip.name == "oakm_event_01_(alexanders-room)", 3f));
        Assert.True(Until(() => Get<AudioSource>("Horn").isPlaying, 2f));
        Assert.True(Until(() => Music.volume == MusicSingleton.MusicVolume, 3f));
        Assert.True(Get<AudioSource>("Bell").isPlaying);
        var box = Get<AudioSource>("MusicBox");
        Assert.True(Until(() => box.clip.name == "tune" && box.isPlaying && box.loop, 2f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheGramophonesRecordEndsAndTheMusicComesBack()
    {
        NewGame("01_06_salon");
        var record = Get<AudioSource>("Gramophone");
        // The record must not be playing in the first two seconds; only the Action button starts
        // it.
        Assert.True(Until(() => !record.isPlaying, 2f));
        Choose("Gramophone", "Action");
        Assert.True(Until(() => record.isPlaying, 2f));
        Assert.True(Until(() => Music.volume == 0f, 2f));
        // Within four seconds the music is expected back at full, the record finished and the
        // music no longer muted.
        Assert.True(Until(() => Music.volume == MusicSingleton.MusicVolume, 4f));
        Assert.False(record.isPlaying || MusicSingleton.Instance.muteMusic);
    }

    [Fact]
    public void DoorsLiftsAndChestsSoundAsTheyMove()
    {
        NewGame("01_05_cuisine");
        Choose("01_05_cuisine_E01", "Action");
        var door = Get<AudioSource>("Door");
        Assert.True(Until(() => door.isPlaying && door.clip.name == "door_open", 1f));

        GameSingleton.Instance.GoToLevel("01_06_salon");
        Assert.True(Until(() => Application.loadedLevelName == "01_06_salon" && GameObject.FindWithTag("Player") != null, 5f));
        Frames(5);
        Choose("Lift", "Action");
        var lift = Get<AudioSource>("Lift");
        Assert.True(Until(() => lift.isPlaying && lift.clip.name == "lift_coming", 1f));
        Assert.True(Until(() => lift.clip.name == "lift_open", 5f));

        GameSingleton.Instance.GoToLevel(Scenes.MusicRoom);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.MusicRoom && GameObject.FindWithTag("Player") != null, 5f));
        Frames(5);
        ClickOn(GameObject.Find("Chest"));
        var chest = Get<AudioSource>("Chest");
        Assert.True(Until(() => chest.isPlaying && chest.clip.name == "chest_open", 1f));
        Frames(10);
        // A click away from the chest at (100, 100) is expected to switch it to its closing sound.
        Scenes.Click(100f, 100f);
        Assert.True(Until(() => chest.clip.name == "chest_close", 2f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSoundAndMusicPreferencesSetTheVolumes()
    {
        // The preferences are set before the level loads; music has to come out at 0.6 and
        // ambiance at 0.3.
        PlayerPrefs.SetFloat("Sound", 0.3f);
        PlayerPrefs.SetFloat("Music", 0.6f);
        NewGame("01_05_cuisine");
        Assert.True(Until(() => Music.volume == 0.6f && GameObject.Find("Ambiant").GetComponent<AudioSource>().volume == 0.3f, 5f));
        var voice = GameObject.FindWithTag("Player").GetComponent<CharacterSoundComponent>();
        voice.playSound(CharacterSoundComponent.LAUGH);
        var source = voice.GetComponent<AudioSource>();
        Assert.True(Until(() => source.volume >= 0.3f, 2f));
        Frames(10);
        // The laugh has to settle at the sound volume, to two decimal places.
        Assert.Equal(0.3f, source.volume, 2);
    }

    [Fact]
    public void AMilestoneReachedTheOtherWayAlreadyPlaysNoSound()
    {
        // The save already holds the enigma with the -S- suffix; triggering the plain enigma still
        // records it, but unlike the greenhouse test its sound must not play.
        Continue(Scenes.AmbientRoom, Scenes.GreenhouseEnigma + "-S-");
        GameObject.Find(Scenes.GreenhouseEnigma).GetComponent<EnigmaComponent>().activTrigg();
        Frames(5);
        Assert.Contains(Scenes.GreenhouseEnigma, GameSingleton.Instance.GameDataManager.Enigmas);
        Assert.False(GameObject.Find("SoundEnigma(Clone)").GetComponent<AudioSource>().isPlaying);
    }
}
