namespace _Core {

    public enum InterpolateComponentOnFinish {
        OnFinishDie,
        OnFinishBounce,
        OnFinishRepeat,
        OnFinishStop,
        Finish = OnFinishStop
    }
} // end of namespace _Core
