using System.Diagnostics;
using System.Reflection;
using Xunit;

namespace Jukebox.Tests;

[Collection("Game")]
public class MrHandsTests
{
    private const int EARTH = 0, MINE = 3;
    private static readonly string Song = Path.Combine(AppContext.BaseDirectory, "data", "beat.mp3");

    // Every frame of each bomb type (EARTH, FIRE, WATER, MINE, EXPLODE) as its placeholder art
    // colours it, one colour per file.
    private static readonly (int Type, byte[] Rgba)[] Frames = new[] { ("earth", 2), ("fire", 3), ("water", 3), ("mine", 2), ("Explode", 6) }
        .SelectMany((bomb, type) => Enumerable.Range(1, bomb.Item2).Select(frame =>
            (type, Rgba(typeof(MrHandsGame).Assembly.GetManifestResourceStream($"Jukebox.MrHands.Bombs.{bomb.Item1}_F{frame}.png")))))
        .ToArray();

    // Mr Hands from the launcher: the test song from its browser, an earth bomb brought home
    // (beat.mp3 keeps the arms earth-coloured all its 8 s), the song played out. Only a score
    // that makes the table asks for initials before the end menu; without one the presses below
    // never get back to the launcher.
    [Fact]
    public void EarthBombBroughtHomeMakesTheTable()
    {
        string song = FileBrowser.PlaceSong();
        try
        {
            using var game = new GameSession();
            game.Press("a");
            game.WaitForTitle("Mr Hands");
            game.Press("a");
            FileBrowser.PickPastEmptyFolder(game, song);
            // The last A above loads the song: play starts once the load is done. The top bar
            // stays the same colour until the end screen.
            BringEarthBombHome(game, () =>
            {
                Deal(game);
                game.Press("a");
            });
            int[] playing = Pixel(Shot(game), 20, 70);
            WaitUntil(() => !Pixel(Shot(game), 20, 70).SequenceEqual(playing), "The song did not end");

            // Initials AAA, the end menu's Return, the start menu's Exit and Yes, the launcher's.
            for (int i = 0; i < 3; i++)
                game.Press("a");
            game.Stick("down");
            game.Press("a");
            game.Exit(4);
            game.Exit(4);
            Assert.Equal(20, File.ReadAllLines(Path.Combine(game.WorkDir, "RepositoryMH.xml")).Length);
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(song), true);
        }
    }

    // Mr Hands Live from the launcher with the recording stand-in: an earth bomb brought home
    // shows in the score and makes the table when the 300 s round ends. The next round, with
    // nothing brought home, scores 0 and takes no entry.
    [Fact]
    public void LiveEarthBombBroughtHomeScores()
    {
        using var game = new GameSession(recordMp3: Song);
        game.Stick("down");
        game.Stick("down");
        game.Stick("right");
        game.Press("a");
        game.WaitForTitle("Mr Hands Live");
        game.Press("a");
        BringEarthBombHome(game, () => Deal(game));
        // At 0 only the ones show a 0; from 200 (scores go in hundreds) the tens show one too.
        WaitUntil(() =>
        {
            byte[] shot = Shot(game);
            return Pixel(shot, 518 - 233 + 15, 15).SequenceEqual(Pixel(shot, 493 - 233 + 15, 15));
        }, "The score did not rise");
        // The round started with the last A that BringEarthBombHome pressed.
        Thread.Sleep(302000);

        // Initials AAA, the end menu's Play again (a new recording), A on the ready screen.
        for (int i = 0; i < 5; i++)
            game.Press("a");
        Thread.Sleep(302000);

        // The end menu's Return, the start menu's Exit and Yes, the launcher's. Each character is
        // stored as four; a score of 0 would show as a line of four.
        game.Stick("down");
        game.Press("a");
        game.Exit(4);
        game.Exit(2);
        string[] lines = File.ReadAllLines(Path.Combine(game.WorkDir, "RepositoryMHL.xml"));
        Assert.Equal(20, lines.Length);
        Assert.DoesNotContain(lines, line => line.Length == 4);
    }

    // Pause, Load New Song: Mr Hands Live then waits to start, Mr Hands waits in its browser,
    // still on the song.
    private static void Deal(GameSession game)
    {
        game.Press("start");
        Thread.Sleep(300);
        game.Stick("down");
        game.Stick("down");
        game.Press("a");
    }

    // Presses A until play starts, then brings home an earth bomb from the column at x 250,
    // straight above the left arm's base at (245, 711): the claw climbs until the lowest one has
    // left its place, and the arm is pulled back. A mine in the column has to go first: the claw
    // climbs until it blows up, and deal brings the next board, with the bombs recoloured and a
    // mine in a random place for the one gone. Overshooting is harmless either way.
    private static void BringEarthBombHome(GameSession game, Action deal)
    {
        for (int tries = 0; ; tries++)
        {
            Assert.True(tries < 20, "No earth bomb brought home");
            game.Press("a");
            Thread.Sleep(300);
            byte[] shot = Shot(game);
            if (Bomb(shot, 250, 500) < 0)
                continue;
            int[] types = Enumerable.Range(0, 6).Select(row => Bomb(shot, 250, 500 - 75 * row)).ToArray();
            int target = Array.IndexOf(types, MINE) >= 0 ? Array.IndexOf(types, MINE) : Array.IndexOf(types, EARTH);
            if (target >= 0)
            {
                game.Axis("lefty", 1);
                WaitUntil(() => Bomb(Shot(game), 250, 500 - 75 * target) < 0, "The claw did not take the bomb at row " + target);
                game.Axis("lefty", 0);
                if (types[target] == EARTH)
                {
                    game.Press("lefttrigger");
                    return;
                }
            }
            deal();
        }
    }

    private static void WaitUntil(Func<bool> condition, string message)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
            Assert.True(clock.Elapsed.TotalSeconds < 15, message);
    }

    private static byte[] Shot(GameSession game)
    {
        return Rgba(File.OpenRead(game.Screenshot("mrhands")));
    }

    // The type of the bomb centred on field point (x, y), or -1 for none: the colour inside its
    // top-left corner against each frame laid over the field beside it, clear of the left arm.
    private static int Bomb(byte[] shot, int x, int y)
    {
        int[] seen = Pixel(shot, x - 23, y - 23), field = Pixel(shot, x + 40, y - 23);
        int type = -1;
        double best = Enumerable.Range(0, 3).Sum(c => Math.Pow(seen[c] - field[c], 2));
        foreach ((int frameType, byte[] rgba) in Frames)
        {
            double distance = Enumerable.Range(0, 3).Sum(c => Math.Pow(seen[c] - field[c] - (rgba[c] - field[c]) * rgba[3] / 255.0, 2));
            if (distance < best)
            {
                best = distance;
                type = frameType;
            }
        }
        return type;
    }

    // The screen at field point (x, y): the harness's screen is 1280 × 1024 with the game's
    // 800 × 600 window in its middle, and the games scale their 1066 × 800 frame to the window,
    // the 600 × 800 field 233 px from its left.
    private static int[] Pixel(byte[] shot, double x, double y)
    {
        int at = ((212 + (int)(y * 600 / 800)) * 1280 + 240 + (int)((233 + x) * 800 / 1066)) * 4;
        return new[] { (int)shot[at], shot[at + 1], shot[at + 2] };
    }

    // A PNG's pixels as 8-bit RGBA, through ImageMagick.
    private static byte[] Rgba(Stream png)
    {
        using var convert = Process.Start(new ProcessStartInfo("convert", new[] { "png:-", "-depth", "8", "rgba:-" }) { RedirectStandardInput = true, RedirectStandardOutput = true });
        using (png)
            png.CopyTo(convert.StandardInput.BaseStream);
        convert.StandardInput.Close();
        var pixels = new MemoryStream();
        convert.StandardOutput.BaseStream.CopyTo(pixels);
        convert.WaitForExit();
        return pixels.ToArray();
    }
}

