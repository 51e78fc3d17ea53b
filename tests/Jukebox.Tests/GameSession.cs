using System.Diagnostics;
using System.Globalization;
using System.Text;
using Xunit;

// The games and the web site are timed by the wall clock, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jukebox.Tests;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}

/// <summary>
/// The built game under its own Xvfb, with the gamepad stand-in's two pads driven through a
/// script file, in a fresh working directory.
/// </summary>
public sealed class GameSession : IDisposable
{
    private readonly Process xvfb, game;
    private readonly string display, script;
    private readonly StringBuilder output = new StringBuilder();
    private readonly TaskCompletionSource padsReady = new TaskCompletionSource();

    public GameSession(string recordMp3 = null)
    {
        WorkDir = Directory.CreateTempSubdirectory("jukebox-").FullName;
        script = Path.Combine(WorkDir, "pad.script");
        File.WriteAllText(script, "");

        // -displayfd 1 makes Xvfb pick a free display and write its number to stdout.
        xvfb = Start("Xvfb", "-displayfd", "1", "-screen", "0", "1280x1024x24", "-nolisten", "tcp");
        display = ":" + xvfb.StandardOutput.ReadLine();

        // The game loads its files from beside itself, the test output folder.
        var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Jukebox.dll") })
        {
            WorkingDirectory = WorkDir,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["DISPLAY"] = display;
        start.Environment["ALSOFT_DRIVERS"] = "null,alsa";
        start.Environment["DOTNET_STARTUP_HOOKS"] = Path.Combine(AppContext.BaseDirectory, "GamePad.dll");
        start.Environment["JUKEBOX_PAD_SCRIPT"] = script;
        if (recordMp3 != null)
            start.Environment["JUKEBOX_RECORD_MP3"] = recordMp3;
        game = new Process { StartInfo = start };
        game.OutputDataReceived += (sender, e) => Log(e.Data);
        game.ErrorDataReceived += (sender, e) => Log(e.Data);
        game.Start();
        game.BeginOutputReadLine();
        game.BeginErrorReadLine();

        if (Task.WaitAny(new[] { padsReady.Task, game.WaitForExitAsync() }, TimeSpan.FromSeconds(60)) != 0)
        {
            Dispose();
            Assert.Fail("The game did not open the pads:\n" + output);
        }
        // The launcher's title is set before its first (slow) frames, and its menu takes no step
        // in its first 0.2 s of game time.
        try
        {
            WaitForTitle("Jukebox");
        }
        catch
        {
            Dispose();
            throw;
        }
        Thread.Sleep(1000);
    }

    public string WorkDir { get; }

    public string Title
    {
        get
        {
            var xdotool = Start("xdotool", "search", "--name", ".", "getwindowname", "%@");
            string title = xdotool.StandardOutput.ReadToEnd().Trim();
            xdotool.WaitForExit();
            return title;
        }
    }

    public int ExitCode => game.ExitCode;

    public void WaitForTitle(string title, double seconds = 30)
    {
        var clock = Stopwatch.StartNew();
        string now;
        while ((now = Title) != title)
        {
            if (game.HasExited || clock.Elapsed.TotalSeconds > seconds)
                Assert.Fail($"Title is \"{now}\", not \"{title}\" (game exited: {game.HasExited}). Game output:\n{output}");
            Thread.Sleep(100);
        }
    }

    public void Press(string button, int pad = 0)
    {
        Hold(button, pad);
        Thread.Sleep(150);
        Release(button, pad);
        Thread.Sleep(150);
    }

    public void Hold(string button, int pad = 0) => Send(pad, button, 1);

    public void Release(string button, int pad = 0) => Send(pad, button, 0);

    public void Stick(string direction, int pad = 0)
    {
        var (axis, value) = direction switch { "up" => ("lefty", 1), "down" => ("lefty", -1), "left" => ("leftx", -1), _ => ("leftx", 1) };
        Axis(axis, value, pad);
        Thread.Sleep(150);
        Axis(axis, 0, pad);
        Thread.Sleep(250);
    }

    public void Axis(string axis, double value, int pad = 0) => Send(pad, axis, value);

    /// <summary>
    /// Down the given rows to a menu's Exit, A, then up to Yes on its prompt, A: a game returns to
    /// the launcher; the launcher ends, with exit code 0.
    /// </summary>
    public void Exit(int rows)
    {
        bool launcher = Title == "Jukebox";
        for (int i = 0; i < rows; i++)
            Stick("down");
        Press("a");
        Stick("up");
        Press("a");
        if (launcher)
        {
            Assert.True(WaitForExit(30));
            Assert.Equal(0, ExitCode);
        }
        else
            WaitForTitle("Jukebox");
    }

    public bool WaitForExit(double seconds) => game.WaitForExit(TimeSpan.FromSeconds(seconds));

    public string Screenshot(string name)
    {
        string path = Path.Combine(AppContext.BaseDirectory, name + ".png");
        Start("import", "-window", "root", path).WaitForExit();
        return path;
    }

    public void Dispose()
    {
        foreach (var process in new[] { game, xvfb })
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
        Directory.Delete(WorkDir, true);
    }

    private void Send(int pad, string name, double value) =>
        File.AppendAllText(script, string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}\n", pad, name, value));

    private void Log(string line)
    {
        lock (output)
            output.AppendLine(line);
        if (line == "pads ready")
            padsReady.TrySetResult();
    }

    private Process Start(string file, params string[] arguments)
    {
        var start = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true };
        if (display != null)
            start.Environment["DISPLAY"] = display;
        return Process.Start(start);
    }
}
