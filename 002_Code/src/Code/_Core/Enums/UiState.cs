/*
 * Names the display states of a user-interface element, with many aliases folded onto four base
 * values.
 */
namespace _Core {

    public enum UiState {
        Unhighlighted,
        Highlighted,
        Selected,
        Disabled,
        /// <summary>
        /// Each alias reuses a base value: Hidden, Normal and Pressed read back as Highlighted (1),
        /// HIDDEN as Disabled (3).
        /// </summary>
        Highlight = Highlighted,
        Hidden = Highlighted,
        Normal = Highlighted,
        UI_NORMAL = Highlighted,
        Visible = Highlighted,
        Action = Highlighted,
        Pressed = Highlighted,
        Deactivated = Highlighted,
        ForceKeyboardNavigation = Highlighted,
        TextCentered = Highlighted,
        ACTIVE = Unhighlighted,
        Idle = Unhighlighted,
        HIDDEN = Disabled,
        Inactive = Disabled,
        UI_DISABLED = Disabled
    }
}
