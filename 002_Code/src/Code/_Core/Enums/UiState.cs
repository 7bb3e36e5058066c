namespace _Core {

    public enum UiState {
        Unhighlighted,
        Highlighted,
        Selected,
        Disabled
    }
}
