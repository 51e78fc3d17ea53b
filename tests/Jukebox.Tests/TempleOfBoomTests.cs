using System.Diagnostics;
using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class TempleOfBoomTests
{
    [Fact]
    public void PicksASongPlaysItAndReturnsToTheLauncher()
    {
        string song = FileBrowser.PlaceSong();
        try
        {
            using var game = new GameSession();
            game.Stick("down");
            game.Stick("down");
            game.Press("a");
            game.WaitForTitle("Temple of Boom");
            game.Press("a");
            FileBrowser.Pick(game, song, order: StringComparer.OrdinalIgnoreCase);

            // The first A after loading starts the 8 s song. A, B, X and Y pressed together every
            // 0.2 s meet each note's 0.3 s window; Start pauses and resumes once on the way.
            void PressAll(double seconds)
            {
                Stopwatch clock = Stopwatch.StartNew();
                while (clock.Elapsed.TotalSeconds < seconds)
                {
                    foreach (string button in new[] { "a", "b", "x", "y" })
                        game.Hold(button);
                    Thread.Sleep(100);
                    foreach (string button in new[] { "a", "b", "x", "y" })
                        game.Release(button);
                    Thread.Sleep(100);
                }
            }
            PressAll(3);
            game.Press("start");
            game.Press("start");
            PressAll(4);

            // Past the song's end: A leaves the score for the start screen, whose Exit asks, and
            // Yes returns to the launcher, which then ends.
            Thread.Sleep(5000);
            game.Press("a");
            game.Exit(1);
            game.Exit(2);
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(song), true);
        }
    }
}
