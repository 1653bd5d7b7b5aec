/*
 * These tests exercise the game's enigmas through scripted play. Each test starts a level with
 * NewGame or Continue, drives it through the input helpers it inherits from Game and the local
 * wrappers (Act, ClickOn, Possess, CarryTo and DropAt), then checks scene objects found by name
 * and the set of enigma names held in the save. Solved reads the save rather than any component
 * flag, so it shows what progress would be kept. Delayed outcomes are checked either with Until
 * and a time bound or after a fixed number of Frames or a Scenes.Wait, so many asserts depend on
 * that waiting happening first. Every test ends by asserting that Engine.Errors is empty.
 */
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The helpers are static so that the static Possess, CarryTo and DropAt can share them with the
/// tests.
/// </summary>
public class EnigmaTests : Game
{
    /// <summary>
    /// Save goes through the singleton on each access, so after a new game or a level change it
    /// reads whatever GameDataManager the singleton holds at that moment.
    /// </summary>
    static GameDataManager Save { get { return GameSingleton.Instance.GameDataManager; } }
    /// <summary>
    /// GameObject.Find returns null for an absent or inactive object, so Get throws instead of
    /// returning null; tests use it only on objects they expect to be active.
    /// </summary>
    static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    /// <summary>
    /// An enigma counts as solved when its name is in the save's Enigmas collection.
    /// </summary>
    static bool Solved(string name) { return Save.Enigmas.Contains(name); }

    /// <summary>
    /// Act picks the "Action" choice on the named object, then advances two frames so that what the
    /// action sets off has run before the caller asserts.
    /// </summary>
    static void Act(string name) { Choose(name, "Action"); Frames(2); }
    static void ClickOn(string name) { ClickOn(GameObject.Find(name)); }
    /// <summary>
    /// A count of zero or less clicks nothing.
    /// </summary>
    static void ClickOn(string name, int times) { for (int i = 0; i < times; i++) ClickOn(name); }

