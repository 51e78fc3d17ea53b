using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class JukebotsTests
{
    [Fact]
    public void RoundPlaysToTheEndAndBack()
    {
        string song = FileBrowser.PlaceSong();
        try
        {
            using var game = new GameSession();
            game.Stick("right");
            game.Stick("down");
            game.Press("a");
            game.WaitForTitle("Jukebots");

            // Play opens both players' file browsers; each player picks the song with their own
            // pad, and the round loads once both have.
            game.Press("a");
            FileBrowser.PickPastEmptyFolder(game, song, pads: 2);
            // Both press A, again and again, to start once the songs have loaded (the game stalls
            // meanwhile); A only shoots in play. The round ends with the 8 s song, and the end
            // screen then ignores input for 2 s.
            for (int i = 0; i < 12; i++)
                FileBrowser.Press(game, "a", new[] { 0, 1 });
            Thread.Sleep(12000);

            // End screen (input waits 2 s): down to Exit, A; start screen: down to Exit, Yes.
            game.Stick("down");
            game.Press("a");
            game.Exit(3);

            // The menu is still on Jukebots (4): down to Exit (10), Yes.
            game.Exit(3);
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(song), true);
        }
    }
}
