/*
 * A first start, read from the screen: the garage scene with the notifications window, then after
 * its OK the main menu with 0 coins and fuel 12/12.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsLogosThenGarageSceneAndMainMenuWithCoinsAndFuel()
    {
        Start();
        string screen = Show();
        Assert.Contains("scene: garage", screen);
        Assert.Contains("window: notifications", screen);
        Do("tap notif_ok");
        screen = Show();
        Assert.Contains("window: main_menu", screen);
        Assert.Contains("coins: 0  fuel: 12/12", screen);
    }
}
