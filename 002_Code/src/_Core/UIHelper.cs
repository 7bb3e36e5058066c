/*
 * Maps gamepad buttons to the texture names of their on-screen button icons, and UI states to the
 * tint colours used to draw them. Both are pure switch lookups with no state.
 */
namespace _Core
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public class UIHelper
    {
        public static string ButtonToTextureName(Buttons button)
        {
            switch (button)
            {
                case Buttons.A:
                    return "xboxControllerButtonA";

                case Buttons.B:
                    return "xboxControllerButtonB";

                case Buttons.X:
                    return "xboxControllerButtonX";

                case Buttons.Y:
                    return "xboxControllerButtonY";

                case Buttons.BigButton:
                    return "xboxControllerGuide";

                // All four D-pad directions share one icon.
                case Buttons.DPadUp:
                case Buttons.DPadDown:
                case Buttons.DPadLeft:
                case Buttons.DPadRight:
                    return "xboxControllerDPad";

                case Buttons.LeftShoulder:
                    return "xboxControllerLeftShoulder";

                case Buttons.LeftStick:
                    return "xboxControllerLeftThumbstick";

                case Buttons.LeftTrigger:
                    return "xboxControllerLeftTrigger";

                case Buttons.RightShoulder:
                    return "xboxControllerRightShoulder";

                case Buttons.RightStick:
                    return "xboxControllerRightThumbstick";
                
                case Buttons.RightTrigger:
                    return "xboxControllerRightTrigger";

                case Buttons.Start:
                    return "xboxControllerStart";

                case Buttons.Back:
                    return "xboxControllerBack";

                // Buttons with no icon, such as the thumbstick direction values, give an empty
                // name.
                default:
                    return "";
            }
        }


        /// <summary>
        /// Selected and Highlighted both give white, so they look the same when tinted. Disabled is
        /// dark red and Unhighlighted dark gray.
        /// </summary>
        public static Color UiStateToColor(UiState state)
        {
            switch (state)
            {
                case UiState.Selected:
                    return Color.White;

                case UiState.Highlighted:
                    return Color.White;

                case UiState.Disabled:
                    return Color.DarkRed;

                case UiState.Unhighlighted:
                    return Color.DarkGray;

                default:
                    // Any other state value is drawn white.
                    return Color.White;
            }
        }
    }
}
