// Objects in the rooms: the action bar, message, tutorial and subtitle boxes, the Ctrl markers, the
// global settings asset, and the objects placed in rooms to point at, look at, possess and carry.
using Goetia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void InstallObjects()
    {
        var settings = ScriptableObject.CreateInstance<GlobalSettings>();
        settings.glowOnTopDelay = 0.5f;
        settings.abigailTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_abigail");
        settings.elriasTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_elrias");
        settings.haborymTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_haborym");
        settings.malphasTextBox = Resources.Load<UnityEngine.Sprite>("UI/textbox_malphas");
        Resources.Register("GlobalSettings", settings);

        Resources.RegisterPrefab("Prefabs/ActionBar", () =>
        {
            var bar = Ui("ActionBar", null, typeof(Image), typeof(MenuComponent));
            bar.tag = "ActionBar";
            bar.GetComponent<Image>().sprite = Resources.Load<UnityEngine.Sprite>("UI/actionbar");
            var menu = bar.GetComponent<MenuComponent>();
            var clicks = new UnityAction[] { menu.PossesClick, menu.ActionClick, menu.LookClick };
            string[] names = { "Posses", "Action", "Look" };
            for (int i = 0; i < 3; i++)
            {
                var b = Ui(names[i], bar.transform, typeof(Image), typeof(BoxCollider2D), typeof(MenuButtonComponent));
                b.tag = "ActionBar";
                b.transform.localPosition = new Vector3(40f * (i - 1), 0f, 0f);
                b.GetComponent<BoxCollider2D>().size = new Vector2(36f, 36f);
                var mb = b.GetComponent<MenuButtonComponent>();
                mb.parentMenu = menu;
                mb.normalColor = Color.white;
                mb.selectedColor = Color.yellow;
                mb.disabledColor = Color.grey;
                mb.OnClick.AddPersistentListener(clicks[i]);
            }
            return bar;
        });
        Resources.RegisterPrefab("Prefabs/MessageBox", () => TextBox("MessageBox"));
        Resources.RegisterPrefab("Prefabs/TutoBox", () =>
        {
            var box = TextBox("TutoBox");
            Ui("picto", box.transform.Find("Label"), typeof(Image));
            return box;
        });
        Resources.RegisterPrefab("Prefabs/subtitles", () =>
        {
            var subtitles = Ui("subtitles", null);
            Ui("Label", Ui("Box", subtitles.transform, typeof(Image)).transform, typeof(Text));
            return subtitles;
        });
        Resources.RegisterPrefab("Prefabs/Marker", () => Sprite("Marker", null, Color.white).AddComponent<LinkTwoObjects>().gameObject);
        foreach (string name in new[] { "Lantern", "Candlestick", "Statue", "Branch" })
        {
            string n = name;
            Resources.RegisterPrefab("Prefabs/graphic/stuff/" + n, () => Stuff(n, Vector3.zero, null));
        }
    }

    // A speech bubble: a sprite box with its "Label" text.
    static GameObject TextBox(string name)
    {
        var box = Ui(name, null, typeof(Image));
        box.tag = "MessageBox";
        box.GetComponent<Image>().sprite = Resources.Load<UnityEngine.Sprite>("UI/textbox");
        Ui("Label", box.transform, typeof(Text));
        return box;
    }

    // What a room holds for pointing at, looking at and possessing objects.
    static partial void RoomObjects(string level)
    {
        GameObject.Find("Canvas_UI").AddComponent<DisplayTutoBox>().tutoBox = Resources.Load<GameObject>("Prefabs/TutoBox");
        var highlight = Obj("hightlightObject").AddComponent<HightlightObjectController>();
        highlight.nbToCreate = 4;
        highlight.markerPrefab = Resources.Load<GameObject>("Prefabs/Marker");
        var stuff = (GameObject.Find("Stuff") ?? Obj("Stuff")).transform;
        Zone("Floor", stuff, new Vector3(0f, -4f, 0f), new Vector2(18f, 2f)).AddComponent<GroundSoundComponent>().materialSound = GroundSoundComponent.ObjectMaterialSound.Wood;
        switch (level)
        {
            case "01_09_remise":
                Stuff("Lantern", new Vector3(4f, -2f, 0f), stuff);
                break;
        }
    }

    // A trigger zone that the mouse does not hit (layer Ignore Raycast).
    static GameObject Zone(string name, Transform parent, Vector3 at, Vector2 size)
    {
        var zone = Obj(name, parent, typeof(BoxCollider2D));
        zone.tag = "SoundDetection";
        zone.layer = 2;
        zone.transform.position = at;
        var box = zone.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        return zone;
    }

    // An object the ghost can possess and carry: its sprite, glow, body and sounds.
    static GameObject Stuff(string name, Vector3 at, Transform parent)
    {
        var g = Sprite(name, parent, Color.white);
        g.tag = "Object";
        g.transform.position = at;
        foreach (var t in new[] { typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource), typeof(MessageBoxComponent), typeof(MouseComponent) }) g.AddComponent(t);
        var goetia = g.AddComponent<GoetiaComponent>();
        goetia.objectId = goetia.prefabName = name;
        goetia.isPossessible = true;
        g.GetComponent<MouseComponent>().pointerName = "cursor_possess";
        Sprite("ObjSprite", g.transform, Color.white);
        Sprite("Glow", g.transform, Color.clear);
        var p = g.AddComponent<PosessibleComponent>();
        p.materialSound = PosessibleComponent.ObjectMaterialSound.Metal;
        return g;
    }
}
