namespace _Core {

    public enum AnimOnFinish {
        Loop,
        Bounce,
        Stop,
        ChangeToIdle,

        Max
    }
} // end of namespace _Core
