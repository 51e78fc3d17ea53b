using Xunit;

namespace Jukebox.Tests;

/// <summary>
/// Walks the games' file browsers from the drive list to a song, listing each folder as the games
/// do: folders whose files can be listed, then *.mp3 files, each sorted by lower-cased path
/// (Temple of Boom ignores case ordinally).
/// </summary>
public static class FileBrowser
{
    private static readonly IComparer<string> ByLower = Comparer<string>.Create((a, b) => a.ToLower().CompareTo(b.ToLower()));

    /// <summary>
    /// A copy of the test song in a fresh folder of its own on the tmpfs drive, which is a few
    /// steps into the drive list, or else under the temp folder, deep in its drive's listing; the
    /// "!" puts it near the top of its folder's listing, so few steps reach it.
    /// </summary>
    public static string PlaceSong(string name = "beat.mp3")
    {
        string parent = Directory.GetLogicalDrives().Contains("/dev/shm") ? "/dev/shm" : Path.GetTempPath();
        string folder = Directory.CreateDirectory(Path.Combine(parent, "!jukebox-" + Guid.NewGuid())).FullName;
        string song = Path.Combine(folder, name);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3"), song);
        return song;
    }

    /// <summary>Steps down to each entry on the way to song and presses A, on pads 0 to pads - 1 at once.</summary>
    public static void Pick(GameSession game, string song, int pads = 1, IComparer<string> order = null)
    {
        int[] all = Enumerable.Range(0, pads).ToArray();
        string[] list = Directory.GetLogicalDrives();
        string drive = list.Where(d => song.StartsWith(d.TrimEnd('/') + "/")).MaxBy(d => d.Length);
        var way = new Stack<string>();
        for (string entry = song; entry != drive; entry = Path.GetDirectoryName(entry))
            way.Push(entry);
        way.Push(drive);
        foreach (string entry in way)
        {
            int index = Array.IndexOf(list, entry);
            Assert.True(index >= 0, entry + " is not listed");
            for (int i = index; i > 0; i--)
                Press(game, "down", all);
            if (Directory.Exists(entry))
                list = Listing(entry, order ?? ByLower);
            Press(game, "a", all);
        }
    }

    /// <summary>
    /// Opens an empty folder made beside song, where A and both shoulders find no entry, then goes
    /// back up with B, which leaves the cursor on the folder, and steps down to the song.
    /// </summary>
    public static void PickPastEmptyFolder(GameSession game, string song, int pads = 1)
    {
        Pick(game, Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(song), "empty")).FullName, pads);
        foreach (string what in new[] { "a", "leftshoulder", "rightshoulder", "b", "down", "a" })
            Press(game, what, Enumerable.Range(0, pads).ToArray());
    }

    private static string[] Listing(string folder, IComparer<string> order)
    {
        string[] folders = Directory.GetDirectories(folder).Where(d =>
        {
            try { Directory.GetFiles(d); return true; }
            catch { return false; }
        }).ToArray();
        string[] songs = Directory.GetFiles(folder, "*.mp3");
        Array.Sort(folders, order);
        Array.Sort(songs, order);
        return folders.Concat(songs).ToArray();
    }

    /// <summary>The stick pushed fully down, or a button, held ~150 ms on every pad, then ~250 ms apart.</summary>
    public static void Press(GameSession game, string what, int[] pads)
    {
        foreach (int pad in pads)
            if (what == "down") game.Axis("lefty", -1, pad); else game.Hold(what, pad);
        Thread.Sleep(150);
        foreach (int pad in pads)
            if (what == "down") game.Axis("lefty", 0, pad); else game.Release(what, pad);
        Thread.Sleep(250);
    }
}