    [Fact]
    public void TheDrawerSolvesItsEnigmaAndTheKitchenReacts()
    {
        // These asserts record the kitchen before any action: the door is on layer 8, the key is
        // hidden, the cupboard marker is off and ObjSprite is tinted.
        NewGame("01_05_cuisine");
        var door = GameObject.Find("Door");
        Assert.Equal(8, door.layer);
        Assert.False(Shown("Key"));
        Assert.True(Get<MouseComponent>("Cupboard").disableMarker);
        Assert.Equal(new Color(0.5f, 0.5f, 1f, 1f), Get<SpriteRenderer>("ObjSprite").color);

        // E11 is already in the save right after NewGame, before anything is acted on.
        Assert.True(Solved("01_05_cuisine_E11"));
        // A single action on E01 is expected to cascade: E04, E06 and E07 become solved, E02 and
        // E08 stay unsolved, and the fixtures below all change.
        Act("01_05_cuisine_E01");
        Assert.True(Solved("01_05_cuisine_E01"));
        Assert.True(Get<EnigmaComponent>("01_05_cuisine_E01").firstActivation);
        Assert.True(Solved("01_05_cuisine_E04"));
        Assert.False(Solved("01_05_cuisine_E02"));
        Assert.True(Solved("01_05_cuisine_E06"));
        Assert.True(Solved("01_05_cuisine_E07"));
        Assert.False(Solved("01_05_cuisine_E08"));
        // The door moves from layer 8 to 0, and its portal collider is switched on.
        Assert.Equal(0, door.layer);
        Assert.True(GameObject.Find("DoorPortal").GetComponent<Collider2D>().enabled);
        Assert.Null(GameObject.Find("Wall"));
        Assert.True(Shown("Key"));
        Assert.False(Get<ActionComponent>("Safe").actionDisabled);
        Assert.Equal("", Get<ActionComponent>("Safe").idMessagePrecTriggOk);
        Assert.Null(GameObject.Find("Dust"));
        Assert.False(Get<AudioSource>("Clock").enabled);
        Assert.True(Get<GoetiaComponent>("Inkwell").isPossessible);
        Assert.NotNull(GameObject.Find("Letter"));
        Assert.True(Save.ObjectExist("Letter"));
        Assert.Equal("carpet_rolled", Get<SpriteRenderer>("Carpet").sprite.name);
        Assert.Equal(Color.white, Get<SpriteRenderer>("ObjSprite").color);
        Assert.Equal("Foreground", Get<SpriteRenderer>("Shelf").sortingLayerName);
        Assert.False(Get<MouseComponent>("Cupboard").disableMarker);
        Assert.True(Get<MouseComponent>("Chest").disableMarker);
        Assert.True(Get<Animator>("Tube").GetBool("come"));
        // E10 and the barrier's removal come later than the rest, so they are polled, with the
        // barrier given the longer bound of 5.
        Assert.True(Until(() => Solved("01_05_cuisine_E10"), 2f));
        Assert.True(Until(() => GameObject.Find("Barrier") == null, 5f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PrerequisitesInAllModeNeedEveryOneAndInAnyModeOne()
    {
        NewGame("01_05_cuisine");
        // Once the pointer is moved to this screen point, E03 is expected to become solved within
        // the bound of 10.
        Scenes.Mouse(1608f, 216f);
        Assert.True(Until(() => Solved("01_05_cuisine_E03"), 10f));
        Frames(2);
        // With only E03 solved, E04 follows and E02 does not; by the test's name, E04 is satisfied
        // by any one prerequisite and E02 needs all of them.
        Assert.True(Solved("01_05_cuisine_E04"));
        Assert.False(Solved("01_05_cuisine_E02"));
        Assert.Null(GameObject.Find("PictureWall"));

        // Solving E01 supplies E02's remaining prerequisite, and E08 follows from it.
        Act("01_05_cuisine_E01");
        Assert.True(Solved("01_05_cuisine_E02"));
        Assert.True(Solved("01_05_cuisine_E08"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASolvedEnigmaIsRestoredWhenItsLevelLoadsAndUnsolvedByAnother()
    {
        // The save holds E01, E11 and the visited marker, so loading restores the drawer as
        // triggered but not as a first activation, and removes FirstVisit and Barrier.
        Continue("01_05_cuisine", "01_05_cuisine_E01", "01_05_cuisine_E11", "01_05_cuisine_visited");

        var drawer = Get<EnigmaComponent>("01_05_cuisine_E01");
        Assert.True(drawer.trigger);
        Assert.False(drawer.firstActivation);
        Assert.Equal(0, GameObject.Find("Door").layer);
        Assert.True(GameObject.Find("DoorPortal").GetComponent<Collider2D>().enabled);
        // The frame's z rotation is compared with 90 to three decimal places.
        Assert.Equal(90f, GameObject.Find("Frame").transform.eulerAngles.z, 3);
        Assert.Null(GameObject.Find("FirstVisit"));
        Assert.Null(GameObject.Find("Barrier"));
        Assert.True(Get<EnigmaComponent>("01_05_cuisine_E09").trigger);

        // Acting E05 undoes E01 in both the component and the save, puts the door back on layer 8,
        // and undoes E09 as well.
        Act("01_05_cuisine_E05");
        Assert.False(drawer.trigger);
        Assert.False(Solved("01_05_cuisine_E01"));
        Assert.Equal(8, GameObject.Find("Door").layer);
        Assert.False(Get<EnigmaComponent>("01_05_cuisine_E09").trigger);
        Assert.False(Solved("01_05_cuisine_E09"));
        Assert.False(Get<MouseComponent>("Chest").disableMarker);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADoorOpenedFromTheSaveAloneClosesWithItsCloseEnigma()
    {
        NewGame("01_05_cuisine");
        // E12 goes into the save directly, before the door that watches it exists.
        Save.UpdateEnigma("01_05_cuisine_E12");
        var door = new GameObject("SideDoor");
        door.layer = 8;
        var c = door.AddComponent<DoorComponent>();
        c.enigmaName = "01_05_cuisine_E12";
        c.enigmaCloseName = "01_05_cuisine_E05";
        // Two frames let the new DoorComponent start up and read E12 from the save, which moves
        // the door from layer 8 to 0.
        Frames(2);
        Assert.Equal(0, door.layer);
        // E05 is the door's close enigma, so acting it is expected to put the door back on layer
        // 8.
        Act("01_05_cuisine_E05");
        Frames(2);
        Assert.Equal(8, door.layer);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWallSolvedInTheSaveAloneLeavesAPortalItMustNotOpen()
    {
        NewGame("01_05_cuisine");
        Save.UpdateEnigma("01_05_cuisine_E12");
        var portal = GameObject.Find("DoorPortal");
        var wall = new GameObject("SideWall").AddComponent<WallComponent>();
        wall.enigmaName = "01_05_cuisine_E12";
        wall.portal = portal;
        // With dontEnabledPortal set, the wall is expected to go while the portal's collider stays
        // disabled.
        wall.dontEnabledPortal = true;
        Assert.True(Until(() => GameObject.Find("SideWall") == null, 1f));
        Assert.False(portal.GetComponent<Collider2D>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnObjectThatCannotBePossessedTriggersItsEnigmaWhenDestroyed()
    {
        NewGame("01_05_cuisine");
        // The component is added at runtime: it watches E01 and, because destroyObjectTriggEnigma
        // is set, solves E03 when it destroys its object.
        var cobweb = new GameObject("Cobweb").AddComponent<DestroyObjectWhenEnigmaOK>();
        cobweb.EnigmaName = "01_05_cuisine_E01";
        cobweb.destroyObjectTriggEnigma = true;
        cobweb.EnigmaNameToTrigger = "01_05_cuisine_E03";
        Frames(2);
        Act("01_05_cuisine_E01");
        Assert.True(Until(() => GameObject.Find("Cobweb") == null, 1f));
        Assert.True(Solved("01_05_cuisine_E03"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CodePanelsOpenKeepAWrongCodeAndTheirWheelsSolveThem()
    {
        NewGame("03_12_ecurie");
        // The panel counts as open only once combi_2 is shown and the code component reports
        // Active.
        Act("03_12_ecurie_E01");
        Assert.True(Until(() => Shown("combi_2") && Get<ActionCodeComponent>("03_12_ecurie_E01").Active, 3f));
        // Sixty frames let the panel finish opening before any wheel is clicked.
        Frames(60);
        ClickOn("combi_0");
        // Escape closes the panel after one click on combi_0, which leaves E01 unsolved.
        Scenes.Key(KeyCode.Escape);
        Assert.True(Until(() => GameObject.Find("panneau_ecurie") == null, 3f));
        Assert.False(Solved("03_12_ecurie_E01"));
        Act("03_12_ecurie_E01");
        Frames(60);
        // On reopening, combi_0 shows sprite "1", so the click made before Escape was kept.
        Assert.Equal("1", Get<SpriteRenderer>("combi_0").sprite.name);
        ClickOn("combi_0");
        // combi_0 and combi_1 are now set, but E01 stays unsolved until combi_2 has had its three
        // clicks.
        ClickOn("combi_1", 1);
        Assert.False(Solved("03_12_ecurie_E01"));
        ClickOn("combi_2", 3);
        Assert.True(Solved("03_12_ecurie_E01"));
        Assert.True(Until(() => GameObject.Find("panneau_ecurie") == null, 3f));

        Act("03_12_ecurie_E02");
        Frames(70);
        // The E02 panel uses symbol sprites; combi_0 starts on "moon" at local z of -6, and a
        // positive screen z means it lies in front of the camera.
        Assert.Equal("moon", Get<SpriteRenderer>("combi_0").sprite.name);
        Assert.Equal(-6f, GameObject.Find("combi_0").transform.localPosition.z);
        Assert.True(Camera.main.WorldToScreenPoint(GameObject.Find("combi_0").transform.position).z > 0f);
        ClickOn("combi_0");
        ClickOn("combi_1");
        // One click on each of the first two wheels is enough to solve E02.
        Assert.True(Solved("03_12_ecurie_E02"));
        Assert.Empty(Engine.Errors);
    }

    // A symbol panel closed with Escape, or gone while opening, leaves the next panel's locks alone.
    [Fact]
    public void AClosedSymbolPanelLeavesTheNextPanelLocked()
    {
        NewGame("03_12_ecurie");
        Act("03_12_ecurie_E02");
        Frames(70);
        // Escape here follows 70 frames, and Until waits for the E02 panel to go.
        Scenes.Key(KeyCode.Escape);
        Assert.True(Until(() => GameObject.Find("combi_0") == null, 3f));
        Act("03_12_ecurie_E01");
        // Escape comes right after Act, and the HUD and unpossession locks are expected to be held
        // for the new panel instead of being released by the earlier one.
        Scenes.Key(KeyCode.Escape);
        Assert.True(GameSingleton.Instance.disableHUD);
        Assert.True(GameObject.FindWithTag("Player").GetComponent<PossessorComponent>().unpossessDisabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASymbolPanelGoneWhileOpeningLeavesTheNextPanelLocked()
    {
        NewGame("03_12_ecurie");
        Act("03_12_ecurie_E02");
        // The E02 panel, which is combi_0's parent, is destroyed directly while it is still
        // opening.
        UnityEngine.Object.Destroy(GameObject.Find("combi_0").transform.parent.gameObject);
        Frames(5);
        Act("03_12_ecurie_E01");
        Frames(5);
        Assert.True(GameSingleton.Instance.disableHUD);
        Assert.True(GameObject.FindWithTag("Player").GetComponent<PossessorComponent>().unpossessDisabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWrongPasswordIsToldAndTheRightOneOrTheSecondAnswerSolves()
    {
        NewGame("03_12_ecurie");
        Act("03_12_ecurie_E03");
        // A wrong answer submitted with Return brings up a message box, and dismissing that box
        // closes the input without solving.
        Scenes.Type("wrong");
        Scenes.Key(KeyCode.Return);
        Assert.NotNull(Box);
        Dismiss();
        Assert.False(Shown("InputBox"));
        Assert.False(Solved("03_12_ecurie_E03"));
        Act("03_12_ecurie_E03");
        Assert.True(Shown("InputBox"));
        // No Return is pressed here; the box is expected to close on its own once the right text
        // is typed.
        Assert.True(Scenes.Type("astaroth"));
        Assert.True(Until(() => !Shown("InputBox"), 1f));
        Assert.True(Solved("03_12_ecurie_E03"));
        // The right password solves only E03; E04 belongs to the second answer.
        Assert.False(Solved("03_12_ecurie_E04"));

        Act("03_12_ecurie_E03");
        // The second answer is typed into the same box and solves E04, again without Return.
        Scenes.Type("taco-san");
        Assert.True(Until(() => Solved("03_12_ecurie_E04"), 1f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ButtonsFeedCodeObjectsAndAWrongOrLateCodeStartsOver()
    {
        NewGame("03_12_ecurie");
        // After a single "3" and a wait longer than five, E06 is solved and the dial's code is
        // empty again.
        ClickOn("3");
        Scenes.Wait(5.1f);
        Assert.True(Solved("03_12_ecurie_E06"));
        Assert.Equal("", Get<CodeObjectComponent>("Dial").currentCode);
        // After "3" then "2", only "2" is left, so the code is expected to start over from the
        // press that broke it.
        ClickOn("3"); ClickOn("2");
        Assert.Equal("2", Get<CodeObjectComponent>("Dial").currentCode);
        // The sequence 3, 1, 2 solves E05, and the dial is removed within two.
        ClickOn("3"); ClickOn("1"); ClickOn("2");
        Assert.True(Solved("03_12_ecurie_E05"));
        Assert.True(Until(() => GameObject.Find("Dial") == null, 2f));

        // A, A, C is a wrong order for E07: it brings up a message box, and after dismissing it,
        // C, B, A solves.
        ClickOn("A"); ClickOn("A"); ClickOn("C");
        Assert.False(Solved("03_12_ecurie_E07"));
        Assert.NotNull(Box);
        Dismiss();
        ClickOn("C"); ClickOn("B"); ClickOn("A");
        Assert.True(Solved("03_12_ecurie_E07"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnUntimedCodeOfOneTryStartsOverAfterAWrongCode()
    {
        NewGame("03_12_ecurie");
        var dial = Get<CodeObjectComponent>("Dial");
        dial.isTimed = false;
        // Untimed with one code per try, three presses of "1" form a complete wrong code of the
        // same length as 3-1-2, so currentCode is reset to empty.
        dial.oneCodePerTry = true;
        ClickOn("1"); ClickOn("1"); ClickOn("1");
        Assert.Equal("", dial.currentCode);
        ClickOn("3"); ClickOn("1"); ClickOn("2");
        Assert.True(Solved("03_12_ecurie_E05"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATimedAltarCountsDownAgainAfterAWrongOrder()
    {
        NewGame("03_12_ecurie");
        var altar = Get<CodeObjectComponent>("Altar");
        altar.isTimed = true;
        // A countdown of 3 is set so that the wait of 3.1 below runs past it.
        altar.countdown = 3f;
        ClickOn("A"); ClickOn("A"); ClickOn("C");
        Assert.NotNull(Box);
        Dismiss();
        ClickOn("B");
        // After the wrong order and the dismissed box, a new press is kept, so the count starts
        // again instead of having already run out.
        Assert.Equal("B", altar.currentCode);
        Scenes.Wait(3.1f);
        Assert.Equal("", altar.currentCode);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABookShowsItsPagesInTheLanguageAddsThemToTheCodexAndClosesSolved()
    {
        // The language is set before the level loads, and the page sprites carry "_French" to
        // match.
        PlayerPrefs.SetString("language", "French");
        NewGame("01_03_bibliotheque");
        Act("01_03_bibliotheque_E01");
        var page = Get<SpriteRenderer>("Text(Clone)");
        Assert.Equal("01_grimoire_p1_French", page.sprite.name);
        // Page 3 is already in the codex while page 1 is shown, so every page is added when the
        // book opens.
        Assert.Contains("01_grimoire_p3", Save.Codex);
        Assert.True(Until(() => page.color.a >= 1f, 2f));
        Frames(15);
        // Previous on the first page leaves page 1 showing.
        ClickOn("Previous");
        Assert.Equal("01_grimoire_p1_French", page.sprite.name);
        // Fifteen frames between clicks let each page turn finish.
        ClickOn("Next"); Frames(15); ClickOn("Next"); Frames(15);
        Assert.Equal("01_grimoire_p3_French", page.sprite.name);
        // On the last page the Next sprite is hidden.
        Assert.False(Get<SpriteRenderer>("Next").enabled);
        Assert.Null(GameObject.Find("subtitles"));
        ClickOn("Close");
        // Closing the book solves E01 and removes the page clone.
        Assert.True(Until(() => Solved("01_03_bibliotheque_E01"), 2f));
        Assert.Null(GameObject.Find("Text(Clone)"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSteleShowsItsTextsAndTheCloseUpChangesTheBook()
    {
        NewGame("01_03_bibliotheque");
        Act("01_03_bibliotheque_E02");
        // The stele shows two texts per spread, one on the left and one on the right.
        Assert.Equal("stele_text1", Get<Text>("SteleLeft").text);
        Assert.Equal("stele_text2", Get<Text>("SteleRight").text);
        Frames(60);
        ClickOn("Next");
        // The third text is alone on its spread, so the right side is empty and Next is hidden.
        Assert.Equal("stele_text3", Get<Text>("SteleLeft").text);
        Assert.Equal("", Get<Text>("SteleRight").text);
        Assert.False(Get<SpriteRenderer>("Next").enabled);
        ClickOn("Close");
        Assert.True(Until(() => Solved("01_03_bibliotheque_E02"), 2f));

        // Clicking the portrait shows a close-up that fades in and adds its entry to the codex;
        // clicking the close-up solves E03.
        ClickOn("Portrait");
        var closeup = Get<SpriteRenderer>("PortraitCloseup");
        Assert.True(Until(() => closeup.color.a >= 1f, 2f));
        Assert.Contains("01_portrait_closeup", Save.Codex);
        ClickOn("PortraitCloseup");
        Assert.True(Until(() => Solved("01_03_bibliotheque_E03"), 2f));
        Frames(2);
        Act("01_03_bibliotheque_E01");
        // With E03 solved, the book now opens on the annotated sprite, and the test expects that
        // sprite not to be added to the codex.
        Assert.Equal("01_grimoire_annote_English", Get<SpriteRenderer>("Text(Clone)").sprite.name);
        Assert.DoesNotContain("01_grimoire_annote", Save.Codex);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASteleOfOneTextShowsItOnTheLeft()
    {
        NewGame("01_03_bibliotheque");
        // With a single name, the text goes on the left and the right side is left empty.
        Get<ActionSteleComponent>("01_03_bibliotheque_E02").namesToDisplay = new[] { "stele_text1" };
        Act("01_03_bibliotheque_E02");
        Assert.Equal("stele_text1", Get<Text>("SteleLeft").text);
        Assert.Equal("", Get<Text>("SteleRight").text);
        Frames(60);
        ClickOn("Close");
        Assert.True(Until(() => Solved("01_03_bibliotheque_E02"), 2f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SwitchesRunesBellsAndPaintingsActOnWhatTheyAreWiredTo()
    {
        NewGame("01_06_salon");
        // Switch2 acted twice returns to switch_off, and E01 is solved only once Switch3 is also
        // acted.
        Act("Switch1"); Act("Switch2"); Act("Switch2");
        Assert.Equal("switch_off", Get<SpriteRenderer>("Switch2").sprite.name);
        Assert.False(Solved("01_06_salon_E01"));
        Act("Switch3");
        Assert.True(Solved("01_06_salon_E01"));

        Act("Rune");
        Assert.True(Solved("01_06_salon_E02"));
        // The rune is expected to fade in above half alpha within the bound of 1.
        Assert.True(Until(() => Get<SpriteRenderer>("Rune").color.a > 0.5f, 1f));
        ClickOn("Bell");
        // The bell undoes E02 and solves E03.
        Assert.False(Solved("01_06_salon_E02"));
        Assert.True(Solved("01_06_salon_E03"));

        Act("Painting");
        Assert.True(Solved("01_06_salon_E04"));
        Frames(2);
        // Two frames after the painting is acted, its animator is in "swung" with the "swing" flag
        // cleared.
        Assert.True(Get<Animator>("Painting").GetCurrentAnimatorStateInfo(0).IsName("swung"));
        Assert.False(Get<Animator>("Painting").GetBool("swing"));
        Act("Chest");
        Assert.True(Get<Animator>("Chest").GetBool("play"));
        Assert.True(Get<Animator>("Chest").enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheWardrobeKeepsItsStateTheGramophoneHushesTheMusicAndTheLiftCarriesThings()
    {
        NewGame("01_06_salon");
        Act("Gramophone");
        var gramophone = Get<AudioSource>("Gramophone");
        Assert.True(Until(() => gramophone.isPlaying, 2f));
        // While the gramophone plays, the music source's volume sits below
        // MusicSingleton.MusicVolume.
        Assert.True(MusicSingleton.Instance.Source.volume < MusicSingleton.MusicVolume);
        Act("Wardrobe");
        Assert.True(Solved("01_06_salon_E05"));
        Assert.True(Get<Animator>("Wardrobe").GetBool("open"));
        // Acting the wardrobe a second time closes it and takes E05 back out of the save.
        Act("Wardrobe");
        Assert.False(Solved("01_06_salon_E05"));

        Act("Lift");
        Scenes.Wait(3f);
        // E06 is still unsolved after a wait of 3 and is expected to be solved within 2 more,
        // which bounds how long the lift trip takes.
        Assert.False(Solved("01_06_salon_E06"));
        Assert.True(Until(() => Solved("01_06_salon_E06"), 2f));
        Assert.True(GameObject.Find("LiftCage").GetComponent<Collider2D>().enabled);
        Assert.Equal(-0.8f, GameObject.Find("LiftDoor").transform.position.y, 1);
        // Possessing starts only once Utils.callersObject is empty, the same condition Possess
        // waits for.
        Assert.True(Until(() => Utils.callersObject.Count == 0, 1f));

        // Left of the lift's floor point, which stands under the middle of the cage.
        Possess("Candelabra");
        DropAt(-6.5f, -2f);
        Frames(3);
        // The spot where the candelabra was dropped is kept so its return can be compared with it.
        var at = GameObject.Find("Candelabra").transform.position;
        Act("Lift");
        Assert.True(Until(() => GameObject.Find("Candelabra") == null, 3f));
        // Once carried away, the candelabra leaves the scene and the save records it in level
        // "lift_manoir".
        Assert.Equal("lift_manoir", Save.getObject("Candelabra").currentLevel);
        Assert.True(Until(() => Utils.callersObject.Count == 0, 6f));
        Act("Lift");
        Assert.NotNull(GameObject.Find("Candelabra(Clone)"));
        // Acting the lift again brings back a clone at the same x and y, to three decimal places.
        Assert.Equal(at.x, GameObject.Find("Candelabra(Clone)").transform.position.x, 3);
        Assert.Equal(at.y, GameObject.Find("Candelabra(Clone)").transform.position.y, 3);
        Assert.Empty(Engine.Errors);
    }

    static void Possess(string name)
    {
        // "Posses" is the choice label as the game names it.
        Choose(name, "Posses");
        // Possess waits until the ghost is in the named object and Utils.callersObject is empty,
        // so the next step starts from a settled state.
        Assert.True(Until(() => Possessed != null && Possessed.name == name && Utils.callersObject.Count == 0, 5f));
    }

    static void CarryTo(float x, float y)
    {
        // The world point is turned into a screen point with the main camera, and only its x and y
        // are used for the pointer.
        var p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        Scenes.Mouse(p.x, p.y);
        // Something must be possessed, because Possessed.transform is read; the carry is done once
        // it is within 0.3 of the target.
        Assert.True(Until(() => Vector2.Distance(Possessed.transform.position, new Vector2(x, y)) < 0.3f, 5f));
    }

    // Carries the possessed object to (x, y) and leaves it there.
    static void DropAt(float x, float y)
    {
        CarryTo(x, y);
        // A right click is the release, and DropAt waits until nothing is possessed.
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => Possessed == null, 5f));
    }

    [Fact]
    public void WhatTheGhostCarriesAndItsPowersDecideWhatActionsDo()
    {
        NewGame("01_08_cellier");
        Possess("Candle");
        // Possessing the candle alone solves E02.
        Assert.True(Until(() => Solved("01_08_cellier_E02"), 1f));
        Act("01_08_cellier_E01");
        Assert.NotNull(Box);
        // While the candle is carried, E01 answers with a message box and stays unsolved; carrying
        // the key solves it.
        Assert.False(Solved("01_08_cellier_E01"));
        Dismiss();
        DropAt(-2f, -1f);
        Possess("Key");
        Act("01_08_cellier_E01");
        Assert.True(Solved("01_08_cellier_E01"));
        DropAt(-6f, -3f);

        Act("01_08_cellier_E03");
        Assert.NotNull(Box);
        Assert.False(Solved("01_08_cellier_E03"));
        // Without the power, E03 brings up a message box and stays unsolved, while E04 becomes
        // solved.
        Assert.True(Solved("01_08_cellier_E04"));
        Dismiss();

        // The bottle is taken from the ghost once possessed.
        Choose("Bottle", "Posses");
        // The bound of 7 covers the bottle being taken before E06 is solved and the ghost is left
        // with nothing.
        Assert.True(Until(() => Solved("01_08_cellier_E06"), 7f));
        Assert.Null(Possessed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWatchThatLeavesTheGhostInWaitsForThePossession()
    {
        NewGame("01_08_cellier");
        var watch = new GameObject("CandleWatch").AddComponent<ActiveEnigmaWithPossessorComponent>();
        watch.enigmaName = "01_08_cellier_E06";
        watch.objectToPossess = "Candle";
        // With dontUnpossess set, the ghost is expected to stay in the candle after E06 is solved.
        watch.dontUnpossess = true;
        Frames(5);
        // Five frames without possessing the candle leave E06 unsolved.
        Assert.False(Solved("01_08_cellier_E06"));
        Possess("Candle");
        Assert.True(Until(() => Solved("01_08_cellier_E06"), 1f));
        Assert.Equal("Candle", Possessed.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithThePowerItNeedsThePowerActionSolves()
    {
        // When the save also holds this enigma name, E03 solves and E04 stays unsolved, the
        // reverse of the outcome without it.
        Continue("01_08_cellier", "03_17_CAVE_MAISON_E02-S-");
        Act("01_08_cellier_E03");
        Assert.True(Solved("01_08_cellier_E03"));
        Assert.False(Solved("01_08_cellier_E04"));
        Assert.Empty(Engine.Errors);
    }

    // A right click on the way to the niche does not drop what goes into it.
    [Fact]
    public void AThingOnItsWayIntoTheNicheIsStoredThoughTheGhostLetsGo()
    {
        NewGame("01_08_cellier");
        Possess("Key");
        Act("Niche");
        // The right click comes straight after Act, while the key is still on its way to the
        // niche.
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => GameObject.Find("Key") == null, 5f));
        Assert.Null(Possessed);
        // Single throws unless the niche level holds exactly one object, and that object must be
        // the key's prefab.
        Assert.Equal("Key", Save.GetObjectInLevel("niche_manoir").Single().prefabName);
        Assert.True(Until(() => Utils.callersObject.Count == 0, 2f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AThingStoredInOneRoomIsTakenOutInAnother()
    {
        NewGame("01_08_cellier");
        Possess("Key");
        Act("Niche");
        Assert.True(Until(() => GameObject.Find("Key") == null, 5f));
        Assert.Null(Possessed);
        Assert.Equal("Key", Save.GetObjectInLevel("niche_manoir").Single().prefabName);

        // E07 moves the crate out of the cellar: it leaves the scene, E08 is solved, and the save
        // lists it under the salon.
        Act("01_08_cellier_E07");
        Assert.True(Until(() => GameObject.Find("Crate") == null, 1f));
        Assert.True(Solved("01_08_cellier_E08"));
        Assert.Equal("01_06_salon", Save.getObject("Crate").currentLevel);

        GameSingleton.Instance.GoToLevel("01_06_salon");
        // The wardrobe appearing shows that the salon has loaded; five more frames let saved
        // objects be placed.
        Assert.True(Until(() => GameObject.Find("Wardrobe") != null, 5f));
        Frames(5);
        Assert.Equal(new Vector3(5f, -3f, 0f), GameObject.Find("Crate").transform.position);
        Act("Niche");
        // The salon's niche hands back the key stored in the cellar, straight into possession, and
        // empties the niche level.
        Assert.True(Until(() => Possessed != null && Possessed.name == "Key" && Utils.callersObject.Count == 0, 5f));
        Assert.Empty(Save.GetObjectInLevel("niche_manoir"));

        Act("Coffer");
        Assert.True(Until(() => GameObject.Find("Key") == null, 10f));
        // The coffer stores the key under "coffre_salon", and acting it again gives the key back
        // to the ghost.
        Assert.Single(Save.GetObjectInLevel("coffre_salon"));
        Assert.True(Until(() => Utils.callersObject.Count == 0, 5f));
        Act("Coffer");
        Assert.True(Until(() => Possessed != null && Possessed.name == "Key", 10f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCellarsFixturesPlaceLockDetectAndPutOut()
    {
        NewGame("01_08_cellier");
        Frames(5);
        var urn = GameObject.Find("Urn");
        // The urn is expected to be placed at (7, -1, 0), made not possessible, and left with no
        // MouseComponent.
        Assert.Equal(new Vector3(7f, -1f, 0f), urn.transform.position);
        Assert.False(urn.GetComponent<GoetiaComponent>().isPossessible);
        Assert.Null(urn.GetComponent<MouseComponent>());
        Assert.False(Shown("ArchShut"));
        Assert.True(Shown("Fire"));

        Possess("Key");
        CarryTo(6f, 0f);
        Frames(3);
        // Carrying the key near (6, 0) shows ArchShut and disables the arch collider; moving it to
        // (3, 1) hides ArchShut again.
        Assert.True(Shown("ArchShut"));
        Assert.False(GameObject.Find("ArchOpen").GetComponent<Collider2D>().enabled);
        CarryTo(3f, 1f);
        Frames(3);
        Assert.False(Shown("ArchShut"));
        DropAt(3f, 1f);

        Possess("Torch");
        CarryTo(2f, -3f);
        Frames(3);
        Assert.False(Shown("Fire"));
        // Carrying the torch near (2, -3) puts out the fire but leaves E09 unsolved.
        Assert.False(Solved("01_08_cellier_E09"));
        DropAt(-1f, 3f);

        Possess("Candle");
        Act("01_08_cellier_E05");
        Assert.True(Until(() => Solved("01_08_cellier_E05"), 10f));
        var candle = GameObject.Find("Candle");
        // Once E05 is solved, the candle is snapped to (4, -1, -4), loses its PosessibleComponent,
        // and the ghost is released.
        Assert.Equal(new Vector3(4f, -1f, -4f), candle.transform.position);
        Assert.Null(candle.GetComponent<PosessibleComponent>());
        Assert.Null(Possessed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APlaceGivenAnOrientationBelowZeroStillCompletes()
    {
        NewGame("01_08_cellier");
        // A z orientation of -90 is set so that the placement has to complete with an angle below
        // zero.
        Get<ActionPlacesObjectAtCorrectLocationComponent>("01_08_cellier_E05").correctOrientation = new Vector3(0f, 0f, -90f);
        Possess("Candle");
        Act("01_08_cellier_E05");
        Assert.True(Until(() => Solved("01_08_cellier_E05"), 10f));
        Assert.Equal(new Vector3(4f, -1f, -4f), GameObject.Find("Candle").transform.position);
        Assert.Null(Possessed);
        Assert.Empty(Engine.Errors);
    }
}
