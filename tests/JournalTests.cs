/*
 * Checks the journal, codex and map panels, in live levels and in bare scenes. Tests walk the
 * ghost onto enigmas or set save data directly through the GameDataManager, press J, C, Tab,
 * arrows or Escape, and read back panel positions, texts, sprite names and the save's lists. The
 * static helpers look objects up by name or path on each call, so they reflect the current scene.
 * Open counts a panel at its local origin as open. The panel must stay active, since
 * GameObject.Find only reaches active objects.
 */
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The journal (J), the codex (C) and the map (Tab) in a level, and the rules they rest on.
public class JournalTests : Game
{
    static GameDataManager Save => GameSingleton.Instance.GameDataManager;
    static bool Open(string panel) => GameObject.Find(panel).transform.localPosition == Vector3.zero;
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// One Text per journal step, in hierarchy order; tests compare this order against read and
    /// unread colours.
    /// </summary>
    static Text[] Steps => GameObject.Find("Panel - journal/TextView/Content").GetComponentsInChildren<Text>();
    /// <summary>
    /// Sprite names of the codex items now listed, in hierarchy order, compared directly with the
    /// save's page ids.
    /// </summary>
    static string[] Pages => GameObject.Find("Panel - codex/Scroll View/Viewport/Content").GetComponentsInChildren<ItemCodexComponent>().Select(i => i.myImg.sprite.name).ToArray();
    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so this is null when no map under
    /// Maps is active. SingleOrDefault throws if two are active at once.
    /// </summary>
    static GameObject ShownMap => GameObject.Find("Maps").GetComponentsInChildren<MapManager>().SingleOrDefault()?.gameObject;

    // The ghost goes onto the enigma that the room builder puts at (6, -3).
    static void WalkOntoTheEnigma(string enigma)
    {
        // Uses a fixed screen point, so it depends on the camera's starting placement. The wait
        // ends when the save lists the enigma, with 10 as the limit.
        Scenes.Mouse(1608f, 216f);
        Assert.True(Until(() => Save.Enigmas.Contains(enigma), 10f));
    }

