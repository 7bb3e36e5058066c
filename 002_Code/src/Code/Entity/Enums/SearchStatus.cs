namespace _Core {

    public enum SearchStatus {
        Stopped,
        Searching,
        NoPath,
        PathFound
    }
} // end of namespace _Core
