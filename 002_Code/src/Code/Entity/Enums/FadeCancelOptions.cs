namespace _Core {

    public enum FadeCancelOptions {
        Source,
        Target,
        Current
    }
} // end of namespace _Core
