/*
 * Drives whole levels through the harness this class inherits. Most tests start or continue a
 * game, move the virtual pointer or press keys, let frames pass, and then check the ghost's
 * position, the camera, the loaded scene or the save file. The static helpers look up the tagged
 * player and the main camera on every call, so they keep working after a level change. MouseAt and
 * ClickPortal turn world points into screen points through the camera as it stands at that moment.
 * Those screen points then stay fixed while the camera scrolls.
 */
using System.IO;
using System.Linq;
using Goetia;
using UnityEngine;
using Xunit;

// Exploring a level from a new game: ghost movement, camera, portals, pause menu.
public class ExploreTests : Game
{
    /// <summary>
    /// Found by the Player tag on every access, so it returns whatever object carries the tag in
    /// the current scene, including after a level load.
    /// </summary>
    static GameObject Ghost { get { return GameObject.FindWithTag("Player"); } }
    static Vector3 Cam { get { return Camera.main.transform.position; } }
    /// <summary>
    /// Half the visible world width of the orthographic main camera: orthographicSize is half the
    /// height, and multiplying by the width/height aspect gives half the width. For example, size 5
    /// at aspect 16/9 gives about 8.89, so the view's right edge is Cam.x + 8.89.
    /// </summary>
    static float HalfWidth { get { return Camera.main.orthographicSize * Camera.main.aspect; } }

    /// <summary>
    /// The per-user save path the game is expected to write: the persistent data path joined with
    /// the user name and a fixed suffix. Tests read it back through a fresh GameDataManager.
    /// </summary>
    static string SaveFile { get { return Path.Combine(Application.persistentDataPath, SteamDRM.getUserName() + "_saveFile.json"); } }

    static void MouseAt(float x, float y)
    {
        // Converts a world point at z 0 to pixels with the current camera and moves the pointer
        // there without clicking. If the camera scrolls afterwards, the same pixels lie over a
        // different world point.
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        Scenes.Mouse(s.x, s.y);
    }

    // Steps until the ghost is near (x, y), the farthest it strayed from the line at height y is given back.
    static bool GhostReaches(float x, float y, out float maxY)
    {
        float m = 0f;
        // Each time Until evaluates the condition, it first folds the current vertical offset from
        // y into m, so m ends as the largest offset seen on the whole trip. Arrival means coming
        // within 0.4 units of (x, y), with 8 as the limit passed to Until.
        bool ok = Until(() => { m = Mathf.Max(m, Mathf.Abs(Ghost.transform.position.y - y)); return Vector2.Distance(Ghost.transform.position, new Vector2(x, y)) < 0.4f; }, 8f);
        // maxY is set even when the ghost never arrives, holding the largest offset seen before
        // Until gave up.
        maxY = m;
        return ok;
    }

    [Fact]
    public void TheGhostGoesAroundAWallUntilItsEnigmaOpensItThenBobs()
    {
        NewGame();
        Assert.Equal("00_01_depart", GameSingleton.Instance.CurrentLevelName);
        // Puts the ghost at the left end of the horizontal line that the trip to (4, 0) later
        // crosses.
        MouseAt(-4f, 0f);
        Assert.True(GhostReaches(-4f, 0f, out _));

        // A wall 1 wide and 6 tall on layer 12, tied through its ChangeSpriteComponent to the
        // enigma 00_01_depart_E01.
        var wall = Scenes.Obj("wall", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ChangeSpriteComponent));
        wall.layer = 12;
        wall.GetComponent<BoxCollider2D>().size = new Vector2(1f, 6f);
        wall.GetComponent<ChangeSpriteComponent>().enigmaName = "00_01_depart_E01";
        // Rescans the graph so the new collider counts before the next path is asked for.
        AstarPath.active.Scan();
        MouseAt(4f, 0f);
        Assert.True(GhostReaches(4f, 0f, out float around));
        // Reaching (4, 0) while straying more than 2.5 from y 0 shows a detour around the
        // 6-unit-tall collider instead of a straight crossing.
        Assert.True(around > 2.5f, "went around, up to |y| " + around);

