using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class RainbowSurferTests
{
    private static readonly string Beat = Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3");

    // Riding still at the bottom, the rider takes every clover that passes over the flat wave, two
    // a second. A jump with a trick (A held) and a spin (right trigger) then lands for at least 10
    // points a clover; the lowest default high score is 100.
    private static void GrabCloversThenLandATrick(GameSession game, int milliseconds)
    {
        Thread.Sleep(milliseconds);
        game.Hold("a");
        game.Axis("righttrigger", 1);
        game.Stick("up");
        Thread.Sleep(1000);
        game.Release("a");
        game.Axis("righttrigger", 0);
    }

    // The end screen: Quit and A (storing the entry after a qualifying round) open the title
    // screen; its Exit and Yes lead back to the launcher, whose Exit (down steps from the game's
    // slot) and Yes end the program.
    private static void StoreAndExit(GameSession game, int launcherStepsToExit)
    {
        game.Stick("down");
        game.Press("a");
        game.Exit(4);
        game.Exit(launcherStepsToExit);
    }

    [Fact]
    public void CloverAndTrickScoreIsStored()
    {
        // The long song name makes its entry longer than any default one.
        string song = FileBrowser.PlaceSong("rainbow-surfer-clover-and-trick-test-song-stored.mp3");
        try
        {
            using var game = new GameSession();
            game.Stick("right");
            game.Press("a");
            game.WaitForTitle("Rainbow Surfer");
            // A press while the game's art loads is lost.
            Thread.Sleep(1000);
            game.Press("a");
            FileBrowser.Pick(game, song);
            // The song loads, then A on the ready screen starts it.
            Thread.Sleep(3000);
            game.Press("a");

            // About 12 clovers pass the rider in the first 6.5 s of the 8 s song. The round ends
            // at the song's end once the rider is down, even after the highest jump (about 7.5 s).
            GrabCloversThenLandATrick(game, 6500);
            Thread.Sleep(7000);

            // Initials AAA; Play again stores the entry and opens the browser, still on the song,
            // and A there and on the ready screen starts it. With no landing this round scores
            // nothing, which takes no entry.
            for (int i = 0; i < 5; i++)
                game.Press("a");
            Thread.Sleep(3000);
            game.Press("a");
            Thread.Sleep(10000);
            StoreAndExit(game, 4);

            // Each character is stored as four: the new entry "AAA|<song's file name without
            // .mp3>" shows as one line of that length, and a score of 0 would show as a line of
            // four.
            string[] lines = File.ReadAllLines(Path.Combine(game.WorkDir, "RepositoryRS.xml"));
            Assert.Equal(20, lines.Length);
            Assert.Single(lines, l => l.Length == 4 * ("AAA|" + Path.GetFileNameWithoutExtension(song)).Length);
            Assert.DoesNotContain(lines, l => l.Length == 4);
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(song), true);
        }
    }

    [Fact]
    public void LiveCloverAndTrickScoreIsStored()
    {
        using var game = new GameSession(recordMp3: Beat);
        for (int i = 0; i < 3; i++)
            game.Stick("down");
        game.Press("a");
        game.WaitForTitle("Rainbow Surfer Live");
        Thread.Sleep(1000);
        // Play starts the recording, A on the ready screen the round.
        game.Press("a");
        Thread.Sleep(1000);
        game.Press("a");

        // A live round lasts 300 s; once the recorded song is over the wave lies flat and every
        // clover passes the rider. The round ends at 300 s once the rider is down.
        GrabCloversThenLandATrick(game, 294000);
        Thread.Sleep(7000);
        // Initials AAA.
        for (int i = 0; i < 3; i++)
            game.Press("a");
        StoreAndExit(game, 1);

        // Each character is stored as four. Besides the eight default scores of four digits or
        // more, the new one (about 10 points for each of the hundreds of clovers) makes a ninth
        // score line of 16 characters or more.
        string[] lines = File.ReadAllLines(Path.Combine(game.WorkDir, "RepositoryRSL.xml"));
        Assert.Equal(20, lines.Length);
        Assert.Equal(9, lines.Where((line, i) => i % 2 == 0 && line.Length >= 16).Count());
    }
}
