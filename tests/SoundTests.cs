using Goetia;
using UnityEngine;
using Xunit;

public class SoundTests : Game
{
    static AudioSource Music { get { return MusicSingleton.Instance.Source; } }

    [Fact]
    public void AZoneChangeFadesTheMusicOutAndTheNextZonesIn()
    {
        NewGame("00_01_depart");
        Assert.True(Until(() => Music.clip.name == "ext_01" && Music.volume == MusicSingleton.MusicVolume, 6f));

        GameSingleton.Instance.GoToLevel("01_01_hall");
        Assert.True(Until(() => Application.loadedLevelName == "01_01_hall", 5f));
        Assert.Equal("ext_01", Music.clip.name);
        Assert.True(Until(() => Music.volume == 0f, 5f));
        Frames(1);
        Assert.StartsWith("blck_0", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.True(Until(() => Music.volume == MusicSingleton.MusicVolume, 5f));
        Assert.Single(Object.FindObjectsOfType<MusicSingleton>());
    }

    [Fact]
    public void TheCreditsPlayTheirSetInOrderWhateverTheNameSays()
    {
        Engine.SceneBuilders["Credit"] = () =>
        {
            Scenes.Camera(Vector3.back * 10f);
            Scenes.SoundManager(MusicSingleton.Ambiants.none).GetComponent<MusicSingleton>().idxSetMusics = 8;
        };
        Engine.LoadSceneNow("Credit");
        Assert.Equal("Ghostly_Reminiscence_(generique_de_fin)", Music.clip.name);
        Assert.True(Until(() => Music.clip.name == "oakm_event_01_(alexanders-room)", 3f));
    }

    [Fact]
    public void TheGhostVoiceQueuesFadesAndStaysSilentWhenMuted()
    {
        NewGame();
        var voice = GameObject.FindWithTag("Player").GetComponent<CharacterSoundComponent>();
        var source = voice.GetComponent<AudioSource>();
        voice.playSound(CharacterSoundComponent.NORMAL);
        Assert.Equal("ghost_speech", source.clip.name);
        Assert.Equal(0.15f, source.volume);
        Frames(10);
        Assert.True(source.volume > 0.15f);

        voice.playSound(CharacterSoundComponent.LAUGH);
        Assert.True(Until(() => source.clip.name == "ghost_laugh", 2f));
        Assert.True(source.isPlaying);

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
        var candle = GameObject.Find("Candle").GetComponent<Light>();
        var firefly = GameObject.Find("Firefly").transform;
        Vector3 start = firefly.position;
        float low = float.MaxValue, high = float.MinValue;
        for (int i = 0; i < 100; i++)
        {
            Frames(1);
            low = Mathf.Min(low, candle.intensity);
            high = Mathf.Max(high, candle.intensity);
        }
        Assert.True(high >= 0.6f && low <= 0.35f);
        Assert.NotEqual(start, firefly.position);
    }
}
