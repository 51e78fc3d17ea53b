using System.Diagnostics;
using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class TempleOfBoomTests
{
    // What the game's file browser lists in a folder, in its order: the folders that can be
    // listed, then the .mp3 files, each sorted ignoring case.
    private static string[] Listing(string folder)
    {
        List<string> entries = new List<string>();
        foreach (string subFolder in Directory.GetDirectories(folder))
        {
            try
            {
                Directory.GetFiles(subFolder);
                entries.Add(subFolder);
            }
            catch (Exception)
            {
            }
        }
        entries.Sort(StringComparer.OrdinalIgnoreCase);
        string[] songs = Directory.GetFiles(folder, "*.mp3");
        Array.Sort(songs, StringComparer.OrdinalIgnoreCase);
        entries.AddRange(songs);
        return entries.ToArray();
    }

    [Fact]
    public void PicksASongPlaysItAndReturnsToTheLauncher()
    {
        // A folder whose name sorts first in the temp folder keeps the walk to the song short.
        string folder = Directory.CreateTempSubdirectory("!temple-").FullName;
        string song = Path.Combine(folder, "beat.mp3");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3"), song);
        try
        {
            using var game = new GameSession();
            game.Stick("down");
            game.Stick("down");
            game.Press("a");
            game.WaitForTitle("Temple of Boom");
            game.Press("a");

            // From the drive list, down to each folder on the way to the song and A on it, then
            // the same on the song.
            List<string> path = new List<string> { song };
            for (DirectoryInfo step = new DirectoryInfo(folder); step != null; step = step.Parent)
                path.Insert(0, step.FullName);
            string[] list = Directory.GetLogicalDrives();
            foreach (string entry in path)
            {
                int index = Array.IndexOf(list, entry);
                Assert.True(index >= 0, entry + " is not listed");
                for (int i = 0; i < index; i++)
                    game.Stick("down");
                game.Press("a");
                if (entry != song)
                    list = Listing(entry);
            }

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
            game.Stick("down");
            game.Press("a");
            game.Stick("up");
            game.Press("a");
            game.WaitForTitle("Jukebox");
            game.Stick("down");
            game.Stick("down");
            game.Press("a");
            game.Stick("up");
            game.Press("a");
            Assert.True(game.WaitForExit(30));
            Assert.Equal(0, game.ExitCode);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
