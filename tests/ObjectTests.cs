/*
 * Checks how room objects respond to the player: cursor hover, the action bar, Ctrl markers,
 * instant and chained messages, and tutorials recorded as cut scenes. It also covers possession,
 * carrying and dropping, portals, powers loaded from a save, vision-revealed sprites, objects
 * refused without strong soul, the stuck branch, and how the look message is chosen. Most tests
 * start a new game or continue one in a named room. They act through helpers that turn world
 * positions into screen clicks and pointer moves. The shared Ghost, Said and BoxText properties
 * are read again on each use, so they follow the current level and message box.
 */
using System.Linq;
using Goetia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectTests : Game
{
    /// <summary>
    /// Looked up on every use, so after a level load it returns the ghost of the new scene.
    /// </summary>
    static GhostieComponent Ghost { get { return GameObject.FindWithTag("Player").GetComponent<GhostieComponent>(); } }
    /// <summary>
    /// Takes the second item of the localization lookup, the text the box is compared against.
    /// </summary>
    static string Said(string id) { return Localization.GetTextFromKey(id).Second; }
    /// <summary>
    /// Reads the Label child of the current message box. It throws when no box is shown.
    /// </summary>
    static string BoxText { get { return Box.transform.Find("Label").GetComponent<Text>().text; } }

    static Vector3 At(GameObject g) { return Camera.main.WorldToScreenPoint(g.transform.position); }
    static void Click(Vector3 p) { Scenes.Click(p.x, p.y); }
    /// <summary>
    /// Converts a world point at z 0 to the screen and moves the pointer there without clicking.
    /// </summary>
    static void Point(float x, float y) { var p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f)); Scenes.Mouse(p.x, p.y); }

    [Fact]
    public void HoverSetsTheCursorAndAClickOpensTheActionBarWithWhatTheObjectAllows()
    {
        NewGame("01_09_remise");
        var lantern = At(GameObject.Find("Lantern"));
        Scenes.Mouse(lantern.x, lantern.y);
        // The lantern shows the possess cursor. Moving 200 pixels up gives back the normal cursor.
        Assert.Equal("cursor_possess", Cursor.texture.name);
        Scenes.Mouse(lantern.x, lantern.y + 200f);
        Assert.Equal("cursor_normal", Cursor.texture.name);

        Click(lantern);
        var bar = MenuComponent.Instance;
        Assert.True(bar.gameObject.activeInHierarchy);
        // For the lantern, Posses and Look are enabled and Action is not.
        Assert.Equal(new[] { true, false, true }, new[] { "Posses", "Action", "Look" }.Select(b => bar.transform.Find(b).GetComponent<MenuButtonComponent>().interactable));
        Assert.True(Ghost.disabled);
        Frames(10);
        // Moving 300 pixels away closes the bar and frees the ghost again.
        Scenes.Mouse(lantern.x, lantern.y + 300f);
        Assert.False(bar.gameObject.activeInHierarchy);
        Assert.False(Ghost.disabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HoldingCtrlMarksTheObjectsThatCanBeUsed()
    {
        NewGame("01_09_remise");
        // No marker is shown until Ctrl is held.
        Assert.DoesNotContain(Object.FindObjectsOfType<LinkTwoObjects>(), m => m.GetComponent<SpriteRenderer>().enabled);
        Input.SetKey(KeyCode.LeftControl, true);
        Frames(2);
        var shown = Object.FindObjectsOfType<LinkTwoObjects>().Where(m => m.GetComponent<SpriteRenderer>().enabled).ToList();
        // The Note marker is placed at (-4, -2, -8). Objects linked to a portal get no marker
        // shown.
        Assert.Contains(shown, m => m.link.name == "Note" && m.transform.position == new Vector3(-4f, -2f, -8f));
        Assert.Contains(shown, m => m.link.name == "Lantern");
        Assert.DoesNotContain(shown, m => m.link.GetComponent<PortalComponent>() != null);
        Input.SetKey(KeyCode.LeftControl, false);
        Frames(2);
        Assert.DoesNotContain(Object.FindObjectsOfType<LinkTwoObjects>(), m => m.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void AnInstantMessageObjectShowsItsMessageOnAClick()
    {
        NewGame("01_09_remise");
        ClickOn(GameObject.Find("Note"));
        Assert.Equal(Said("01_09_remise_note"), BoxText);
        // An instant message opens no action bar.
        Assert.False(MenuComponent.Active);
    }

    [Fact]
    public void LookShowsTheMessageInTheSpeakersBoxAndHoldsTheGhostUntilAClick()
    {
        // Set before the new game, so the message box is expected to use size 18.
        PlayerPrefs.SetInt("FontSize", 18);
        NewGame("01_09_remise");
        Choose("Painting", "Look");
        Assert.Equal(Said("01_09_remise_painting"), BoxText);
        Assert.Equal(18, Box.transform.Find("Label").GetComponent<Text>().fontSize);
        Assert.NotNull(Box.GetComponent<Image>().sprite);
        // Looking at the painting uses the Abigail text box sprite.
        Assert.Equal(GlobalSettings.Instance.abigailTextBox, Box.GetComponent<Image>().sprite);
        Assert.True(Ghost.disabled);
        Dismiss();
        Assert.Null(Box);
        Assert.False(Ghost.disabled);
    }

    [Fact]
    public void AMultiMessageObjectChainsItsLinesThenItsTutorialIsRecorded()
    {
        NewGame("01_09_remise");
        Choose("01_09_remise_E05", "Look");
        Frames(2);
        Assert.Equal(Said("01_09_remise_diary1"), BoxText);
        Assert.True(Ghost.disabled);
        Dismiss();
        // Each dismiss moves to the next line. After the last line the box is gone and the
        // tutorial follows.
        Assert.Equal(Said("01_09_remise_diary2"), BoxText);
        Dismiss();
        Assert.Null(Box);
        Assert.False(Ghost.disabled);
        Assert.True(Until(() => GameObject.Find("TutoBox(Clone)") != null, 2f));
        Assert.Contains("tutoJournal", GameSingleton.Instance.GameDataManager.CutScenes);
    }

    [Fact]
    public void TheMapTutorialShowsOnceAndIsRecorded()
    {
        NewGame("01_09_remise");
        Point(-6f, 3f);
        // Pointing at (-6, 3) brings up the map tutorial and records cutsceneTutoMap.
        Assert.True(Until(() => GameObject.Find("TutoBox(Clone)") != null, 10f));
        Assert.Contains("cutsceneTutoMap", GameSingleton.Instance.GameDataManager.CutScenes);
        // Reloading the room with the map cut scene already recorded must not show TutoMap again.
        GameSingleton.Instance.GoToLevel("01_09_remise", true);
        Frames(3);
        Assert.Null(GameObject.Find("TutoMap"));
    }

    [Fact]
    public void APossessedObjectIsCarriedThenLeftWithARightClickAndSoundsOnTheFloor()
    {
        NewGame("01_09_remise");
        Choose("Lantern", "Posses");
        var lantern = GameObject.Find("Lantern");
        Assert.Equal(lantern, Possessed.gameObject);
        // While possessing, the ghost's x scale is 0. The first possession also brings the
        // possession tutorial.
        Assert.True(Until(() => Ghost.transform.localScale.x == 0f && GameObject.Find("TutoBox(Clone)") != null, 10f));
        Assert.Contains("tutoPosessible", GameSingleton.Instance.GameDataManager.CutScenes);

        Point(2f, -3.5f);
        Assert.True(Until(() => lantern.transform.position.y < -3.2f, 10f));
        // The carried lantern follows the ghost's position exactly.
        Assert.Equal(Ghost.transform.position, lantern.transform.position);
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => Possessed == null, 5f));
        Frames(2);
        // A right click lets go. The ghost returns to scale 1, the tutorial closes, and the
        // lantern plays Metal_WOOD where it lands.
        Assert.Equal(1f, Ghost.transform.localScale.x, 3);
        Assert.Null(GameObject.Find("TutoBox(Clone)"));
        Assert.Equal("Metal_WOOD", lantern.GetComponent<AudioSource>().clip.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACarriedObjectTiltsTheShortWayWhenItTurnsBack()
    {
        NewGame("01_09_remise");
        Choose("Lantern", "Posses");
        var lantern = GameObject.Find("Lantern");
        Assert.True(Until(() => Ghost.transform.localScale.x == 0f, 10f));
        // Moves the lantern to the right, then to the left, checking its tilt for 150 frames each
        // way.
        foreach (float x in new[] { 8f, -8f })
        {
            Point(x, -2f);
            for (int i = 0; i < 150; i++)
            {
                Frames(1);
                float z = lantern.transform.eulerAngles.z;
                // Euler angles wrap, so 314.5 is -45.5. The tilt must stay within about 45 degrees
                // either side, never swinging through the long way round.
                Assert.True(z <= 45.5f || z >= 314.5f, "tilted to " + z);
            }
        }
    }

    [Fact]
    public void AnObjectWithoutAGlowIsPossessedAndLeft()
    {
        NewGame("01_09_remise");
        // Built by hand with an ObjSprite child and no glow object, so possession must work
        // without one.
        var bucket = new GameObject("Bucket");
        bucket.transform.position = new Vector3(2f, -2f, 0f);
        bucket.AddComponent<SpriteRenderer>();
        bucket.AddComponent<BoxCollider2D>();
        bucket.AddComponent<Rigidbody2D>();
        bucket.AddComponent<GoetiaComponent>().objectId = "Bucket";
        new GameObject("ObjSprite").AddComponent<SpriteRenderer>().transform.SetParent(bucket.transform, false);
        var posessible = bucket.AddComponent<PosessibleComponent>();
        Frames(2);
        posessible.RunPosses();
        Assert.True(Until(() => Ghost.transform.localScale.x == 0f && Possessed == posessible, 10f));
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => Possessed == null, 5f));
        // Possessed at once, as when it is carried into a level, then let go at once.
        var possessor = GameObject.FindWithTag("Player").GetComponent<PossessorComponent>();
        // Possessing from the ghost takes effect at once, and so does letting go, with no frames
        // between them.
        posessible.Possessor = possessor;
        possessor.runPossesfromGhost("Bucket");
        Assert.Equal(posessible, Possessed);
        possessor.runUnpossesfromGhost("Bucket");
        Assert.Null(Possessed);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("01_09_remise", "Lantern", "00_01_depart")]
    [InlineData("01_08_cellier", "Candle", "03_12_ecurie")]
    public void ACarriedObjectGoesThroughAPortalWithTheGhost(string level, string thing, string next)
    {
        NewGame(level);
        Choose(thing, "Posses");
        Assert.True(Until(() => Ghost.transform.localScale.x == 0f, 10f));
        // Holding the pointer at the right edge for 300 frames carries the object to the right
        // portal before it is clicked.
        Scenes.Mouse(1900f, 540f);
        Frames(300);
        ClickOn(GameObject.Find("portalRight"));
        Assert.True(Until(() => Application.loadedLevelName == next, 10f));
        Frames(5);
        Assert.Equal(thing, Possessed.name);
        // After the level change, the same object is still possessed and sits on the ghost.
        Assert.Equal(Ghost.transform.position, Possessed.transform.position);
    }

    [Fact]
    public void PossessingTheChestCreatesAnObjectAndPossessesIt()
    {
        NewGame("01_09_remise");
        Choose("Chest", "Posses");
        // The chest is not possessed itself: a Candlestick clone is created at (-1, -1, 0) and
        // possessed instead.
        Assert.Equal("Candlestick(Clone)", Possessed.name);
        Assert.Equal(new Vector3(-1f, -1f, 0f), Possessed.transform.position);
    }

    [Fact]
    public void TakingThePowerGrantsVisionAndRecordsIt()
    {
        NewGame("01_09_remise");
        Choose("VisionOrb", "Posses");
        Frames(2);
        Assert.Equal(Said("01_09_remise_orb"), BoxText);
        Dismiss();
        Assert.True(Until(() => GameObject.Find("TutoBox(Clone)") != null, 10f));
        Assert.Equal(Said("tuto_vision"), GameObject.Find("TutoBox(Clone)/Label").GetComponent<Text>().text);
        Assert.True(Until(() => Ghost.vision, 1f));
        // Taking the orb records its enigma, and the orb is destroyed afterwards.
        Assert.Contains("01_09_remise_E01-S-", GameSingleton.Instance.GameDataManager.Enigmas);
        Assert.True(Until(() => GameObject.Find("VisionOrb") == null, 5f));
    }

    [Fact]
    public void PowersComeBackFromTheSaveAndShowWhatTheyReveal()
    {
        // Vision and passer come back from the listed enigmas. Strong soul stays off because its
        // enigma is not listed.
        Continue("01_09_remise", "01_09_remise_E01-S-", "03_17_CAVE_MAISON_E02-S-");
        Assert.True(Ghost.vision);
        Assert.True(Ghost.passer);
        Assert.False(Ghost.strongSoul);
        Assert.Null(GameObject.Find("VisionOrb"));
        Assert.True(Shown("Ferryman"));
        var sign = GameObject.Find("HiddenSign");
        // The hidden sign starts transparent. It fades in while the lantern is possessed, and its
        // collider is enabled.
        Assert.Equal(0f, sign.GetComponent<SpriteRenderer>().color.a);
        Choose("Lantern", "Posses");
        Assert.True(Until(() => sign.GetComponent<SpriteRenderer>().color.a >= 1f, 5f));
        Assert.True(sign.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void WhatVisionRevealsSwapsItsHitBoxOnceEachWay()
    {
        Continue("01_09_remise", "01_09_remise_E01-S-");
        var sign = GameObject.Find("HiddenSign");
        // box is the collider returned by GetComponent and visionBox the one added here. The test
        // expects them to swap when the sign appears and swap back when it fades.
        sign.GetComponent<showSpriteVisionComponent>().changeHitBox = true;
        var visionBox = sign.AddComponent<BoxCollider2D>();
        visionBox.enabled = false;
        var box = sign.GetComponent<Collider2D>();
        Choose("Lantern", "Posses");
        Assert.True(Until(() => sign.GetComponent<SpriteRenderer>().color.a >= 1f, 5f));
        Assert.False(box.enabled);
        Assert.True(visionBox.enabled);
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => sign.GetComponent<SpriteRenderer>().color.a <= 0f, 5f));
        Assert.True(box.enabled);
        Assert.False(visionBox.enabled);
    }

    [Fact]
    public void ABigObjectIsRefusedWithoutTheStrongSoul()
    {
        NewGame("02_17_CAVERNE-VEGETALE");
        foreach (string big in new[] { "Statue", "Branch" })
        {
            Choose(big, "Posses");
            Assert.Equal(big, Possessed.name);
            // Without strong soul, a big object is possessed and then released with its own
            // message. After the dismiss the ghost is not blocked.
            Assert.True(Until(() => Possessed == null && Box != null, 10f));
            Assert.Equal(Said("02_17_CAVERNE-VEGETALE_" + big.ToLower()), BoxText);
            Dismiss();
            Assert.False(Ghost.blockTranslate);
        }

        // With strong soul set directly, the statue stays possessed after 300 frames.
        Ghost.strongSoul = true;
        Choose("Statue", "Posses");
        Frames(300);
        Assert.Equal("Statue", Possessed.name);
    }

    [Fact]
    public void PullingTheStuckBranchFreesIt()
    {
        Continue("02_17_CAVERNE-VEGETALE", "02_17_CAVERNE-VEGETALE_E01-S-");
        Choose("Branch", "Posses");
        // A stuck branch stops the ghost's wandering. Pulling it towards (4, -3) solves E02 and
        // frees the ghost.
        Assert.True(Until(() => Ghost.disableWandering, 10f));
        Point(4f, -3f);
        Assert.True(Until(() => GameSingleton.Instance.GameDataManager.Enigmas.Contains("02_17_CAVERNE-VEGETALE_E02"), 5f));
        Assert.False(Ghost.disabled);
    }

    [Fact]
    public void ABranchLeftWhereItWasPlacedStaysStuck()
    {
        Continue("02_17_CAVERNE-VEGETALE", "02_17_CAVERNE-VEGETALE_E01-S-");
        var branch = GameObject.Find("Branch");
        // Placed with its x and y at its origin position, so letting go there must keep it
        // kinematic and leave E02 unsolved.
        branch.transform.position = new Vector3(3f, 0f, 0f);
        branch.GetComponent<PosessibleBranchComponent>().originPosition = new Vector3(3f, 0f, -4f);
        Choose("Branch", "Posses");
        Point(2.5f, 0f);
        Assert.True(Until(() => Ghost.disableWandering, 10f));
        Scenes.Key(KeyCode.Mouse1);
        Assert.True(Until(() => Possessed == null, 5f));
        Assert.DoesNotContain("02_17_CAVERNE-VEGETALE_E02", GameSingleton.Instance.GameDataManager.Enigmas);
        Assert.True(branch.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void TheLookMessageFollowsSolvedEnigmasAndThePossessedObject()
    {
        NewGame("01_09_remise");
        var painting = GameObject.Find("Painting").GetComponent<MessageBoxComponent>();
        var data = GameSingleton.Instance.GameDataManager;
        // Displays the painting's message, reads it, destroys the box and waits a frame so the
        // next call starts clean.
        string Shows() { painting.Display(); string t = BoxText; painting.destroyMessageBox(); Frames(1); return t; }

        Assert.Equal(Said("01_09_remise_painting"), Shows());
        data.UpdateEnigma("01_09_remise_E03");
        Assert.Equal(Said("01_09_remise_painting_E03"), Shows());
        data.UpdateEnigma("01_09_remise_E02");
        // Solving E02 after E03 keeps the E03 message. Possessing the lantern then switches it to
        // the lantern text.
        Assert.Equal(Said("01_09_remise_painting_E03"), Shows());
        GameObject.Find("Lantern").GetComponent<PosessibleComponent>().RunPosses();
        Assert.Equal(Said("01_09_remise_painting_lantern"), Shows());
        data.UpdateEnigma("01_09_remise_E04");
        Frames(1);
        // Solving E04 disables the painting's message box.
        Assert.True(painting.messageBoxDisabled);
    }

    [Fact]
    public void TheTextBeforePossessionShowsOnlyUntilAnObjectWithNoBlockingEnigmaIsPossessible()
    {
        NewGame("01_09_remise");
        var lantern = GameObject.Find("Lantern").GetComponent<MessageBoxComponent>();
        // With the lantern not yet possessible, the before-possession text is shown. Once it is
        // possessible, its usual lantern text is shown.
        lantern.textBeforePossesEnabled = "01_09_remise_painting";
        lantern.GetComponent<GoetiaComponent>().isPossessible = false;
        lantern.Display();
        Assert.Equal(Said("01_09_remise_painting"), BoxText);
        lantern.destroyMessageBox();
        Frames(1);

        lantern.GetComponent<GoetiaComponent>().isPossessible = true;
        lantern.Display();
        Assert.Equal(Said("01_09_remise_lantern"), BoxText);
    }
}
