using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class TachycardiaTests
{
    [Fact]
    public void SongPlaysToTheEndAndBack()
    {
        string song = FileBrowser.PlaceSong();
        try
        {
            using var game = new GameSession();
            game.Stick("down");
            game.Press("a");
            game.WaitForTitle("Tachycardia");

            // Play, then the difficulty screen's A opens the file browser.
            game.Press("a");
            game.Press("a");
            FileBrowser.Pick(game, song);
            // The game stalls while the song loads; the first A after that starts it, and A does
            // nothing in play. beat.mp3 lasts about 8 s.
            for (int i = 0; i < 12; i++)
                game.Press("a");
            Thread.Sleep(10000);

            // End screen: down to Return, A; start screen: down to Exit, Yes.
            game.Stick("down");
            game.Press("a");
            game.Exit(3);

            // The menu is still on Tachycardia (3): down to Exit (9), Yes.
            game.Exit(3);
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(song), true);
        }
    }
}
