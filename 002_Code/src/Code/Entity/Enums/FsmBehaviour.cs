/*
 * Lists the behaviours an entity state machine can run; Max equals seven, the count of behaviours.
 */
namespace _Core {

    public enum FsmBehaviour {
        DeadWarAlly,
        DeadWarEnemy,

        MoveTowardsNearestEntity,
        MoveAccelerateTowardsNearestEntity,
        MoveToRandomOnScreenLocation,
        MoveToInterpolateRandomOnScreenLocation,

        BounceInsideScreenBounds,

        Max
    }
}
