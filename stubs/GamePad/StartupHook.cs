// A stand-in for a gamepad (a device): these machines have none. Loaded into the game with
// DOTNET_STARTUP_HOOKS, it attaches two SDL virtual controllers to the SDL that MonoGame loads,
// and sets them from the lines of the file or FIFO named by JUKEBOX_PAD_SCRIPT, read as it grows:
//   <pad> <button> <0|1>   pad 0 or 1; buttons a b x y back guide start leftstick rightstick
//                          leftshoulder rightshoulder dpup dpdown dpleft dpright
//   <pad> <axis> <value>   leftx lefty rightx righty from -1 to 1, up and right positive (as XNA
//                          reads them); lefttrigger righttrigger from 0 to 1
//   sleep <ms>
// It prints "pads ready" once the game has opened both pads; only then it starts reading.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

public static class StartupHook
{
    static readonly string[] Buttons = { "a", "b", "x", "y", "back", "guide", "start", "leftstick", "rightstick", "leftshoulder", "rightshoulder", "dpup", "dpdown", "dpleft", "dpright" };
    static readonly string[] Axes = { "leftx", "lefty", "rightx", "righty", "lefttrigger", "righttrigger" };

    public static void Initialize()
    {
        // SDL reads this when it starts; without it, pad input is dropped while the window lacks focus.
        setenv("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1", 1);
        new Thread(Run) { IsBackground = true }.Start();
    }

    static void Run()
    {
        string path;
        while ((path = File.ReadLines("/proc/self/maps").Where(l => l.Contains("libSDL2")).Select(l => l.Substring(l.IndexOf('/'))).FirstOrDefault()) == null)
            Thread.Sleep(10);
        IntPtr sdl = NativeLibrary.Load(path);
        NativeLibrary.SetDllImportResolver(typeof(StartupHook).Assembly, (name, assembly, search) => name == "SDL2" ? sdl : IntPtr.Zero);
        // SDL_INIT_JOYSTICK | SDL_INIT_GAMECONTROLLER
        while ((SDL_WasInit(0x2200) & 0x2200) != 0x2200)
            Thread.Sleep(10);

        var pads = new IntPtr[2];
        for (int i = 0; i < pads.Length; i++)
        {
            // Type 1 is SDL_JOYSTICK_TYPE_GAMECONTROLLER: 6 axes, 15 buttons, no hats.
            pads[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            SDL_JoystickSetVirtualAxis(pads[i], 4, -32768);
            SDL_JoystickSetVirtualAxis(pads[i], 5, -32768);
            // The game numbers pads in the order it opens them.
            while (SDL_GameControllerFromInstanceID(SDL_JoystickInstanceID(pads[i])) == IntPtr.Zero)
                Thread.Sleep(10);
        }
        Console.WriteLine("pads ready");

        string script = Environment.GetEnvironmentVariable("JUKEBOX_PAD_SCRIPT");
        if (script == null)
            return;
        using var reader = new StreamReader(new FileStream(script, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        while (true)
        {
            string line = reader.ReadLine();
            if (line == null)
            {
                Thread.Sleep(10);
                continue;
            }
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 2 && word[0] == "sleep")
                Thread.Sleep(int.Parse(word[1]));
            else if (word.Length == 3)
            {
                IntPtr pad = pads[int.Parse(word[0])];
                double value = double.Parse(word[2], CultureInfo.InvariantCulture);
                int button = Array.IndexOf(Buttons, word[1]), axis = Array.IndexOf(Axes, word[1]);
                if (button >= 0)
                    SDL_JoystickSetVirtualButton(pad, button, (byte)value);
                else
                    // SDL's Y axes point down; its triggers run from -32768 (released) to 32767.
                    SDL_JoystickSetVirtualAxis(pad, axis, (short)(axis >= 4 ? value * 65535 - 32768 : axis % 2 == 1 ? -value * 32767 : value * 32767));
            }
        }
    }

    [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
    [DllImport("SDL2")] static extern uint SDL_WasInit(uint flags);
    [DllImport("SDL2")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport("SDL2")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
    [DllImport("SDL2")] static extern int SDL_JoystickInstanceID(IntPtr joystick);
    [DllImport("SDL2")] static extern IntPtr SDL_GameControllerFromInstanceID(int instanceId);
    [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
}
