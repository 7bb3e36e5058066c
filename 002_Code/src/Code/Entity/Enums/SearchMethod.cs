namespace _Core {

    /// <summary>
    /// Keep Max last so its value, 3, equals the number of search methods above it.
    /// </summary>
    public enum SearchMethod {
        BreadthFirst,
        BestFirst,
        AStar,

        Max
    }
} // end of namespace _Core