        // Solving the enigma must move the wall to layer 0 within two frames. No Scan follows
        // here, so the straight return checked below has to come from the game's own reaction to
        // the change.
        GameSingleton.Instance.GameDataManager.UpdateEnigma("00_01_depart_E01");
        Frames(2);
        Assert.Equal(0, wall.layer);
        MouseAt(-4f, 0f);
        Assert.True(GhostReaches(-4f, 0f, out float through));
        Assert.True(through < 0.5f, "went straight, up to |y| " + through);

        Frames(50);
        // After 50 settling frames, 200 single steps sample the idle ghost's height. The spread
        // between highest and lowest must lie from 0.2 to 0.4, so it bobs, but only a little.
        var ys = Enumerable.Range(0, 200).Select(i => { Engine.Step(); return Ghost.transform.position.y; }).ToList();
        Assert.InRange(ys.Max() - ys.Min(), 0.2f, 0.4f);
        Assert.Empty(Engine.Errors);
    }

    // The kitchen's wall is always in the grid's mask, its barrier's layer 8 only while the ghost carries something.
    [Fact]
    public void TheGhostGoesAroundTheKitchensWallAndCarryingACrateItsBarrierUntilItsEnigmaLiftsIt()
    {
        NewGame("01_05_cuisine");
        // Asks the Seeker directly for a path across the kitchen at z -4. A point more than 0.5
        // off y 0 shows the wall is in the graph before anything is carried.
        var path = Ghost.GetComponent<Pathfinding.Seeker>().StartPath(new Vector3(6f, 0f, -4f), new Vector3(10f, 0f, -4f), null).vectorPath;
        Assert.Contains(path, p => Mathf.Abs(p.y) > 0.5f);
        // The crate is fetched from the cellier and brought back, since the barrier is on layer 8
        // only while something is possessed.
        GameSingleton.Instance.GoToLevel("01_08_cellier");
        Assert.True(Until(() => Application.loadedLevelName == "01_08_cellier", 5f));
        Frames(5);
        Choose("Crate", "Posses");
        // Waits until possession has settled, with Possessed set and Utils.callersObject emptied,
        // before leaving the room.
        Assert.True(Until(() => Possessed != null && Utils.callersObject.Count == 0, 5f));
        GameSingleton.Instance.GoToLevel("01_05_cuisine");
        Assert.True(Until(() => Application.loadedLevelName == "01_05_cuisine", 5f));
        Frames(5);
        Assert.Equal("Crate", Possessed.name);
        MouseAt(0f, -1f);
        Assert.True(GhostReaches(0f, -1f, out _));
        MouseAt(6f, -1f);
        Assert.True(GhostReaches(6f, -1f, out float around));
        // Straying over 0.9 from y -1 on the way to (6, -1) is the detour around the barrier.
        Assert.True(around > 0.9f, "went around, up to " + around);

        // Solving the kitchen enigma through its Action choice must drop the barrier to layer 0
        // within 5. After that, the trip back to (0, -1) must stay within 0.5 of the line.
        Choose("01_05_cuisine_E01", "Action");
        var barrier = GameObject.Find("Barrier");
        Assert.True(Until(() => barrier.layer == 0, 5f));
        MouseAt(6f, -1f);
        Assert.True(GhostReaches(6f, -1f, out _));
        MouseAt(0f, -1f);
        Assert.True(GhostReaches(0f, -1f, out float through));
        Assert.True(through < 0.5f, "went straight, up to " + through);
        Assert.Empty(Engine.Errors);
    }

    // The ghost's first path, from the room's centre into the closed pen, fails; once the mouse
    // points outside the pen, the ghost follows it.
    [Fact]
    public void TheGhostWhoseFirstPathFailsFollowsTheMouseOutsideThePen()
    {
        NewGame();
        // The pointer is set while still in the first level, so the pen room opens with it already
        // placed.
        MouseAt(5f, 0f);
        GameSingleton.Instance.GoToLevel(Scenes.PenRoom);
        Assert.True(Until(() => Application.loadedLevelName == Scenes.PenRoom, 5f));
        Frames(10);
        // The ghost must still be within 0.5 of the room centre, not having moved on the path that
        // failed.
        Assert.True(Vector2.Distance(Ghost.transform.position, Vector2.zero) < 0.5f);
        MouseAt(-4f, 0f);
        Assert.True(GhostReaches(-4f, 0f, out _));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APathGoesAroundABlockedCellOnlyOnALayerInTheMask()
    {
        NewGame();
        // A 0.2 by 0.2 collider centred at (0.125, 0.125), at the same height as the straight
        // segment from from to to.
        var block = Scenes.Obj("block", null, typeof(BoxCollider2D));
        block.transform.position = new Vector3(0.125f, 0.125f, 0f);
        block.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        block.layer = 8;
        var seeker = Ghost.GetComponent<Pathfinding.Seeker>();
        Vector3 from = new Vector3(-0.625f, 0.125f, -4f), to = new Vector3(0.875f, 0.125f, -4f);
        AstarPath.active.Scan();
        // On layer 8 the block must not touch the graph: every path point stays at y 0.125 to
        // three decimals.
        Assert.All(seeker.StartPath(from, to, null).vectorPath, p => Assert.Equal(0.125f, p.y, 3));

        // Moved to layer 13 and rescanned, the block must bend the path. No point may come within
        // 0.15 of its centre, the last point must be exactly to, and the path must have 7 points
        // in all.
        block.layer = 13;
        AstarPath.active.Scan();
        var path = seeker.StartPath(from, to, null).vectorPath;
        Assert.DoesNotContain(path, p => Vector2.Distance(p, block.transform.position) < 0.15f);
        Assert.Equal(to, path.Last());
        Assert.Equal(7, path.Count);
    }

    [Fact]
    public void EdgeScrollingStopsAtTheRoomBoundsAndMovesTheBackgroundLayers()
    {
        NewGame();
        var hills = GameObject.Find("hills").transform;
        var sky = GameObject.Find("sky").transform;
        float maxRight = 0f, maxTop = 0f;
        // With the pointer 5 pixels in from the top-right corner, the view scrolls right and up.
        // Across 300 steps the largest right and top view edges are kept, and their equality with
        // RoomMax to two decimals shows the view reached the bound without passing it.
        Input.SetMousePosition(new Vector3(Screen.width - 5f, Screen.height - 5f, 0f));
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            maxRight = Mathf.Max(maxRight, Cam.x + HalfWidth);
            maxTop = Mathf.Max(maxTop, Cam.y + Camera.main.orthographicSize);
        }
        Assert.Equal(Scenes.RoomMax.x, maxRight, 2);
        Assert.Equal(Scenes.RoomMax.y, maxTop, 2);
        // At rest the camera's x is RoomMax.x - HalfWidth. The hills sit at half the camera's x,
        // lagging by at most 0.2, and the sky sits at 4 on this side and at -4 on the left.
        Assert.Equal(Scenes.RoomMax.x - HalfWidth, Cam.x, 2);
        Assert.InRange(hills.position.x, Cam.x * 0.5f - 0.2f, Cam.x * 0.5f);
        Assert.Equal(4f, sky.position.x, 3);
        Assert.Equal(Cam.y, GameObject.Find("leftBand").transform.position.y, 3);

        // With the pointer 2 pixels from the left edge at mid-height, the view scrolls left only,
        // ending at RoomMin.x + HalfWidth.
        Input.SetMousePosition(new Vector3(2f, Screen.height / 2f, 0f));
        Frames(300);
        Assert.Equal(Scenes.RoomMin.x + HalfWidth, Cam.x, 2);
        Assert.Equal(-4f, sky.position.x, 3);
    }

    // A camera that follows its target stops short of the markers and follows it again when it comes back.
    [Fact]
    public void ACameraFollowingItsTargetToABorderFollowsItBackAgain()
    {
        // Built with no game loaded: a camera at z -10, markers named topRight at (16, 7) and
        // bottomLeft at (-16, -7), and a target.
        var cam = Scenes.Camera(new Vector3(0f, 0f, -10f));
        Scenes.Obj("topRight").transform.position = new Vector3(16f, 7f, 0f);
        Scenes.Obj("bottomLeft").transform.position = new Vector3(-16f, -7f, 0f);
        var target = Scenes.Obj("Target");
        cam.AddComponent<CameraFollowTarget>().objectToFollow = target;
        Frames(1);
        // 100 moves of 0.3 carry the target to x 30, far past the marker, yet the view's right
        // edge must end between 15 and 16.
        for (int i = 0; i < 100; i++) { target.transform.position += Vector3.right * 0.3f; Frames(1); }
        Assert.InRange(Cam.x + HalfWidth, 15f, 16f);
        // Brought back inside to x 1, the target must have the camera exactly on it again after a
        // single frame.
        target.transform.position = new Vector3(1f, 0f, 0f);
        Frames(1);
        Assert.Equal(1f, Cam.x);
    }

    [Fact]
    public void ARoomThatRestrainsScrollingKeepsTheCameraNearItsStart()
    {
        NewGame();
        // With maxDistance 2 and the pointer at the right edge at mid-height, 300 frames of
        // scrolling must leave the camera at x 2 and y 0.
        Scenes.Obj("restrain").AddComponent<RestrainScrolling>().maxDistance = 2f;
        Input.SetMousePosition(new Vector3(Screen.width - 5f, Screen.height / 2f, 0f));
        Frames(300);
        Assert.Equal(2f, Cam.x, 3);
        Assert.Equal(0f, Cam.y, 3);
    }

    [Fact]
    public void AGameContinuedWithTheViewPastTheBoundsStartsWithTheCameraPulledBackIn()
    {
        // The pointer is centred first, so no edge scrolling moves the camera and the checks see
        // only the starting placement, pulled in to the top-right bound.
        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        Continue("02_14_TOUR-SOMMET");
        Assert.Equal(Scenes.RoomMax.x - HalfWidth, Cam.x, 3);
        Assert.Equal(Scenes.RoomMax.y - Camera.main.orthographicSize, Cam.y, 3);
    }

    // Scrolls to the room's edge on that side (-1 left, 1 right), then clicks the portal there.
    static void ClickPortal(float side)
    {
        // Scrolls with the pointer 2 pixels from the chosen edge until the camera x is within 0.01
        // of side × (RoomMax.x - HalfWidth), so on the left the room must be symmetric about x 0
        // to finish. It then clicks one unit inside the edge; for example, RoomMax.x 16 and
        // HalfWidth 8.89 give camera x 7.11 and a click at x 15.
        Input.SetMousePosition(new Vector3(side < 0 ? 2f : Screen.width - 2f, Screen.height / 2f, 0f));
        Assert.True(Until(() => Mathf.Abs(Cam.x - side * (Scenes.RoomMax.x - HalfWidth)) < 0.01f, 10f));
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(side * (Scenes.RoomMax.x - 1f), 0f, 0f));
        Scenes.Click(s.x, s.y);
    }

    [Fact]
    public void APortalTakesTheGhostToTheNextRoomAndTheSaveRecordsIt()
    {
        NewGame();
        ClickPortal(1f);
        float ghostX = 0f, fade = 0f;
        // Until stops once the level name changes. Until then, each evaluation records the ghost's
        // x and the Fader's alpha, so both hold the last values seen in the old level.
        Assert.True(Until(() =>
        {
            if (Application.loadedLevelName != "00_01_depart") return true;
            ghostX = Ghost.transform.position.x;
            fade = GameObject.FindWithTag("Fader").GetComponent<SpriteRenderer>().color.a;
            return false;
        }, 5f));
        Assert.Equal("00_03_facade", Application.loadedLevelName);
        // The ghost must have walked out past RoomMax.x - 1, and the screen must have faded almost
        // fully before the switch.
        Assert.True(ghostX > Scenes.RoomMax.x - 1f, "the ghost went out to x " + ghostX);
        Assert.True(fade > 0.95f, "faded to " + fade);
        // Arrival in the facade puts the ghost at (-13, 0, -4), the camera at the left bound, and
        // leftBand 5 units left of RoomMin.x.
        Assert.Equal(new Vector3(-13f, 0f, -4f), Ghost.transform.position);
        Assert.Equal(new Vector3(Scenes.RoomMin.x + HalfWidth, 0f, -10f), Cam);
        Assert.Equal(Scenes.RoomMin.x - 5f, GameObject.Find("leftBand").transform.position.x, 3);
        // Ghost control is off right after arrival and back on within 30 frames.
        Assert.False(Ghost.GetComponent<GhostieComponent>().enabled);
        Frames(30);
        Assert.True(Ghost.GetComponent<GhostieComponent>().enabled);

        // A fresh GameDataManager reads the file on disk. LoadGame returns the saved level, and
        // rooms must list both visited rooms in visit order.
        var save = new GameDataManager(SaveFile, false);
        Assert.Equal("00_03_facade", save.LoadGame());
        Assert.Equal(new[] { "00_01_depart", "00_03_facade" }, save.rooms);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStartPointIsTheOneOfThePortalComeThrough()
    {
        NewGame("00_03_facade");
        ClickPortal(-1f);
        Assert.True(Until(() => Application.loadedLevelName == "00_01_depart", 5f));
        // Coming back through the left portal places the ghost at (13, 0, -4) with the camera at
        // the right bound. A plain GoToLevel with no portal uses (0, 0, -4) instead.
        Assert.Equal(new Vector3(13f, 0f, -4f), Ghost.transform.position);
        Assert.Equal(Scenes.RoomMax.x - HalfWidth, Cam.x, 3);

        GameSingleton.Instance.GoToLevel("00_03_facade");
        Assert.True(Until(() => Application.loadedLevelName == "00_03_facade", 5f));
        Assert.Equal(new Vector3(0f, 0f, -4f), Ghost.transform.position);
    }

    [Fact]
    public void AClickOnTheKitchensOpenDoorLeadsOn()
    {
        // Continues with the kitchen enigma already solved. The click on DoorPortal must reach the
        // corridor within 8 without MenuComponent.Created becoming true.
        Continue("01_05_cuisine", "01_05_cuisine_E01");
        ClickOn(GameObject.Find("DoorPortal"));
        Assert.True(Until(() => Application.loadedLevelName == "01_05_couloir", 8f));
        Assert.False(MenuComponent.Created);
    }

    [Fact]
    public void AHatchAndAPossessedAmphoraLeadToTheirStartPoints()
    {
        NewGame("01_01_hall");
        Choose("Hatch", "Action");
        Assert.True(Until(() => Application.loadedLevelName == "00_01_depart", 5f));
        // Each exit has its own arrival point in 00_01_depart: the hatch's at (-6, -2, -4), and
        // the amphora's at (6, -2, -4).
        Assert.Equal(new Vector3(-6f, -2f, -4f), Ghost.transform.position);

        GameSingleton.Instance.GoToLevel("01_01_hall");
        Assert.True(Until(() => Application.loadedLevelName == "01_01_hall", 5f));
        Frames(30);
        Choose("Amphora", "Posses");
        Assert.True(Until(() => Application.loadedLevelName == "00_01_depart", 8f));
        Frames(2);
        Assert.Equal(new Vector3(6f, -2f, -4f), Ghost.transform.position);
        // The amphora must still be possessed after the level change.
        Assert.Equal("Amphora", Ghost.GetComponent<PossessorComponent>().Possessed.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EscapeOpensThePauseMenuWhichResumesOrGoesBackToTheMenu()
    {
        NewGame();
        var menu = GameObject.Find("PanelMenu");
        var ghost = Ghost.GetComponent<GhostieComponent>();
        // Escape opens PanelMenu at its local origin and sets the ghost's disabled flag; Resume
        // closes the menu and clears the flag.
        Scenes.Key(KeyCode.Escape);
        Frames(10);
        Assert.True(menu.activeSelf);
        Assert.Equal(Vector3.zero, menu.transform.localPosition);
        Assert.True(ghost.disabled);
        Assert.True(Scenes.Button("Resume"));
        Assert.False(menu.activeSelf);
        Assert.False(ghost.disabled);

        Frames(10);
        // The first Escape here reopens the menu and the second closes it again; the third reopens
        // it for BackToMenu.
        Scenes.Key(KeyCode.Escape);
        Frames(10);
        Scenes.Key(KeyCode.Escape);
        Assert.False(menu.activeSelf);
        Frames(10);
        Scenes.Key(KeyCode.Escape);
        Frames(10);
        Assert.True(Scenes.Button("BackToMenu"));
        // Back in the menu, LevelHelper must be gone and a save file must exist.
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 5f));
        Assert.Null(GameObject.Find("LevelHelper"));
        Assert.True(File.Exists(SaveFile));
    }

    [Fact]
    public void QuitFromThePauseMenuSavesAndEndsTheProgram()
    {
        NewGame();
        Scenes.Key(KeyCode.Escape);
        Frames(10);
        Assert.True(Scenes.Button("Quit"));
        // Quit must request the program's end and leave a save that names the first level.
        Assert.True(Engine.QuitRequested);
        var save = new GameDataManager(SaveFile, false);
        Assert.Equal("00_01_depart", save.LoadGame());
    }
}
