/*
 * Identifies state-machine events for enemies, allies and movement; Max sits after the last one,
 * so it equals ten, the count.
 */
namespace _Core {

    public enum FsmEvent {

        EnemyIdle,
        EnemyMoveToAttackTarget,
        EnemyAttackMelee,
        EnemyAttackRanged,
        EnemyProjectile,

        AllyBehaviour,

        MoveTowardsNearestEntity,
        MoveAccelerateTowardsNearestEntity,
        MoveToRandomOnScreenLocation,
        MoveToInterpolateRandomOnScreenLocation,

        Max
    }
}
