// Journal, codex and map: the panels on a room's UI canvas ("Panel - journal", "Panel - codex"), the
// journal feather, the zone maps under "Maps" with "mapTitle", the sigils that a solved enigma shows
// on its zone's map, and the prefabs these scripts instantiate (tabs, codex items, maps, particles).
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Each zone map's rooms: a room lights up once a visited level's name contains its name.
    public static readonly string[][] MapRooms =
    {
        new[] { "00_01_depart", "00_03_facade", "01_01_hall", "01_04_bureau", "01_16_CHAMBRE-GABRIEL" },
        new[] { "02_05_NEF-EGLISE", "02_15_TOMBEAU", "02_17_CAVERNE-VEGETALE" },
        new[] { "03_06_grenier", "03_14_CHAMBRE-ALEXANDER" },
        new[] { "04_10_ruine", "04_13_CATACOMBES" },
        new[] { "05_01", "05_02", "05_13", "_C3" },
    };
    // The sigil enigmas: solved in their level, each shows its zone's map with a sigil, or with a
    // hidden room revealed.
    public static readonly (int zone, string enigma, string reveal)[] Sigils =
    {
        (1, "01_16_CHAMBRE-GABRIEL_E02", null),
        (2, "02_15_TOMBEAU_E01", "02_17_CAVERNE-VEGETALE"),
    };

    /// <summary>
    /// Builds the one cutscene name per sigil enigma that ZoneMap's controller and animation and
    /// RoomJournal's spawn must share, so a change here reaches all three; for example
    /// "02_15_TOMBEAU_E01" gives "cutsceneSigil_02_15_TOMBEAU_E01".
    /// </summary>
    static string SigilCutscene(string enigma) => "cutsceneSigil_" + enigma;

    static partial void InstallJournal()
    {
        // The tab prefab uses the same sprite and colour for its main and secondary states, white
        // while active and gray while inactive.
        Resources.RegisterPrefab("Prefabs/UI/journalTab", () =>
        {
            var tab = Ui("tab", null, typeof(Image), typeof(JournalTab), typeof(Button));
            var jt = tab.GetComponent<JournalTab>();
            ((RectTransform)tab.transform).sizeDelta = new Vector2(60f, 40f);
            Ui("Tick", tab.transform, typeof(Image)).GetComponent<Image>().color = Color.clear;
            Ui("Text", tab.transform, typeof(Text));
            jt.asterisque = Ui("asterisque", tab.transform, typeof(Image));
            jt.activeTexture_Main = jt.activeTexture_Secondary = Resources.Load<UnityEngine.Sprite>("UI/journal_tab_on");
            jt.inactiveTexture_Main = jt.inactiveTexture_Secondary = Resources.Load<UnityEngine.Sprite>("UI/journal_tab_off");
            jt.activeColor_Main = jt.activeColor_Secondary = Color.white;
            jt.inactiveColor_Main = jt.inactiveColor_Secondary = Color.gray;
            // Clicking a tab calls Select on that same tab's JournalTab.
            tab.GetComponent<Button>().onClick.AddPersistentListener(jt.Select);
            return tab;
        });
        Resources.RegisterPrefab("Prefabs/UI/codexItem", () =>
        {
            var item = Ui("codexItem", null);
            // The page child of an empty root carries the image, the codex item script and a
            // button whose click goes to that script.
            var page = Ui("page", item.transform, typeof(Image), typeof(ItemCodexComponent), typeof(Button));
            page.GetComponent<Button>().onClick.AddPersistentListener(page.GetComponent<ItemCodexComponent>().click);
            return item;
        });
        Resources.RegisterPrefab("Prefabs/graphic/bookParticles", () => Obj("bookParticles", null, typeof(ParticleSystem)));
        // Registers one map prefab per MapRooms row, so z runs from 1 to 5 and the paths run from
        // "Prefabs/maps/map01" to "map05".
        for (int z = 1; z <= MapRooms.Length; z++)
        {
            // Copies the loop variable so each builder keeps its own zone. If the lambda captured
            // z, every builder would see 6 after the loop, and ZoneMap(6) would fail on
            // MapRooms[5].
            int zone = z;
            Resources.RegisterPrefab("Prefabs/maps/map0" + zone, () => ZoneMap(zone));
        }
    }

    // A zone map: its rooms hidden until visited, and the sigils of that zone's enigmas.
    static GameObject ZoneMap(int zone)
    {
        var map = Obj("map0" + zone);
        // Zone 5 gets MapSilverManager and the other zones get MapManager; both are filled through
        // the MapManager fields set below.
        var manager = (MapManager)map.AddComponent(zone == 5 ? typeof(MapSilverManager) : typeof(MapManager));
        manager.title = "map_zone0" + zone;
        manager.activeRoomColor = Color.white;
        manager.inactiveRoomColor = new Color(1f, 1f, 1f, 0.5f);
        // Each room becomes a hidden sprite child named after the room, and rooms holds their
        // renderers in MapRooms order. Zone 3, for example, gets two: "03_06_grenier" and
        // "03_14_CHAMBRE-ALEXANDER".
        manager.rooms = MapRooms[zone - 1].Select(r => Sprite(r, map.transform, Color.white)).Select(s => { s.SetActive(false); return s.GetComponent<SpriteRenderer>(); }).ToArray();
        // With the current table, zones 1 and 2 each get one sigil and the other zones get none.
        foreach (var s in Sigils.Where(s => s.zone == zone))
        {
            // Each sigil gets its own SigilMapController, whose sigils array holds only that one
            // sigil.
            var controller = map.AddComponent<SigilMapController>();
            controller.enigmaName = s.enigma;
            controller.cutsceneName = SigilCutscene(s.enigma);
            var sigil = Sprite("sigil_" + s.enigma, map.transform, Color.white);
            // A null reveal gives a MapSigilAnimation with a glow. Otherwise it gives a
            // MapZoneAnimation that reveals the named room, as zone 2's tomb enigma does for
            // "02_17_CAVERNE-VEGETALE".
            var anim = s.reveal == null ? sigil.AddComponent<MapSigilAnimation>() : sigil.AddComponent<MapZoneAnimation>();
            anim.enigmaName = s.enigma;
            anim.cutsceneName = controller.cutsceneName;
            anim.cutsceneTutoName = "cutsceneTutoSigil";
            anim.idMessage = "tuto_sigil1";
            if (anim is MapZoneAnimation reveal) reveal.zoneName = s.reveal;
            else anim.glow = Sprite("glow", sigil.transform, new Color(1f, 1f, 1f, 0f)).GetComponent<SpriteRenderer>();
            // The sigil starts hidden.
            sigil.SetActive(false);
            controller.sigils = new[] { sigil };
        }
        return map;
    }

    static partial void RoomJournal(string level)
    {
        // GameObject.Find returns null when the scene has no "Canvas_UI", and reading .transform
        // then throws, so every room must contain that canvas.
        var canvas = GameObject.Find("Canvas_UI").transform;
        Journal(canvas);
        Codex(canvas);

        var feather = Ui("JournalFeather", canvas, typeof(Image), typeof(JournalFeather));
        // The feather's tutorial marker sits 100 units to its left.
        Ui("positionTuto", feather.transform).transform.localPosition = new Vector3(-100f, 0f, 0f);

        // The maps hang in front of the camera, their title on a canvas of their own.
        var maps = Obj("Maps", UnityEngine.Camera.main.transform, typeof(MapInstantiator), typeof(Canvas)).GetComponent<MapInstantiator>();
        // The maps hang 5 units in front of the camera along its local z axis.
        maps.transform.localPosition = new Vector3(0f, 0f, 5f);
        // World space makes the title canvas move with the maps under the camera.
        maps.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Ui("mapTitle", maps.transform, typeof(Text)).transform.localPosition = new Vector3(0f, 4f, 0f);
        // Loads the prefabs registered in InstallJournal through the same paths, so index 0 holds
        // zone 1.
        maps.maps = Enumerable.Range(1, MapRooms.Length).Select(z => Resources.Load<GameObject>("Prefabs/maps/map0" + z)).ToArray();
        maps.overlay = Ui("MapOverlay", canvas, typeof(Image));
        maps.prev = UiButton("MapPrevious", canvas, maps.previousMap).gameObject;
        maps.next = UiButton("MapNext", canvas, maps.nextMap).gameObject;
        // The overlay and both arrows start hidden.
        foreach (var g in new[] { maps.overlay, maps.prev, maps.next }) g.SetActive(false);

        // The facade's sign is the map's enigma (Tab opens the map once it is solved); it also adds
        // the grounds' plan to the codex.
        if (level == "00_03_facade")
        {
            // The facade's map enigma is solved by walking onto it.
            WalkOnto(MapEnigma);
            // The grounds' plan pages are added to the codex only once MapEnigma counts as solved.
            var codex = Obj("codexFacade").AddComponent<AddElementCodex>();
            codex.enigmasPrerec = new[] { MapEnigma };
            codex.elementToAdd = new[] { "00_plan_1", "00_plan_2" };
        }
        // A sigil's enigma: once solved, its zone's map shows the sigil.
        foreach (var s in Sigils.Where(s => s.enigma.StartsWith(level + "_E")))
        {
            // Matches each sigil whose enigma name starts with this level plus "_E". For example,
            // level "02_15_TOMBEAU" matches "02_15_TOMBEAU_E01", while a level with no sigil
            // matches nothing.
            var spawn = WalkOnto(s.enigma).gameObject.AddComponent<EnigmaSpawnMapSigil>();
            // Points at the EnigmaComponent that WalkOnto created on the same object.
            spawn.enigma = spawn.GetComponent<EnigmaComponent>();
            spawn.zoneId = s.zone;
            spawn.nbMessage = 0;
            spawn.CutsceneName = SigilCutscene(s.enigma);
        }
        // Books not yet read in the codex sparkle.
        foreach (var book in Object.FindObjectsOfType<ActionShowImageComponent>().Where(b => b.GetType() == typeof(ActionShowImageComponent) && !b.dontAddThisToTheCodex))
            book.gameObject.AddComponent<BookParticles>().particlesPrefab = Resources.Load<GameObject>("Prefabs/graphic/bookParticles");
    }

    /// <summary>
    /// The facade's map enigma; RoomJournal uses it both as the trigger's name and as the codex
    /// prerequisite.
    /// </summary>
    public const string MapEnigma = "00_03_facade_E01-T-";

    // An enigma solved when the ghost comes onto it.
    static EnigmaComponent WalkOnto(string name)
    {
        var g = Obj(name, null, typeof(BoxCollider2D), typeof(EnigmaComponent));
        // Every walk-onto enigma sits at the same spot, (6, -3).
        g.transform.position = new Vector3(6f, -3f, 0f);
        // The collider must be a trigger so the ghost passes through and the enigma fires on
        // contact.
        g.GetComponent<BoxCollider2D>().isTrigger = true;
        var enigma = g.GetComponent<EnigmaComponent>();
        enigma.triggEnigmaWhenPlayerCollide = true;
        return enigma;
    }

    // The journal waits off screen; GameSingleton brings it in (J, or the pause menu's Journal).
    static void Journal(Transform canvas)
    {
        var panel = Ui("Panel - journal", canvas);
        // At (3000, 3000) the panel stays off screen until it is moved in.
        panel.transform.localPosition = new Vector3(3000f, 3000f, 0f);
        var journal = panel.AddComponent<JournalController>();
        // Builds one zone selector per MapRooms row, five in all, each with an asterisk and on and
        // off sprites.
        journal.zoneSelectors = Enumerable.Range(1, MapRooms.Length).Select(z =>
        {
            var zone = Ui("Zone" + z, panel.transform, typeof(Image), typeof(JournalZoneSelector), typeof(Button)).GetComponent<JournalZoneSelector>();
            zone.asterisque = Ui("asterisque", zone.transform, typeof(Image));
            zone.spriteActive = Resources.Load<UnityEngine.Sprite>("UI/journal_zone_on");
            zone.spriteInactive = Resources.Load<UnityEngine.Sprite>("UI/journal_zone_off");
            // Clicking a zone calls Select on that selector.
            zone.GetComponent<Button>().onClick.AddListener(zone.Select);
            return zone;
        }).ToArray();
        journal.tabsZone = Ui("Tabs", panel.transform);
        journal.tabPrefab = Resources.Load<GameObject>("Prefabs/UI/journalTab");
        journal.title = Ui("Title", panel.transform, typeof(Text)).GetComponent<Text>();
        var view = Ui("TextView", panel.transform);
        ((RectTransform)view.transform).sizeDelta = new Vector2(911f, 500f);
        journal.textZone = Ui("Content", view.transform);
        // Unread steps are black and read steps are gray, both at size 24.
        journal.stepFont.color = Color.black;
        journal.stepFont.fontSize = 24;
        journal.stepFontRead.color = Color.gray;
        journal.stepFontRead.fontSize = 24;
        Ui("Progress", panel.transform, typeof(Text), typeof(ProgressIndicator));
    }

    // The codex: a zone's pages listed in a scroll view, the chosen page shown large, a zoom to read it.
    static void Codex(Transform canvas)
    {
        var panel = Ui("Panel - codex", canvas);
        // The codex panel also waits off screen at (3000, 3000).
        panel.transform.localPosition = new Vector3(3000f, 3000f, 0f);
        var scroll = Ui("Scroll View", panel.transform, typeof(ScrollViewController)).GetComponent<ScrollViewController>();
        panel.AddComponent<CodexBehaviour>().scroll = scroll;
        scroll.prefabToInstanciate = Resources.Load<GameObject>("Prefabs/UI/codexItem");
        // The item list goes into Content, which sits inside Viewport under the scroll view.
        scroll.viewportContent = (RectTransform)Ui("Content", Ui("Viewport", scroll.transform).transform).transform;
        scroll.scroll = Ui("Scrollbar", scroll.transform, typeof(Scrollbar)).GetComponent<Scrollbar>();
        // Clicking the large page calls the scroll view's Zoom.
        scroll.mainImg = UiButton("MainImage", panel.transform, scroll.Zoom).GetComponent<Image>();
        for (int z = 1; z <= MapRooms.Length; z++)
        {
            var zone = Ui("Codex0" + z, panel.transform, typeof(Image), typeof(CodexZoneSelector), typeof(Button)).GetComponent<CodexZoneSelector>();
            // Zone ids are two-digit strings, "01" to "05".
            zone.zoneId = "0" + z;
            zone.on = Resources.Load<UnityEngine.Sprite>("UI/codex_zone_on");
            // Each selector starts by showing its off sprite, which is also stored as off.
            zone.GetComponent<Image>().sprite = zone.off = Resources.Load<UnityEngine.Sprite>("UI/codex_zone_off");
            zone.sc = scroll;
            zone.GetComponent<Button>().onClick.AddListener(zone.click);
        }

        var zoom = Ui("zoom", panel.transform, typeof(Image), typeof(CodexZoomComponent)).GetComponent<CodexZoomComponent>();
        // The scroll view keeps a reference to the zoom so it can open it.
        scroll.zoom = zoom;
        zoom.img = zoom.GetComponent<Image>();
        zoom.exitButton = UiButton("ZoomExit", zoom.transform, zoom.Quit).GetComponent<Image>();
        zoom.nextButton = UiButton("ZoomNext", zoom.transform, zoom.Next).GetComponent<Image>();
        zoom.previousButton = UiButton("ZoomPrevious", zoom.transform, zoom.Previous).GetComponent<Image>();
        // White, hidden: the zoom raises only their alpha.
        foreach (var b in new[] { zoom.exitButton, zoom.nextButton, zoom.previousButton }) b.color = new Color(1f, 1f, 1f, 0f);
        // The dark foreground behind the zoom starts inactive.
        zoom.foregroundZoom = Ui("ForegroundZoom", panel.transform, typeof(Image));
        zoom.foregroundZoom.SetActive(false);
        // The zoom's image starts fully transparent, and its object starts inactive until a page
        // is zoomed.
        zoom.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        zoom.gameObject.SetActive(false);
    }
}
