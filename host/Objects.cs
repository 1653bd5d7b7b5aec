// Objects in the rooms: the action bar, message and tutorial boxes, the Ctrl markers, the
// global settings asset, and the objects placed in rooms to point at, look at, possess and carry.
using Goetia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void InstallObjects()
    {
        // One GlobalSettings instance is built and its fields are set before it is registered
        // under the name "GlobalSettings", so anything that loads that name sees the delay and the
        // four text-box sprites already in place.
        var settings = ScriptableObject.CreateInstance<GlobalSettings>();
        settings.glowOnTopDelay = 0.5f;
        settings.abigailTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_abigail");
        settings.elriasTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_elrias");
        settings.haborymTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_haborym");
        settings.malphasTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_malphas");
        Resources.Register("GlobalSettings", settings);

        // The bar is not built here: Resources.RegisterPrefab gets a builder, and the same holds
        // for every prefab registered below.
        Resources.RegisterPrefab("Prefabs/ActionBar", () =>
        {
            var bar = Ui("ActionBar", null, typeof(Image), typeof(MenuComponent));
            bar.tag = "ActionBar";
            bar.GetComponent<Image>().sprite = Resources.Load<UnityEngine.Sprite>("UI/actionbar");
            var menu = bar.GetComponent<MenuComponent>();
            // The clicks and names arrays go together index for index: 0 is "Posses" with
            // PossesClick, 1 is "Action" with ActionClick, and 2 is "Look" with LookClick, so
            // reordering one array means reordering the other.
            var clicks = new UnityAction[] { menu.PossesClick, menu.ActionClick, menu.LookClick };
            string[] names = { "Posses", "Action", "Look" };
            for (int i = 0; i < 3; i++)
            {
                var b = Ui(names[i], bar.transform, typeof(Image), typeof(BoxCollider2D), typeof(MenuButtonComponent));
                b.tag = "ActionBar";
                // x = 40·(i−1) puts the buttons at −40, 0 and 40 around the bar's centre, so the
                // 36-wide colliders leave a 4-unit gap between neighbours.
                b.transform.localPosition = new Vector3(40f * (i - 1), 0f, 0f);
                b.GetComponent<BoxCollider2D>().size = new Vector2(36f, 36f);
                var mb = b.GetComponent<MenuButtonComponent>();
                mb.parentMenu = menu;
                mb.normalColor = Color.white;
                mb.selectedColor = Color.yellow;
                mb.disabledColor = Color.grey;
                mb.OnClick.AddPersistentListener(clicks[i]);
            }
            // The bar's event trigger: the pointer entering the bar or its buttons, then leaving them, calls OnHover.
            var trigger = bar.AddComponent<EventTrigger>();
            // true makes a PointerEnter entry that calls OnHover(true), and false makes a
            // PointerExit entry that calls OnHover(false).
            foreach (var over in new[] { true, false })
            {
                var entry = new EventTrigger.Entry { eventID = over ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit };
                entry.callback.AddBoolPersistentListener(menu.OnHover, over);
                trigger.triggers.Add(entry);
            }
            return bar;
        });
        // A message box is the plain TextBox, keeping its "MessageBox" tag.
        Resources.RegisterPrefab("Prefabs/MessageBox", () => TextBox("MessageBox"));
        // A tutorial box is a hint shown while the game goes on: it blocks nothing (untagged).
        Resources.RegisterPrefab("Prefabs/TutoBox", () =>
        {
            var box = TextBox("TutoBox");
            // This replaces the "MessageBox" tag that TextBox has just set.
            box.tag = "Untagged";
            // The picto is parented by looking up the "Label" child that TextBox creates, so
            // renaming that child would leave the picto at the root.
            Ui("picto", box.transform.Find("Label"), typeof(Image));
            return box;
        });
        // A Ctrl marker is hidden until HightlightObjectController shows it over an object.
        Resources.RegisterPrefab("Prefabs/Marker", () =>
        {
            var marker = Sprite("Marker", null, Color.white);
            marker.GetComponent<SpriteRenderer>().enabled = false;
            // LinkTwoObjects is added last, and its gameObject is the marker itself.
            return marker.AddComponent<LinkTwoObjects>().gameObject;
        });
        foreach (string name in new[] { "Lantern", "Candlestick" })
        {
            // Each builder keeps its own copy of the name, so the prefab path and the object's
            // name match, for example "Prefabs/graphic/stuff/Lantern" builds "Lantern".
            string n = name;
            // These prefabs carry 01_09_remise as their origin: that room places the Lantern, and
            // its chest names "Candlestick" as the object it creates.
            Resources.RegisterPrefab("Prefabs/graphic/stuff/" + n, () => Origin(Stuff<PosessibleComponent>(n, Vector3.zero, null), "01_09_remise"));
        }
    }

    // A speech bubble: a sprite box with its "Label" text.
    static GameObject TextBox(string name)
    {
        var box = Ui(name, null, typeof(Image));
        box.tag = "MessageBox";
        box.GetComponent<Image>().sprite = Resources.Load<UnityEngine.Sprite>("UI/textbox");
        // The label text starts fully transparent, since its alpha is 0.
        Ui("Label", box.transform, typeof(Text)).GetComponent<Text>().color = new Color(1f, 1f, 1f, 0f);
        return box;
    }

    // What a room holds for pointing at, looking at and possessing objects.
    static partial void RoomObjects(string level)
    {
        // Room creates Canvas_UI, with its DisplayTutoBox and Canvas, before it calls RoomObjects,
        // so this lookup and the GetComponent calls rely on that order.
        var canvas = GameObject.Find("Canvas_UI");
        canvas.GetComponent<DisplayTutoBox>().tutoBox = Resources.Load<GameObject>("Prefabs/TutoBox");
        // The boxes are placed in the canvas's pixels, in front of the room, over the camera's view.
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        canvas.GetComponent<Canvas>().planeDistance = 1f;
        // Camera.main is the "MainCamera"-tagged camera that Room creates first.
        canvas.GetComponent<Canvas>().worldCamera = UnityEngine.Camera.main;
        var highlight = Obj("hightlightObject").AddComponent<HightlightObjectController>();
        // Four markers are prepared from the Marker prefab registered above.
        highlight.nbToCreate = 4;
        highlight.markerPrefab = Resources.Load<GameObject>("Prefabs/Marker");
        // "Stuff" is created by Room, and everything placed below is parented under it.
        var stuff = GameObject.Find("Stuff").transform;
        // The shed and the plant cave lie left of the first room, through portals.
        Chain(level, new[] { "02_17_CAVERNE-VEGETALE", "01_09_remise", Route[0] });
        if (level == "01_09_remise")
        {
            // The 18×2 box centred at (0, −4) covers x −9..9 and y −5..−3.
            var floor = Zone("Floor", stuff, new Vector3(0f, -4f, 0f), new Vector2(18f, 2f));
            floor.tag = "SoundDetection";
            floor.AddComponent<GroundSoundComponent>().materialSound = GroundSoundComponent.ObjectMaterialSound.Wood;
            // Stuff builds the Lantern on Clickable<MessageBoxComponent>, so the
            // MessageBoxComponent looked up here exists.
            Stuff<PosessibleComponent>("Lantern", new Vector3(4f, -2f, 0f), stuff).GetComponent<MessageBoxComponent>().idMessage = "01_09_remise_lantern";
            var painting = Clickable<MessageBoxComponent>("Painting", new Vector3(-4f, 2f, 0f), stuff);
            painting.idMessage = "01_09_remise_painting";
            painting.enigmas = new[] { "01_09_remise_E02", "01_09_remise_E03" };
            // The alternative messages line up with the enigmas index for index, E02 then E03, and
            // the object message lines up the same way with "Lantern".
            painting.idMessAlternatif = new[] { "01_09_remise_painting_E02", "01_09_remise_painting_E03" };
            painting.objectsToPosses = new[] { "Lantern" };
            painting.idMessAlternatifObjects = new[] { "01_09_remise_painting_lantern" };
            painting.gameObject.AddComponent<DisableMessageBoxComponent>().enigma = "01_09_remise_E04";
            var note = Clickable<MessageBoxComponent>("Note", new Vector3(-4f, -2f, 0f), stuff);
            note.idMessage = "01_09_remise_note";
            // activeMenu is false here, as it is on portals.
            note.GetComponent<MouseComponent>().activeMenu = false;
            note.gameObject.AddComponent<InstantMessageComponent>();
            // This object's name is itself the enigma id "01_09_remise_E05", and it gets its own
            // EnigmaComponent below.
            var diary = Clickable<MultiMessageBoxComponent>("01_09_remise_E05", new Vector3(0f, 3f, 0f), stuff);
            diary.idMess = new[] { "01_09_remise_diary1", "01_09_remise_diary2" };
            diary.isLookingTriggEnigma = true;
            var tuto = diary.gameObject.AddComponent<EnigmaSpawnMapTutoBox>();
            tuto.enigma = diary.gameObject.AddComponent<EnigmaComponent>();
            tuto.nbMessage = 0;
            tuto.CutsceneName = "tutoJournal";
            tuto.idTutoBox = "tuto_journal";
            // Stuff returns the GameObject, so the T component it added is fetched again. The
            // Candlestick is placed one unit above the chest, at (−1, −1).
            var chest = Stuff<PosesCreateObjComponent>("Chest", new Vector3(-1f, -2f, 0f), stuff).GetComponent<PosesCreateObjComponent>();
            chest.objToInstantiate = "Candlestick";
            chest.objPosition = new Vector3(-1f, -1f, 0f);
            Zone("TutoMap", stuff, new Vector3(-6f, 3f, 0f), Vector2.one).AddComponent<TutoLauncher>();

            var orb = Stuff<PosessiblePowerComponent>("VisionOrb", new Vector3(6f, 2f, 0f), stuff);
            var power = orb.GetComponent<PosessiblePowerComponent>();
            // An "Enigma"-tagged object with exactly this name is created after the animator is
            // set up.
            power.enigmaName = "01_09_remise_E01-S-";
            power.triggerName = "take";
            power.idMess = "01_09_remise_orb";
            power.idMessDescriptionPouvoir = "tuto_vision";
            orb.AddComponent<Light>();
            orb.AddComponent<ParticleSystem>();
            // The transition from idle to take fires on the trigger "take", the same string as
            // power.triggerName. The state take raises the event showDescPower at 0.5.
            orb.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("idle", 1f, true).AddState("take", 2f).AddTransition("idle", "take", "take").AddEvent("take", 0.5f, "showDescPower");
            Obj(power.enigmaName, stuff, typeof(EnigmaComponent)).tag = "Enigma";

            var sign = Sprite("HiddenSign", stuff, Color.clear);
            sign.transform.position = new Vector3(-6f, 0f, 0f);
            sign.AddComponent<BoxCollider2D>().enabled = false;
            sign.AddComponent<EnigmaComponent>();
            // The required object name "Lantern" matches the Lantern placed in this room.
            sign.AddComponent<showSpriteVisionComponent>().objNameReq = "Lantern";
            var ferry = Obj("Ferry", stuff, typeof(BoxCollider2D), typeof(EnigmaComponent));
            ferry.transform.position = new Vector3(-6f, -2f, 0f);
            ferry.GetComponent<BoxCollider2D>().enabled = false;
            // The assignment returns the new Ferryman sprite, so the same object is both the
            // component's ferrymanSprite and the local ferryman, which starts inactive.
            var ferryman = ferry.AddComponent<showSpritePasserComponent>().ferrymanSprite = Sprite("Ferryman", ferry.transform, Color.white);
            ferryman.SetActive(false);
        }
        else if (level == "02_17_CAVERNE-VEGETALE")
        {
            var statue = Stuff<BigPosessibleComponent>("Statue", new Vector3(4f, -2f, 0f), stuff).GetComponent<BigPosessibleComponent>();
            statue.idMessageSoulLess = "02_17_CAVERNE-VEGETALE_statue";
            var branch = Stuff<PosessibleBranchComponent>("Branch", new Vector3(-4.187f, 1.665f, 0f), stuff);
            // Here the origin is the level argument, that is "02_17_CAVERNE-VEGETALE".
            branch.GetComponent<GoetiaComponent>().originLevel = level;
            branch.GetComponent<PosessibleBranchComponent>().enigmaBranchOut = "02_17_CAVERNE-VEGETALE_E02";
            branch.GetComponent<PosessibleBranchComponent>().idMessageSoulLess = "02_17_CAVERNE-VEGETALE_branch";
            // This enigma object takes the same name as the branch's enigmaBranchOut.
            Obj("02_17_CAVERNE-VEGETALE_E02", stuff, typeof(EnigmaComponent)).tag = "Enigma";
        }
    }

    // A trigger zone that the mouse does not hit (layer Ignore Raycast).
    static GameObject Zone(string name, Transform parent, Vector3 at, Vector2 size)
    {
        var zone = Obj(name, parent, typeof(BoxCollider2D));
        zone.layer = 2;
        zone.transform.position = at;
        var box = zone.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        return zone;
    }

    // Something to point at and click, with the component that says what it does.
    static T Clickable<T>(string name, Vector3 at, Transform parent) where T : Component
    {
        // A Clickable is a white sprite tagged "Object" at a world position, and its BoxCollider2D
        // and MouseComponent make it pointable.
        var g = Sprite(name, parent, Color.white);
        g.tag = "Object";
        g.transform.position = at;
        g.AddComponent<BoxCollider2D>();
        // "cursor_action" is the default pointer, which Stuff replaces with "cursor_possess".
        g.AddComponent<MouseComponent>().pointerName = "cursor_action";
        // The component is returned rather than the object, and callers reach the object through
        // .gameObject.
        return g.AddComponent<T>();
    }

    // An object the ghost can possess and carry: its sprite, glow, body, save record and sounds.
    static GameObject Stuff<T>(string name, Vector3 at, Transform parent) where T : PosessibleComponent
    {
        // Every stuff object therefore carries a MessageBoxComponent as well as T.
        var g = Clickable<MessageBoxComponent>(name, at, parent).gameObject;
        g.GetComponent<MouseComponent>().pointerName = "cursor_possess";
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<AudioSource>();
        var goetia = g.AddComponent<GoetiaComponent>();
        // objectId and prefabName both take the name, for example "Lantern", which matches the
        // "Prefabs/graphic/stuff/Lantern" path registered above.
        goetia.objectId = goetia.prefabName = name;
        goetia.isPossessible = true;
        Sprite("ObjSprite", g.transform, Color.white);
        // Glow starts fully transparent, while ObjSprite is white.
        Sprite("Glow", g.transform, Color.clear);
        // The constraint on T gives access to materialSound, which is set to Metal for every stuff
        // object.
        g.AddComponent<T>().materialSound = PosessibleComponent.ObjectMaterialSound.Metal;
        return g;
    }

    // A carried thing's prefab holds the level it comes from, which its save record keeps wherever it is rebuilt.
    static GameObject Origin(GameObject stuff, string level)
    {
        // The level is written to the GoetiaComponent that Stuff added, and the same object is
        // returned so the call can wrap Stuff.
        stuff.GetComponent<GoetiaComponent>().originLevel = level;
        return stuff;
    }
}
