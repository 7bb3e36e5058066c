namespace _Core {

    public enum AIOrder {
        Follow,
        Wait
    }
} // end of namespace _Core
