/*
 * Names the properties an entity can carry: identity text, position and drawing values, combat
 * ranges, resources, hit points, audio, flags and the reactions applied on creation, on being
 * killed and on losing hit points. No member is given a value, so each one is its declaration
 * index counted from key = 0 up to Morale = 119, and inserting a member renumbers everything after
 * it.
 */
namespace _Core {

    public enum VariantCommonNames {
        key,
        title,
        description,
        position,
        positionTile,
        drawOffset,
        previousPosition,
        mapTilePosition,
        rotation,
        rotationSpeed,
        scale,
        origin,
        originCentreOfTexture,
        alpha,
        speed,
        spriteEffects,
        color,
        sightRange,
        attackRange,
        alwaysAwareRange,
        maxSightAwarenessRangeInDegrees,

        textureSize,
        boundsRadius,
        combatStance,

        direction,

        UiState,

        texture,
        texture_sprite_sheet,

        mapEditorTextureName,
        hudTextureName,
        shopTextureName,

        resourceMoney,
        resourceFood,
        resourceVaccine,
        resourcePopulation,
        turn,

        hitPoints,
        hitPointsMax,
        hitPointsDamage,

        audioFireWeapon,
        audioReloadWeapon,
        audioDeathScream,
        audioWounded,

        /// <summary>
        /// These four share names with EntityFlag members but not numbers: IsMapInhabitant is 43
        /// here and 7 there, so converting between the two enums has to go by name.
        /// </summary>
        IsMapInhabitant,
        IsFixedObstacle,
        IsMovingObstacle,
        IsSightObstacle,

        IsDestructable,
        /// <summary>
        /// IsCollideable (48) and the later IsCollidable (102) are separate members with separate
        /// values.
        /// </summary>
        IsCollideable,
        IsArmed,
        FiresProjectiles,

        delayUntilFire,
        score,

        OnCreateAddToEntityManagerType,

        SpriteEffectFaceDirection,
        RotateTowardsPositionOfInterest,

        WhilstMovingCreateEntity,

        /// <summary>
        /// These three also match EntityFlag names; StayInSafeArea, for example, is 59 here but 17
        /// in EntityFlag.
        /// </summary>
        OnOutsideScreenBounce,
        OnOutsideScreenDeleteMe,
        StayInSafeArea,

        OnCreatedFadeAndDie,

        OnCreatedFadeUp,
        OnCreatedScaleUp,
        OnCreatedScaleDown,
        OnCreatedSpin,

        OnCreatedPlaySound,
        OnCreatedPlayVoice,

        OnCreatedMoveIntoScreenBounds,
        OnCreatedBounce,
        OnCreatedFallGravity,

        OnCreatedRandomPositionOutsideScreen,

        OnCreatedRandomPositionOutsideScreenHorizontal,
        OnCreatedRandomPositionOutsideScreenTop,
        OnCreatedRandomPositionOutsideScreenBottom,

        OnCreatedRandomPositionOutsideScreenLeft,           // left or right horizontal - randomly
        OnCreatedRandomPositionOutsideScreenRight,

        OnCreatedMoveInDirection,

        OnCreatedChangeColor,

        OnKilledFadeAndDie,
        OnKilledScaleDown,
        OnKilledScaleUp,
        OnKilledScaleDownAndDie,
        OnKilledStopMoving,
        OnKilledSpin,
        OnKilledChangeAnim,
        OnKilledChangeTexture,
        OnKilledChangeColor,
        OnKilledFallGravity,
        OnKilledCopyKillerDirection,

        OnKilledPlaySound,
        OnKilledPlayVoice,

        OnKilledCreateTwoHorizontalEntities,
        OnKilledCreateTwoVerticalEntities,
        OnKilledCreateFourEntities,
        OnKilledCreateEightEntities,
        OnKilledCreateGravityEntities,

        OnLoseHPCreateRandomDirectionEntities,
        OnLoseHPCreateGravityEntities,
        OnLoseHPChangeAnim,
        OnLoseHPPlaySound,

        OnLoseHPPlayVoice,
        OnLoseHPDarkenColor,

        IsCollidable,
        alphaUpdateOnTargetDistance,
        UpdateRandomColor,

        powerUpTime,

        rangedFire,

        AIOrder,

        BonusScore,
        TimeToLive,
        /// <summary>
        /// DESCRIPTION and KEY differ from description and key only by case; names are
        /// case-sensitive, so they are separate members, DESCRIPTION being 112 and description 2.
        /// </summary>
        MONEY,
        NAME,
        DESCRIPTION,
        KEY,
        livesLost,
        enemiesCaptured,
        firingDelay,
        TurnsSinceLastSupplies,
        Supplies,
        Morale
    }
} // end of namespace _Core
