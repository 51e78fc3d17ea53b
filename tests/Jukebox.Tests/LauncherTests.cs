using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class LauncherTests
{
    [Fact]
    public void MenuStartsGamesAndExits()
    {
        using var game = new GameSession();
        // Down to slot 7, right to Credits (8): A there starts nothing.
        for (int i = 0; i < 3; i++)
            game.Stick("down");
        game.Stick("right");
        game.Press("a");
        // Down to Exit (10): A opens the prompt on No, A again closes it.
        game.Stick("down");
        game.Press("a");
        game.Press("a");
        // Up to Jukebots (4).
        for (int i = 0; i < 3; i++)
            game.Stick("up");
        game.Press("a");
        game.WaitForTitle("Jukebots");

        // Jukebots' start menu: its last entry opens its exit prompt; Yes returns to the menu.
        game.Exit(3);

        // The menu is still on Jukebots: down to Exit, Yes ends the program.
        game.Exit(3);
    }
}
