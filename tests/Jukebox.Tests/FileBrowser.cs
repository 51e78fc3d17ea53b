namespace Jukebox.Tests;

/// <summary>
/// Walks the games' file browsers from the drive list to a song, listing each folder as the games
/// do: folders whose files can be listed, then *.mp3 files, each sorted by lower-cased path.
/// </summary>
public static class FileBrowser
{
    /// <summary>
    /// A copy of the test song in a fresh folder of its own under the temp folder; the "!" puts it
    /// near the top of the temp folder's listing, so few steps reach it.
    /// </summary>
    public static string PlaceSong()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "!jukebox-" + Guid.NewGuid())).FullName;
        string song = Path.Combine(folder, "beat.mp3");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3"), song);
        return song;
    }

    /// <summary>Steps down to each entry on the way to song and presses A, on every pad at once.</summary>
    public static void Pick(GameSession game, string song, params int[] pads)
    {
        string[] list = Directory.GetLogicalDrives();
        string drive = list.Where(d => song.StartsWith(d.TrimEnd('/') + "/")).MaxBy(d => d.Length);
        var way = new Stack<string>();
        for (string entry = song; entry != drive; entry = Path.GetDirectoryName(entry))
            way.Push(entry);
        way.Push(drive);
        foreach (string entry in way)
        {
            for (int i = Array.IndexOf(list, entry); i > 0; i--)
                Press(game, "down", pads);
            if (Directory.Exists(entry))
                list = Listing(entry);
            Press(game, "a", pads);
        }
    }

    private static string[] Listing(string folder)
    {
        string[] folders = Directory.GetDirectories(folder).Where(d =>
        {
            try { Directory.GetFiles(d); return true; }
            catch { return false; }
        }).ToArray();
        string[] songs = Directory.GetFiles(folder, "*.mp3");
        Comparison<string> byLower = (a, b) => a.ToLower().CompareTo(b.ToLower());
        Array.Sort(folders, byLower);
        Array.Sort(songs, byLower);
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
