/*
 * Tests of the game's cut scenes, run on the stub engine. Each test starts a game in a level
 * through the base Game's helpers, moves the mouse, clicks, possesses objects or solves enigmas,
 * and reads the message boxes with Read. It then checks whether the ghost is locked, which
 * cut-scene names are saved, and that Engine.Errors stays empty. The constructor puts a recording
 * Store into PublishWrapperFactory's private static field and Dispose clears it again, so unlocked
 * achievements can be compared in order. Many tests go back into the level with Reenter to check
 * that a scene already seen does not start again.
 */
using System.Linq;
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
        /// <summary>
        /// Kept in unlock order, duplicates included; the achievement tests compare it against
        /// arrays in that order.
        /// </summary>
        public readonly List<Achievement> unlocked = new List<Achievement>();
        public string GetLanguage() { return ""; }
        public void UnlockAchievement(Achievement a) { unlocked.Add(a); }
    }
    readonly Store store = new Store();
    /// <summary>
    /// Found by name through reflection; if the field were renamed this would be null and the
    /// constructor's SetValue would throw NullReferenceException.
    /// </summary>
    static readonly FieldInfo factory = typeof(PublishWrapperFactory).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts with an empty store in the
    /// factory.
    /// </summary>
    public CutSceneTests() { factory.SetValue(null, store); }
    /// <summary>
    /// The field is cleared before the unqualified Dispose(), which resolves to the base Game's
    /// method because this explicit interface implementation cannot be called without a cast.
    /// </summary>
    void System.IDisposable.Dispose() { factory.SetValue(null, null); Dispose(); }

    static void Solve(params string[] enigmas)
    {
        // Names are passed to UpdateEnigma one at a time, in the order given.
        foreach (var e in enigmas) GameSingleton.Instance.GameDataManager.UpdateEnigma(e);
    }

    // Reads the message boxes as a player does until the condition holds; gives the number read
    // (-1 if it never holds).
    static int Read(System.Func<bool> done, float seconds = 60f)
    {
        int read = 0;
        // Each pass waits until done holds or a box appears. If done holds it stops, even with a
        // box still shown; otherwise it dismisses the box and counts it. Example: two boxes and
        // then done gives 2. If the wait times out with neither, the loop ends as well.
        for (; Until(() => done() || Box != null, seconds) && !done(); read++) Dismiss();
        // done is checked once more, so -1 only comes from a timeout while done is still false.
        return done() ? read : -1;
    }
    // Goes into the level again (through the fade, as a portal does) and waits for its new objects.
    static void Reenter(string level)
    {
        // The old camera's object marks the old level: it counts as null once that level's objects
        // are destroyed.
        var old = Camera.main.gameObject;
        GameSingleton.Instance.GoToLevel(level);
        // The new level may also be a different one (the saw test passes 02_14_TOUR-SOMMET while
        // in 02_14_scierie); only the old camera has to go.
        Assert.True(Until(() => old == null, 5f));
        Frames(2);
    }
    static bool Seen(string scene) { return GameSingleton.Instance.GameDataManager.CutScenes.Contains(scene); }
    /// <summary>
    /// Needs an object tagged Player that has a GhostieComponent; tests read it only while a level
    /// is loaded.
    /// </summary>
    static bool Locked { get { return GameObject.FindWithTag("Player").GetComponent<GhostieComponent>().disabled; } }

    [Fact]
    public void TheIntroPlaysOnceFromANewGame()
    {
        PlayerPrefs.SetFloat("brightness", 0.5f);
        Engine.LoadSceneNow("Menu");
        Frames(1);
        // From the menu, New Game leads to SoundDisclaimer; after a one-second wait, a click leads
        // on to the first level.
        Assert.True(Scenes.Button("NewGame"));
        Assert.True(Until(() => Application.loadedLevelName == "SoundDisclaimer", 3f));
        Scenes.Wait(1f);
        Scenes.Click(960, 540);
        Assert.True(Until(() => Application.loadedLevelName == "00_01_depart", 3f));
        Frames(2);
        // On arrival the intro has already locked the ghost and sent the top black bar in.
        Assert.True(Locked);
        Assert.True(GameObject.Find("blackUp").GetComponent<Animator>().GetBool("goIn"));
        // The intro has eight boxes, and its name counts as seen only after the last one.
        Assert.Equal(8, Read(() => Seen("CutSceneIntro")));
        Frames(2);
        Assert.False(Locked);
        Assert.False(GameObject.Find("blackUp").GetComponent<Animator>().GetBool("goIn"));
        // After the intro the Player object carries no Animator.
        Assert.Null(GameObject.FindWithTag("Player").GetComponent<Animator>());

        Reenter("00_01_depart");
        // No box within three seconds of going back in means the intro did not start again.
        Assert.False(Until(() => Box != null, 3f));
        Assert.False(Locked);
        Assert.Empty(Engine.Errors);
    }

    static void MouseAt(float x, float y)
    {
        // Scenes.Mouse takes screen coordinates, so the world point at z 0 goes through the main
        // camera first.
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        Scenes.Mouse(s.x, s.y);
    }

    // The cut scenes that start from the room: the ghost going to (x, y), or an enigma solved.
    [Theory]
    [InlineData("01_02_vestibule", "01_02_vestibule_cutscene", 5f, 0f, null, 2)]
    [InlineData("01_02_vestibule", "01_02_vestibule_easteregg", -5f, 0f, null, 0)]
    [InlineData("01_11_NEXUS", "01_11_NEXUS_cutscene_E01", 0f, 0f, "01_11_NEXUS_E01", 1)]
    [InlineData("01_05_cage-escalier", "01_05_cage-escalier_cutscene", 5f, 0f, null, 30)]
    [InlineData("02_08_rdc-tour", "02_08_rdc-tour_cutscene", 5f, 0f, null, 10)]
    [InlineData("04_12_salle-des-statues", "04_12_salle-des-statues_cutscene", 5f, 0f, null, 11)]
    [InlineData("02_11_caverne-cachee", "02_11_caverne-cachee_elrias", 5f, 0f, null, 13)]
    [InlineData("02_11_caverne-cachee", "02_11_caverne-cachee_elrias-end", -5f, 0f, null, 4)]
    [InlineData("04_09_caverne", "04_09_caverne_ivy", -5f, 0f, null, 1)]
    [InlineData("00_03_facade", "00_03_facade_cutscene", 5f, 4f, null, 1)]
    [InlineData("01_11_NEXUS", "01_11_NEXUS_outro", 0f, 0f, "01_11_NEXUS_E07,01_11_NEXUS_E08,01_11_NEXUS_E09,01_11_NEXUS_E10", 4)]
    public void ACutSceneFromTheRoomPlaysOnce(string level, string scene, float x, float y, string enigma, int boxes)
    {
        // Only the vestibule's main scene has an extra check, that the tutorial scene was also
        // seen; for every other row the check is always true. boxes is the exact count Read must
        // give, and a comma-separated enigma list is split in PlaysOnce.
        PlaysOnce(level, scene, x, y, enigma, boxes, () => scene != "01_02_vestibule_cutscene" || Seen("01_02_vestibule_tuto"));
    }

    // The priest's spirit comes once the room's enigma is solved; the camera follows it.
    [Theory]
    [InlineData("02_08_TOUR-HAUT")]
    [InlineData("02_09_SOUS-SOL-TOUR")]
    [InlineData("02_10_TUNNEL")]
    [InlineData("01_02_ENTREE-MAISON")]
    [InlineData("02_06_SACRISTIE")]
    [InlineData("03_05_GRENIER")]
    public void ThePriestPassesOnceItsEnigmaIsSolved(string level)
    {
        // The priest scenes have no boxes; the check afterwards is that the main camera ends
        // within 0.2 units of (4, 2).
        PlaysOnce(level, level + "_priest", -5f, 0f, null, 0, () => Vector2.Distance(Camera.main.transform.position, new Vector2(4f, 2f)) < 0.2f);
    }

    /// <summary>
    /// The order is: start the game, move the mouse (and solve enigmas when given), wait for the
    /// lock that marks the scene's start, read its boxes, then check that the lock and the
    /// unpossess block are both lifted. After Reenter the same mouse move must not lock the ghost
    /// within three seconds.
    /// </summary>
    void PlaysOnce(string level, string scene, float x, float y, string enigma, int boxes, System.Func<bool> after)
    {
        NewGame(level);
        MouseAt(x, y);
        // Solving happens after the mouse move, so both the mouse move and the enigma run before
        // the scene is waited for.
        if (enigma != null) Solve(enigma.Split(','));
        Assert.True(Until(() => Locked, 5f));
        Assert.Equal(boxes, Read(() => Seen(scene)));
        Frames(2);
        Assert.False(Locked);
        // The scene blocks unpossessing as well as movement, and both must be lifted at its end.
        Assert.False(GameObject.FindWithTag("Player").GetComponent<PossessorComponent>().unpossessDisabled);
        Assert.True(after());
        Assert.Empty(Engine.Errors);

        Reenter(level);
        MouseAt(x, y);
        Assert.False(Until(() => Locked, 3f));
    }

    // The easter egg plays on its own animator: without one it does not play, and the ghost stays free.
    [Fact]
    public void AnEasterEggWithoutItsAnimatorLeavesTheGhostFree()
    {
        NewGame("01_02_vestibule");
        // The removal has a frame to take effect before the ghost moves toward the egg.
        Object.Destroy(GameObject.Find("01_02_vestibule_easteregg").GetComponent<Animator>());
        Frames(1);
        MouseAt(-5f, 0f);
        // 150 frames with no condition, so the egg has time to start before the ghost is checked
        // as still free.
        Frames(150);
        Assert.False(Locked);
        Assert.False(GameSingleton.Instance.disableScrolling);
        Assert.Empty(Engine.Errors);
    }

    // The easter egg's name saved while it plays (as by a copy of it) does not stop it half way.
    [Fact]
    public void AnEasterEggSavedWhileItPlaysStillEnds()
    {
        NewGame("01_02_vestibule");
        MouseAt(-5f, 0f);
        Assert.True(Until(() => Locked, 5f));
        // The egg's name is recorded in the middle of the scene, while it still holds the ghost.
        GameSingleton.Instance.GameDataManager.UpdateCutScene("01_02_vestibule_easteregg");
        Assert.True(Until(() => !Locked, 10f));
        Assert.False(GameSingleton.Instance.disableScrolling);
        Assert.False(GameObject.FindWithTag("Player").GetComponent<PossessorComponent>().unpossessDisabled);
    }

    // Once the red ivy's scene is over it does nothing more: the bars of another scene stay in.
    [Fact]
    public void TheRedIvysSceneEndsOnce()
    {
        NewGame("04_09_caverne");
        MouseAt(-5f, 0f);
        Assert.True(Until(() => Locked, 5f));
        Assert.Equal(1, Read(() => Seen("04_09_caverne_ivy")));
        Frames(2);
        var bar = GameObject.Find("blackUp").GetComponent<Animator>();
        // A bar sent in by hand after the ivy scene has ended must still be in two frames later.
        bar.SetBool("goIn", true);
        Frames(2);
        Assert.True(bar.GetBool("goIn"));
    }

    // The church scene carries the ghost; carried back over the zone that started it, the scene goes on
    // and the ghost is free at its end.
    [Fact]
    public void TheChurchSceneIsNotStartedAgainWhileItPlays()
    {
        NewGame("02_08_rdc-tour");
        MouseAt(5f, 0f);
        Assert.True(Until(() => Locked, 5f));
        Assert.True(Until(() => Box != null, 10f));
        var player = GameObject.FindWithTag("Player");
        // The object moves by the player's offset from (5, 0); a ghost carried along with it lands
        // back over the zone where the scene began.
        GameObject.Find("AnimCutSceneMalphas").transform.position += new Vector3(5f, 0f, 0f) - player.transform.position;
        Assert.Equal(10, Read(() => Seen("02_08_rdc-tour_cutscene")));
        Frames(2);
        Assert.False(Locked);
        MouseAt(-5f, 0f);
        // Reaching x below -4 within five seconds shows the ghost can move again after the scene.
        Assert.True(Until(() => player.transform.position.x < -4f, 5f));
        Assert.Empty(Engine.Errors);
    }

    // The spirit board's scene plays as its mini-game first opens, the planchette spelling its
    // words between the texts; the letters are read only after it, and it does not play again.
    [Fact]
    public void TheSpiritBoardSpeaksWhenFirstOpenedThenReadsLetters()
    {
        const string game = "miniGameOuiJa", scene = "03_06_grenier_ouija_cutscene";
        // MiniGameRooms maps the mini-game to the room that holds it.
        NewGame(Scenes.MiniGameRooms[game]);
        Choose(game + "_E", "Action");
        Frames(1);
        var detect = GameObject.Find(game + "/ouija/ColliderOuiJa").GetComponent<OuiJaDetectLetter>();
        var exit = GameObject.Find(game + "/exit").GetComponent<Collider2D>();
        // While the scene plays, letter detection is off and the exit collider is disabled, so the
        // player can neither spell nor leave.
        Assert.True(detect.disable);
        Assert.True(Until(() => Box != null, 5f));
        Assert.False(exit.enabled);
        // Ten boxes, with 120 seconds allowed because the planchette spells between them.
        Assert.Equal(10, Read(() => Seen(scene), 120f));
        Frames(60);
        // Sixty frames after the scene ends, detection is on and the exit is enabled.
        Assert.False(detect.disable);
        Assert.True(exit.enabled);
        Assert.Empty(Engine.Errors);

        Scenes.Key(KeyCode.Escape);
        Assert.True(Until(() => GameObject.Find(game) == null, 5f));
        Frames(2);
        Choose(game + "_E", "Action");
        // Opened again after leaving with Escape, the board shows no box for three seconds and its
        // detector is enabled straight away.
        Assert.False(Until(() => Box != null, 3f));
        Assert.False(GameObject.Find(game + "/ouija/ColliderOuiJa").GetComponent<OuiJaDetectLetter>().disable);
    }

    // Each of the scene's three words is spelled once, though the Animator takes a while to leave
    // the state that spells it.
    [Fact]
    public void TheSpiritBoardsSceneSpellsEachWordOnceWhileItsStateIsLeft()
    {
        const string game = "miniGameOuiJa", scene = "03_06_grenier_ouija_cutscene";
        NewGame(Scenes.MiniGameRooms[game]);
        Choose(game + "_E", "Action");
        Frames(1);
        // Chained Blend calls with 0.25 for each of the three spelling states on the scene's
        // Animator.
        GameObject.Find(scene).GetComponent<CutSceneOuiJa>().animCutScene.Blend("OuiJa1", 0.25f).Blend("OuiJa2", 0.25f).Blend("OuiJa3", 0.25f);
        var planchette = GameObject.Find(game + "/ouija").GetComponent<ouijaController>();
        int words = 0, shown = 0;
        bool writing = false;
        Assert.True(Until(() =>
        {
            // Only a change from not writing to writing counts, so a word whose writing lasts many
            // frames counts once. Example: isWriting true for 30 frames in a row adds 1.
            if (planchette.isWriting && !writing) words++;
            writing = planchette.isWriting;
            if (Box == null) shown = 0;
            else if (++shown > 110) Scenes.Click(1176f, 540f);
            return Seen(scene);
        }, 240f));
        // Exactly three, so a state left slowly must not spell its word a second time.
        Assert.Equal(3, words);
    }

    [Fact]
    public void HaborymsHeadsSpeakInTheirScenesAndThroughTheBust()
    {
        const string room = "01_38_cabinet-of-curiosities";
        NewGame(room);
        var snake = GameObject.Find("snake").GetComponent<SkeletonAnimation>();
        Frames(60);
        // Sixty frames in, before any scene, the snake head is idle.
        Assert.Equal("idle", snake.AnimationName);
        MouseAt(-5f, 2f);
        Assert.True(Until(() => snake.AnimationName == "talk", 20f));
        // The first scene has 23 boxes and records the enigma ending in -J-; every head is then
        // idle.
        Assert.Equal(23, Read(() => Seen(room + "_haborym1")));
        Assert.Contains("01_38_CABINET-OF-CURIOSITIES-J-", GameSingleton.Instance.GameDataManager.Enigmas);
        var heads = new[] { "cat", "snake", "woman" }.Select(h => GameObject.Find(h).GetComponent<SkeletonAnimation>()).ToArray();
        Assert.All(heads, h => Assert.Equal("idle", h.AnimationName));

        Choose("Bust", "Look");
        Assert.True(Until(() => snake.AnimationName == "talk", 3f));
        // A click while the text fades in shows the whole text and stops the head's voice.
        Frames(60);
        Scenes.Click(1176f, 540f);
        Frames(2);
        // Alpha at 1 or more shows the click made the whole label visible instead of dismissing
        // the box.
        Assert.True(Box.transform.Find("Label").GetComponent<UnityEngine.UI.Text>().color.a >= 1f);
        // Two more boxes are read before the snake stops talking.
        Assert.Equal(2, Read(() => snake.AnimationName != "talk", 10f));
        // Held down a few frames, the click still only shows the whole text.
        Choose("Bust", "Look");
        Assert.True(Until(() => snake.AnimationName == "talk", 3f));
        Frames(60);
        Input.SetMouseButton(0, true); Frames(5);
        Input.SetMouseButton(0, false); Frames(2);
        // A box is still shown after the mouse is held down for five frames and released, so the
        // hold did not skip past it.
        Assert.NotNull(Box);
        Assert.Equal(2, Read(() => snake.AnimationName != "talk", 10f));
        // At the end the snake is back to idle with timeScale 0.
        Assert.True(Until(() => snake.AnimationName == "idle" && snake.timeScale == 0f, 3f));

        MouseAt(-5f, -2f);
        // The second and third scenes have 6 and 2 boxes, and all heads return to idle after each.
        Assert.Equal(6, Read(() => Seen(room + "_haborym2")));
        Assert.True(Until(() => heads.All(h => h.AnimationName == "idle"), 5f));
        MouseAt(-5f, -6f);
        Assert.Equal(2, Read(() => Seen(room + "_haborym3")));
        Assert.True(Until(() => heads.All(h => h.AnimationName == "idle"), 5f));
        Assert.False(Locked);
        Assert.Empty(Engine.Errors);
        Solve("01_04_bureau_E05", "03_14_CHAMBRE-ALEXANDER_E01", "01_16_CHAMBRE-GABRIEL_E02", "04_13_CATACOMBES_E01", "02_15_TOMBEAU_E01");
        // Only membership is checked here: the five enigmas together with those solved before must
        // have unlocked Freed.
        Assert.Contains(Achievement.Freed, store.unlocked);
    }

    static void Carry(string level, string thing)
    {
        NewGame(level);
        Choose(thing, "Posses");
        // Carrying is confirmed by the possessed object's name, within five seconds.
        Assert.True(Until(() => Possessed != null && Possessed.name == thing, 5f));
    }

    [Fact]
    public void CarryingTheViolinPlaysItsSonThenTakesTheGhostAway()
    {
        Carry("03_10_salon-musique", "Violin");
        Assert.Equal(1, Read(() => Seen("03_10_salon-musique_son")));
        // The violin's single box is followed by a move to 03_11_chambre-fils.
        Assert.True(Until(() => Application.loadedLevelName == "03_11_chambre-fils", 5f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStairsWaitUntilTheCarriedThingIsLeft()
    {
        Carry("01_01_hall", "Candle");
        MouseAt(5f, 0f);
        Assert.True(Until(() => Box != null, 10f));
        Dismiss();
        // While the candle is still carried, the stairs scene does not start for two seconds after
        // the box.
        Assert.False(Until(() => Seen("01_01_hall_stairs"), 2f));
        // The right mouse button leaves the candle, and the stairs scene then starts with a box of
        // its own.
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => Seen("01_01_hall_stairs"), 5f));
        Assert.NotNull(Box);
        Dismiss();
        Assert.False(Locked);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCatWalksOffThroughItsAnimationEventsThenTheBatsFly()
    {
        NewGame("03_04_combles");
        var cat = GameObject.Find("03_04_combles_cat/cat").GetComponent<SkeletonAnimation>();
        MouseAt(-5f, 0f);
        Assert.True(Until(() => cat.AnimationName == "walk", 5f));
        Assert.True(Locked);
        Assert.True(Until(() => GameObject.Find("03_04_combles_cat").GetComponent<AudioSource>().isPlaying, 3f));
        Assert.Equal("cat_meow", GameObject.Find("03_04_combles_cat").GetComponent<AudioSource>().clip.name);
        Assert.Contains("03_04_combles_E03", GameSingleton.Instance.GameDataManager.Enigmas);
        // done also needs no box shown, so the box that follows the scene's name being saved is
        // counted too: one in all.
        Assert.Equal(1, Read(() => Seen("03_04_combles_cat") && Box == null));
        // After the walk the cat sits; enigma E02 is recorded and the camera ends within 0.5 units
        // of (4, 2).
        Assert.Equal("sit", cat.AnimationName);
        Assert.Contains("03_04_combles_E02", GameSingleton.Instance.GameDataManager.Enigmas);
        Assert.True(Vector2.Distance(Camera.main.transform.position, new Vector2(4f, 2f)) < 0.5f);
        Assert.False(Locked);

        var bat = GameObject.Find("03_04_combles_bats/bat").GetComponent<Animator>();
        MouseAt(5f, 0f);
        Assert.True(Until(() => bat.GetCurrentAnimatorStateInfo(0).IsName("flown"), 5f));
        Frames(1);
        // One frame after the bat reaches the flown state, its fly flag has been cleared.
        Assert.False(bat.GetBool("fly"));
        Assert.True(Seen("03_04_combles_bats"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCatsTwoPartsPlayInTurnThenItStaysInItsPlace()
    {
        const string room = "03_07_chambre-chat";
        NewGame(room);
        var cat = GameObject.Find(room + "_cat/cat");
        MouseAt(-5f, 0f);
        Assert.True(Until(() => cat.GetComponent<SkeletonAnimation>().AnimationName == "down", 5f));
        Assert.True(Until(() => Seen(room + "_cat1"), 5f));
        Assert.Contains(room + "_E02", GameSingleton.Instance.GameDataManager.Enigmas);
        MouseAt(-5f, 4f);
        Assert.True(Until(() => cat.GetComponent<SkeletonAnimation>().AnimationName == "toBed", 5f));
        Assert.True(Until(() => Seen(room + "_cat2"), 5f));
        Assert.Contains(room + "_E04", GameSingleton.Instance.GameDataManager.Enigmas);
        Frames(2);
        // Once both parts have played, the cat stays at local (3, 0, 0); after going back in it is
        // still there, asleep.
        Assert.Equal(new Vector3(3f, 0f, 0f), cat.transform.localPosition);
        Assert.False(Locked);

        Reenter(room);
        cat = GameObject.Find(room + "_cat/cat");
        Assert.Equal(new Vector3(3f, 0f, 0f), cat.transform.localPosition);
        Assert.Equal("sleep", cat.GetComponent<SkeletonAnimation>().AnimationName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheGardensEnigmaShowsWhatItDoesInTheWellThenComesBack()
    {
        NewGame("02_04_jardin");
        MouseAt(-5f, 0f);
        Assert.True(Until(() => Application.loadedLevelName == "02_05_puits", 5f));
        Assert.True(Until(() => GameSingleton.Instance.GameDataManager.Enigmas.Contains("02_05_puits_E01"), 5f));
        // The scene moves to the well level, records E01 there and then returns to the garden by
        // itself within eight seconds.
        Assert.True(Until(() => Application.loadedLevelName == "02_04_jardin", 8f));
        Frames(2);
        Assert.Null(GameObject.Find("02_04_jardin_see"));
        Assert.False(Locked);
        Assert.False(GameSingleton.Instance.disableScrolling);
        // Back in the garden, the scene already seen does not start again.
        Assert.False(Until(() => Application.loadedLevelName != "02_04_jardin", 5f));
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData(90f)]
    [InlineData(-90f)]
    public void TheSawCarriedToTheBenchSwingsToItsPlace(float turn)
    {
        NewGame("02_14_scierie");
        MouseAt(5f, 0f);
        Frames(150);
        Assert.Empty(Engine.Errors);
        Reenter("02_14_TOUR-SOMMET");
        Frames(30);
        Choose("Saw", "Posses");
        Assert.True(Until(() => Possessed != null && Possessed.name == "Saw", 5f));
        // Carried west through the portal, as a player does.
        Scenes.Mouse(20f, 540f);
        Frames(300);
        ClickOn(GameObject.Find("portalLeft"));
        Assert.True(Until(() => Application.loadedLevelName == "02_14_scierie", 5f));
        // The saw scene's starting rotation is set from the row (90 or -90) once the sawmill is
        // loaded, before the scene locks the ghost.
        GameObject.Find("02_14_scierie_saw").GetComponent<CutSceneSawComponent>().initRotation = new Vector3(0f, 0f, turn);
        Assert.True(Until(() => Locked, 30f));
        // This scene has no boxes, and it records enigma E02.
        Assert.Equal(0, Read(() => Seen("02_14_scierie_saw")));
        Assert.Contains("02_14_scierie_E02", GameSingleton.Instance.GameDataManager.Enigmas);
        // Left tilted; carried again, it tilts from then on (a frame's turn at most here).
        Assert.InRange(GameObject.Find("Saw").transform.eulerAngles.z, 7.2156f - 2f, 7.2156f + 2f);
        Assert.False(Locked);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("01_01_hall", "01_01_hall_title")]
    [InlineData("02_01_foret", "02_01_foret_title")]
    public void AZoneNameShowsOnTheFirstVisitOnly(string level, string scene)
    {
        NewGame(level);
        var zoneName = GameObject.Find("ZoneName").GetComponent<UnityEngine.UI.Text>();
        // The zone name fades in to full alpha within two seconds and out to zero within ten, and
        // its title scene counts as seen.
        Assert.True(Until(() => zoneName.color.a >= 1f, 2f));
        Assert.True(Until(() => zoneName.color.a <= 0f, 10f));
        Assert.True(Seen(scene));
        Assert.False(Locked);

        Reenter(level);
        zoneName = GameObject.Find("ZoneName").GetComponent<UnityEngine.UI.Text>();
        // On the second visit the name stays fully transparent for two seconds.
        Assert.False(Until(() => zoneName.color.a > 0f, 2f));
    }

    [Theory]
    [InlineData("06_03_CRYPTE_E01", 23, Achievement.Freed)]
    [InlineData("06_03_CRYPTE_E02", 24, Achievement.Labyrinth)]
    public void TheEndingByItsEnigmaThenTheCreditsThenTheMenu(string enigma, int boxes, Achievement achievement)
    {
        NewGame("06_03_CRYPTE");
        Solve(enigma);
        // Each ending has its own box count, and exactly one achievement is unlocked, matching the
        // enigma.
        Assert.Equal(boxes, Read(() => Seen("06_03_crypt_cutscene")));
        Assert.Equal(new[] { achievement }, store.unlocked);
        Assert.True(Until(() => Application.loadedLevelName == "Credit", 10f));
        // The save file is the user name plus _saveFile.json in persistentDataPath; its level is
        // still the crypt once the credits load.
        var save = SimpleJSON.JSONNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, SteamDRM.getUserName() + "_saveFile.json")));
        Assert.Equal("06_03_CRYPTE", save["currentLevel"].Value);
        Assert.True(Until(() => Shown("text02"), 20f));
        Assert.True(Until(() => Shown("scrollText"), 20f));
        // The credits show text02 and then scrollText, and go back to the menu on their own within
        // 200 seconds.
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 200f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EscapeLeavesTheCredits()
    {
        NewGame("06_03_CRYPTE");
        // The credits are reached through goToCredit directly, with no ending played first.
        GameSingleton.Instance.goToCredit();
        Assert.True(Until(() => Application.loadedLevelName == "Credit", 3f));
        Frames(10);
        Scenes.Key(KeyCode.Escape);
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 3f));
    }

    [Fact]
    public void AnAchievementNeedsAllOfItsEnigmas()
    {
        NewGame();
        // Three of the four NEXUS enigmas unlock nothing, whatever their order; the fourth unlocks
        // Family.
        Solve("01_11_NEXUS_E07", "01_11_NEXUS_E09", "01_11_NEXUS_E08");
        Assert.Empty(store.unlocked);
        Solve("01_11_NEXUS_E10");
        Assert.Equal(new[] { Achievement.Family }, store.unlocked);
        // Curiosity: one of each pair of milestone enigmas.
        Solve("01_13_BILLARD_E01-T-", "02_11_CAVERNE_E02-S-", "04_11_cave-cachee_OBJETS.glowworm_E01", "02_15_TOMBEAU_E01");
        Assert.Equal(new[] { Achievement.Family, Achievement.Eldwitch }, store.unlocked);
        Solve("03_14_CHAMBRE-ALEXANDER_E01");
        Assert.Equal(new[] { Achievement.Family, Achievement.Eldwitch, Achievement.Curiosity, Achievement.Oakmarsh }, store.unlocked);
        store.unlocked.Clear();

        // Explorator: every room but the three of the end; Reader: every codex entry.
        var data = GameSingleton.Instance.GameDataManager;
        // The generated names start at the current room count and number TotalRooms - count - 1.
        // Example: with 3 rooms and TotalRooms 50 that is room3 to room48, 46 names, taking the
        // count to 49, one short, provided the two end rooms named first do not count, as the
        // assertions need.
        foreach (var room in new[] { "06_01_NEXUS2", "06_03_CRYPTE" }.Concat(Enumerable.Range(data.rooms.Count, ProgressIndicator.TotalRooms - data.rooms.Count - 1).Select(i => "room" + i)))
            data.UpdateRooms(room);
        // TotalCodexEntries - 1 entries, one short, so that "last entry" is the one that unlocks
        // Reader.
        data.UpdateCodex(Enumerable.Range(0, ProgressIndicator.TotalCodexEntries - 1).Select(i => "codex" + i).ToArray());
        Assert.Empty(store.unlocked);
        data.UpdateRooms("last room");
        data.UpdateCodex("last entry");
        // The rooms are completed first, so Explorator comes before Reader.
        Assert.Equal(new[] { Achievement.Explorator, Achievement.Reader }, store.unlocked);
    }
}
