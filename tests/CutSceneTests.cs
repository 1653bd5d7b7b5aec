using System.Collections.Generic;
using System.Reflection;
using Goetia;
using UnityEngine;
using Xunit;

public class CutSceneTests : Game, System.IDisposable
{
    // A store that records what the game unlocks, put in the factory in place of Steam's.
    class Store : PublishWrapper
    {
        public readonly List<Achievement> unlocked = new List<Achievement>();
        public string GetLanguage() { return ""; }
        public void UnlockAchievement(Achievement a) { unlocked.Add(a); }
    }
    readonly Store store = new Store();
    static readonly FieldInfo factory = typeof(PublishWrapperFactory).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);

    public CutSceneTests() { factory.SetValue(null, store); }
    void System.IDisposable.Dispose() { factory.SetValue(null, null); Dispose(); }

    static void Solve(params string[] enigmas)
    {
        foreach (var e in enigmas) GameSingleton.Instance.GameDataManager.UpdateEnigma(e);
    }

    [Fact]
    public void EscapeLeavesTheCredits()
    {
        NewGame("06_03_CRYPTE");
        GameSingleton.Instance.goToCredit();
        Assert.True(Until(() => Application.loadedLevelName == "Credit", 3f));
        Frames(10);
        Scenes.Key(KeyCode.Escape);
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 3f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnAchievementNeedsAllOfItsEnigmas()
    {
        NewGame();
        Solve("01_11_NEXUS_E07", "01_11_NEXUS_E09", "01_11_NEXUS_E08");
        Assert.Empty(store.unlocked);
        Solve("01_11_NEXUS_E10");
        Assert.Equal(new[] { Achievement.Family }, store.unlocked);
        // Curiosity: one of each pair of milestone enigmas.
        Solve("01_13_BILLARD_E01-T-", "02_11_CAVERNE_E02-S-", "04_11_cave-cachee_OBJETS.glowworm_E01", "02_15_TOMBEAU_E01");
        Assert.Equal(new[] { Achievement.Family, Achievement.Eldwitch }, store.unlocked);
        Solve("03_14_CHAMBRE-ALEXANDER_E01");
        Assert.Equal(new[] { Achievement.Family, Achievement.Eldwitch, Achievement.Curiosity, Achievement.Oakmarsh }, store.unlocked);
    }
}
