using System.Linq;
using Goetia;
using UnityEngine;
using Xunit;

// Each mini-game played from its start object in its room, with the mouse and keys, to its solved
// enigma and the mini-game closing; its failure path where it has one.
public class MiniGameTests : Game
{
    static GameObject root;

    // A new game in the mini-game's room, the game started as the action bar's Action button does,
    // until it is fully shown.
    static T Open<T>(string name) where T : MiniGameComponent
    {
        if (Application.loadedLevelName != Scenes.MiniGameRooms[name]) NewGame(Scenes.MiniGameRooms[name]);
        GameObject.Find(name + "_E").GetComponent<ActionComponent>().doIt();
        root = GameObject.Find(name);
        Assert.True(Until(() => root.GetComponent<SpriteRenderer>().color.a >= 1f, 3f));
        Frames(1);
        return root.GetComponent<T>();
    }

    // Screen pixel of a point of the mini-game (its own coordinates).
    static Vector3 Screen(float x, float y) { return Camera.main.WorldToScreenPoint(root.transform.TransformPoint(new Vector3(x, y, 0f))); }
    static Vector3 Screen(string piece) { return Camera.main.WorldToScreenPoint(Piece(piece).transform.position); }
    static GameObject Piece(string path) { return root.transform.Find(path).gameObject; }

    static void Click(params string[] pieces)
    {
        foreach (var piece in pieces) { var p = Screen(piece); Scenes.Click(p.x, p.y); Frames(2); }
    }

    // Presses the left button at one screen point, moves to the other over some frames, releases.
    static void Drag(Vector3 from, Vector3 to, int frames = 20)
    {
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        for (int i = 0; i <= frames; i++) { Input.SetMousePosition(Vector3.Lerp(from, to, i / (float)frames)); Engine.Step(); }
        Input.SetMouseButton(0, false);
        Frames(3);
    }
    static void Drag(string piece, float x, float y) { Drag(Screen(piece), Screen(x, y)); }

    static bool Solved(string enigma) { return GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigma); }

    // The mini-game has faded out and gone, and the ghost is free again.
    static void Closes()
    {
        Assert.True(Until(() => root == null, 4f));
        Frames(2);
        Assert.False(GameObject.FindWithTag("Player").GetComponent<GhostieComponent>().disabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CodeOrderStartsAgainAfterAWrongOrderAndOpensInTheRightOne()
    {
        var game = Open<MiniGameCodeOrder>("codeOrder");
        Click("D", "B", "A");
        Assert.Equal("", game.currentCode);
        Assert.False(Piece("D").GetComponent<ButtonComponent>().isOn);
        Assert.False(Solved("codeOrder_E"));
        Click("B", "D", "A");
        Closes();
        Assert.True(Solved("codeOrder_E"));
    }

    [Fact]
    public void RotationDialCountsTurnsOfEachButtonAndEscapeLeavesItUnsolved()
    {
        Open<MiniGameCodeOrderRotation>("rotationDial");
        Click("R", "L", "L");
        Assert.Equal(30f, Piece("dial").transform.eulerAngles.z, 1);
        Scenes.Key(KeyCode.Escape);
        Closes();
        Assert.False(Solved("rotationDial_E"));
        Open<MiniGameCodeOrderRotation>("rotationDial");
        Click("L", "L", "R");
        Closes();
        Assert.True(Solved("rotationDial_E"));
    }

    [Fact]
    public void SwitchesOpenWhenExactlyTheRightOnesAreOn()
    {
        Open<MiniGameCodeWithoutOrder>("switches");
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
        Assert.Equal("CED", game.currentCode);
        Assert.Contains(Piece("D").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "D");
        Click("C");
        Closes();
        Assert.True(Solved("piano_E"));
    }
}