    [Fact]
    public void TheFacadeSignBringsTheJournalItsFirstStepWhichJShowsUnreadThenRecordsRead()
    {
        NewGame("00_03_facade");
        // Before the sign is read, J neither opens the journal nor shows the feather.
        Scenes.Key(KeyCode.J);
        Assert.False(Open("Panel - journal"));
        Assert.False(Shown("JournalFeather"));

        WalkOntoTheEnigma(Scenes.MapEnigma);
        Assert.True(Shown("JournalFeather"));
        Assert.Contains("cutsceneTutoJournal", Save.CutScenes);

        Scenes.Key(KeyCode.J);
        Frames(2);
        Assert.True(Open("Panel - journal"));
        Assert.Equal("journal_manor-title", Text("Title"));
        // The journal opens on the manor zone with its single step in black, the colour of an
        // unread step, and showing it records it as read at once.
        var step = Assert.Single(Steps);
        Assert.Equal("journal_manor_step1", step.text);
        Assert.Equal(Color.black, step.color);
        Assert.True(Save.IsJournalEntryRead("journal_manor_step1"));

        Frames(6);
        // A few frames later, the same key closes the journal.
        Scenes.Key(KeyCode.J);
        Assert.False(Open("Panel - journal"));

        Frames(6);
        // The pause menu's Journal button opens the journal and hides the pause menu.
        Scenes.Key(KeyCode.Escape);
        Assert.True(Scenes.Button("Journal"));
        Assert.True(Open("Panel - journal"));
        Assert.False(Shown("PanelMenu"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AJournalInASceneWithNoLevelHelperStartsWithItsZonesEmpty()
    {
        // Built with no game loaded, so there is no LevelHelper. Starting the controller must log
        // no error and leave its only zone both empty and read.
        var journal = Scenes.Obj("Panel - journal").AddComponent<JournalController>();
        var zone = Scenes.Obj("Zone1", journal.transform, typeof(Image), typeof(JournalZoneSelector)).GetComponent<JournalZoneSelector>();
        zone.asterisque = Scenes.Obj("asterisque", zone.transform);
        journal.zoneSelectors = new[] { zone };
        Frames(1);
        Assert.Empty(Engine.Errors);
        Assert.True(zone.Empty && zone.Read);
    }

    [Fact]
    public void TheSignAddsPagesToTheCodexWhereAPageIsChosenZoomedAndTurned()
    {
        NewGame("00_03_facade");
        Scenes.Key(KeyCode.C);
        Assert.False(Open("Panel - codex"));

        WalkOntoTheEnigma(Scenes.MapEnigma);
        Frames(1);
        // The sign adds the two plan pages in order, and the codex lists them in that same order.
        Assert.Equal(new[] { "00_plan_1", "00_plan_2" }, Save.Codex);
        Scenes.Key(KeyCode.C);
        Frames(2);
        Assert.True(Open("Panel - codex"));
        Assert.Equal(new[] { "00_plan_1", "00_plan_2" }, Pages);

        // page opens the book and MainImage zooms on its first page. The zoom and its exit button
        // must fade in to white within 2.
        Assert.True(Scenes.Button("page"));
        Assert.True(Scenes.Button("MainImage"));
        Assert.True(GameSingleton.Instance.IsZoomOn);
        var zoom = GameObject.Find("zoom").GetComponent<Image>();
        Assert.Equal("00_plan_1", zoom.sprite.name);
        Assert.True(Until(() => GameObject.Find("ZoomExit").GetComponent<Image>().color == Color.white && zoom.color == Color.white, 2f));
        // ZoomNext turns to the second page and then hides, since that page is the last.
        Assert.True(Scenes.Button("ZoomNext"));
        Assert.Equal("00_plan_2", zoom.sprite.name);
        Assert.False(Shown("ZoomNext"));

        // Escape leaves the zoom but keeps the codex open; C then closes the codex.
        Scenes.Key(KeyCode.Escape);
        Assert.False(GameSingleton.Instance.IsZoomOn);
        Assert.True(Until(() => !Shown("zoom"), 2f));
        Assert.True(Open("Panel - codex"));
        Scenes.Key(KeyCode.C);
        Frames(6);
        Assert.False(Open("Panel - codex"));

        // Escape opens the pause menu, whose Codex button reopens the codex.
        Scenes.Key(KeyCode.Escape);
        Assert.True(Scenes.Button("Codex"));
        Assert.True(Open("Panel - codex"));
    }

    [Fact]
    public void AOnePageBookZoomsWithNoPageButtonsAfterABookOfTwo()
    {
        Continue("02_05_NEF-EGLISE", Scenes.MapEnigma);
        // Three pages, two plans and one fresco, which the checks below find in Codex01 and
        // Codex02.
        Save.UpdateCodex(new[] { "00_plan_1", "00_plan_2", "02_fresco_1" });
        Scenes.Key(KeyCode.C);
        Frames(6);
        Assert.True(Scenes.Button("Codex01"));
        Assert.True(Scenes.Button("page"));
        Assert.True(Scenes.Button("MainImage"));
        Assert.True(Until(() => GameObject.Find("ZoomExit").GetComponent<Image>().color == Color.white, 2f));
        Scenes.Key(KeyCode.Escape);
        Assert.True(Until(() => !Shown("zoom"), 2f));

        Assert.True(Scenes.Button("Codex02"));
        Assert.True(Scenes.Button("page"));
        Assert.True(Scenes.Button("MainImage"));
        Assert.Equal("02_fresco_1", GameObject.Find("zoom").GetComponent<Image>().sprite.name);
        Assert.True(Until(() => GameObject.Find("ZoomExit").GetComponent<Image>().color == Color.white, 2f));
        // Neither turn button may be pressed for the one-page book, even though the book zoomed
        // before it had two pages.
        Assert.False(Scenes.Button("ZoomNext"));
        Assert.False(Scenes.Button("ZoomPrevious"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TabShowsNoMapBeforeTheFacadeSignThenTheZonesMapWithItsVisitedRooms()
    {
        NewGame("00_03_facade");
        Scenes.Key(KeyCode.Tab);
        Assert.Null(ShownMap);
        Assert.False(GameSingleton.Instance.isMapOn);

        WalkOntoTheEnigma(Scenes.MapEnigma);
        // 02_05_NEF-EGLISE belongs to zone 2, so marking it visited must not add it to zone 1's
        // map, which lists only the facade.
        Save.UpdateRooms("02_05_NEF-EGLISE");
        Scenes.Key(KeyCode.Tab);
        Frames(1);
        Assert.Equal("map01(Clone)", ShownMap.name);
        Assert.Equal("map_zone01", Text("mapTitle"));
        Assert.True(Shown("MapOverlay"));
        Assert.Equal(new[] { "00_03_facade" }, ShownMap.GetComponentsInChildren<SpriteRenderer>().Select(r => r.name));

        // Right arrow steps through the zones and wraps from zone 2 back to zone 1.
        Scenes.Key(KeyCode.RightArrow);
        Assert.Equal("map_zone02", Text("mapTitle"));
        Assert.Equal("map02(Clone)", ShownMap.name);
        Scenes.Key(KeyCode.RightArrow);
        Assert.Equal("map01(Clone)", ShownMap.name);

        Frames(6);
        // Closing with Tab clears the map, the overlay and the title text.
        Scenes.Key(KeyCode.Tab);
        Assert.Null(ShownMap);
        Assert.False(Shown("MapOverlay"));
        Assert.Equal("", Text("mapTitle"));
    }

    [Fact]
    public void SolvingASigilsEnigmaShowsItsMapWithTheSigilGlowingThenClosesIt()
    {
        NewGame("01_16_CHAMBRE-GABRIEL");
        // Solving E02 opens zone 1's map by itself with the HUD disabled, and the sigil's glow
        // must reach white within 3.
        WalkOntoTheEnigma("01_16_CHAMBRE-GABRIEL_E02");
        Assert.True(Until(() => ShownMap != null, 2f));
        Assert.Equal("map01(Clone)", ShownMap.name);
        Assert.True(GameSingleton.Instance.disableHUD);
        var glow = ShownMap.transform.Find("sigil_01_16_CHAMBRE-GABRIEL_E02/glow").GetComponent<SpriteRenderer>();
        Assert.True(Until(() => glow.color == Color.white, 3f));

        // Once the sigil cutscene is recorded, the map must be closed, the HUD back on, and the
        // sigil tutorial cutscene recorded too.
        Assert.True(Until(() => Save.CutScenes.Contains("cutsceneSigil_01_16_CHAMBRE-GABRIEL_E02"), 5f));
        Assert.Null(ShownMap);
        Assert.False(GameSingleton.Instance.disableHUD);
        Assert.Contains("cutsceneTutoSigil", Save.CutScenes);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AZoneRevealedOnASigilsMapIsOnTheMapThatTabThenShows()
    {
        NewGame("02_15_TOMBEAU");
        WalkOntoTheEnigma("02_15_TOMBEAU_E01");
        Assert.True(Until(() => ShownMap != null, 2f));
        var revealed = ShownMap;
        // The reveal ends once 02_17_CAVERNE-VEGETALE joins the visited rooms, and the map is
        // hidden by then.
        Assert.True(Until(() => Save.rooms.Contains("02_17_CAVERNE-VEGETALE"), 5f));
        Assert.Null(ShownMap);

        // Marking the map enigma solved directly lets Tab open maps. Assert.Same requires Tab to
        // show the very object that was revealed, with the sigil fully opaque.
        Save.UpdateEnigma(Scenes.MapEnigma);
        Scenes.Key(KeyCode.Tab);
        Assert.Same(revealed, ShownMap);
        Assert.Equal("map_zone02", Text("mapTitle"));
        Assert.Equal(1f, ShownMap.transform.Find("sigil_02_15_TOMBEAU_E01").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void AStepFoundLaterShowsUnreadBesideTheReadOneAndMarksItsZone()
    {
        NewGame("00_03_facade");
        WalkOntoTheEnigma(Scenes.MapEnigma);
        // Four presses of J open and close the journal twice, so step 1 is read and no asterisk
        // remains on Zone1.
        for (int i = 0; i < 4; i++) { Scenes.Key(KeyCode.J); Frames(6); }
        Assert.False(Shown("Zone1/asterisque"));

        // Solving 01_04_bureau_E05 adds step 2 unread and marks Zone1. J then lists read step 1 in
        // gray above unread step 2 in black, and records step 2 as read.
        Save.UpdateEnigma("01_04_bureau_E05");
        Assert.True(Shown("Zone1/asterisque"));
        Assert.False(Save.IsJournalEntryRead("journal_manor_step2"));
        Scenes.Key(KeyCode.J);
        Frames(2);
        Assert.Equal(new[] { Color.gray, Color.black }, Steps.Select(t => t.color));
        Assert.True(Save.IsJournalEntryRead("journal_manor_step2"));
    }

    // The progress shown where no game is loaded starts and goes without an error.
    [Fact]
    public void TheProgressWithNoGameStartsAndGoesQuietly()
    {
        // Built with no game loaded, run two frames, destroyed, then run one more; neither start
        // nor teardown may log an error.
        var progress = Scenes.Ui("Progress", null, typeof(Text), typeof(ProgressIndicator));
        Frames(2);
        Object.Destroy(progress);
        Frames(1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AContinuedGameOpensJournalCodexAndMapOnTheZoneOfItsLevel()
    {
        Continue("02_05_NEF-EGLISE", Scenes.MapEnigma, "02_05_NEF-EGLISE_E01", "02_11_CAVERNE_E02");
        Save.UpdateCodex(new[] { "00_plan_1", "02_fresco_1" });

        Scenes.Key(KeyCode.J);
        Frames(6);
        // The journal opens on the continued level's church zone with progress 10%, and Zone1
        // switches it to the manor.
        Assert.Equal("journal_church-title", Text("Title"));
        Assert.Equal("10%", Text("Progress"));
        Assert.True(Scenes.Button("Zone1"));
        Assert.Equal("journal_manor-title", Text("Title"));
        Scenes.Key(KeyCode.J);
        Frames(6);

        Scenes.Key(KeyCode.C);
        Frames(6);
        // The codex likewise opens on this zone's fresco book, and Codex01 shows the plan book
        // instead.
        Assert.Equal(new[] { "02_fresco_1" }, Pages);
        Assert.True(Scenes.Button("Codex01"));
        Frames(1);
        Assert.Equal(new[] { "00_plan_1" }, Pages);
        Scenes.Key(KeyCode.C);
        Frames(6);

        Scenes.Key(KeyCode.Tab);
        Assert.Equal("map_zone02", Text("mapTitle"));
    }

    [Fact]
    public void AnUnreadBookSparklesUntilItsFirstPageIsInTheCodex()
    {
        NewGame("01_03_bibliotheque");
        var book = GameObject.Find("01_03_bibliotheque_E01");
        var particles = book.transform.Find("bookParticles(Clone)").GetComponent<ParticleSystem>();
        // Before the book is read its particles loop.
        Assert.True(particles.loop);

        Choose(book.name, "Action");
        Frames(2);
        // After the Action the loop stops, and within 6 the particle object is destroyed, which
        // Unity's == null reports. The codex then holds the three grimoire pages.
        Assert.False(particles.loop);
        Assert.True(Until(() => particles == null, 6f));
        Scenes.Key(KeyCode.C);
        Frames(6);
        Assert.Equal(new[] { "01_grimoire_p1", "01_grimoire_p2", "01_grimoire_p3" }, Pages);
    }
}
