using Xunit;

public class BootTests
{
    [Fact]
    public void StartReachesTheMainMenu()
    {
        GameHost game = TestGame.Start();
        game.Wait(3f);
        Assert.Equal(AppState.MainMenu, game.State);
        Assert.Contains("buttons: Play, Credits", game.Screen());
        Assert.Empty(UnityEngine.Engine.Exceptions);
    }
}
