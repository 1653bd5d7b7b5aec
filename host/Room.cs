// Any level: one plain room with what GameSingleton and the level's scripts look up.
using System;
using System.Linq;
using Goetia;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The rooms joined by portals, in order: each one's right portal leads to the next, its left portal back.
    public static readonly string[] Route = { "00_01_depart", "00_03_facade", "01_01_hall" };
    // Every room (but the radio's, only the view) spans x -16..16 and y -7..7, larger than the view (about 17.8 × 10) on both axes.
    // The rooms of the cut scenes, sigils and the ending, in a row east of the music room.
    public static readonly string[] StoryRooms =
    {
        "01_02_vestibule", "01_02_ENTREE-MAISON", "01_05_cage-escalier", "01_11_NEXUS", "01_16_CHAMBRE-GABRIEL",
        "01_38_cabinet-of-curiosities", "02_01_foret", "02_04_jardin", "02_05_puits", "02_06_SACRISTIE", "02_08_rdc-tour",
        "02_08_TOUR-HAUT", "02_09_SOUS-SOL-TOUR", "02_10_TUNNEL", "02_11_caverne-cachee", "02_14_scierie", "02_14_TOUR-SOMMET",
        "02_15_TOMBEAU", "03_04_combles", "03_05_GRENIER", "03_07_chambre-chat", "03_10_salon-musique", "04_09_caverne",
        "04_12_salle-des-statues", "06_03_CRYPTE",
    };
    public static readonly Vector2 RoomMin = new Vector2(-16f, -7f), RoomMax = new Vector2(16f, 7f);

    static void Room(string level)
    {
        // The tower's summit, as its scene holds it, leaves the camera up and to the right, the view
        // past the room's top right corner: at the level's start GameSingleton's rebound pulls it in.
        Camera(level == "02_14_TOUR-SOMMET" ? new Vector3(12f, 5f, -10f) : new Vector3(0f, 0f, -10f));
        Obj("_controller", null, typeof(LevelInfo));
        Obj("bottomLeft").transform.position = RoomMin;
        Obj("topRight").transform.position = RoomMax;
        Obj("Stuff");
        var canvas = Obj("Canvas_UI", null, typeof(RectTransform), typeof(Canvas), typeof(DisplayTutoBox)).transform;
        // The pause menu waits off screen; GameSingleton finds it at load and brings it in on Escape.
        var menu = Ui("PanelMenu", canvas);
        menu.transform.localPosition = new Vector3(3225f, 156f, 0f);
        foreach (string name in new[] { "Resume", "BackToMenu", "Quit", "Codex", "Journal" })
            Ui(name, menu.transform, typeof(Image), typeof(Button)).GetComponent<Button>().interactable = name != "Codex" && name != "Journal";
        Fader(null);
        // The light that the stored brightness sets, as in the menu and the disclaimer.
        Obj("Light", null, typeof(Light), typeof(BrightnessController));

        var astar = Obj("AStar", null, typeof(AstarPath)).GetComponent<AstarPath>();
        var grid = (GridGraph)astar.astarData.AddGraph(typeof(GridGraph));
        grid.center = new Vector3(0f, 0f, -4f);
        grid.nodeSize = 0.25f;
        grid.width = (int)((RoomMax.x - RoomMin.x) / grid.nodeSize);
        grid.depth = (int)((RoomMax.y - RoomMin.y) / grid.nodeSize);
        grid.collision.mask = 0x1F000;

        // Two background layers: one moved by each scroll step, one placed by the camera's progress.
        var hills = Sprite("hills", null, Color.gray);
        hills.tag = "Parallax";
        var parallax = hills.AddComponent<ParallaxComponent>();
        parallax.speed = 1f;
        parallax.altHorizontale = parallax.altVerticale = 0.5f;
        var sky = Sprite("sky", null, Color.blue).AddComponent<CameraParallaxComponent>();
        sky.leftPosition = -4f;
        sky.rightPosition = 4f;

        // The bands are made once and then kept from room to room.
        if (UnityEngine.Object.FindObjectOfType<BlackBands>() == null)
        {
            var bands = Obj("BlackBands").AddComponent<BlackBands>();
            bands.leftBand = Sprite("leftBand", bands.transform, Color.black);
            bands.rightBand = Sprite("rightBand", bands.transform, Color.black);
            bands.leftBand.transform.localScale = bands.rightBand.transform.localScale = new Vector3(10f, 20f, 1f);
        }

        Chain(level, Route);
        Chain(level, new[] { MusicRoom }.Concat(StoryRooms).ToArray());
        ExploreRoom(level);

        RoomObjects(level); RoomEnigmas(level); RoomMiniGames(level); RoomJournal(level); RoomCutScenes(level); RoomSound(level);
    }

    // A portal on the left (side -1) or right (side 1) edge, and in this room the start point of
    // the ghost coming back through the next room's portal on the other side.
    // Rooms in a row, west to east: in this level, the portals to its neighbours in the row.
    static void Chain(string level, string[] rooms)
    {
        int at = Array.IndexOf(rooms, level);
        if (at > 0) Portal(level, "portalLeft", rooms[at - 1], -1f);
        if (at >= 0 && at < rooms.Length - 1) Portal(level, "portalRight", rooms[at + 1], 1f);
    }

    static void Portal(string level, string name, string next, float side)
    {
        var portal = Obj(name, null, typeof(BoxCollider2D), typeof(MouseComponent), typeof(PortalComponent));
        portal.tag = "Portal";
        portal.transform.position = new Vector3(side * (RoomMax.x - 1f), 0f, 0f);
        portal.GetComponent<BoxCollider2D>().size = new Vector2(2f, 6f);
        var mouse = portal.GetComponent<MouseComponent>();
        mouse.activeMenu = false;
        mouse.pointerName = side < 0 ? "cursor_left" : "cursor_right";
        portal.GetComponent<PortalComponent>().nextLevel = next;

        var start = Obj(next + "-" + (side < 0 ? "portalRight" : "portalLeft"));
        start.transform.position = new Vector3(side * (RoomMax.x - 3f), 0f, -10f);
        Obj("ghostiePosition", start.transform).transform.position = new Vector3(side * (RoomMax.x - 3f), 0f, -4f);
    }

    // What each part of the game adds to a room, in its own file.
    static partial void RoomObjects(string level);
    static partial void RoomEnigmas(string level);
    static partial void RoomMiniGames(string level);
    static partial void RoomJournal(string level);
    static partial void RoomCutScenes(string level);
    static partial void RoomSound(string level);
}
