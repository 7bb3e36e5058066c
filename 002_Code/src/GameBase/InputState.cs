/*
 * Tracks the keyboard and four gamepads from frame to frame and answers menu-style queries from
 * them. Update must run once per frame: it ticks the shared repeat timer, copies each current
 * gamepad and keyboard state into its last slot and then polls new ones, so new-press checks
 * compare this frame against the previous one. Most queries come in pairs, one using the active
 * player index and one taking a nullable player, where null means the PC keyboard slot for keys or
 * a scan over all four pads for buttons. Repeatable queries share a single timer across every
 * button and player, so one hit throttles them all for 225 ms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
	public class InputState
	{
        /// <summary>
        /// One slot per PlayerIndex value, One to Four, so casting 0..3 to PlayerIndex covers every
        /// pad.
        /// </summary>
        public const int MaxInputs = 4;
        /// <summary>
        /// The only keyboard slot Update writes; the other keyboard slots keep their default state,
        /// with no keys down.
        /// </summary>
        public const PlayerIndex PlayerIndexPC = PlayerIndex.One;

		/// <summary>
		/// Time in milliseconds during which a repeatable button press blocks further repeatable
		/// presses.
		/// </summary>
		const int buttonPressResetTimeInMsMax = 225;

		public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

		public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Neither mouse state is set in this class; whoever writes them must move the current
        /// state into LastMouseState before storing a new one, or the IsNewMouse checks never see a
        /// change.
        /// </summary>
        public MouseState CurrentMouseState { get; set; }

        /// <summary>
        /// Starts true before the first poll; UpdateGamePad then recomputes it every frame.
        /// </summary>
        public bool AnyControllersConnected { get; set; }

        public MouseState LastMouseState { get; set; }

        /// <summary>
        /// Latches true once a pad has been seen connected and is never cleared here.
        /// </summary>
        public readonly bool[] GamePadWasConnected;

        /// <summary>
        /// Defaults to PlayerIndex.One; all the parameterless queries read it.
        /// </summary>
        PlayerIndex activePlayerIndex;

        /// <summary>
        /// Shared countdown for every repeatable press; while it is above zero, every repeatable
        /// check returns false.
        /// </summary>
        int buttonPressResetTimeInMs;

        Vector2 resolutionScale;

        public PlayerIndex ActivePlayerIndex() { return activePlayerIndex; }
        public void SetActivePlayerIndex(PlayerIndex i) { activePlayerIndex = i; }

        /// <summary>
        /// Polls the pads directly rather than the stored states, so it reports a held button
        /// rather than a new press and does not depend on Update having run.
        /// </summary>
        public static bool AnyControllerButtonPress(Buttons button)
        {
            for (int i = InputState.MaxInputs - 1; i >= 0; --i)
            {
                if (GamePad.GetState((PlayerIndex)i).IsButtonDown(button))
                    return true;
            }
            return false;
        }


		public InputState(Vector2 _resolutionScale)
		{
			this.AnyControllersConnected = true;
			this.resolutionScale = _resolutionScale;
			CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

			LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            LastMouseState = new MouseState();
            CurrentMouseState = new MouseState();

            GamePadWasConnected = new bool[MaxInputs];
		}

		public void Update(GameTime gameTime)
		{
            // Counts down by the frame's elapsed time and clamps at zero. Example: from 225 with
            // 16 ms frames it reaches 17 after 13 frames and 1 after 14, and the 15th frame takes
            // it to -15, which is clamped to 0.
            if (this.buttonPressResetTimeInMs > 0)
            {
                this.buttonPressResetTimeInMs -= gameTime.ElapsedGameTime.Milliseconds;
                if (this.buttonPressResetTimeInMs < 0)
                    this.buttonPressResetTimeInMs = 0;
            }

			UpdateGamePad(gameTime);

            // Last must be copied before the new read overwrites Current; swapping these two lines
            // would make new-press checks never fire.
            LastKeyboardStates[(int)PlayerIndexPC] = CurrentKeyboardStates[(int)PlayerIndexPC];
            CurrentKeyboardStates[(int)PlayerIndexPC] = Keyboard.GetState();
		}

        public void UpdateGamePad(GameTime gameTime)
        {
            // Reset first so the flag only stays true if some pad is connected this frame.
            this.AnyControllersConnected = false;

            for (int i = InputState.MaxInputs - 1; i >= 0; --i )
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    this.GamePadWasConnected[i] = true;
                    this.AnyControllersConnected = true;
                }
            }
        }


        /// <summary>
        /// True only on the frame the left button goes from pressed to released; the right-button
        /// version works the same way.
        /// </summary>
        public bool IsNewMouseLeftButtonReleased()
        {
            MouseState s = CurrentMouseState;
            if (s.LeftButton == ButtonState.Released)
                return LastMouseState.LeftButton == ButtonState.Pressed;
            return false;
        }
        public bool IsNewMouseRightButtonReleased()
        {
            MouseState s = CurrentMouseState;
            if (s.RightButton == ButtonState.Released)
                return LastMouseState.RightButton == ButtonState.Pressed;
            return false;
        }

        /// <summary>
        /// True only on the frame the left button goes from released to pressed; the right-button
        /// version works the same way.
        /// </summary>
        public bool IsNewMouseLeftButtonPressed()
        {
            MouseState s = CurrentMouseState;
            if (s.LeftButton == ButtonState.Pressed)
                return LastMouseState.LeftButton == ButtonState.Released;
            return false;
        }
        public bool IsNewMouseRightButtonPressed()
        {
            MouseState s = CurrentMouseState;
            if (s.RightButton == ButtonState.Pressed)
                return LastMouseState.RightButton == ButtonState.Released;
            return false;
        }

        public bool IsKeyPress(Keys key)
        {
            PlayerIndex playerIndex;
            return IsKeyPress(key, activePlayerIndex, out playerIndex);
        }
        /// <summary>
        /// A held check, true on every frame the key is down. A null player falls back to
        /// PlayerIndexPC; any other index reads a keyboard slot that Update does not fill.
        /// </summary>
        public bool IsKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = controllingPlayer ?? PlayerIndexPC;

            return CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key);
        }

        public bool IsNewKeyPress(Keys key)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(key, activePlayerIndex, out playerIndex);
        }
        /// <summary>
        /// True only when the key is down now and was up at the previous Update.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            playerIndex = controllingPlayer ?? PlayerIndexPC;

            return CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) && LastKeyboardStates[(int)playerIndex].IsKeyUp(key);
        }

        public bool IsNewButtonPress(Buttons button)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(button, activePlayerIndex, out playerIndex);
        }
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            PlayerIndex playerIndex2;
            return IsNewButtonPress(button, playerIndex, out playerIndex2);
        }
        /// <summary>
        /// With a player, compares that pad's current and last states. With null, tries pads One to
        /// Four in order and stops at the first hit, so playerIndex ends as the pad that matched,
        /// or as Four when none did.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonDown(button) == false;
            }
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// Same scan as the null case of IsNewButtonPress, with the matching pad discarded.
        /// </summary>
        public bool IsNewButtonPressAllowAnyController(Buttons button)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                            IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                            IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                            IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        public bool IsRepeatableButtonPress(Buttons button)
        {
            PlayerIndex playerIndex;

            return IsRepeatableButtonPress(button, activePlayerIndex, out playerIndex);
        }
        /// <summary>
        /// Not an edge check: a held button returns true and starts the 225 ms timer, then returns
        /// true again once the timer has run out, which gives auto-repeat. While the timer runs,
        /// every repeatable query returns false whatever the button or player, so a DPadUp hit also
        /// blocks a DPadDown query in the same frame. The null case scans pads One to Four as
        /// IsNewButtonPress does.
        /// </summary>
        public bool IsRepeatableButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                if (this.buttonPressResetTimeInMs != 0)
                    return false;

                int i = (int)playerIndex;

                if (CurrentGamePadStates[i].IsButtonDown(button))
                {
                    buttonPressResetTimeInMs = buttonPressResetTimeInMsMax;
                    return true;
                }
                return false;
            }
            return IsRepeatableButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsRepeatableButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsRepeatableButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsRepeatableButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// Keyboard only: Space or Enter on the active player's keyboard slot.
        /// </summary>
        public bool IsSelectEnter()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Space, ActivePlayerIndex(), out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, ActivePlayerIndex(), out playerIndex);
        }
        /// <summary>
        /// Escape on the keyboard or Back on the active player's pad.
        /// </summary>
        public bool IsSelectBack()
        {         
            return IsNewKeyPress(Keys.Escape) ||
                    IsNewButtonPress(Buttons.Back);
        }
        public bool IsSelectEnter(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex);
        }
        public bool IsSelectEscape()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectEscape(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex);
        }
        /// <summary>
        /// Each select pair checks a keyboard key and a pad button for the same player. With null,
        /// the key uses the PC slot while the button scans all four pads, and playerIndex comes
        /// from whichever check decided the result.
        /// </summary>
        public bool IsSelectA()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.A, ActivePlayerIndex(), out playerIndex) || 
                    IsNewButtonPress(Buttons.A, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectA(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.A, controllingPlayer, out playerIndex) || 
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);
        }

        public bool IsSelectB()
        {
            PlayerIndex playerIndex ;
            return IsNewKeyPress(Keys.B, ActivePlayerIndex(), out playerIndex) || 
                    IsNewButtonPress(Buttons.B, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectB(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.B, controllingPlayer, out playerIndex) || 
                IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex);
        }

        public bool IsSelectX()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.X, ActivePlayerIndex(), out playerIndex) || 
                    IsNewButtonPress(Buttons.X, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectX(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.X, controllingPlayer, out playerIndex) || 
                    IsNewButtonPress(Buttons.X, controllingPlayer, out playerIndex);
        }

        public bool IsSelectY()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Y, ActivePlayerIndex(), out playerIndex) ||
                    IsNewButtonPress(Buttons.Y, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectY(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Y, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Enter on the keyboard or Start on the pad; Enter is also one of the IsSelectEnter keys.
        /// </summary>
        public bool IsSelectStart()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Enter, ActivePlayerIndex(), out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectStart(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Maps keyboard A and the pad's Back button.
        /// </summary>
        public bool IsSelectSelect()
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.A, ActivePlayerIndex(), out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, ActivePlayerIndex(), out playerIndex);
        }
        public bool IsSelectSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.A, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }


        /// <summary>
        /// Calls IsUp with each index 0..3, so each pad is checked for a new press; the keyboard is
        /// read through each index too, but only the PlayerIndexPC slot is ever updated.
        /// </summary>
        public bool IsUpAnyController()
        {
            for (int i = 0; i < MaxInputs; ++i)
                if (IsUp((PlayerIndex)i))
                    return true;
            return false;
        }
        public bool IsUp()
        {
            return IsUp(activePlayerIndex);
        }
        /// <summary>
        /// Arrow key, d-pad or left stick, each only as a new press, so holding the direction fires
        /// once.
        /// </summary>
        public bool IsUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsDownAnyController()
        {
            for (int i = 0; i < MaxInputs; ++i)
                if (IsDown((PlayerIndex)i))
                    return true;
            return false;
        }
        public bool IsDown()
        {
            return IsDown(activePlayerIndex);
        }
        public bool IsDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsRightAnyController()
        {
            for (int i = 0; i < MaxInputs; ++i)
                if (IsRight((PlayerIndex)i))
                    return true;
            return false;
        }
        public bool IsRight()
        {
            return IsRight(activePlayerIndex);
        }
        public bool IsRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        public bool IsLeftAnyController()
        {
            for (int i = 0; i < MaxInputs; ++i)
                if (IsLeft((PlayerIndex)i))
                    return true;
            return false;
        }
        public bool IsLeft()
        {
            return IsLeft(activePlayerIndex);
        }
        public bool IsLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsRepeatableUp()
        {
            return IsRepeatableUp(activePlayerIndex);
        }
        /// <summary>
        /// The key side uses IsKeyPress, so a held arrow key reports true every frame with no
        /// delay, while the pad side is throttled by the shared 225 ms timer; the other repeatable
        /// directions work the same way.
        /// </summary>
        public bool IsRepeatableUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsRepeatableDown()
        {
            return IsRepeatableDown(activePlayerIndex);
        }
        public bool IsRepeatableDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsRepeatableRight()
        {
            return IsRepeatableRight(activePlayerIndex);
        }
        public bool IsRepeatableRight(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsKeyPress(Keys.Right, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.DPadRight, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out playerIndex);
        }

        public bool IsRepeatableLeft()
        {
            return IsRepeatableLeft(activePlayerIndex);
        }
        public bool IsRepeatableLeft(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.DPadLeft, controllingPlayer, out playerIndex) ||
                    IsRepeatableButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out playerIndex);
        }

        public bool IsPauseGame()
        {
            return IsPauseGame(activePlayerIndex);
        }
        /// <summary>
        /// Escape, Back or Start, each only as a new press for the given player.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
	}
}
