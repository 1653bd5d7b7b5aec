using Goetia;
using UnityEngine;
using Xunit;

public class ExploreTests : Game
{
    [Fact]
    public void ANewGameOpensARoomWithTheGhost()
    {
        NewGame();
        Assert.Empty(Engine.Errors);
        var ghost = GameObject.FindWithTag("Player");
        Assert.NotNull(ghost);
        Assert.Equal("00_01_depart", GameSingleton.Instance.CurrentLevelName);
    }
}
