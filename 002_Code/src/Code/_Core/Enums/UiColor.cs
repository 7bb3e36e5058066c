/*
 * Names the palette roles for user-interface colours.
 */
namespace _Core {

    public enum UiColor {
        Background,
        Window,
        Unhighlighted,
        Highlighted,
        Selected,
        Disabled,
        Primary,
        Secondary,
        Tertiary,
        Font,
        Error,
        Grey,
        TEXT_COLOR_BLUE,
        TEXT_COLOR_DARK_GRAY,
        TEXT_COLOR_MEDIUM_GRAY,
        MENU_FONT_COLOR_NORMAL,
        SAVE_MENU_TEXT_COLOR_RELEASED,
        /// <summary>
        /// Highlight and Hilight both equal Highlighted (3), so any lookup keyed by value treats
        /// all three as one.
        /// </summary>
        Highlight = Highlighted,
        Hilight = Highlighted
    }
}
