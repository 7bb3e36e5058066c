namespace _Core {

    public enum EntityFlag {
        IsPlayer,
        IsAllyTrooper,
        IsAllyCivilian,
        IsEnemy,

        IsDoor,
        IsLoot,
        IsBlocked,
        IsMapInhabitant,

        IsFixedObstacle,        // collision check (CollisionManagerFixedEntities : PathfindingObstacle - NOT FOR PATHFINDING)
        IsSightObstacle,		// RPGs blocking sight for AI entities to target
        IsMovingObstacle,       // collision check (CollisionManagerMovingEntities - NOT FOR PATHFINDING)

        IsOnScreen,
        SpriteEffectFaceDirection,
        RotateTowardsPositionOfInterest,
        UpdateRandomColor,

        OnOutsideScreenBounce,
        OnOutsideScreenDeleteMe,
        StayInSafeArea,

        IsCollidable,

        Max
    }
} // end of namespace _Core
