// The mini-games: each prefab "Prefabs/minigame/<name>" as ActionStartMiniGame puts it over the camera
// (the root tagged MiniGame with the game's script and a sprite that fades, the "exit" cross, the
// pieces its scripts look up), and in its room the object that starts it.
using System;
using System.Collections.Generic;
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The room of each mini-game; its start object is "<name>_E", whose enigma the game solves.
    public static readonly Dictionary<string, string> MiniGameRooms = new Dictionary<string, string>
    {
        ["codeOrder"] = "01_17_CAVE-A-VIN", ["rotationDial"] = "01_13_BILLARD", ["switches"] = "01_19_CAVE-AUTEL",
        ["piano"] = "01_27_BUREAU-IMPROVISE", ["musicBox"] = "03_17_CAVE_MAISON", ["miniGameRadio"] = "04_02_ARCHIVES",
        ["writer"] = "04_05_ATELIER-ALCHIMIE", ["miniGameOuiJa"] = "03_06_grenier", ["placement"] = "04_07_SANCTUAIRE",
        ["sacristie"] = "02_07_SACRISTIE", ["fuses"] = "04_03_COULOIR-BUNKER", ["cave"] = "04_09_CAVERNE",
        ["calque"] = "04_10_RUINE", ["pendule"] = "04_12_SALLE-DES-STATUES", ["balance"] = "02_12_SALLE-DES-COFFRES",
    };
    // The pillar that the cave photo moves, in its room after the cave's.
    public const string PillarId = "05_13_R-ruines_z3-pilier-amovible", PillarRoom = "05_13_R-ruines";

    static partial void RoomMiniGames(string level)
    {
        // The mini-game rooms follow the route's last room, each one's right portal leading to the next.
        Chain(level, new[] { Route[Route.Length - 1] }.Concat(MiniGameRooms.Values.SelectMany(r => r == MiniGameRooms["cave"] ? new[] { r, PillarRoom } : new[] { r })).ToArray());
        foreach (var game in MiniGameRooms.Where(p => p.Value == level).Select(p => p.Key))
        {
            // The spirit board's start lies clear of the letters and words of the board shown over it,
            // among the room's things: the board's letter detector reads the parent of what it touches.
            bool ouija = game == "miniGameOuiJa";
            var start = Obj(game + "_E", ouija ? GameObject.Find("Stuff").transform : null, typeof(BoxCollider2D), typeof(AudioSource),
                typeof(MouseComponent), typeof(EnigmaComponent), typeof(ActionStartMiniGame));
            start.tag = "Enigma";
            start.transform.position = ouija ? new Vector3(-7f, -3.5f, 0f) : new Vector3(3f, -1f, 0f);
            start.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
            var action = start.GetComponent<ActionStartMiniGame>();
            action.namePrefabGame = game;
            if (game == "pendule") action.journalEnigma = start.GetComponent<EnigmaComponent>();
            // The games that close themselves once solved cannot be started again then.
            action.disableActionWhenEnigmaOk = game == "placement" || game == "calque";
            action.enigmaDisableAction = start.name;
        }
        // The pillar stands in its own room where the cave photo first shows it; a saved record places it once moved.
        if (level == PillarRoom)
            Origin(Stuff<PosessibleComponent>(PillarId, new Vector3(4f, -1f, -0.5f), GameObject.Find("Stuff").transform), PillarRoom)
                .GetComponent<GoetiaComponent>().currentLevel = PillarRoom;
        // What the spirit board's hidden word and the fuse board's slots switch on and off.
        var enigmas = level == MiniGameRooms["miniGameOuiJa"] ? new[] { "ouija_easter" }
            : level == MiniGameRooms["fuses"] ? new[] { 1, 2, 3 }.SelectMany(i => new[] { "fuse" + i + "_on", "fuse" + i + "_off" }) : new string[0];
        foreach (var name in enigmas) Obj(name, null, typeof(EnigmaComponent));
        // The radio's knob turns about world points with the radio at the room's centre, where the
        // camera stays: this room is as large as the view, its portals at the view's edges.
        if (level == MiniGameRooms["miniGameRadio"])
        {
            var cam = UnityEngine.Camera.main;
            var view = new Vector3(cam.orthographicSize * cam.aspect, cam.orthographicSize, 0f);
            GameObject.Find("bottomLeft").transform.position = -view;
            GameObject.Find("topRight").transform.position = view;
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("portalLeft") || t.name.EndsWith("portalRight")))
                t.position = Vector3.Scale(t.position, new Vector3(view.x / RoomMax.x, 1f, 1f));
        }
    }

    static partial void InstallMiniGames()
    {
        Resources.RegisterPrefab("Prefabs/graphic/stuff/" + PillarId, () => Stuff<PosessibleComponent>(PillarId, Vector3.zero, null));
        Prefab<MiniGameCodeOrder>("codeOrder", g =>
        {
            g.code = "BDA";
            g.buttons = Buttons<ButtonComponent>(g, "checkCode", "A", "B", "C", "D");
        });
        Prefab<MiniGameCodeOrderRotation>("rotationDial", g =>
        {
            g.code = "L2R1";
            var dial = Piece("dial", g.transform, 0f, 1.5f, 0f, 0f);
            g.buttons = Buttons<RotationButtonComponent>(g, "checkCode", "L", "R");
            foreach (var b in g.buttons.Select(b => b.GetComponent<RotationButtonComponent>()))
            {
                b.rotateSprite = true;
                b.ObjectToRotate = dial;
                b.degree = b.name == "L" ? -30f : 30f;
            }
            Fades(g, dial);
        });
        Prefab<MiniGameCodeWithoutOrder>("switches", g =>
        {
            g.code = new[] { 0, 2 };
            g.currentCode = new string[4];
            g.buttons = Buttons<ButtonComponent>(g, "checkCode", "1", "2", "3", "4");
        });
        Prefab<MiniGamePianoOrder>("piano", g =>
        {
            g.code = "EDC";
            var keys = new[] { "C", "D", "E", "F", "G" };
            foreach (var k in keys) Piece(k, g.transform, 0f, 0f, 1f, 1f, typeof(InstantiateAudioSource)).GetComponent<InstantiateAudioSource>().clip =
                Resources.Load<AudioClip>("sounds/piano/" + k);
            g.buttons = Buttons<ButtonPianoComponent>(g, "checkCode", keys);
        });
        Prefab<MiniGameMusicBoxCOmponent>("musicBox", g =>
        {
            g.gameObject.AddComponent<AudioSource>();
            g.musicPath = "sounds/musicbox/";
            g.code = "03010402";
            g.c = Obj("canvas", g.transform, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
            g.wheel = Piece("wheel", g.transform, 0f, 2f, 0f, 0f);
            g.buttons = Buttons<ButtonComponent>(g, "checkCode", "01", "02", "03", "04");
            foreach (var b in g.buttons) Ui("slot", b.transform, typeof(Text));
            Buttons<ButtonComponent>(g, "PlayMusic", "play")[0].transform.localPosition = new Vector3(0f, -3f, -1f);
            Fades(g, g.wheel);
        });
        Prefab<MiniGameRadio>("miniGameRadio", g =>
        {
            // The knob's quadrants are world points around it (right, bottom, left, top), so the
            // radio is tuned with the camera at the room's centre, as the game places it (its room
            // does not scroll).
            var knob = Piece("knob", g.transform, -3f, -1f, 2.4f, 2.4f).AddComponent<potarComponent>();
            knob.sectors = new[] { new Vector3(-2f, -1f), new Vector3(-3f, -2f), new Vector3(-4f, -1f), new Vector3(-3f, 0f) };
            knob.pointer = g.pointer = Piece("pointer", g.transform, -1f, 2f, 0.2f, 0.5f, typeof(pointerComponent));
            knob.borderMin = Piece("borderMin", g.transform, -1f, 2f, 0f, 0f);
            knob.borderMax = Piece("borderMax", g.transform, 5f, 2f, 0f, 0f);
            g.correctZone = Piece("correctZone", g.transform, 2f, 2f, 0.6f, 1f);
            g.correctZone.tag = "MiniGameLocation";
            g.correctZone.GetComponent<Collider2D>().isTrigger = true;
            g.button = knob;
            g.noiseObject = Obj("noise", g.transform, typeof(AudioSource));
            g.voiceObject = Obj("voice", g.transform, typeof(AudioSource));
            // Both play from the start, looping; the game sets their volumes.
            foreach (var s in new[] { g.noiseObject, g.voiceObject }.Select(o => o.GetComponent<AudioSource>()))
            {
                s.clip = Resources.Load<AudioClip>("sounds/Sounds FX/radio_" + s.name);
                s.loop = true;
            }
            Fades(g, knob.gameObject, g.pointer, g.correctZone);
        });
        Prefab<MinigameWriterComponent>("writer", g =>
        {
            g.sc = Piece("paper", g.transform, 0f, 2f, 0f, 0f, typeof(SymbolController)).GetComponent<SymbolController>();
            g.sc.symbols = new[] { -1f, 1f }.Select(x => Piece("symbol", g.sc.transform, x, 0f, 0f, 0f).GetComponent<SpriteRenderer>()).ToArray();
            foreach (var s in g.sc.symbols) { s.sprite = null; s.color = Color.clear; }
            var rotate = Piece("rotate", g.transform, -4f, -2f).AddComponent<RotationButtonComponent>();
            rotate.rotations = new[] { 0, 90, 180, 270 };
            var mirror = Piece("mirror", g.transform, -2f, -2f).AddComponent<RotationButtonComponent>();
            mirror.rotateWithScale = true;
            mirror.rotationsScale = new[] { new Vector2(1f, 1f), new Vector2(-1f, 1f) };
            var symbols = new[] { ("moon", rotate), ("star", rotate), ("zodiac", mirror) }.Select((s, i) =>
            {
                var b = Piece(s.Item1, g.transform, 0f + 2f * i, -2f).AddComponent<WriterButtonComponent>();
                b.Symbole = Resources.Load<UnityEngine.Sprite>("minigame/writer/" + s.Item1);
                b.paper = g.sc;
                b.button = s.Item2;
                return b.gameObject;
            });
            g.goodSymbols = new[] { "moon", "zodiac" };
            g.goodRotation = new[] { 90 };
            g.goodScaleZodiac = new Vector3(-0.75f, 0.75f, 1f);
            var erase = Piece("erase", g.transform, 6f, -2f).AddComponent<ButtonComponent>();
            erase.controller = g.sc.gameObject;
            erase.function = "clear";
            Fades(g, symbols.Concat(new[] { rotate.gameObject, mirror.gameObject, erase.gameObject }).ToArray());
        });
        // The board's planchette is "ouija" and its letter detector "ColliderOuiJa", as the board's
        // cut scene looks them up.
        Prefab<miniGameOuiJa>("miniGameOuiJa", g =>
        {
            g.enigmaToTrigger = g.enigmaName;
            g.easterToTrigger = "ouija_easter";
            // The board's bounds hold the planchette; the collider itself stays off.
            var bounds = g.gameObject.AddComponent<BoxCollider2D>();
            bounds.size = new Vector2(16f, 9f);
            bounds.enabled = false;
            var letters = Obj("abraham", g.transform);
            var places = new Vector3[39];
            for (int i = 0; i < 39; i++)
            {
                places[i] = i < 26 ? new Vector3(-6f + i % 13, 2f - i / 13, -0.5f) : new Vector3(-6f + (i - 26), -1f, -0.5f);
                if (i < 26) Piece(((char)('A' + i)).ToString(), letters.transform, 0f, 0f, 0.5f, 0.5f).transform.localPosition = places[i];
            }
            var planchette = Piece("ouija", g.transform, 0.62f, -2.02f, 1f, 1f, typeof(AudioSource),
                typeof(MiniGameDragNDropOuiJa), typeof(ouijaController));
            planchette.transform.localPosition = new Vector3(0.62f, -2.02f, -1f);
            planchette.GetComponent<MiniGameDragNDropOuiJa>().cutSceneDisableDragNDrop = "03_06_grenier_ouija_cutscene";
            planchette.GetComponent<ouijaController>().pause = 0.2f;
            planchette.GetComponent<ouijaController>().positions = places;
            var light = Obj("light", g.transform, typeof(Light), typeof(OuijaLightCursor)).GetComponent<OuijaLightCursor>();
            light.lightCursor = light.GetComponent<Light>();
            var detector = Piece("ColliderOuiJa", planchette.transform, 0f, 0f, 0.2f, 0.2f, typeof(OuiJaDetectLetter));
            detector.layer = 2;
            detector.GetComponent<Collider2D>().isTrigger = true;
            detector.GetComponent<OuiJaDetectLetter>().lightCursor = light;
            Fades(g, planchette);
            OuiJaCutScene(g.transform);
        });
        Prefab<MiniGameDragNDropComponent>("placement", g =>
        {
            g.quitWhenOk = true;
            var board = Board(g);
            var gem = Piece("gem", board, -4f, -2f, 0.8f, 0.8f, typeof(DragNDropComponent));
            var key = Piece("key", board, -2f, -2f, 0.8f, 0.8f, typeof(DragNDropMultiLocationComponent));
            var ring = Piece("ring", board, 0f, -2f, 0.8f, 0.8f, typeof(DragNDropComponent));
            // Each piece's own place, where a solved board puts it back when opened again.
            gem.GetComponent<DragNDropComponent>().correctLocation = Slot("slot_gem", board, -4f, 2f);
            Slot("slot1_key", board, -2f, 2f);
            key.GetComponent<DragNDropComponent>().correctLocation = key.GetComponent<DragNDropComponent>().realCorrectLocation = Slot("slot2_key", board, 0f, 2f);
            key.GetComponent<DragNDropComponent>().dontDisableDrapNDrop = true;
            ring.GetComponent<DragNDropComponent>().correctLocation = Slot("slot_ring", board, 2f, 2f);
            ring.GetComponent<DragNDropComponent>().disableDetection = true;
            var detector = Piece("detector", ring.transform, 0f, 0f, 0.2f, 0.2f, typeof(DetectorComponent));
            detector.layer = 2;
            detector.GetComponent<Collider2D>().isTrigger = true;
            detector.GetComponent<DetectorComponent>().parent = ring.GetComponent<DragNDropComponent>();
            Fades(g, gem, key, ring, board.gameObject);
        });
        Prefab<MiniGameDragNDropComponent>("sacristie", g =>
        {
            g.isSacristie = true;
            var shelf = Piece("shelf", g.transform, 0f, -3f, 0f, 0f, typeof(SwitchBooks));
            var books = new[] { "bookA", "bookB", "bookC" }.Select((name, i) =>
            {
                // Book A and book B stand in each other's place.
                var book = Piece(name, g.transform, new[] { 0f, -2f, 2f }[i], 0f, 0.8f, 2f, typeof(SacristieBookComponent)).GetComponent<SacristieBookComponent>();
                book.switchBook = shelf.GetComponent<SwitchBooks>();
                book.correctLocation = Slot("spot_" + name, g.transform, -2f + 2f * i, 0f);
                return book.gameObject;
            }).ToArray();
            Fades(g, books.Concat(new[] { shelf }).ToArray());
        });
        Prefab<MiniGameActiveTriggerComponent>("fuses", g =>
        {
            var board = Board(g);
            var fuse = Piece("fuse", board, -4f, -2f, 0.8f, 0.8f, typeof(DragNDropComponent));
            fuse.GetComponent<DragNDropComponent>().dontDisableDrapNDrop = true;
            g.fusibles = new[] { fuse };
            g.positions = new[] { 1, 2, 3 }.Select(i => Slot("slot" + i + "_fuse", board, -2f + 2f * i, 1f)).ToArray();
            g.triggers = new[] { "fuse1_on", "fuse2_on", "fuse3_on" };
            g.triggersOff = new[] { "fuse1_off", "fuse2_off", "fuse3_off" };
            Fades(g, fuse, board.gameObject);
        });
        Prefab<MiniGameCaveBehaviour>("cave", g =>
        {
            var board = Board(g);
            g.objInPhoto = Piece("pillar", board, 1f, -1f, 0.8f, 0.8f, typeof(DragNDropComponent));
            g.initialObjectPos = new Vector3(4f, -1f, -0.5f);
            g.objectName = PillarId;
            g.levelName = PillarRoom;
            Fades(g, g.objInPhoto, board.gameObject);
        });
        Prefab<MiniGameDragNDropComponent>("calque", g =>
        {
            g.quitWhenOk = true;
            var board = Board(g);
            var sheet = Piece("sheet", board, -3f, -1f, 1.5f, 1.5f, typeof(GoetiaComponent), typeof(DragNDropComponent), typeof(LayerComponent));
            sheet.GetComponent<DragNDropComponent>().clickRotateObject = true;
            sheet.GetComponent<GoetiaComponent>().objectId = "calque";
            sheet.GetComponent<GoetiaComponent>().originLevel = "miniGameCalque";
            // Saved under no room: no room loads it, LayerComponent still finds it, and the sheet is not
            // destroyed as a stray copy when opened again.
            sheet.GetComponent<GoetiaComponent>().currentLevel = "calque";
            sheet.GetComponent<GoetiaComponent>().disableSecurityTwin = true;
            sheet.GetComponent<DragNDropComponent>().correctLocation = Slot("slot_sheet", board, 2f, 1f);
            Fades(g, sheet, board.gameObject);
        });
        Prefab<MiniGameComponent>("pendule", g =>
        {
            var pendulum = Piece("pendulum", g.transform, 0f, 0f, 0f, 0f, typeof(penduleComponent)).GetComponent<penduleComponent>();
            var bob = Piece("bob", pendulum.transform, 0f, -1f, 0f, 0f);
            pendulum.goodPlaces = new[] { Piece("spring", g.transform, 2f, 1f, 0f, 0f) };
            Fades(g, bob);
        });
        Prefab<MiniGameComponent>("balance", g =>
        {
            var board = Board(g);
            var plate = Piece("plate", g.transform, 2f, 0f, 3f, 1f, typeof(scriptDetectObjectBalance)).GetComponent<scriptDetectObjectBalance>();
            plate.GetComponent<Collider2D>().isTrigger = true;
            plate.enigma = "balance_E";
            plate.weightToPut = 50f;
            plate.aiguille = Piece("needle", g.transform, 2f, 2f, 0f, 0f).transform;
            // The needle turns by 0.1944 times each weight, rounded down to whole degrees: weights in tens.
            var weights = new[] { 20, 30, 50 }.Select((w, i) =>
            {
                var piece = Piece("weight" + w, board, -5f + 1.5f * i, -2f, 0.8f, 0.8f, typeof(DragNDropComponent), typeof(WeightObject));
                piece.tag = "Posessible";
                piece.GetComponent<DragNDropComponent>().dontDisableDrapNDrop = true;
                piece.GetComponent<WeightObject>().weight = w;
                Obj("Glow", piece.transform).layer = 23;
                return piece;
            }).ToArray();
            Fades(g, weights.Concat(new[] { board.gameObject }).ToArray());
        });
    }

    // A mini-game prefab: the root (tag MiniGame, its script, a sprite faded in from clear) over
    // the start object "<name>_E", and the exit cross that quits it.
    static void Prefab<T>(string name, Action<T> build) where T : MiniGameComponent
    {
        Resources.RegisterPrefab("Prefabs/minigame/" + name, () =>
        {
            var root = Sprite(name, null, new Color(1f, 1f, 1f, 0f));
            root.tag = "MiniGame";
            root.transform.position = new Vector3(0f, 0f, -5f);
            var game = root.AddComponent<T>();
            game.enigmaName = name + "_E";
            var exit = Piece("exit", root.transform, 8f, 4.4f, 0.8f, 0.8f).AddComponent<ButtonComponent>();
            exit.controller = root;
            exit.function = "quit";
            game.elements = new GameObject[0];
            game.elementsBoxToActivate = new GameObject[0];
            Fades(game, exit.gameObject);
            build(game);
            // Every button's picture for each state, up and down.
            foreach (var b in root.GetComponentsInChildren<ButtonComponent>())
            {
                b.spriteOn = Resources.Load<UnityEngine.Sprite>("minigame/" + name + "/" + b.name + "_on");
                b.GetComponent<SpriteRenderer>().sprite = b.spriteOff = Resources.Load<UnityEngine.Sprite>("minigame/" + name + "/" + b.name + "_off");
            }
            return root;
        });
    }

    // A sprite piece at a local place, with a box collider of that size (none for a zero size).
    static GameObject Piece(string name, Transform parent, float x, float y, float w = 1f, float h = 1f, params Type[] components)
    {
        var g = Sprite(name, parent, Color.white);
        g.transform.localPosition = new Vector3(x, y, -1f);
        if (w > 0f) g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        foreach (var t in components) g.AddComponent(t);
        return g;
    }

    // Buttons in a row that send their name to the game's method.
    static GameObject[] Buttons<T>(MiniGameComponent game, string function, params string[] names) where T : ButtonComponent
    {
        var buttons = names.Select((n, i) =>
        {
            var b = (game.transform.Find(n) ?? Piece(n, game.transform, -4f + 2f * i, -1f).transform).gameObject;
            b.transform.localPosition = new Vector3(-4f + 2f * i, -1f, -1f);
            var c = b.AddComponent<T>();
            c.controller = game.gameObject;
            c.function = function;
            return b;
        }).ToArray();
        Fades(game, buttons);
        return buttons;
    }

    // The board that holds the draggable pieces inside its bounds; behind them.
    static Transform Board(MiniGameComponent game)
    {
        var board = Piece("board", game.transform, 0f, 0f, 14f, 8f);
        board.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        return board.transform;
    }

    // A place where a piece whose name it contains snaps.
    static GameObject Slot(string name, Transform parent, float x, float y)
    {
        var slot = Piece(name, parent, x, y, 0.4f, 0.4f);
        slot.transform.localPosition = new Vector3(x, y, -0.2f);
        slot.tag = "MiniGameLocation";
        slot.GetComponent<Collider2D>().isTrigger = true;
        return slot;
    }

    // Pieces that fade in with the game; their colliders wait until it is fully shown.
    static void Fades(MiniGameComponent game, params GameObject[] pieces)
    {
        game.elements = game.elements.Concat(pieces).ToArray();
        var boxes = pieces.Where(p => p.GetComponent<Collider2D>() && p.GetComponent<Collider2D>().enabled).ToArray();
        foreach (var b in boxes) b.GetComponent<Collider2D>().enabled = false;
        game.elementsBoxToActivate = game.elementsBoxToActivate.Concat(boxes).ToArray();
    }
}
