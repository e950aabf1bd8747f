using Xunit;

public class SmokeTests
{
    [Fact]
    public void J1_Launch()
    {
        var game = new GameRun(wait: false);
        game.Do("wait 4");
        Assert.Contains("GoldText \"250\"", game.Show());
    }
}
