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

    // The end screen after a qualifying round: initials AAA, then Quit and A store the entry and
    // open the title screen; its Exit and Yes lead back to the launcher, whose Exit (down steps
    // from the game's slot) and Yes end the program.
    private static void StoreAndExit(GameSession game, int launcherStepsToExit)
    {
        for (int i = 0; i < 3; i++)
            game.Press("a");
        game.Stick("down");
        game.Press("a");
        for (int i = 0; i < 4; i++)
            game.Stick("down");
        game.Press("a");
        game.Stick("up");
        game.Press("a");
        game.WaitForTitle("Jukebox");
        for (int i = 0; i < launcherStepsToExit; i++)
            game.Stick("down");
        game.Press("a");
        game.Stick("up");
        game.Press("a");
        Assert.True(game.WaitForExit(30));
        Assert.Equal(0, game.ExitCode);
    }

    // The file browser's listing: readable folders, then mp3 files, each sorted as the game sorts.
    private static string[] Listing(string folder)
    {
        var folders = Directory.GetDirectories(folder).Where(d =>
        {
            try { Directory.GetFiles(d); return true; }
            catch (Exception) { return false; }
        });
        return Sorted(folders).Concat(Sorted(Directory.GetFiles(folder, "*.mp3"))).ToArray();
    }

    private static IEnumerable<string> Sorted(IEnumerable<string> names)
    {
        var list = names.ToList();
        list.Sort((a, b) => a.ToLower().CompareTo(b.ToLower()));
        return list;
    }

    // From the drive list down to the song, with A on each step.
    private static void PickSong(GameSession game, string song)
    {
        string[] list = Directory.GetLogicalDrives();
        string current = list.Where(d => song.StartsWith(d)).OrderBy(d => d.Length).Last();
        while (true)
        {
            for (int i = Array.IndexOf(list, current); i > 0; i--)
                game.Stick("down");
            game.Press("a");
            if (current == song)
                return;
            list = Listing(current);
            current = list.First(p => p == song || song.StartsWith(p + "/"));
        }
    }

    [Fact]
    public void CloverAndTrickScoreIsStored()
    {
        // A folder named to sort first in the temp folder keeps the walk short; the long song
        // name makes its entry longer than any default one.
        string folder = Directory.CreateTempSubdirectory("!surfer-").FullName;
        string song = Path.Combine(folder, "rainbow-surfer-clover-and-trick-test.mp3");
        File.Copy(Beat, song);
        try
        {
            using var game = new GameSession();
            game.Stick("right");
            game.Press("a");
            game.WaitForTitle("Rainbow Surfer");
            // A press while the game's art loads is lost.
            Thread.Sleep(1000);
            game.Press("a");
            PickSong(game, song);
            // The song loads, then A on the ready screen starts it.
            Thread.Sleep(3000);
            game.Press("a");

            // About 12 clovers pass the rider in the first 6.5 s of the 8 s song. The round ends
            // at the song's end once the rider is down, even after the highest jump (about 7.5 s).
            GrabCloversThenLandATrick(game, 6500);
            Thread.Sleep(7000);
            StoreAndExit(game, 4);

            // Each character is stored as four: the new entry "AAA|<song without .mp3>" (the
            // game keeps the whole path here) shows as one line of that length.
            string[] lines = File.ReadAllLines(Path.Combine(game.WorkDir, "RepositoryRS.xml"));
            Assert.Equal(20, lines.Length);
            Assert.Single(lines, l => l.Length == 4 * ("AAA|" + song[..^4]).Length);
        }
        finally
        {
            Directory.Delete(folder, true);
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
        StoreAndExit(game, 1);

        // Each character is stored as four. Besides the eight default scores of four digits or
        // more, the new one (about 10 points for each of the hundreds of clovers) makes a ninth
        // score line of 16 characters or more.
        string[] lines = File.ReadAllLines(Path.Combine(game.WorkDir, "RepositoryRSL.xml"));
        Assert.Equal(20, lines.Length);
        Assert.Equal(9, lines.Where((line, i) => i % 2 == 0 && line.Length >= 16).Count());
    }
}
