using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using _Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
    // Runs a game in the test process (under Xvfb) frame by frame, as MonoGame's SDL run loop does: pump SDL's events,
    // then Game.Tick. MaxElapsedTime = TargetElapsedTime makes each step one 1/60 s Update and one Draw, however slow the
    // machine. Keys go in as SDL key events, the pad is a VirtualPad.
    public class GameRunner : IDisposable
    {
        /// <summary>
        /// Static is included so the same flags reach MonoGame's static fields (OpenAL's _instance,
        /// KeyboardUtil's _map) as well as instance ones.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Built once per process from MonoGame's key map and shared by every runner.
        /// </summary>
        static Dictionary<Keys, int> keycodes;

        public readonly GameBase Game;
        public readonly VirtualPad Pad;
        object platform;
        MethodInfo pumpEvents;

        // Unless ALSOFT_DRIVERS says otherwise, OpenAL Soft's silent output (CI has no sound device): the games' sounds
        // and music play as on a player's machine. Runs before any game starts OpenAL.
        [ModuleInitializer]
        internal static void UseSilentAudioOutput()
        {
            // setenv comes from libc, so Windows skips it; overwrite 0 keeps a driver list already
            // set in the environment.
            if (!OperatingSystem.IsWindows())
                setenv("ALSOFT_DRIVERS", "null", 0);
        }

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        public GameRunner(GameBase game)
        {
            Game = game;
            try
            {
                game.MaxElapsedTime = game.TargetElapsedTime;
                // MonoGame opens OpenAL once a process: let this game reopen the device the last one's Dispose closed
                if (typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController").GetField("_instance", Any).GetValue(null) == null)
                    typeof(SoundEffect).GetField("_systemState", Any).SetValue(null, Enum.ToObject(typeof(SoundEffect).GetField("_systemState", Any).FieldType, 0));
                Pad = new VirtualPad();
                platform = typeof(Game).GetField("Platform", Any).GetValue(game);
                // Invoked before every Tick, so SDL events pushed since the last step, the test's
                // keys among them, are handled in that frame.
                pumpEvents = platform.GetType().GetMethod("SdlRunLoop", Any);
                // MonoGame's RunOneFrame initializes the game on its first call, so content is
                // loaded before the window is shown.
                game.RunOneFrame();
                SdlNative.SDL_ShowWindow(game.Window.Handle);
            }
            catch
            {
                // A runner that fails to build is never disposed by its using block, so the game,
                // its window and audio are released here before rethrowing.
                game.Dispose();
                throw;
            }
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; ++i)
            {
                pumpEvents.Invoke(platform, null);
                Game.Tick();
            }
        }

        /// <summary>
        /// done is checked before each frame and once more at the end. False means it still isn't
        /// done after maxFrames frames. With 0 frames it is a plain check.
        /// </summary>
        public bool StepUntil(Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !done(); ++i)
                Step();
            return done();
        }

        public void KeyDown(Keys key) { PushKey(key, true); }
        public void KeyUp(Keys key) { PushKey(key, false); }
        /// <summary>
        /// Down and up go in separate frames, so the game sees the key held in one Update and
        /// released in the next.
        /// </summary>
        public void PressKey(Keys key)
        {
            KeyDown(key);
            Step();
            KeyUp(key);
            Step();
        }

        public void ButtonDown(Buttons button) { Pad.SetButton(button, true); }
        public void ButtonUp(Buttons button) { Pad.SetButton(button, false); }
        public void PressButton(Buttons button)
        {
            ButtonDown(button);
            Step();
            ButtonUp(button);
            Step();
        }

        public List<GameScreen> Screens { get { return (List<GameScreen>)typeof(GameBase).GetField("screens", Any).GetValue(Game); } }
        public GameScreen ActiveScreen { get { return Screens.Count == 0 ? null : Screens[Screens.Count - 1]; } }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        void PushKey(Keys key, bool down)
        {
            if (keycodes == null)
            {
                keycodes = new Dictionary<Keys, int>();
                Type util = typeof(Keyboard).Assembly.GetType("Microsoft.Xna.Framework.Input.KeyboardUtil");
                // Several SDL keycodes can map to one Keys. The first found is kept, since Add
                // would throw on the second.
                foreach (DictionaryEntry e in (IDictionary)util.GetField("_map", Any).GetValue(null))
                    if (!keycodes.ContainsKey((Keys)e.Value))
                        keycodes.Add((Keys)e.Value, (int)e.Key);
            }
            // A Keys with no SDL keycode throws KeyNotFoundException here.
            int keycode = keycodes[key];
            // An SDL_Event is 56 bytes. As an SDL_KeyboardEvent it holds type at 0, windowID at 8,
            // state at 12, keysym.scancode at 16 and keysym.sym at 20. Timestamp, repeat and mod
            // stay 0.
            byte[] ev = new byte[56];
            // SDL_KEYDOWN or SDL_KEYUP.
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(ev, 0);
            BitConverter.GetBytes(SdlNative.SDL_GetWindowID(Game.Window.Handle)).CopyTo(ev, 8);
            ev[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(SdlNative.SDL_GetScancodeFromKey(keycode)).CopyTo(ev, 16);
            BitConverter.GetBytes(keycode).CopyTo(ev, 20);
            SdlNative.SDL_PushEvent(ev);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