public class MrHandsBombTests
{
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    private const int MINE_TYPE = 3, EXPLODE_TYPE = 4;

    private static object Field(object owner, string name)
    {
        return owner.GetType().GetField(name, Private | BindingFlags.Public).GetValue(owner);
    }

    // Sprite is a struct: change a boxed copy, then put it back in its array.
    private static void SetSprite(Array sprites, int index, params (string Name, object Value)[] values)
    {
        object sprite = sprites.GetValue(index);
        foreach ((string name, object value) in values)
            sprite.GetType().GetField(name).SetValue(sprite, value);
        sprites.SetValue(sprite, index);
    }

    // A claw over a mine: the mine explodes, blows that arm apart and costs 1000; the explosion
    // plays its six frames once and leaves the slot empty.
    [Fact]
    public void MineTouchedByClawExplodesOnce()
    {
        MrHandsGame game = new MrHandsGame(null);
        game.Initialize();
        MethodInfo updateBombs = typeof(MrHandsGame).GetMethod("UpdateBombs", Private);
        Array bomb = (Array)Field(game, "bomb");
        Array avatar = (Array)Field(game, "avatar");
        // Textures come with the graphics device; the box test never reads them.
        FieldInfo bombTexture = typeof(MrHandsGame).GetField("bombTexture", Private);
        bombTexture.SetValue(game, Array.CreateInstance(bombTexture.FieldType.GetElementType(), 5, 6));

        // bomb[0] lies at (100, 500); the claw's box covers (80, 480) to (131, 531).
        SetSprite(bomb, 0, ("type", MINE_TYPE));
        SetSprite(avatar, 0, ("x", 80), ("y", 480), ("scale", 1.0), ("rotation", 0.0));
        updateBombs.Invoke(game, new object[] { 0.01 });

        Assert.Equal(EXPLODE_TYPE, Field(bomb.GetValue(0), "type"));
        Assert.Equal(100 - 76 / 2, Field(bomb.GetValue(0), "x"));
        Assert.True(((bool[])Field(game, "isExploding"))[0]);
        Assert.False(((bool[])Field(game, "isExploding"))[1]);
        Assert.Equal(-1000, Field(game, "score"));
        Assert.Equal(-1000, Field(game, "lastScore"));

        for (int frame = 1; frame < 6; frame++)
        {
            updateBombs.Invoke(game, new object[] { 0.1 });
            Assert.Equal(EXPLODE_TYPE, Field(bomb.GetValue(0), "type"));
        }
        updateBombs.Invoke(game, new object[] { 0.1 });
        Assert.Equal(-1, Field(bomb.GetValue(0), "type"));
        Assert.Equal(-1000, Field(game, "score"));
    }
}
