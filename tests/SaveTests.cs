using System.IO;
using Goetia;
using Xunit;

public class SaveTests : Play
{
    [Fact]
    public void NewSaveRecordsAnEnigmaThatASecondManagerReadsBack()
    {
        string file = Path.Combine(dataPath, "player_saveFile.json");
        var manager = new GameDataManager(file, true);
        manager.LoadGame();
        Assert.Empty(manager.Enigmas);

        manager.UpdateEnigma("00_01_depart_E01");

        var reread = new GameDataManager(file, false);
        reread.LoadGame();
        Assert.Equal(new[] { "00_01_depart_E01" }, reread.Enigmas);
        Assert.Empty(reread.CutScenes);
    }
}
