/*
 * Plays each mini-game through the mouse and keys, from its start object to a solved enigma and
 * the mini-game closing, and checks its failure or leave-unsolved path where it has one. Open
 * starts the game in the mini-game's room and stores the mini-game object in the shared root
 * field. Screen, Piece, Click and Drag then find pieces and screen points relative to that root.
 * Solved reads the enigma list of the current game data, and Closes waits for root to be
 * destroyed. Each test must call Open before the other helpers, because they all read root.
 */
using System.Linq;
using Goetia;
using UnityEngine;
using Xunit;

// Each mini-game played from its start object in its room, with the mouse and keys, to its solved
// enigma and the mini-game closing; its failure path where it has one.
public class MiniGameTests : Game
{
    /// <summary>
    /// Set by Open and read by every other helper. Closes expects it to turn null, which is Unity's
    /// equality for a destroyed object, so a test that reopens a mini-game must call Open again to
    /// point it at the new instance.
    /// </summary>
    static GameObject root;

    // A new game in the mini-game's room, the game started from its object's action bar, until it is
    // fully shown.
    static T Open<T>(string name) where T : MiniGameComponent
    {
        // A new game starts only when another level is loaded. Reopening a mini-game within one
        // test therefore keeps its saved state, which the fuse, cave and tracing-layer tests
        // depend on.
        if (Application.loadedLevelName != Scenes.MiniGameRooms[name]) NewGame(Scenes.MiniGameRooms[name]);
        Choose(name + "_E", "Action");
        root = GameObject.Find(name);
        // The fade-in is complete once the root sprite's alpha reaches 1. One more frame lets the
        // mini-game finish setting up before the test reads its component.
        Assert.True(Until(() => root.GetComponent<SpriteRenderer>().color.a >= 1f, 3f));
        Frames(1);
        return root.GetComponent<T>();
    }

    // Screen pixel of a point of the mini-game (its own coordinates).
    static Vector3 Screen(float x, float y) { return Camera.main.WorldToScreenPoint(root.transform.TransformPoint(new Vector3(x, y, 0f))); }
    /// <summary>
    /// Uses the piece's world position, not the root-relative point that the other overload
    /// converts.
    /// </summary>
    static Vector3 Screen(string piece) { return Camera.main.WorldToScreenPoint(Piece(piece).transform.position); }
    /// <summary>
    /// The path is relative to the mini-game root, such as "board/key". A missing path leaves Find
    /// returning null, so the gameObject access throws.
    /// </summary>
    static GameObject Piece(string path) { return root.transform.Find(path).gameObject; }

    static void Click(params string[] pieces)
    {
        // Two frames after each click let the mini-game react before the next piece is pressed, so
        // the order of the pieces is kept.
        foreach (var piece in pieces) { var p = Screen(piece); Scenes.Click(p.x, p.y); Frames(2); }
    }

    // Presses the left button at one screen point, moves to the other over some frames, releases.
    static void Drag(Vector3 from, Vector3 to, int frames = 8)
    {
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        // The loop runs frames + 1 steps, so both end points are sent. With the default 8 steps,
        // the pointer goes through fractions 0, 1/8, …, 8/8 of the way, one engine step each.
        for (int i = 0; i <= frames; i++) { Input.SetMousePosition(Vector3.Lerp(from, to, i / (float)frames)); Engine.Step(); }
        Input.SetMouseButton(0, false);
        Frames(3);
    }
    static void Drag(string piece, float x, float y) { Drag(Screen(piece), Screen(x, y)); }

