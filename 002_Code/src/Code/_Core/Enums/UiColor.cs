namespace _Core {

    public enum UiColor {
        Background,
        Window,
        Unhighlighted,
        Highlighted,
        Selected,
        Disabled
    }
}
