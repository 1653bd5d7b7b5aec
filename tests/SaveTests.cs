/*
 * Tests of the save file and its versions. Each test either drives a GameDataManager on the
 * per-test save path directly, or writes a save and lets the menu's Continue load it, then reads
 * the file back with SimpleJSON. Save and Obj build save text with the loose quoting the tests
 * rely on (unquoted keys, values such as CutSceneIntro). Resume writes that text and waits for its
 * level, and Saved picks one object record out of the file by id. Checks on GameSingleton.Instance
 * are only valid once Continue has run, since that is what creates it here.
 */
using System.Collections.Generic;
using System.IO;
using Goetia;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class SaveTests : Game
{
    /// <summary>
    /// The player's own save, named after the SteamDRM user name;
    /// ThePlayersOwnSaveIsKeptOverTheSharedOne shows it wins over the shared saveFile.json.
    /// </summary>
    string SaveFile { get { return Path.Combine(dataPath, SteamDRM.getUserName() + "_saveFile.json"); } }

    // The menu's Continue, as the player clicks it.
    static void Continue()
    {
        PlayerPrefs.SetFloat("brightness", 0.5f);
        Engine.LoadSceneNow("Menu");
        Engine.Step();
        Assert.True(Scenes.Button("Continue"));
    }

    /// <summary>
    /// An object id that starts with the name of the level it comes from (02_08_tour); the portal,
    /// quit and credits tests use it as the object that is moved or carried.
    /// </summary>
    const string Torch = "02_08_tour_OBJETS.drapeau-torche";

    /// <summary>
    /// A version-10 save with only the intro cutscene seen; for example, Save("00_01_depart",
    /// Obj(Torch, ...)) gives currentLevel "00_01_depart" and a one-element objects array.
    /// </summary>
    static string Save(string level, params string[] objects)
    {
        return "{version:10,currentLevel:\"" + level + "\",enigmas:[],cutScenes:[{id:CutSceneIntro}],codex:[],rooms:[],readJournalEntries:[],objects:[" + string.Join(",", objects) + "]}";
    }

    // Continue on this save, into its level.
    void Resume(string save, string level)
    {
        // Overwrites whatever save is there, so the level and the objects come only from this
        // text.
        File.WriteAllText(SaveFile, save);
        Continue();
        Assert.True(Until(() => GameSingleton.Instance.CurrentLevelName == level, 5f));
    }

    // Scrolls to the right edge and clicks the portal there, into the next room.
    static void TakeTheRightPortal()
    {
        // Holds the mouse at x 1910 so the view scrolls right; the portal counts as reachable once
        // its screen x drops below 1820.
        Scenes.Mouse(1910f, 540f);
        var portal = GameObject.Find("portalRight").transform.position;
        Assert.True(Until(() => Camera.main.WorldToScreenPoint(portal).x < 1820f, 8f));
        var p = Camera.main.WorldToScreenPoint(portal);
        Scenes.Click(p.x, p.y);
        // The destination is fixed, so this only fits rooms whose right portal leads to
        // 00_03_facade, such as 00_01_depart.
        Assert.True(Until(() => GameSingleton.Instance.CurrentLevelName == "00_03_facade", 10f));
    }

    /// <summary>
    /// The version tests expect FindIndex to give -1 for an absent id, so this is only called for
    /// ids the save is expected to hold.
    /// </summary>
    static JSONNode Saved(string file, string id)
    {
        var objects = JSONNode.Parse(File.ReadAllText(file))["objects"];
        return objects[objects.AsArray.FindIndex(id)];
    }

    /// <summary>
    /// An object record that is possessible, not kinematic, and uses its id as its prefab; the
    /// first three transform numbers are its position, which the scene tests read back as (1, 2,
    /// 0).
    /// </summary>
    static string Obj(string id, string level, string origin)
    {
        return "{id:\"" + id + "\",prefab:\"" + id + "\",isKinematic:0,isPossessible:1,currentLevel:\"" + level
            + "\",originLevel:\"" + origin + "\",transform:[1,2,0,0,0,0,1]}";
    }

    [Fact]
    public void NewSaveRecordsAnEnigmaThatASecondManagerReadsBack()
    {
        // No file exists yet at this path, so loading leaves the manager empty.
        var manager = new GameDataManager(SaveFile, true);
        manager.LoadGame();
        Assert.Empty(manager.Enigmas);

        manager.UpdateEnigma("00_01_depart_E01");
        manager.UpdateCutScene("cutscene_intro");
        manager.UpdateCodex(new[] { "codex_1", "codex_2" });
        manager.UpdateRooms("00_01_depart");
        manager.JournalEntryRead("journal_1");

        // The game loads the file through its own manager, so the assertions check what the first
        // manager wrote to disk, not objects the two managers might share.
        Continue();
        var reread = GameSingleton.Instance.GameDataManager;
        Assert.Equal(new[] { "00_01_depart_E01" }, reread.Enigmas);
        Assert.Equal(new[] { "cutscene_intro" }, reread.CutScenes);
        Assert.Equal(new[] { "codex_1", "codex_2" }, reread.Codex);
        Assert.Equal(new[] { "00_01_depart" }, reread.rooms);
        Assert.True(reread.IsJournalEntryRead("journal_1"));
        Assert.Equal("10", JSONNode.Parse(File.ReadAllText(SaveFile))["version"].Value);
    }

    [Fact]
    public void AnOldSharedSaveOfVersion6IsTheContinuedGameBroughtToVersion10()
    {
        // The shared save without a user name. With no save of the player's own, it is read,
        // upgraded and written to SaveFile, and the old file keeps version 6 (last assert).
        string old = Path.Combine(dataPath, "saveFile.json");
        File.WriteAllText(old, "{version:6,currentLevel:\"02_13_PUITS\",enigmas:[{id:\"02_11_CAVERNE_E02\"}],cutScenes:[],codex:[],rooms:[],readJournalEntries:[],objects:["
            + Obj("02_03_foret1_OBJETS.boite-cachee", "02_03_FORET1", "02_03_FORET1") + ","
            + Obj("01_05_x_OBJETS.vase", "04_02_ARCHIVES", "01_05_X") + ","
            + Obj("04_02_archives_OBJETS.medaillon", "04_03_COULOIR-BUNKER", "04_02_ARCHIVES") + ","
            + Obj("02_08_tour_OBJETS.chiffon_E01", "02_13_PUITS", "02_08_TOUR") + ","
            + Obj("02_06_sacristie_OBJETS.gaffe", "02_15_TOMBEAU", "02_06_SACRISTIE") + "]}");

        // The upgrade drops boite-cachee, gives 02_11_CAVERNE_E02 a "-S-" twin, and sends vase,
        // chiffon_E01 and gaffe back to their origin levels while medaillon stays in
        // 04_03_COULOIR-BUNKER.
        Continue();

        Assert.Equal("02_13_PUITS", GameSingleton.Instance.NextLevelName);
        var save = JSONNode.Parse(File.ReadAllText(SaveFile));
        Assert.Equal("10", save["version"].Value);
        Assert.Equal(-1, save["objects"].AsArray.FindIndex("02_03_foret1_OBJETS.boite-cachee"));
        Assert.Equal(new[] { "02_11_CAVERNE_E02", "02_11_CAVERNE_E02-S-" }, GameSingleton.Instance.GameDataManager.Enigmas);
        Assert.Equal("01_05_X", Saved(SaveFile, "01_05_x_OBJETS.vase")["currentLevel"].Value);
        Assert.Equal("04_03_COULOIR-BUNKER", Saved(SaveFile, "04_02_archives_OBJETS.medaillon")["currentLevel"].Value);
        Assert.Equal("02_08_TOUR", Saved(SaveFile, "02_08_tour_OBJETS.chiffon_E01")["currentLevel"].Value);
        Assert.Equal("02_06_SACRISTIE", Saved(SaveFile, "02_06_sacristie_OBJETS.gaffe")["currentLevel"].Value);
        Assert.Contains("version:6", File.ReadAllText(old));
    }

    [Fact]
    public void ASaveOfVersion5IsContinuedAndBroughtToVersion10()
    {
        File.WriteAllText(SaveFile, "{version:5,currentLevel:\"00_03_facade\",enigmas:[{id:\"02_11_CAVERNE_E02\"}],cutScenes:[{id:CutSceneIntro}],codex:[],rooms:[],readJournalEntries:[],objects:["
            + Obj("02_03_foret1_OBJETS.boite-cachee", "02_03_FORET1", "02_03_FORET1") + "]}");
        Continue();
        Assert.True(Until(() => GameSingleton.Instance.CurrentLevelName == "00_03_facade", 5f));
        // The upgrade from version 5 must not raise the error popup that an unversioned save gets.
        Assert.False(Shown("ErrorPopup"));
        var save = JSONNode.Parse(File.ReadAllText(SaveFile));
        Assert.Equal("10", save["version"].Value);
        Assert.Equal(-1, save["objects"].AsArray.FindIndex("02_03_foret1_OBJETS.boite-cachee"));
        Assert.Contains("02_11_CAVERNE_E02-S-", GameSingleton.Instance.GameDataManager.Enigmas);
    }

    [Fact]
    public void ThePlayersOwnSaveIsKeptOverTheSharedOne()
    {
        // Both saves are present; only the level 01_02_MINE from the player's file may win.
        File.WriteAllText(Path.Combine(dataPath, "saveFile.json"), "{version:10,currentLevel:\"01_01_OLD\",objects:[],enigmas:[]}");
        File.WriteAllText(SaveFile, "{version:10,currentLevel:\"01_02_MINE\",objects:[],enigmas:[]}");
        Continue();
        Assert.Equal("01_02_MINE", GameSingleton.Instance.NextLevelName);
    }

    [Fact]
    public void ASaveWithoutVersionShowsTheErrorAndIsLeftAsItWas()
    {
        string content = "{currentLevel:\"01_02_MINE\",objects:[],enigmas:[{id:\"01_02_E01\"}]}";
        File.WriteAllText(SaveFile, content);
        Continue();
        // The popup has to appear within one second, and the file must stay byte for byte as
        // written, so nothing is saved over a save that was refused.
        Assert.True(Until(() => Shown("ErrorPopup"), 1f));
        Assert.Equal(content, File.ReadAllText(SaveFile));
    }

    [Fact]
    public void DeleteEnigmaTakesOnlyThatEnigmaOutOfTheFile()
    {
        var manager = new GameDataManager(SaveFile, true);
        manager.LoadGame();
        foreach (string e in new[] { "a_E01", "b_E01", "c_E01" }) manager.UpdateEnigma(e);
        // Deleting d_E01, which was never added, must leave the file alone; afterwards c_E01 moves
        // up from index 2 to 1.
        manager.DeleteEnigma("b_E01");
        manager.DeleteEnigma("d_E01");
        var enigmas = JSONNode.Parse(File.ReadAllText(SaveFile))["enigmas"].AsArray;
        Assert.Equal(new[] { 0, -1, 1 }, new[] { enigmas.FindIndex("a_E01"), enigmas.FindIndex("b_E01"), enigmas.FindIndex("c_E01") });
        Assert.Equal(new[] { "a_E01", "c_E01" }, manager.Enigmas);
    }

    [Fact]
    public void AnObjectRecordMovedToAnotherLevelIsListedThereAndFromItsOrigin()
    {
        var manager = new GameDataManager(SaveFile, true);
        manager.LoadGame();
        var vase = new BaseObjectData { objectId = "vase", prefabName = "vase", originLevel = "A", currentLevel = "A", isKinematic = "0", isPossessible = "1", rotation = Quaternion.identity };
        // The second UpdateObjects with the same id replaces the record, so the file holds a
        // single object.
        manager.UpdateObjects(new List<BaseObjectData> { vase });
        vase.currentLevel = "B";
        vase.position = new Vector3(3f, 4f, 0f);
        manager.UpdateObjects(new List<BaseObjectData> { vase });
        manager.SaveGame("B");

        // By current level the vase is only in B; by origin level, A lists it (now in B) and B
        // lists nothing.
        Assert.Empty(manager.GetObjectInLevel("A"));
        Assert.Equal(new Vector3(3f, 4f, 0f), Assert.Single(manager.GetObjectInLevel("B")).position);
        Assert.Equal("B", Assert.Single(manager.GetObjectFromLevel("A")).currentLevel);
        Assert.Empty(manager.GetObjectFromLevel("B"));
        Assert.Single(JSONNode.Parse(File.ReadAllText(SaveFile))["objects"].AsArray);
    }

    [Fact]
    public void TheLevelAndTheCarriedObjectAreSavedWhenThePlayerTakesAPortal()
    {
        Resume(Save("00_01_depart", Obj(Torch, "00_01_depart", "02_08_TOUR")), "00_01_depart");
        // Loaded objects are placed under Stuff, at the saved position (1, 2, 0).
        Assert.Equal(new Vector3(1f, 2f, 0f), GameObject.Find("Stuff/" + Torch).transform.localPosition);
        var possessor = GameObject.FindWithTag("Player").GetComponent<PossessorComponent>();
        Choose(Torch, "Posses");
        // The possessing player is expected to shrink to x scale 0 once possession is complete, so
        // the portal is taken only after that.
        Assert.True(Until(() => possessor.transform.localScale.x == 0f, 10f));

        TakeTheRightPortal();
        Frames(2);
        // The torch stays possessed across the room change, and the save made on the way records
        // the new room while keeping its origin.
        Assert.Equal(Torch, possessor.Possessed.name);
        Assert.Equal("00_03_facade", JSONNode.Parse(File.ReadAllText(SaveFile))["currentLevel"].Value);
        var saved = Saved(SaveFile, Torch);
        Assert.Equal(new[] { "00_03_facade", "02_08_TOUR" }, new[] { saved["currentLevel"].Value, saved["originLevel"].Value });
    }

    [Fact]
    public void QuittingSavesTheObjectsWhereTheyAre()
    {
        Resume(Save("00_01_depart", Obj(Torch, "00_01_depart", "02_08_TOUR")), "00_01_depart");
        GameObject.Find("Stuff/" + Torch).transform.localPosition = new Vector3(5f, -2f, 0f);
        // The assertion follows directly, so quitting must write the save before Engine.Quit
        // returns.
        Engine.Quit();
        Assert.Equal(5f, Saved(SaveFile, Torch)["transform"][0].AsFloat);
    }

    [Fact]
    public void BackToMenuSavesAndContinuePutsTheObjectBack()
    {
        Resume(Save("00_01_depart", Obj("Lantern", "00_01_depart", "01_09_remise")), "00_01_depart");
        GameObject.Find("Stuff/Lantern").transform.localPosition = new Vector3(5f, -2f, 0f);
        Scenes.Key(KeyCode.Escape);
        // Escape opens the pause menu; ten frames give it time to show its BackToMenu button.
        Frames(10);
        Assert.True(Scenes.Button("BackToMenu"));
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 10f));
        Assert.Equal("01_09_remise", Saved(SaveFile, "Lantern")["originLevel"].Value);
        // One frame lets the menu come up before Continue is clicked, as in the static Continue.
        Engine.Step();
        Assert.True(Scenes.Button("Continue"));
        Assert.True(Until(() => GameSingleton.Instance.CurrentLevelName == "00_01_depart", 5f));
        Assert.Equal(new Vector3(5f, -2f, 0f), GameObject.Find("Stuff/Lantern").transform.localPosition);
    }

    [Fact]
    public void TheCreditsComeAfterASave()
    {
        Resume(Save("00_01_depart", Obj(Torch, "00_01_depart", "02_08_TOUR")), "00_01_depart");
        GameObject.Find("Stuff/" + Torch).transform.localPosition = new Vector3(5f, -2f, 0f);
        // goToCredit has to save before it returns: no frame is stepped before the file is read.
        GameSingleton.Instance.goToCredit();
        Assert.Equal(5f, Saved(SaveFile, Torch)["transform"][0].AsFloat);
    }

    [Fact]
    public void ASavedObjectOfTheSceneIsMovedWhereItWasLeft()
    {
        Resume(Save("01_09_remise", Obj("Lantern", "01_09_remise", "01_09_remise")), "01_09_remise");
        // The scene holds its own Lantern; there must be exactly one after loading, moved to the
        // saved position, not a second copy.
        var lantern = Assert.Single(Object.FindObjectsOfType<GoetiaComponent>(), g => g.name == "Lantern");
        Assert.Equal(new Vector3(1f, 2f, 0f), lantern.transform.localPosition);
    }

    [Fact]
    public void AnObjectSavedInAnotherLevelLeavesTheSceneThatHoldsIt()
    {
        // The record puts the Lantern in 00_01_depart, so the Lantern that 01_09_remise holds must
        // be gone two frames after the level loads.
        Resume(Save("01_09_remise", Obj("Lantern", "00_01_depart", "00_01_depart")), "01_09_remise");
        Frames(2);
        Assert.Null(GameObject.Find("Lantern"));
    }
}