    /// <summary>
    /// Checks only the data manager's enigma list. It does not check whether the mini-game is still
    /// open.
    /// </summary>
    static bool Solved(string enigma) { return GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigma); }

    // The mini-game has faded out and gone, and the ghost is free again.
    static void Closes()
    {
        // Waits for the destroyed root. Checking that the ghost is enabled and that Engine.Errors
        // is empty also catches errors raised while closing.
        Assert.True(Until(() => root == null, 4f));
        Frames(2);
        Assert.False(GameObject.FindWithTag("Player").GetComponent<GhostieComponent>().disabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CodeOrderStartsAgainAfterAWrongOrderAndOpensInTheRightOne()
    {
        var game = Open<MiniGameCodeOrder>("codeOrder");
        // Gives the mini-game a new object carrying an EnigmaComponent, named codeOrder_journal.
        // The test then expects that enigma to be solved along with codeOrder_E.
        game.journalEnigmaAfterOpen = Scenes.Obj("codeOrder_journal", null, typeof(EnigmaComponent)).GetComponent<EnigmaComponent>();
        // A wrong order of all three buttons empties currentCode, and button D is switched off
        // with its off sprite. B, D, A is then the order that opens.
        Click("D", "B", "A");
        Assert.Equal("", game.currentCode);
        Assert.False(Piece("D").GetComponent<ButtonComponent>().isOn);
        Assert.Equal("D_off", Piece("D").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(Solved("codeOrder_E"));
        Click("B", "D", "A");
        Closes();
        Assert.True(Solved("codeOrder_E"));
        Assert.True(Solved("codeOrder_journal"));
    }

    [Fact]
    public void RotationDialCountsTurnsOfEachButtonPastAWrongOneAndEscapeLeavesItUnsolved()
    {
        Open<MiniGameCodeOrderRotation>("rotationDial");
        Click("L");
        // Escape after one turn closes the mini-game without solving it. The second Open needs no
        // new game because the room is already loaded.
        Scenes.Key(KeyCode.Escape);
        Closes();
        Assert.False(Solved("rotationDial_E"));
        Open<MiniGameCodeOrderRotation>("rotationDial");
        Click("R", "L", "L");
        // After R, L, L the dial sits at 30 degrees. The comparison holds to one decimal place.
        Assert.Equal(30f, Piece("dial").transform.eulerAngles.z, 1);
        Click("R");
        Closes();
        Assert.True(Solved("rotationDial_E"));
    }

    [Fact]
    public void SwitchesOpenWhenExactlyTheRightOnesAreOn()
    {
        Open<MiniGameCodeWithoutOrder>("switches");
        // Three switches on is not the answer. Turning 2 off again leaves 1 and 3 on, and that set
        // solves it.
        Click("1", "2", "3");
        Assert.False(Solved("switches_E"));
        Click("2");
        Closes();
        Assert.True(Solved("switches_E"));
    }

    [Fact]
    public void PianoPlaysItsNotesAndOpensOnTheLastThreeInOrder()
    {
        var game = Open<MiniGamePianoOrder>("piano");
        Click("C", "E", "D");
        // Notes build up in currentCode. The extra C that follows makes "CEDC", whose last three
        // notes, EDC, open the piano.
        Assert.Equal("CED", game.currentCode);
        // The pressed key's note plays from an AudioSource under its piece, with a clip named
        // after the note.
        Assert.Contains(Piece("D").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "D");
        Click("C");
        Closes();
        Assert.True(Solved("piano_E"));
    }

    [Fact]
    public void MusicBoxPlaysTheNotesInTheirSlotsAndOpensAfterTheRightTune()
    {
        var game = Open<MiniGameMusicBoxCOmponent>("musicBox");
        Click("03", "01", "02", "04", "play");
        // Slot 01 was clicked second, so its label shows 2.
        Assert.Equal("2", Piece("01").GetComponentInChildren<UnityEngine.UI.Text>().text);
        // The tune plays through to the slot holding the clip named 04. musicGo turns false when
        // it ends, and a wrong tune leaves the enigma unsolved.
        Assert.True(Until(() => game.musicGo && root.GetComponent<AudioSource>().clip.name == "04", 5f));
        Assert.True(Until(() => !game.musicGo, 3f));
        Assert.False(Solved("musicBox_E"));
        Click("02", "04", "04", "02", "play");
        Assert.True(Until(() => Solved("musicBox_E"), 6f));
        Closes();
    }

    [Fact]
    public void RadioTunedByTurningTheKnobUntilTheVoiceHoldsASecond()
    {
        NewGame(Scenes.MiniGameRooms["miniGameRadio"]);
        // Moves the pointer to the right edge and lets 100 frames pass before the mini-game is
        // opened.
        Scenes.Mouse(1910f, 540f);
        Frames(100);
        var game = Open<MiniGameRadio>("miniGameRadio");
        var voice = Piece("voice").GetComponent<AudioSource>();
        Assert.True(voice.isPlaying && Piece("noise").GetComponent<AudioSource>().isPlaying);
        Input.SetMousePosition(Screen(-2.05f, -1.05f));
        Input.SetMouseButton(0, true);
        // Drags the knob diagonally, 0.011 units per step on each axis, for at most 81 steps (0.88
        // units). The loop stops at the first frame isOk is set.
        for (int i = 0; i <= 80 && !game.isOk; i++) { Input.SetMousePosition(Screen(-2.05f - i * 0.011f, -1.05f - i * 0.011f)); Engine.Step(); }
        Assert.True(game.isOk);
        Assert.True(voice.volume > 0f);
        Frames(60);
        // Once the voice has held for 60 frames, its volume rests at the saved Sound preference.
        Assert.Equal(PlayerPrefs.GetFloat("Sound"), voice.volume);
        Assert.True(voice.isPlaying);
        Input.SetMouseButton(0, false);
        Closes();
        Assert.True(Solved("miniGameRadio_E"));
    }

    [Fact]
    public void WriterCountsOnlyTheSymbolsTurnedAndMirroredRightAndItsPaperErases()
    {
        Open<MinigameWriterComponent>("writer");
        // The first symbol printed on the paper is the moon. This sequence does not solve the
        // writer, and erase clears the printed sprite.
        Click("moon", "mirror", "zodiac");
        var first = Piece("paper/symbol").GetComponent<SpriteRenderer>();
        Assert.Equal("moon", first.sprite.name);
        Assert.False(Solved("writer_E"));
        Click("erase");
        Assert.Null(first.sprite);
        Click("rotate", "moon", "zodiac");
        Closes();
        Assert.True(Solved("writer_E"));
    }

    // The paper turned a full circle in steps of 45 degrees: the moon printed upright on it still
    // counts as upright.
    [Fact]
    public void WriterCountsASymbolTurnedBackUprightWithItsPaper()
    {
        var writer = Open<MinigameWriterComponent>("writer");
        // Only an upright symbol counts here. A rotation button is built by hand to turn the paper
        // in 45-degree steps.
        writer.goodRotation = new[] { 0 };
        var spin = Scenes.Obj("spin", root.transform, typeof(SpriteRenderer), typeof(RotationButtonComponent)).GetComponent<RotationButtonComponent>();
        spin.rotateSprite = true;
        spin.ObjectToRotate = Piece("paper");
        spin.degree = 45f;
        Click("moon");
        // Eight presses of 45 degrees make 360, with 15 frames each for the turn to play out. The
        // moon printed before the turns must still count as upright.
        for (int i = 0; i < 8; i++) { spin.buttonPress(); Frames(15); }
        Click("mirror", "zodiac");
        Closes();
        Assert.True(Solved("writer_E"));
    }

    // The planchette dragged onto each letter in turn, once the board's cut scene has played.
    static void Spell(string word)
    {
        NewGame(Scenes.MiniGameRooms["miniGameOuiJa"]);
        // Marks the board's cut scene as played before the mini-game opens.
        GameSingleton.Instance.GameDataManager.UpdateCutScene("03_06_grenier_ouija_cutscene");
        Open<miniGameOuiJa>("miniGameOuiJa");
        // The planchette is first dragged onto the board's start object, then onto each letter
        // under "abraham".
        Drag(Screen("ouija"), Camera.main.WorldToScreenPoint(GameObject.Find("miniGameOuiJa_E").transform.position));
        foreach (char c in word) Drag(Screen("ouija"), Screen("abraham/" + c));
    }

    [Fact]
    public void SpiritBoardSpelledTheFathersNameAnswersYesThenSolves()
    {
        Spell("ABRAHAM");
        var answer = Piece("ouija").GetComponent<ouijaController>();
        Assert.True(answer.isWriting);
        // After ABRAHAM the board answers on its own and reaches the letter y before it stops
        // writing.
        Assert.True(Until(() => answer.currentLetter == 'y', 3f));
        Assert.True(Until(() => !answer.isWriting, 5f));
        Closes();
        Assert.True(Solved("miniGameOuiJa_E"));
        // The father's name solves only the main enigma, not the hidden one.
        Assert.False(Solved("ouija_easter"));
    }

    // A word that begins as "no" does is spelled letter by letter, not pointed at the "no" spot; "yes"
    // is pointed at for one pause, not one per letter.
    [Fact]
    public void SpiritBoardSpellsAWordBeginningAsNoLetterByLetterAndPointsAtYesOnce()
    {
        // An empty word makes only the opening drag onto the start object, which leaves the board
        // idle so writeWord can be called directly.
        Spell("");
        var planchette = Piece("ouija").GetComponent<ouijaController>();
        Assert.True(Until(() => !planchette.isWriting, 2f));
        planchette.writeWord("note");
        // Index 'n' - 'a' is 13 and 'e' - 'a' is 4. Reaching both means "note" was spelled letter
        // by letter.
        Assert.True(Until(() => Vector3.Distance(planchette.transform.localPosition, planchette.positions['n' - 'a']) < 0.05f, 6f));
        Assert.True(Until(() => Vector3.Distance(planchette.transform.localPosition, planchette.positions['e' - 'a']) < 0.05f, 6f));
        Assert.True(Until(() => !planchette.isWriting, 6f));
        planchette.writeWord("yes");
        // After writeWord("yes") the planchette is expected at positions[36].
        Assert.True(Until(() => Vector3.Distance(planchette.transform.localPosition, planchette.positions[36]) < 0.05f, 6f));
        int held = 0;
        // Counts the frames the planchette stays within 0.05 of that spot, stopping at 100.
        // Between 10 and 15 frames is one pause rather than one per letter.
        for (; held < 100 && Vector3.Distance(planchette.transform.localPosition, planchette.positions[36]) < 0.05f; held++) Frames(1);
        Assert.InRange(held, 10, 15);
    }

    [Fact]
    public void SpiritBoardTakesTheFatherWordOfThePlayersLanguageToo()
    {
        // FATHER is accepted as well as ABRAHAM and solves the same enigma.
        Spell("FATHER");
        Assert.True(Until(() => !Piece("ouija").GetComponent<ouijaController>().isWriting, 6f));
        Closes();
        Assert.True(Solved("miniGameOuiJa_E"));
    }

    [Fact]
    public void SpiritBoardSpelledItsHiddenWordSolvesTheHiddenEnigma()
    {
        Spell("LETHIS");
        Closes();
        Assert.True(Solved("ouija_easter"));
        // The hidden word solves ouija_easter and leaves the main enigma unsolved.
        Assert.False(Solved("miniGameOuiJa_E"));
    }

    [Fact]
    public void PlacementSolvesOnceEachPieceSitsInItsOwnPlace()
    {
        Open<MiniGameDragNDropComponent>("placement");
        var key = Piece("board/key").GetComponent<DragNDropComponent>();
        Drag("board/key", -2f, 2f);
        // A piece dropped near a slot snaps to that slot's x, even the wrong one. isOk stays false
        // until the key is in its own slot.
        Assert.Equal(Piece("board/slot1_key").transform.position.x, key.transform.position.x);
        Assert.False(key.isOk);
        Drag("board/gem", -4f, 2f);
        Drag("board/ring", 2f, 2f);
        Assert.Equal(Piece("board/slot_ring").transform.position.x, key.transform.parent.Find("ring").position.x);
        Assert.False(Solved("placement_E"));
        Drag("board/key", 0f, 2f);
        Closes();
        Assert.True(Solved("placement_E"));
        // Choosing the action of a solved mini-game does not open it again.
        Choose("placement_E", "Action");
        Frames(5);
        Assert.Null(GameObject.Find("placement"));
    }

    [Fact]
    public void SacristieBooksSwapInPairsUntilEachStandsInItsPlace()
    {
        Open<MiniGameDragNDropComponent>("sacristie");
        Click("bookC");
        Frames(30);
        // A second click on the same book puts it back at local y 0.
        Click("bookC");
        Frames(30);
        Assert.Equal(0f, Piece("bookC").transform.localPosition.y);
        Click("bookA");
        Frames(30);
        // Clicking book A and then book B swaps the two. After the swap, book A stands at local x
        // -2 and the enigma is solved.
        Click("bookB");
        Assert.True(Until(() => Solved("sacristie_E"), 4f));
        Assert.Equal(-2f, Piece("bookA").transform.localPosition.x);
        Click("exit");
        Closes();
    }

    [Fact]
    public void FuseBoardSwitchesTheSlotWithAFuseOnAndKeepsItForNextTime()
    {
        Open<MiniGameActiveTriggerComponent>("fuses");
        // The board starts with the fuse recorded in slot 2 as off.
        Assert.True(Solved("fuse2_off"));
        Drag("board/fuse", 2f, 1f);
        // Moving the fuse to slot 2 replaces fuse2_off with fuse2_on. The slot it left is recorded
        // as fuse1_off.
        Assert.True(Solved("fuse2_on") && !Solved("fuse2_off") && Solved("fuse1_off"));
        Scenes.Key(KeyCode.Escape);
        Closes();
        Open<MiniGameActiveTriggerComponent>("fuses");
        // The fuse's place is kept from the previous opening.
        Assert.Equal(2f, Piece("board/fuse").transform.localPosition.x);
        Drag("board/fuse", 4f, 1f);
        // Moving the fuse on turns slot 3 on and records slot 2 as off again.
        Assert.True(Solved("fuse3_on") && Solved("fuse2_off") && !Solved("fuse2_on"));
    }

    [Fact]
    public void CavePhotoWritesThePillarsPlaceBackToItsLevelAndShowsItThere()
    {
        NewGame(Scenes.PillarRoom);
        Assert.Equal(new Vector3(4f, -1f, -0.5f), GameObject.Find(Scenes.PillarId).transform.position);
        Open<MiniGameCaveBehaviour>("cave");
        Drag("board/pillar", 3f, 0f);
        Scenes.Key(KeyCode.Escape);
        Closes();
        var pillar = GameSingleton.Instance.GameDataManager.getObject(Scenes.PillarId);
        Assert.Equal("05_13_R-ruines", pillar.currentLevel);
        // The saved room position is the starting position plus the board offset divided by
        // 0.81625. Traced through: 4 + 2 / 0.81625 ≈ 6.450 and -1 + 1 / 0.81625 ≈ 0.225.
        Assert.Equal(4f + 2f / 0.81625f, pillar.position.x, 3);
        Assert.Equal(-1f + 1f / 0.81625f, pillar.position.y, 3);
        Open<MiniGameCaveBehaviour>("cave");
        // Reopening puts the piece back at the board x it was left at.
        Assert.Equal(3f, Piece("board/pillar").transform.localPosition.x, 3);
        Scenes.Key(KeyCode.Escape);
        Closes();
        // Reloading the room must place the pillar at the saved position.
        GameSingleton.Instance.GoToLevel(Scenes.PillarRoom);
        Assert.True(Until(() => GameObject.Find(Scenes.PillarId) != null, 5f));
        Assert.Equal(pillar.position, GameObject.Find(Scenes.PillarId).transform.position);
        Frames(2);
        // Checks that the pillar exists only once after the reload.
        Assert.Single(Object.FindObjectsOfType<GoetiaComponent>(), g => g.name == Scenes.PillarId);
    }

    [Fact]
    public void TracingLayerTurnsOnAClickIsSavedAsLeftAndSolvesInItsPlace()
    {
        Open<MiniGameDragNDropComponent>("calque");
        // A click turns the sheet by 90 degrees. The drag then moves it, and Escape saves both.
        Click("board/sheet");
        Drag(Screen("board/sheet"), Screen(0f, -2f), 20);
        Scenes.Key(KeyCode.Escape);
        Closes();
        Open<MiniGameDragNDropComponent>("calque");
        var sheet = Piece("board/sheet").transform;
        // The saved place keeps the sheet's z of -1 along with the dragged x and y.
        Assert.True(sheet.localPosition == new Vector3(0f, -2f, -1f));
        Assert.Equal(90f, sheet.localEulerAngles.z, 1);
        Assert.False(Solved("calque_E"));
        Drag(Screen("board/sheet"), Screen(2f, 1f), 20);
        Closes();
        Assert.True(Solved("calque_E"));
        var room = Camera.main.gameObject;
        GameSingleton.Instance.GoToLevel(Scenes.MiniGameRooms["calque"]);
        // Going to the same room again waits for the old camera to be destroyed, then expects no
        // engine errors.
        Assert.True(Until(() => room == null, 5f));
        Frames(10);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PendulumSwingsOnlyOverItsPlaceAndIsNotedWhenLeft()
    {
        Open<MiniGameComponent>("pendule");
        var bob = Piece("pendulum/bob").transform;
        var spring = Screen("spring");
        // Hovering over the spring starts the swing. Moving the pointer away stops it within the
        // same frame.
        Scenes.Mouse(spring.x, spring.y);
        Frames(5);
        Assert.NotEqual(0f, bob.eulerAngles.z);
        var away = Screen(-3f, -3f);
        Scenes.Mouse(away.x, away.y);
        Assert.Equal(0f, bob.eulerAngles.z);
        Scenes.Key(KeyCode.Escape);
        Closes();
        // Leaving the mini-game with Escape after the swing records its enigma.
        Assert.True(Solved("pendule_E"));
    }

    [Fact]
    public void ScaleSolvesWhenTheWeightsOnItMakeTheRightSum()
    {
        Open<MiniGameComponent>("balance");
        Drag("board/weight20", 1f, 0f);
        Frames(10);
        // The 20 weight alone tilts the needle to 7 degrees and does not solve the scale.
        Assert.Equal(7f, Piece("needle").transform.eulerAngles.z, 1);
        Assert.False(Solved("balance_E"));
        Drag("board/weight30", 3f, 0f);
        // Adding the 30 weight solves it within a second. Exit then closes the mini-game.
        Assert.True(Until(() => Solved("balance_E"), 1f));
        Click("exit");
        Closes();
    }
}
