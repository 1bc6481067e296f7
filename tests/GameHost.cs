using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BrabeVik.Tests
{
    /// <summary>
    /// The real MainGame, run once per test process on its own thread (under Xvfb), with four
    /// virtual SDL gamepads. The game loop stands still between calls: Frames(n) lets it run n
    /// updates, each drawn, Do(a) runs a on the game thread between two frames.
    /// </summary>
    public static class GameHost
    {
        static readonly object gate = new object();
        static Thread thread;
        static Exception failure;
        static readonly AutoResetEvent go = new AutoResetEvent(false), idle = new AutoResetEvent(false);
        static Action request;
        static int framesLeft;
        static IntPtr[] pads;
        static readonly bool[,] buttons = new bool[4, 17];
        static readonly Vector2[] sticks = new Vector2[4];

        public static MainGame Game { get; private set; }

        /// <summary>The screen shown when the game first stood still.</summary>
        public static object FirstScreen { get; private set; }

        /// <summary>The worlds the engine ran when the game first stood still.</summary>
        public static object[] FirstWorlds { get; private set; }

        public static DaldeRio.engineCore.EngineCore.EngineMode FirstMode { get; private set; }

        /// <summary>Starts the game (once) and runs it to its first idle point.</summary>
        public static void Start()
        {
            lock (gate)
            {
                if (thread != null) return;
                Environment.SetEnvironmentVariable("STORAGE_SAVE_ROOT", Path.Combine(Path.GetTempPath(), "brabevik-tests-" + Environment.ProcessId));
                thread = new Thread(RunGame) { IsBackground = true, Name = "game" };
                thread.Start();
                Wait();
                FirstScreen = GameData.ui.currentScreen;
                FirstWorlds = DaldeRio.engineCore.EngineCore.activeWorlds.ToArray();
                FirstMode = DaldeRio.engineCore.EngineCore.Mode;
            }
        }

        static void RunGame()
        {
            try
            {
                Game = new MainGame();
                pads = Pads.Attach(4);
                framesLeft = 2;
                Game.Components.Add(new Driver(Game));
                Game.Run();
            }
            catch (Exception e) { failure = e; }
            idle.Set();
        }

        static void Wait()
        {
            if (!idle.WaitOne(TimeSpan.FromSeconds(120))) throw new TimeoutException("the game did not reach the requested frame");
            if (failure != null) throw new Exception("the game stopped", failure);
        }

        /// <summary>Runs action on the game thread, then lets the game run the given number of frames.</summary>
        public static void Do(Action action, int frames = 1)
        {
            Start();
            if (failure != null) throw new Exception("the game stopped", failure);
            request = action;
            framesLeft = Math.Max(frames, 1);
            go.Set();
            Wait();
        }

        public static T Get<T>(Func<T> f)
        {
            T result = default(T);
            Do(() => result = f(), 1);
            return result;
        }

        public static void Frames(int n) => Do(null, n);

        /// <summary>The screen on show (read while the game stands still).</summary>
        public static object Screen => GameData.ui.currentScreen;

        /// <summary>Runs frames until done() holds.</summary>
        public static void Until(Func<bool> done, int maxFrames = 1200)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return;
                Frames(1);
            }
            throw new TimeoutException("the game did not get there");
        }

        /// <summary>To the main menu: the first time through the logos and the title (pad 1 claims it).</summary>
        public static void ToMainMenu()
        {
            Start();
            if (DaldeRio.engineCore.input.GameInput.PrimaryInput == null)
            {
                // Start skips the company logo; the intro (no video) moves straight on to the title.
                Press(Buttons.Start);
                Until(() => Screen is ui.GameLogo, 60);
                Frames(30);
                Press(Buttons.A);
            }
            else
                Do(() => GameData.ui.ShowScreen(UI.MenuScreen.Start));
            Until(() => Screen is ui.Start);
            Frames(30);
        }

        /// <summary>Presses a button of pad (0..3) for 3 frames, then lets it up for 3.</summary>
        public static void Press(Buttons b, int pad = 0)
        {
            Do(() => Set(pad, b, true), 3);
            Do(() => Set(pad, b, false), 3);
        }

        public static void Stick(float x, float y, int frames, int pad = 0)
        {
            Do(() => { sticks[pad] = new Vector2(x, y); Pads.Write(pads[pad], pad); }, frames);
            Do(() => { sticks[pad] = Vector2.Zero; Pads.Write(pads[pad], pad); }, 1);
        }

        static void Set(int pad, Buttons b, bool down)
        {
            buttons[pad, Pads.Index(b)] = down;
            Pads.Write(pads[pad], pad);
        }

        class Driver : GameComponent
        {
            public Driver(Game game) : base(game) { }

            public override void Update(GameTime gameTime)
            {
                // One update and one draw a tick, however long the test thread kept the game
                // waiting: animations (and their callbacks) advance as the frames are drawn.
                Game.ResetElapsedTime();
                if (--framesLeft > 0) return;
                idle.Set();
                go.WaitOne();
                var a = request;
                request = null;
                a?.Invoke();
            }
        }

        /// <summary>SDL2 virtual game controllers, made in the SDL2 library MonoGame loaded.</summary>
        static class Pads
        {
            const string Lib = "SDL2";
            [DllImport(Lib)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
            [DllImport(Lib)] static extern IntPtr SDL_JoystickOpen(int index);
            [DllImport(Lib)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
            [DllImport(Lib)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
            [DllImport(Lib)] static extern void SDL_JoystickUpdate();

            static Pads()
            {
                NativeLibrary.SetDllImportResolver(typeof(Pads).Assembly, (name, asm, path) =>
                {
                    if (name != Lib) return IntPtr.Zero;
                    var field = typeof(Game).Assembly.GetType("Sdl")?.GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    return field?.GetValue(null) is IntPtr h && h != IntPtr.Zero ? h : NativeLibrary.Load("libSDL2-2.0.so.0");
                });
            }

            public static IntPtr[] Attach(int count)
            {
                var result = new IntPtr[count];
                for (int i = 0; i < count; i++)
                {
                    result[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
                    Write(result[i], i);
                }
                return result;
            }

            /// <summary>SDL game controller button numbers, in XNA's names; the triggers (axes 4 and 5) as 15 and 16.</summary>
            public static int Index(Buttons b) => b switch
            {
                Buttons.A => 0, Buttons.B => 1, Buttons.X => 2, Buttons.Y => 3, Buttons.Back => 4, Buttons.Start => 6,
                Buttons.LeftStick => 7, Buttons.RightStick => 8, Buttons.LeftShoulder => 9, Buttons.RightShoulder => 10,
                Buttons.DPadUp => 11, Buttons.DPadDown => 12, Buttons.DPadLeft => 13, Buttons.DPadRight => 14,
                Buttons.LeftTrigger => 15, Buttons.RightTrigger => 16, _ => throw new ArgumentException(b.ToString())
            };

            public static void Write(IntPtr pad, int p)
            {
                for (int b = 0; b < 15; b++) SDL_JoystickSetVirtualButton(pad, b, (byte)(buttons[p, b] ? 1 : 0));
                SDL_JoystickSetVirtualAxis(pad, 0, (short)(sticks[p].X * 32767));
                SDL_JoystickSetVirtualAxis(pad, 1, (short)(-sticks[p].Y * 32767));
                SDL_JoystickSetVirtualAxis(pad, 4, buttons[p, 15] ? short.MaxValue : short.MinValue);
                SDL_JoystickSetVirtualAxis(pad, 5, buttons[p, 16] ? short.MaxValue : short.MinValue);
                SDL_JoystickUpdate();
            }
        }
    }
}
