using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    [Fact]
    public void StartReachesTheMainMenu()
    {
        GameHost game = new GameHost();
        game.Wait(3f);
        Assert.Equal(AppState.MainMenu, game.State);
        Assert.Empty(Engine.Exceptions);
    }
}
