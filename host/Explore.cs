// Exploring a level: the ghost prefab, the fog prefab and the Reload scene (back to the menu).
using Goetia;
using Pathfinding;
using UnityEngine;

public static partial class Scenes
{
    // A room with a pen east of its centre, closed on all sides: no path leads in from outside.
    public const string PenRoom = "00_02_enclos";

    static partial void InstallExplore()
    {
        Engine.SceneBuilders["Reload"] = () =>
        {
            Camera(new Vector3(0f, 0f, -10f));
            Obj("reload", null, typeof(ReloadGame));
        };
        Resources.RegisterPrefab("Prefabs/graphic/ghostie", Ghostie);
        Resources.RegisterPrefab("Prefabs/graphic/stuff/Amphora", () => Origin(Stuff<PosessibleComponent>("Amphora", Vector3.zero, null), Route[Route.Length - 1]));
        Resources.RegisterPrefab("Prefabs/graphic/nature/fog", () =>
        {
            var fog = Obj("fog", null, typeof(ParticleEmitter), typeof(ParticleRenderer));
            fog.tag = "Fog";
            return fog;
        });
    }

    // The other ways out of the route's last room, to the first room: a hatch to use and an amphora
    // that takes the ghost along once possessed. The first room holds their start points.
    static void ExploreRoom(string level)
    {
        if (level == Route[Route.Length - 1])
        {
            var stuff = GameObject.Find("Stuff").transform;
            var hatch = Clickable<ActionChangeZoneComponent>("Hatch", new Vector3(-4f, -3f, 0f), stuff);
            hatch.nextLevel = Route[0];
            hatch.from = "Hatch";
            hatch.idMessWrongObject = "hatch_wrong";
            var amphora = Stuff<PosessibleComponent>("Amphora", new Vector3(4f, -3f, 0f), stuff).AddComponent<TeleportPlayerWhenPosses>();
            amphora.levelToTp = Route[0];
        }
        else if (level == Route[0])
        {
            foreach (var (way, x) in new[] { ("Hatch", -6f), ("Amphora", 6f) })
            {
                var start = Obj(Route[Route.Length - 1] + "-" + way);
                start.transform.position = new Vector3(x, -2f, -10f);
                Obj("ghostiePosition", start.transform).transform.position = new Vector3(x, -2f, -4f);
            }
        }
        else if (level == PenRoom)
        {
            // Walls on layer 12, in the grid's mask, around x 3.5..6.5, y -1.5..1.5.
            foreach (var (x, y, w, h) in new[] { (5f, 1.75f, 4f, 0.5f), (5f, -1.75f, 4f, 0.5f), (3.25f, 0f, 0.5f, 4f), (6.75f, 0f, 0.5f, 4f) })
            {
                var wall = Obj("penWall", null, typeof(BoxCollider2D));
                wall.layer = 12;
                wall.transform.position = new Vector3(x, y, 0f);
                wall.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
            }
        }
    }

    // The ghost: it follows the mouse along Seeker paths (GhostieComponent), carries what it
    // possesses, and its sprite child is what trigger zones react to. Layer 2 keeps its colliders
    // from catching the mouse.
    static GameObject Ghostie()
    {
        var g = Obj("ghostie", null, typeof(ParticleSystem), typeof(Rigidbody2D), typeof(Seeker), typeof(AudioSource),
            typeof(PossessorComponent), typeof(CharacterSoundComponent), typeof(GhostieComponent));
        g.tag = "Player";
        g.layer = 2;
        g.GetComponent<Rigidbody2D>().isKinematic = true;
        g.GetComponent<GhostieComponent>().dureeDeplacement = 20f;
        var sound = g.GetComponent<CharacterSoundComponent>();
        sound.speachs = new[] { "ghost_speech" };
        sound.laughs = new[] { "ghost_laugh" };
        sound.angers = new[] { "ghost_angry" };
        sound.possess = new[] { "ghost_possess" };
        sound.unpossess = new[] { "ghost_unpossess" };
        sound.passingThroughs = new[] { "ghost_passing" };
        sound.passingThroughsPaper = new[] { "ghost_passing_paper" };
        var normal = Sprite("normal", g.transform, Color.white);
        normal.tag = "PlayerSprite";
        normal.layer = 2;
        var body = normal.AddComponent<CircleCollider2D>();
        body.isTrigger = true;
        body.radius = 0.4f;
        return g;
    }
}
