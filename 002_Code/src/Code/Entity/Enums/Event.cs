namespace _Core {

    public enum Event {
        OnSelected,
        OnMouseOver,

        OnCreate,
        OnDelete,

        OnBattleFinished,
        OnStopVibration,

        OnCreateEntity,
        OnCreateAddToEntityManagerType,

        OnOutsideScreen,

        OnKilled,
        OnLoseHP,
        
        Max
    }
} // end of namespace _Core
