/*
 * Lets tests drive a gamepad through SDL's virtual joystick support. SdlNative binds its imports
 * to the SDL library handle MonoGame already holds, found by reflection on MonoGame's Sdl type.
 * VirtualPad attaches and opens a virtual joystick with six axes and fifteen buttons. It then
 * turns MonoGame buttons, stick vectors and trigger values into SDL button and axis values.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Games.Tests
{
    // SDL calls go to the SDL library MonoGame loaded (Debian's on arm64, MonoGame's bundled one on x64).
    static class SdlNative
    {
        const string Lib = "SDL2";

        static SdlNative()
        {
            // Reads the static NativeLibrary field of MonoGame's Sdl type, so the calls below
            // reach the same library instance MonoGame initialised.
            IntPtr handle = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
            // Only requests for "SDL2" get that handle; returning IntPtr.Zero for any other name
            // lets the runtime resolve it the default way.
            NativeLibrary.SetDllImportResolver(typeof(SdlNative).Assembly, (name, asm, path) => name == Lib ? handle : IntPtr.Zero);
        }

        [DllImport(Lib)] public static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Lib)] public static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Lib)] public static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Lib)] public static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Lib)] public static extern int SDL_PushEvent(byte[] sdlEvent);
        [DllImport(Lib)] public static extern int SDL_GetScancodeFromKey(int keycode);
        [DllImport(Lib)] public static extern uint SDL_GetWindowID(IntPtr window);
        [DllImport(Lib)] public static extern void SDL_ShowWindow(IntPtr window);
        [DllImport(Lib)] public static extern IntPtr SDL_GetError();
    }

    // An Xbox pad made with SDL's virtual joystick. As a game controller with no masks given, SDL maps
    // button i to SDL_GameControllerButton i and the six axes to LeftX, LeftY, RightX, RightY, TriggerLeft, TriggerRight.
    public class VirtualPad
    {
        /// <summary>
        /// A button's index in this array is its SDL button number, so the order must follow
        /// SDL_GameControllerButton.
        /// </summary>
        static readonly Buttons[] buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        IntPtr joystick;

        // SDL must be initialised (by the Game's constructor); SDL_Quit (Game.Dispose) removes the pad.
        public VirtualPad()
        {
            int index = SdlNative.SDL_JoystickAttachVirtual(1, 6, buttons.Length, 0);
            // A negative index means attaching failed, so the pad is not opened and the check
            // below throws with SDL's error text.
            joystick = index < 0 ? IntPtr.Zero : SdlNative.SDL_JoystickOpen(index);
            if (joystick == IntPtr.Zero)
                throw new InvalidOperationException("virtual pad: " + Marshal.PtrToStringAnsi(SdlNative.SDL_GetError()));
        }

        public void SetButton(Buttons button, bool down)
        {
            // Buttons missing from the table, such as triggers or thumbstick directions, give -1.
            int i = Array.IndexOf(buttons, button);
            if (i < 0)
                throw new ArgumentException(button + " is not a pad button");
            SdlNative.SDL_JoystickSetVirtualButton(joystick, i, (byte)(down ? 1 : 0));
        }

        public void SetLeftStick(Vector2 v) { SetStick(0, v); }
        public void SetRightStick(Vector2 v) { SetStick(2, v); }
        public void SetLeftTrigger(float v) { SetTrigger(4, v); }
        public void SetRightTrigger(float v) { SetTrigger(5, v); }

        void SetStick(int axis, Vector2 v)
        {
            SdlNative.SDL_JoystickSetVirtualAxis(joystick, axis, (short)(v.X * 32767));
            // Scales -1..1 to ±32767, with Y negated because SDL's axes grow downwards. For
            // example, (0.5, 1) gives X 16383 and Y -32767.
            SdlNative.SDL_JoystickSetVirtualAxis(joystick, axis + 1, (short)(-v.Y * 32767));
        }

        void SetTrigger(int axis, float v)
        {
            // Spreads 0..1 over the whole short range, so 0 gives -32768, 1 gives 32767, and 0.5
            // gives -0.5, which truncates to 0.
            SdlNative.SDL_JoystickSetVirtualAxis(joystick, axis, (short)(-32768 + v * 65535));
        }
    }
}
