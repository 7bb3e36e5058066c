/*
 * Names entity and input events, one value per event kind, so code can switch on or index by the
 * event it receives.
 */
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

        EnterKeyDown,
        /// <summary>
        /// These four aliases all equal OnSelected (0), so none can be told apart from it by value.
        /// </summary>
        OnClick = OnSelected,
        OnPressed = OnSelected,
        OnTap = OnSelected,
        Updated = OnSelected,
        
        /// <summary>
        /// Max is EnterKeyDown + 1, that is 12; the aliases add no new values.
        /// </summary>
        Max = EnterKeyDown + 1
    }
} // end of namespace _Core
