namespace _Core {

    public enum InterpolateComponentOnFinish {
        OnFinishDie,
        OnFinishBounce,
        OnFinishRepeat,
        OnFinishStop
    }
} // end of namespace _Core
