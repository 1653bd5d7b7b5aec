// Enigmas, actions on objects, code panels, books and close-ups: the prefabs their scripts load and
// the rooms that hold them, each object with only what its scripts look up.
using System;
using System.Collections.Generic;
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each resource path that the enigma scripts load is paired with a lambda that builds the
    /// object. The lambdas create nothing here: each runs only when it is called.
    /// </summary>
    static partial void InstallEnigmas()
    {
        // The input box is an Image with two children, a Label text and an InputField, all built
        // under no parent.
        Resources.RegisterPrefab("Prefabs/InputBox", () =>
        {
            var box = Ui("InputBox", null, typeof(Image));
            Ui("Label", box.transform, typeof(Text));
            Ui("InputField", box.transform, typeof(InputField));
            return box;
        });
        Resources.RegisterPrefab("Prefabs/graphic/panneau/Combi", () => Obj("Combi", null, typeof(SpriteRenderer), typeof(CombiComponent)));
        // The two panels get as many wheel markers as their codes have entries: three for the
        // stable's digit code "213" and two for its two-symbol code.
        Resources.RegisterPrefab("Prefabs/graphic/panneau/PanneauEcurie", () => CodePanel("PanneauEcurie", 3));
        Resources.RegisterPrefab("Prefabs/graphic/panneau/PanneauSymboles", () => CodePanel("PanneauSymboles", 2));
        // The page viewer is a clear sprite at z -5 with its SubtitleController. The controller is
        // added before the buttons are made, because PageButton reads it from the page.
        Resources.RegisterPrefab("Prefabs/graphic/text/Text", () =>
        {
            var page = Sprite("Text", null, new Color(1f, 1f, 1f, 0f));
            page.AddComponent<SubtitleController>();
            page.tag = "ImageText";
            page.transform.position = new Vector3(0f, 0f, -5f);
            PageButton("Previous", page, -7f, false, false);
            PageButton("Next", page, 7f, true, false);
            // Close is built with both next and close set, at the Next button's spot (7, -4). It
            // is then raised to (7, 4, -1) so the two buttons do not sit on top of each other.
            PageButton("Close", page, 7f, true, true).transform.localPosition = new Vector3(7f, 4f, -1f);
            return page;
        });
        // The candelabra is tagged with the drawing room as its origin, and the rest with the
        // cellar. These are the rooms that place them (Salon and Cellier). The torch goes through
        // Torch so that it keeps its fire and collider.
        foreach (string name in new[] { "Key", "Crate", "Candelabra", "Candle", "Bottle", "Torch", "Urn" })
        {
            string n = name, origin = n == "Candelabra" ? "01_06_salon" : "01_08_cellier";
            Resources.RegisterPrefab("Prefabs/graphic/stuff/" + n, () => Origin(n == "Torch" ? Torch(Vector3.zero, null) : Carried(n, Vector3.zero, null), origin));
        }
        // The subtitle box is an Image with one Text child.
        Resources.RegisterPrefab("Prefabs/subtitles", () =>
        {
            var box = Ui("subtitles", null, typeof(Image));
            Ui("Text", box.transform, typeof(Text));
            return box;
        });
        // The letter is only a sprite renderer with its GoetiaComponent ids. The kitchen's
        // LetterSpawner loads it through this path.
        Resources.RegisterPrefab("Prefabs/graphic/stuff/Letter", () =>
        {
            var letter = Obj("Letter", null, typeof(SpriteRenderer));
            With<GoetiaComponent>(letter, c => { c.objectId = "letter"; c.prefabName = "Letter"; });
            return letter;
        });
    }

    // A code panel: its sprite, clear until it fades in, and one "Position_combiN" marker per wheel.
    // At z -3.5, its wheels (local z -1, or -6 for the symbols) lie in front of a carried object
    // (z -4) and in front of the camera (z -10).
    static GameObject CodePanel(string name, int wheels)
    {
        // The panel starts fully transparent: alpha 0 on a white tint.
        var panel = Sprite(name, null, new Color(1f, 1f, 1f, 0f));
        panel.transform.position = new Vector3(0f, 0f, -3.5f);
        for (int i = 0; i < wheels; i++)
            Obj("Position_combi" + i, panel.transform).transform.localPosition = new Vector3(2f * i - (wheels - 1), 0f, -1f);
        return panel;
    }

    /// <summary>
    /// A page button is a clear child sprite with a BoxCollider2D to take clicks, placed at local
    /// (x, -4, -1). The two flags select previous, next or close, and the button is linked to the
    /// page's SubtitleController.
    /// </summary>
    static GameObject PageButton(string name, GameObject page, float x, bool next, bool close)
    {
        var b = Sprite(name, page.transform, new Color(1f, 1f, 1f, 0f));
        b.AddComponent<BoxCollider2D>();
        b.transform.localPosition = new Vector3(x, -4f, -1f);
        var button = b.AddComponent<ChangePageButton>();
        button.next = next;
        button.close = close;
        button.subtitle = page.GetComponent<SubtitleController>();
        return b;
    }

    // ---- rooms ----
    // The rooms of this part, after the mini-games' last room, each one's right portal leading to the next.
    public static readonly string[] EnigmaRooms = { "01_05_cuisine", "01_06_salon", "01_08_cellier", "03_12_ecurie", "01_03_bibliotheque" };

    /// <summary>
    /// The list given to the string-and-array Chain overload is headed by the last of
    /// MiniGameRooms' values, followed by the five enigma rooms. Any level outside the switch gets
    /// only that call.
    /// </summary>
    static partial void RoomEnigmas(string level)
    {
        Chain(level, new[] { MiniGameRooms.Values.Last() }.Concat(EnigmaRooms).ToArray());
        switch (level)
        {
            case "01_05_cuisine": Cuisine(); break;
            case "01_06_salon": Salon(); break;
            case "01_08_cellier": Cellier(); break;
            case "03_12_ecurie": Ecurie(); break;
            case "01_03_bibliotheque": Bibliotheque(); break;
        }
    }

    // A thing in the room at (x, y), clickable through its collider; one with an action opens the
    // action bar.
    static GameObject Thing(string name, float x, float y, params Type[] components)
    {
        // Objects are placed at z 0. A BoxCollider2D is added only when none of the given
        // components is a Collider2D, so a caller passing its own collider keeps it.
        var g = Obj(name, null, components);
        g.transform.position = new Vector3(x, y, 0f);
        if (g.GetComponent<Collider2D>() == null) g.AddComponent<BoxCollider2D>();
        // This sees only components given at creation. An ActionComponent added later through With
        // gets its cursor there instead.
        if (g.GetComponent<ActionComponent>() != null) g.AddComponent<MouseComponent>().pointerName = "cursor_action";
        return g;
    }

    /// <summary>
    /// The tag and EnigmaComponent come after Thing has run, so the collider check above does not
    /// look at them. The EnigmaComponent is returned, and callers reach the object through
    /// .gameObject.
    /// </summary>
    static EnigmaComponent Enigma(string name, float x, float y, params Type[] components)
    {
        var g = Thing(name, x, y, components);
        g.tag = "Enigma";
        return g.AddComponent<EnigmaComponent>();
    }

    // Something to carry, whose glow (layer 23 while left alone) is what trigger zones feel.
    static GameObject Carried(string name, Vector3 at, Transform parent)
    {
        // This relies on Stuff making a direct child named "Glow". Transform.Find with a plain
        // name searches only direct children and returns null when there is none, which would make
        // the next step throw.
        var g = Stuff<PosessibleComponent>(name, at, parent);
        g.tag = "Posessible";
        var glow = g.transform.Find("Glow").gameObject;
        glow.AddComponent<glowEffectComponent>();
        // The glow moves 0.1 behind its object and gets a trigger circle, so zones can sense it
        // without it blocking anything.
        glow.layer = 23;
        glow.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        glow.AddComponent<CircleCollider2D>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// Adds T, gives any ActionComponent (including a derived type) a cursor if the object has no
    /// MouseComponent yet, then runs set. On an active object, Unity runs Awake and OnEnable inside
    /// AddComponent, so values assigned by set are only in place from Start on.
    /// </summary>
    static T With<T>(GameObject g, Action<T> set) where T : Component
    {
        var c = g.AddComponent<T>();
        if (c is ActionComponent && g.GetComponent<MouseComponent>() == null) g.AddComponent<MouseComponent>().pointerName = "cursor_action";
        set(c);
        return c;
    }

    // Job 20: the dresser's drawer solves E01 and the kitchen reacts (the door and its portal, the
    // walls, barrier, tube, key, safe, dust, clock, inkwell, letter, carpet, moonlight, frame, shelf,
    // markers, the lamp E10 a second later, E06-E08 recorded with it); E02 needs E01 and E03, E04 one
    // of them; walking onto the rug solves E03; E11 starts solved and powers the fuse E09 that follows
    // E01; the window (E05) un-solves E01 and closes the door.
    static void Cuisine()
    {
        // Every enigma and reference in the kitchen uses this prefix, so each enigma's name is,
        // for example, "01_05_cuisine_E01".
        const string E = "01_05_cuisine_";
        // The drawer is passed an ActionComponent at creation, so Thing gives it the action
        // cursor.
        var drawer = Enigma(E + "E01", -6f, -2f, typeof(ActionComponent));
        With<activeEnigmasFirstTriggerComponent>(drawer.gameObject, c => c.enigmas = new[] { E + "E06" });
        With<activeEnigmasFirstTriggerWithPrerecComponent>(drawer.gameObject, c =>
        {
            c.enigmas = new[] { E + "E07", E + "E08" };
            c.enigmasPrerec = new[] { E + "E01", E + "E03" };
        });
        // The lamp has to exist before the next line, because the drawer's first-trigger action is
        // read from the lamp's ActionComponent.
        var lamp = Enigma(E + "E10", -4f, 3f, typeof(ActionComponent));
        With<OnFirstTriggerStartAction>(drawer.gameObject, c => c.action = lamp.GetComponent<ActionComponent>());

        var all = Enigma(E + "E02", 0f, 3f);
        all.nomsTriggerPrereq = new[] { E + "E01", E + "E03" };
        all.tryToTriggEnigma = true;
        var any = Enigma(E + "E04", 2f, 3f);
        any.nomsTriggerPrereq = new[] { E + "E01", E + "E03" };
        // The chained assignment sets both activeEnigmaIfOneTriggerOk and tryToTriggEnigma to
        // true.
        any.activeEnigmaIfOneTriggerOk = any.tryToTriggEnigma = true;
        var rug = Enigma(E + "E03", 6f, -3f);
        // The collider that Thing added becomes a trigger, so the ghost passes over the rug rather
        // than being stopped by it.
        rug.GetComponent<Collider2D>().isTrigger = true;
        rug.triggEnigmaWhenPlayerCollide = true;
        var window = Enigma(E + "E05", 4f, 3f, typeof(ActionComponent));
        window.nomsTriggerToDisable = new[] { E + "E01" };

        var init = Enigma(E + "E11", -2f, 4f);
        // Two parallel arrays, of one entry each: the enigma E11 and its starting state, true.
        With<ManageInitStateComponent>(init.gameObject, c => { c.enigmas = new[] { init }; c.initStates = new[] { true }; });
        var fuse = Enigma(E + "E09", -1f, 4f);
        // The fuse gets the drawer by reference but its generator E11 by name.
        With<ActiveEnigmaFuse>(fuse.gameObject, c => { c.triggerFuse = drawer; c.enigmaGenerator = E + "E11"; });

        // The portal's collider, added by Thing, is turned off, and its MouseComponent menu is
        // disabled. It is given to the door below, which holds it as its portal.
        var portal = Thing("DoorPortal", -8f, 0f, typeof(MouseComponent), typeof(PortalComponent));
        portal.tag = "Portal";
        portal.GetComponent<Collider2D>().enabled = false;
        portal.GetComponent<MouseComponent>().activeMenu = false;
        portal.GetComponent<PortalComponent>().nextLevel = "01_05_couloir";
        var door = Thing("Door", -7.5f, 0f, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource));
        // The door is put on layer 8, the same layer as the barrier below.
        door.layer = 8;
        With<DoorComponent>(door, c =>
        {
            c.enigmaName = E + "E01";
            c.enigmaCloseName = E + "E05";
            c.portal = portal;
            c.spriteOpen = Resources.Load<Sprite>("door_open");
            c.spriteClose = Resources.Load<Sprite>("door_closed");
        });
        // The walls are obstacles on a layer in the grid's mask, until their enigma moves them to layer 0.
        With<WallComponent>(Thing("Wall", 8f, 0f), c => c.enigmaName = E + "E01").gameObject.layer = 12;
        With<WallComponentPicture>(Thing("PictureWall", 8f, 2f), c => c.enigmaName = E + "E04").gameObject.layer = 12;
        var barrier = Thing("Barrier", 3f, -1f, typeof(SpriteRenderer));
        barrier.layer = 8;
        barrier.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        With<BarrierComponent>(barrier, c => c.enigmaName = E + "E01");
        // The tube's default position is the spot where it was placed; its out position is 2 units
        // higher.
        var tube = Thing("Tube", 5f, 1f, typeof(Animator));
        With<TubeComponent>(tube, c =>
        {
            c.enigmaName = E + "E01";
            c.animator = tube.GetComponent<Animator>();
            c.defaultPosition = new Vector3(5f, 1f, 0f);
            c.defaultPositionOut = new Vector3(5f, 3f, 0f);
        });

        var key = Thing("Key", -5f, -3f);
        // The key is switched off and handed over by reference, since GameObject.Find does not
        // return inactive objects.
        key.SetActive(false);
        With<activeObjectComponent>(Obj("KeyShown"), c => { c.enigmaName = E + "E01"; c.objectsToActivate = new[] { key }; });
        var safe = Thing("Safe", -3f, -3f, typeof(ActionComponent));
        safe.GetComponent<ActionComponent>().idMessagePrecTriggOk = "01_05_cuisine_safe_hint";
        With<ActiveActionIfAtLeast>(safe, c => { c.action = safe.GetComponent<ActionComponent>(); c.enigmas = new List<EnigmaComponent> { drawer }; });
        With<RemoveActionIdIfEnigmaTrigger>(safe, c => c.enigma = E + "E01");
        With<DestroyObjectWhenEnigmaOK>(Thing("Dust", -2f, -3f), c => c.EnigmaName = E + "E01");
        var clock = Thing("Clock", -1f, -3f, typeof(AudioSource));
        With<EnableDisableComponentAfterEnigma>(clock, c => { c.enigma = E + "E01"; c.component = clock.GetComponent<AudioSource>(); c.disable = true; });
        var inkwell = Thing("Inkwell", 0f, -3f);
        With<GoetiaComponent>(inkwell, c => { c.objectId = "inkwell"; c.prefabName = "Inkwell"; });
        With<EnablePossesIfEnigma>(inkwell, c => c.enigma = E + "E01");
        With<SpawnObjectsWhenEnigmaTrigger>(Obj("LetterSpawner"), c =>
        {
            // This load goes through the Letter builder registered in InstallEnigmas, so the
            // installation has to run before the kitchen is built. Prefabs, positions and enigmas
            // are parallel arrays with one entry each.
            c.prefabs = new[] { (GameObject)Resources.Load("Prefabs/graphic/stuff/Letter") };
            c.positions = new[] { new Vector3(1f, -3f, 0f) };
            c.enigmas = new[] { E + "E01" };
        });
        With<ChangeSpriteComponent>(Thing("Carpet", 2f, -4f, typeof(SpriteRenderer)), c => { c.enigmaName = E + "E01"; c.spriteOk = Resources.Load<Sprite>("carpet_rolled"); });
        // Both the vase and its child sprite carry the Posessible tag. The vase keeps its default
        // position.
        var vase = Obj("Vase");
        vase.tag = "Posessible";
        var vaseSprite = Sprite("ObjSprite", vase.transform, Color.white);
        vaseSprite.tag = "Posessible";
        // E01 tints the moonlight to (0.5, 0.5, 1, 1), a blue shade at full alpha.
        With<ChangeObjectColorComponent>(Obj("Moonlight"), c => { c.enigmaChangeColor = E + "E01"; c.newColor = new Color(0.5f, 0.5f, 1f, 1f); });
        With<RotateObjectIfEnigmaTriggerComponent>(Thing("Frame", 1f, 1f), c => { c.EnigmaName = E + "E01"; c.rotation = new Vector3(0f, 0f, 90f); });
        var shelf = Sprite("Shelf", null, Color.white);
        With<SwapLayerWithEnigma>(shelf, c =>
        {
            c.firstEnigma = E + "E01";
            c.secondEnigma = E + "E05";
            // Only the shelf's own renderer is listed, with Foreground as its sorting layer.
            c.sprites = new List<ChangeSpriteSortingLayer.Data> { new ChangeSpriteSortingLayer.Data { sprite = shelf.GetComponent<SpriteRenderer>(), sortingLayer = "Foreground" } };
        });
        // The enigma "01_05_cuisine_visited" is named here only. No object in the kitchen carries
        // it.
        With<DestroyIfEnigmaElseTrigger>(Obj("FirstVisit"), c => c.enigma = E + "visited");
        var cupboard = Thing("Cupboard", 3f, -3f, typeof(MouseComponent));
        With<DisableMarkerIfEnigmaAbsent>(cupboard, c => { c.enigma = E + "E01"; c.mouseComponent = cupboard.GetComponent<MouseComponent>(); });
        With<ActiveMarkerWhenEnigmaTrigger>(cupboard, c => { c.enigmaName = E + "E01"; c.mouse = cupboard.GetComponent<MouseComponent>(); });
        var chest = Thing("Chest", 4f, -3f, typeof(MouseComponent));
        // The chest's marker is handled between E01 and E05, the same pair that opens and closes
        // the door.
        With<DisableMarkerBetweenTwoEnigmas>(chest, c => { c.enigmaName = E + "E01"; c.secondEnigma = E + "E05"; c.mouse = chest.GetComponent<MouseComponent>(); });
    }

    // Job 21: three switches feed the fuse box's code (E01), the rune's glow notifies the statue
    // (E02), the bell's click rings through Clickable (E02 off, E03 on), the painting swings and
    // uncovers E04, the chest opens, the wardrobe keeps its state in E05, the lift's door opens (E06)
    // and closes (E07), taking the candelabra left in it; the niche and the coffer store things, the
    // gramophone plays over the music.
    static void Salon()
    {
        const string E = "01_06_salon_";
        Enigma(E + "E01", 6f, 4f);
        // The fusebox is looked up by its name, "Fusebox", and its final code "13" is made from
        // the switches' ids.
        With<CodeObjectRuinComponent>(Obj("Fusebox"), c => { c.finalCode = "13"; c.enigmaName = E + "E01"; });
        for (int i = 1; i <= 3; i++)
        {
            string code = i.ToString();
            // The switches stand at x = i - 8, that is -7, -6 and -5. Each one calls updateCode on
            // the fusebox, by name, with its own index as a string ("1", "2" or "3").
            With<ActionOnOffComponent>(Thing("Switch" + i, i - 8f, 3f, typeof(SpriteRenderer)), c =>
            {
                c.gameObjectToCall = "Fusebox";
                c.classToCall = "CodeObjectRuinComponent";
                c.functionToCall = "updateCode";
                c.codeId = code;
                c.spriteOn = Resources.Load<Sprite>("switch_on");
                c.spriteOff = Resources.Load<Sprite>("switch_off");
            });
        }
        Enigma(E + "E02", 5f, 4f);
        Enigma(E + "E03", 4f, 4f);
        var statue = Thing("Statue", -2f, 3f);
        var statueTrigger = With<EnigmaTriggerComponent>(statue, c => c.enigmaID = E + "E02");
        // A notification reaching the statue triggers E02 through the UnityEvent listener.
        With<NotifiableComponent>(statue, c => c.OnNotify.AddListener(statueTrigger.Trigger));
        With<ActionGlowComponent>(Sprite("Rune", null, new Color(1f, 1f, 1f, 0f)), c =>
        {
            c.gameObjectToCall = "Statue";
            c.classToCall = "NotifiableComponent";
            c.functionToCall = "NotifyEvent";
        }).gameObject.AddComponent<BoxCollider2D>().transform.position = new Vector3(-3f, 3f, 0f);
        var bell = Thing("Bell", 0f, 3f);
        var bellTrigger = With<EnigmaTriggerComponent>(bell, c => { c.enigmaID = E + "E02"; c.secondEnigmaID = E + "E03"; });
        // The click listener unsolves E02 and solves E03. OnClickCallFunctionComponent then
        // reaches the same Clickable by its object, class and method names.
        With<Clickable>(bell, c => c.onClick.AddListener(bellTrigger.UntriggerFirstTriggerSecond));
        With<OnClickCallFunctionComponent>(bell, c => { c.objName = "Bell"; c.className = "Clickable"; c.functionName = "OnClick"; });

        Enigma(E + "E04", 3f, 4f);
        With<ActionStartAnimComponent>(Thing("Painting", 2f, 3f, typeof(Animator)), c =>
        {
            c.gameObjectToCall = E + "E04";
            c.classToCall = "EnigmaComponent";
            c.functionToCall = "activTrigg";
            c.idTrigger = "swing";
            c.idStateAnim = "swung";
            // The Animator exists already because it was passed to Thing. The controller waits in
            // "still" until "swing" moves it to "swung", which holds; "swung" is the state the
            // component watches.
            c.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("still").AddState("swung", 1f, true).AddTransition("still", "swung", "swing");
        });
        var chest = Thing("Chest", 4f, 3f, typeof(ActionComponent), typeof(Animator));
        // The chest's Animator starts switched off; it is handed to ActionStartAnimation.
        chest.GetComponent<Animator>().enabled = false;
        With<ActionStartAnimation>(chest, c => c.anim = chest.GetComponent<Animator>());

        Niche(0f);
        // A GameObject named "Stuff" has to be in the scene, because Find returns null when there
        // is none.
        Carried("Candelabra", new Vector3(-3f, -3f, 0f), GameObject.Find("Stuff").transform);
        With<ActionTeleportItemBox>(Thing("Coffer", -2f, -2f, typeof(SpriteRenderer), typeof(MessageBoxComponent)), c =>
        {
            c.TeleportName = "coffre_salon";
            c.spawnLocation = new Vector3(-2f, -2f, 0f);
            // The coffer's spawn spot is the coffer's own position. The raised spot is 1.5 higher
            // at z -4, the depth that carried objects use.
            c.positionUp = new Vector3(-2f, -0.5f, -4f);
            c.objectsToTeleport = new[] { "Key" };
            c.boxSprite = c.GetComponent<SpriteRenderer>();
            c.idMessageFull = "coffre_full";
        });
        Thing("Gramophone", 8f, 1f, typeof(AudioSource), typeof(ActionPlayMusic)).GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sounds/gramophone");
        var wardrobe = Thing("Wardrobe", 6f, 3f, typeof(Animator), typeof(MessageBoxComponent), typeof(InstantiateAudioSource));
        With<GabrielsWardrobe>(wardrobe, c => c.enigma = E + "E05");

        var open = Enigma(E + "E06", -8f, -4f);
        var close = Enigma(E + "E07", -7f, -4f);
        var cage = Thing("LiftCage", -6f, -2f);
        // The cage's trigger starts switched off. It is resized to 2 by 2 while it is still
        // disabled, and a solid "bottom" child collider sits 1 unit below its centre.
        cage.GetComponent<BoxCollider2D>().enabled = false;
        cage.GetComponent<BoxCollider2D>().isTrigger = true;
        cage.GetComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        var bottom = Obj("bottom", cage.transform, typeof(BoxCollider2D));
        bottom.transform.localPosition = new Vector3(0f, -1f, 0f);
        var lift = Thing("Lift", -4f, -2f, typeof(AudioSource), typeof(MessageBoxComponent));
        With<ColliderLiftComponent>(cage, c => c.lift = lift);
        With<ActionLiftComponent>(lift, c =>
        {
            // The lift door is placed over the cage at (-6, -2). The floor reference LiftFloor is
            // one unit lower.
            c.liftDoor = Sprite("LiftDoor", null, Color.white);
            c.liftDoor.transform.position = new Vector3(-6f, -2f, 0f);
            c.colliderLift = cage;
            c.ptRef = Obj("LiftFloor");
            c.ptRef.transform.position = new Vector3(-6f, -3f, 0f);
            c.liftName = "lift_manoir";
            c.enigmaDoorOpen = open;
            c.enigmaDoorClose = close;
        });
    }
    // Job 21 with things carried: the lock opens with the key (E01), possessing the candle solves
    // E02, the cracked wall needs the passer power (else E04 goes to the journal), the candle goes on
    // its holder (E05), the bottle solves E06 once possessed and left, the lever (E07) opens the
    // trapdoor that sends the crate to the drawing room and wakes the crate's spot (E08), the torch
    // burns from the first visit (E09) until the water puts it out; the niche stores things for the
    // drawing room's niche;
    // the urn stands on its pedestal; the arch lets the key through its detector.
    static void Cellier()
    {
        const string E = "01_08_cellier_";
        // All the carried things in the cellar are put under the scene's "Stuff" object.
        var stuff = GameObject.Find("Stuff").transform;
        Carried("Key", new Vector3(-6f, -3f, 0f), stuff);
        Carried("Candle", new Vector3(-4f, 1f, 0f), stuff);
        Carried("Bottle", new Vector3(-2f, 1f, 0f), stuff);
        var crate = Carried("Crate", new Vector3(-4f, -3f, 0f), stuff);
        With<ActionWithObjectComponent>(Enigma(E + "E01", 0f, 2f, typeof(MessageBoxComponent)).gameObject, c =>
        {
            c.objectNameRequired = "Key";
            c.idMessWrongObject = E + "wrong_object";
        });
        Enigma(E + "E02", 6f, 4f).objToPossessToTriggEnigma = "Candle";
        // The journal enigma E04 is made first so that E03's power check can hold a reference to
        // it.
        var journal = Enigma(E + "E04", 7f, 4f);
        With<ActionWithPowerComponent>(Enigma(E + "E03", 2f, 2f, typeof(MessageBoxComponent)).gameObject, c =>
        {
            c.needPasser = true;
            c.messageNoPower = E + "no_power";
            c.journalEnigmaNoPower = journal;
        });
        With<ActionPlacesObjectAtCorrectLocationComponent>(Enigma(E + "E05", 4f, -2f, typeof(MessageBoxComponent)).gameObject, c =>
        {
            c.objectNameRequired = "Candle";
            // The candle's correct place on its holder is at z -4, the depth of a carried object.
            c.correctLocation = new Vector3(4f, -1f, -4f);
        });
        Enigma(E + "E06", 8f, 4f);
        // BottleWatch links E06 to the bottle by name; it is not a child of either of them.
        With<ActiveEnigmaWithPossessorComponent>(Obj("BottleWatch"), c => { c.enigmaName = E + "E06"; c.objectToPossess = "Bottle"; });

        Enigma(E + "E07", -7f, 1f, typeof(ActionComponent));
        var trapdoor = Thing("Trapdoor", -4f, -3f);
        trapdoor.GetComponent<Collider2D>().isTrigger = true;
        With<TeleportObjWhenHitTrigger>(trapdoor, c => { c.nextLvl = "01_06_salon"; c.spawnLocation = new Vector3(5f, -3f, 0f); });
        // The trapdoor is configured first and then turned off. TrapdoorHinge turns it on once E07
        // is solved, and it sends the crate to (5, -3) in the drawing room.
        trapdoor.SetActive(false);
        With<activeObjectComponent>(Obj("TrapdoorHinge"), c => { c.enigmaName = E + "E07"; c.objectsToActivate = new[] { trapdoor }; });
        // The crate's spot sits half a unit below the trapdoor, which is where the crate starts.
        // It needs E07 and stays disabled until that enigma is solved.
        var spot = Enigma(E + "E08", -4f, -3.5f);
        spot.GetComponent<Collider2D>().isTrigger = true;
        spot.objToCollideToTriggEnigma = "Crate";
        spot.nomsTriggerPrereq = new[] { E + "E07" };
        spot.disableEnigmaBeforePrereq = true;

        Torch(new Vector3(0f, -3f, 0f), stuff);
        With<DestroyIfEnigmaElseTrigger>(Obj("TorchLit"), c => c.enigma = E + "E09");
        var water = Thing("Water", 2f, -3f);
        water.GetComponent<Collider2D>().isTrigger = true;
        // The water's trigger collider is the one added by Thing.
        water.AddComponent<DisableTorchsFire>();

        Niche(-1f);
        Carried("Urn", new Vector3(6f, -3f, 0f), stuff);
        // The pedestal takes only the Urn, at (7, -1).
        With<NexusPlaceObjectComponent>(Obj("Pedestal"), c => { c.objectName = "Urn"; c.position = new Vector3(7f, -1f, 0f); });

        var open = Thing("ArchOpen", 7f, 2f);
        var shut = Thing("ArchShut", 7f, 2.5f);
        var far = Thing("FarDetector", 8f, 0f);
        far.GetComponent<Collider2D>().isTrigger = true;
        var detector = Thing("Detector", 6f, 0f);
        detector.GetComponent<Collider2D>().isTrigger = true;
        // The detector works with two arches, one that lets objects through and one that does not,
        // and a second detector 2 units to its right. Key is the only object listed.
        With<TowerPortalController>(detector, c =>
        {
            c.PortalWhoLetObjectPass = new[] { open };
            c.PortalWhoDoesntLetObjectPass = new[] { shut };
            c.Objects = new[] { "Key" };
            c.otherDetector = far;
        });
    }

    // The torch, whose fire burns while E09 is solved and whose collider the water feels.
    static GameObject Torch(Vector3 at, Transform parent)
    {
        var torch = Carried("Torch", at, parent);
        // The torch's extra circle collider is on layer 2, Unity's Ignore Raycast layer.
        Obj("TorchCollider", torch.transform, typeof(CircleCollider2D)).layer = 2;
        var fire = Sprite("Fire", torch.transform, Color.white);
        // The fire is tied to the cellar's E09 by name, whichever room builds the torch.
        With<activeObjectComponent>(torch, c => { c.enigmaName = "01_08_cellier_E09"; c.objectsToActivate = new[] { fire }; });
        return torch;
    }

    // A niche that keeps one thing in the save under "niche_manoir", shared by two rooms.
    static void Niche(float x)
    {
        With<ActionTeleportItem>(Thing("Niche", x, -2f, typeof(MessageBoxComponent)), c =>
        {
            c.TeleportName = "niche_manoir";
            // Things come out half a unit below the niche. The niche accepts only the Key and the
            // Candle.
            c.spawnLocation = new Vector3(x, -2.5f, 0f);
            c.objectsToTeleport = new[] { "Key", "Candle" };
            c.idMessageFull = "niche_full";
        });
    }

    // Job 22: a code panel of digit wheels (E01), one of symbol wheels (E02), the password lock
    // (E03, its second answer E04), a timed dial fed by buttons (E05, E06 when time runs out) and an
    // altar whose three stones go in any order (E07).
    static void Ecurie()
    {
        const string E = "03_12_ecurie_";
        With<ActionCodeComponent>(Enigma(E + "E01", -6f, 0f, typeof(MessageBoxComponent), typeof(AudioSource)).gameObject, c =>
        {
            c.nomPrefabPanneau = "PanneauEcurie";
            // The first image is the panel itself and the next four are the digits 0 to 3, hence
            // nbImage 4. The three-digit start and answer codes match PanneauEcurie's three
            // markers.
            c.imgName = new[] { "panneau_ecurie", "0", "1", "2", "3" };
            c.nbImage = 4;
            c.nbCombi = 4;
            c.initCode = "000";
            c.code = "213";
        });
        With<ActionCodeComponent2>(Enigma(E + "E02", -4f, 0f, typeof(MessageBoxComponent), typeof(AudioSource)).gameObject, c =>
        {
            c.nomPrefabPanneau = "PanneauSymboles";
            // The three symbols are the images. The start and answer codes have two entries each,
            // one per marker on PanneauSymboles.
            c.imgName = new[] { "sun", "moon", "star" };
            c.nbImage = 3;
            c.nbCombi = 3;
            c.initCode = new[] { "moon", "sun" };
            c.code = new[] { "star", "moon" };
        });
        // E04 exists before E03 so that the password check can hold it as its second answer.
        var easter = Enigma(E + "E04", 6f, 4f);
        With<ActionAskForInputComponent>(Enigma(E + "E03", 6f, 2f, typeof(MessageBoxComponent), typeof(InputBoxComponent)).gameObject, c =>
        {
            c.correctInput = "ASTAROTH";
            c.enigmaEaster = easter;
        });
        Enigma(E + "E05", 6f, 0f);
        var dial = With<CodeObjectComponent>(Obj("Dial", null, typeof(AudioSource)), c =>
        {
            c.finalCode = "312";
            c.enigmaName = E + "E05";
            // The dial allows 5 of countdown and turns to E06 when it gets a wrong code.
            c.countdown = 5f;
            c.enigmaToEnableIfWrongName = E + "E06";
        });
        Enigma(E + "E07", 6f, -2f);
        var altar = With<CodeObjectComponent>(Obj("Altar", null, typeof(AudioSource), typeof(MessageBoxComponent)), c =>
        {
            c.finalCode = "ABC";
            c.codeWithoutOrder = new[] { "A", "B", "C" };
            c.enigmaName = E + "E07";
            c.isTimed = false;
            c.displayMessIfWrong = true;
            c.idMessageWrong = E + "altar_wrong";
        });
        string[] keys = { "1", "2", "3", "A", "B", "C" };
        for (int i = 0; i < keys.Length; i++)
        {
            // The buttons stand at x = i - 3, from -3 to 2. The first three feed the dial in
            // order; "A", "B" and "C" feed the altar, which takes them in any order. For example,
            // i = 3 is "A", placed at x 0 and wired to updateCodeWithoutOrder.
            var button = Thing(keys[i], i - 3f, -3f, typeof(SpriteRenderer), typeof(AudioSource)).AddComponent<ButtonComponent>();
            button.controller = i < 3 ? dial.gameObject : altar.gameObject;
            button.function = i < 3 ? "updateCode" : "updateCodeWithoutOrder";
            button.spriteOn = Resources.Load<Sprite>("button_on");
        }
    }
    // Job 23: a book of three pages (E01), a stele's texts (E02), the portrait's close-up (E03),
    // after which the book shows its annotated page. The pages are named after their zone, as the
    // codex lists them.
    static void Bibliotheque()
    {
        const string E = "01_03_bibliotheque_";
        var book = With<ActionShowImageComponent>(Enigma(E + "E01", -6f, 0f, typeof(MessageBoxComponent), typeof(AudioSource)).gameObject, c =>
        {
            c.imgName = new[] { "01_grimoire_p1", "01_grimoire_p2", "01_grimoire_p3" };
            c.soundPath = "page";
        });
        // The page swap points back to the book's own ActionShowImageComponent and waits on E03.
        With<ChangeSpriteToDisplayActionComponent>(book.gameObject, c => { c.enigma = E + "E03"; c.imgToChange = new[] { "01_grimoire_annote" }; c.asic = book; });
        // The stele's three text fields go onto "Canvas_UI", which has to exist in the scene
        // already.
        var canvas = GameObject.Find("Canvas_UI").transform;
        With<ActionSteleComponent>(Enigma(E + "E02", -3f, 0f, typeof(MessageBoxComponent), typeof(AudioSource)).gameObject, c =>
        {
            c.imgName = new[] { "01_stele" };
            c.isLocalized = false;
            c.namesToDisplay = new[] { "stele_text1", "stele_text2", "stele_text3" };
            c.uiTextL = Ui("SteleLeft", canvas, typeof(Text)).GetComponent<Text>();
            c.uiTextR = Ui("SteleRight", canvas, typeof(Text)).GetComponent<Text>();
            c.uiTextTitle = Ui("SteleTitle", canvas, typeof(Text)).GetComponent<Text>();
        });
        Enigma(E + "E03", 6f, 4f);
        // The portrait reaches the close-up by its object name, class and method name. The
        // close-up is built on the next lines, so the name is only used when the portrait is
        // clicked, after setup.
        With<OnClickCallFunctionComponent>(Thing("Portrait", 3f, 1f), c => { c.objName = "PortraitCloseup"; c.className = "showSpriteComponent"; c.functionName = "show"; });
        var closeup = Sprite("PortraitCloseup", null, new Color(1f, 1f, 1f, 0f));
        closeup.transform.position = new Vector3(0f, 0f, -5f);
        var box = closeup.AddComponent<BoxCollider2D>();
        // The close-up's collider is 16 by 9, the view's size, and starts disabled. Its sprite is
        // clear and sits at z -5.
        box.size = new Vector2(16f, 9f);
        box.enabled = false;
        closeup.AddComponent<MessageBoxComponent>();
        closeup.AddComponent<AudioSource>();
        With<showSpriteComponent>(closeup, c => { c.enigmaName = E + "E03"; c.imgName = "01_portrait_closeup"; });
    }
}
