/*
 * Drives entity behaviour through a table-based finite state machine. A FiniteStateMachine looks
 * up IFsmState instances by event object in an FsmStateTransitionTable, calls Exit on the old
 * state and Enter on the new one on Set, and forwards each Update to whichever state is current.
 * The concrete states cover wandering, chasing the nearest entity, enemy idle, chase, melee and
 * ranged behaviour, ally following and shooting, and projectile flight. States switch among
 * themselves by calling entity.SetFsmState with an FsmEvent from inside Update. Several states
 * keep timers and a target in fields that their Enter reinitialises for the Updates that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace _Core 
{
    /// <summary>
    /// Maps each event object to the state it switches to; Add uses Dictionary.Add, so registering
    /// the same event twice throws.
    /// </summary>
    public class FsmStateTransitionTable
    {
        protected Dictionary<object, IFsmState> table = new Dictionary<object, IFsmState>(); 

        public void Add(object evt, IFsmState state)
        {
            table.Add(evt, state);
        }

        /// <summary>
        /// Returns null instead of throwing for an unregistered event, which FiniteStateMachine.Set
        /// reads as keeping the current state. A null event would still throw from the dictionary
        /// indexer, which is why Set handles null before calling here.
        /// </summary>
        public IFsmState Get(object evt)
        {
            IFsmState ret = null;
            try { ret = table[evt]; }
            catch (KeyNotFoundException) { return null; }
            return ret;
        }
    }

    /// <summary>
    /// Chases the nearest entity in targets, re-aiming only when updateTime fires rather than on
    /// every update, and stops when no target is found; a dead entity does nothing.
    /// </summary>
    public class MoveTowardsNearestEntityState : IFsmState
    {
        private EntityManager targets;
        private Timer updateTime = new Timer(1);

        public MoveTowardsNearestEntityState(EntityManager _targets) { targets = _targets; }
        public void Enter(Entity entity) {}
        public void Exit(Entity entity) {}
        public virtual void Update(Entity entity, GameTime gameTime)
        {
            if (entity.isAlive() && updateTime.Update(gameTime))
            {
                Entity nearest = SpatialHelper.GetNearest(entity, targets);
                if (nearest != null)
                {
                    // PositionOfInterest is set to the same point the entity is sent to, so it
                    // looks where it is heading.
                    entity.PositionOfInterest = nearest.Position;
                    entity.MoveTo(nearest.Position, entity.Speed);
                }
                else
                    entity.StopMoving();
            }
        }
    }

    /// <summary>
    /// Same chase logic as MoveTowardsNearestEntityState but moves through MoveToTrivialAccelerate;
    /// the re-aim interval is drawn once per instance from Rand.GetInt(500, 3000), so separate
    /// instances re-aim out of step with each other.
    /// </summary>
    public class MoveAccelerateTowardsNearestEntityState : IFsmState
    {
        private Timer updateTime;
        private EntityManager targets;

        public MoveAccelerateTowardsNearestEntityState(EntityManager _targets)
        {
            updateTime = new Timer(GameBase.ptr.Rand.GetInt(500, 3000));
            targets = _targets;
        }

        public void Enter(Entity entity) { }
        public void Exit(Entity entity) { }
        public virtual void Update(Entity entity, GameTime gameTime)
        {
            if (entity.isAlive() && updateTime.Update(gameTime))
            {
                Entity nearest = SpatialHelper.GetNearest(entity, targets);
                if (nearest != null)
                {
                    entity.PositionOfInterest = nearest.Position;
                    entity.MoveToTrivialAccelerate(entity.Speed, nearest.Position);
                }
                else
                    entity.StopMoving();
            }
        }
    }

    /// <summary>
    /// Wanders: whenever the entity is within 10 units of its current goal, or no goal has been
    /// picked yet (targetPosition still Vector2.Zero), it picks a new random goal around itself and
    /// moves there.
    /// </summary>
    public class MoveToRandomOnScreenLocationState : IFsmState
    {
        private readonly float offset;
        private Vector2 targetPosition = new Vector2();

        public MoveToRandomOnScreenLocationState(float _offset)
        {
            offset = _offset;
            targetPosition = Vector2.Zero;
        }

        public void Enter(Entity entity) { }
        public void Exit(Entity entity) { }
        public virtual void Update(Entity entity, GameTime gameTime)
        {
            if(SpatialHelper.WithinRange(entity.Position, targetPosition, 10f) || targetPosition == Vector2.Zero)
            {
                // Each axis is entity position minus offset plus GetFloat(offset * 2); with offset
                // 50 and the entity at (400, 300), X is 350 plus a draw from GetFloat(100).
                // Off-screen picks are retried only while the entity itself is on screen, so an
                // off-screen entity keeps its first pick and the loop ends after one pass.
                do{
                    targetPosition.X = entity.Position.X - offset + GameBase.ptr.Rand.GetFloat(offset * 2f);
                    targetPosition.Y = entity.Position.Y - offset + GameBase.ptr.Rand.GetFloat(offset * 2f);
                } while (false == SpatialHelper.IsOnScreen(targetPosition) && SpatialHelper.IsOnScreen(entity.Position));
                
                entity.PositionOfInterest = targetPosition;
                entity.MoveTo(targetPosition, entity.Speed);
            }
        }
    }

    /// <summary>
    /// Goal selection is identical to MoveToRandomOnScreenLocationState; movement goes through
    /// MoveToInterpolate instead, which takes the speed truncated to int, so 2.9 becomes 2.
    /// </summary>
    public class MoveToInterpolateRandomOnScreenLocationState : IFsmState
    {
        private readonly float offset;
        private Vector2 targetPosition = new Vector2();

        public MoveToInterpolateRandomOnScreenLocationState(float _offset)
        {
            offset = _offset;
            targetPosition = Vector2.Zero;
        }

        public void Enter(Entity entity) { }
        public void Exit(Entity entity) { }
        public virtual void Update(Entity entity, GameTime gameTime)
        {
            if (SpatialHelper.WithinRange(entity.Position, targetPosition, 10f) || targetPosition == Vector2.Zero)
            {
                do
                {
                    targetPosition.X = entity.Position.X - offset + GameBase.ptr.Rand.GetFloat(offset * 2f);
                    targetPosition.Y = entity.Position.Y - offset + GameBase.ptr.Rand.GetFloat(offset * 2f);
                } while (false == SpatialHelper.IsOnScreen(targetPosition) && SpatialHelper.IsOnScreen(entity.Position));

                entity.PositionOfInterest = targetPosition;
                entity.MoveToInterpolate(targetPosition, (int)entity.Speed);
            }
        }
    }

    /// <summary>
    /// Plays the idle animation and, each time the awareness timer fires, asks the current map
    /// whether any enemy is near; if so it raises EnemyMoveToAttackTarget.
    /// </summary>
    public class EnemyIdleState : IFsmState
    {
        private Timer timeCheckTargetAwareness = new Timer(2000);

        public void Enter(Entity entity) 
        {
            entity.SetAnimation("idle");
        }

        public void Exit(Entity entity) {}

        public virtual void Update(Entity entity, GameTime gameTime)
        {
            if (timeCheckTargetAwareness.Update(gameTime))
                if(GameBase.ptr.MapManager.CurrentMap.AnyEnemyNear(entity))
                    entity.SetFsmState(FsmEvent.EnemyMoveToAttackTarget);
        }
    }

    /// <summary>
    /// Enter fixes the target, attack interval and damage from the entity's VariantsDB for the
    /// whole stay in this state, so a changed melee_damage has no effect until the state is entered
    /// again.
    /// </summary>
    public class EnemyAttackMeleeState : IFsmState
    {
        private Timer timeToInflictDamage;
        private Entity target;
        private int meleeDamage;
        private Timer timeCheckTargetAwareness = new Timer(2000);

        public EnemyAttackMeleeState() { }

        public void Enter(Entity entity)
        {
            target = GameBase.ptr.MapManager.CurrentMap.GetBestEnemyTarget(entity);
            // A new Timer is built on every Enter, so the wind-up before the first hit starts over
            // each time the state is entered.
            timeToInflictDamage = new Timer(entity.VariantsDB.GetInt("melee_time"));
            entity.SetAnimation("melee");
            meleeDamage = entity.VariantsDB.GetInt("melee_damage");
        }

        public void Exit(Entity entity) {}
        
        public virtual void Update(Entity entity, GameTime gameTime)
        {
            // A target that was missing at Enter or has died since sends the entity to idle; the
            // return keeps the range check and damage from running on a null or dead target.
            if (target == null || !target.isAlive())
            {
                entity.SetFsmState(FsmEvent.EnemyIdle);
                return;
            }

            // Damage is applied only on timer ticks; if the target has left attack range by then,
            // the entity goes idle instead of chasing, leaving the idle state's awareness check to
            // restart the pursuit.
            if (timeToInflictDamage.Update(gameTime))
            {
                if (entity.withinAttackRange(target))
                {
                    target.OnReduceHitPoints(meleeDamage);
                }
                else
                    entity.SetFsmState(FsmEvent.EnemyIdle);
            }
        }
    }

    /// <summary>
    /// Keeps facing the target while in range and, on each fire timer tick, spawns a projectile
    /// toward it if the line is clear; leaving attack range hands control back to the
    /// move-to-attack state.
    /// </summary>
    public class EnemyAttackRangedState : IFsmState
    {
        Timer timeToFire;
        Entity target;

        public EnemyAttackRangedState() { }

        public void Enter(Entity entity)
        {
            target = GameBase.ptr.MapManager.CurrentMap.GetBestEnemyTarget(entity);
            entity.SetAnimation("idle");
            timeToFire = new Timer(entity.VariantsDB.GetInt("ranged_fire_time"));
        }

        public void Exit(Entity entity) {}

        public virtual void Update(Entity entity, GameTime gameTime)
        {
            if (target == null || !target.isAlive())
            {
                entity.SetFsmState(FsmEvent.EnemyIdle);
                return;
            }

            if (entity.withinAttackRange(target))
            {
                Vector2 dir = target.Position - entity.Position;

                // look at the target
                entity.PositionOfInterest = entity.Position + dir;

                if (timeToFire.Update(gameTime))
                {
                    int debugNumAttempts = 3;
                    // Two separate checks must both pass before firing: no pathfinding obstacle
                    // tiles between the two tiles, then a clear position-level line of sight;
                    // either failing sends the entity to idle without a shot.
                    if (GameBase.ptr.MapManager.CurrentMap.LineOfSightNumPathfindingObstacleTiles(entity.PositionTile, target.PositionTile, true, debugNumAttempts) != 0)
                    {
                        entity.SetFsmState(FsmEvent.EnemyIdle);
                        return;
                    }

                    if (false == GameBase.ptr.MapManager.CurrentMap.ClearLineOfSight(entity.Position, target.Position))
                    {
                        entity.SetFsmState(FsmEvent.EnemyIdle);
                        return;
                    }

                    // dir is normalized only here, so the projectile gets a unit direction while
                    // PositionOfInterest above used the full offset and lands exactly on the
                    // target.
                    dir.Normalize();
                    SpriteSheet projSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
                    GameBase.ptr.MapManager.CurrentMap.AddEntity(EntityFactory.CreateSpriteProjectile(entity, "projectile", entity.Position, dir, "zombie_projectile", projSheet));

                    entity.SetAnimation("throw_projectile");
                }
            }
            else
                entity.SetFsmState(FsmEvent.EnemyMoveToAttackTarget);
        }
    }

    /// <summary>
    /// Chases the map's best target: it re-paths toward the target while aware of it, walks to the
    /// last position a path succeeded for once awareness is lost, and falls back to idle when that
    /// fails; reaching attack range chooses a ranged or melee attack.
    /// </summary>
    public class EnemyMoveToAttackTargetState : IFsmState
    {
        private Timer timeUntilRecalculatePath = new Timer(3000);
        private Timer timeCheckTargetAwareness = new Timer(2000);

        private Vector2 lastTargetPosition;
        private Point lastTargetTilePosition;
        private Entity target;
        private bool isAwareOfTarget;

        public EnemyMoveToAttackTargetState() {}

        public void Enter(Entity entity)
        {
            // Vector2.Zero and Point.Zero mean no successful path has been made yet; the unaware
            // branch below checks lastTargetTilePosition against Point.Zero before chasing a last
            // known position.
            lastTargetPosition = Vector2.Zero;
            lastTargetTilePosition = Point.Zero;
            target = GameBase.ptr.MapManager.CurrentMap.GetBestEnemyTarget(entity);
            isAwareOfTarget = GameBase.ptr.MapManager.CurrentMap.IsAwareOfEntity(entity, target);
        }

        /// <summary>
        /// Stops movement on leaving, so switching to an attack or idle state does not leave a path
        /// running.
        /// </summary>
        public void Exit(Entity entity)
        {
            entity.StopMoving();
        }

        public void Update(Entity entity, GameTime gameTime)
        {
            if (target == null || !target.isAlive())
            {
                entity.SetFsmState(FsmEvent.EnemyIdle);
                return;
            }

            if (entity.withinAttackRange(target))
            {
                // Only the presence of the rangedFire key chooses the attack type; its value is
                // never read.
                if(entity.VariantsDB.ContainsKey("rangedFire"))
                    entity.SetFsmState(FsmEvent.EnemyAttackRanged);
                else
                    entity.SetFsmState(FsmEvent.EnemyAttackMelee);

                return;
            }

            // Awareness is refreshed only on timer ticks, so losing the target takes effect at the
            // next tick rather than immediately.
            if (timeCheckTargetAwareness.Update(gameTime))
                isAwareOfTarget = GameBase.ptr.MapManager.CurrentMap.IsAwareOfEntity(entity, target);

            // is the entity moving unhindered
            bool moveResult = entity.IsMoving() && !entity.Flags.Get(EntityFlag.IsBlocked);

            if (isAwareOfTarget)
            {
                // is the path blocked for recalculation due to current movement
                bool pathBlocked = entity.IsMoving() && entity.Flags.Get(EntityFlag.IsBlocked);

                // if we must recalculate the path
                if ((pathBlocked || timeUntilRecalculatePath.Update(gameTime)) &&
                     (pathBlocked || !lastTargetTilePosition.Equals(target.PositionTile)))
                {
                    // Re-pathing happens when movement is blocked, or when the recalculation timer
                    // fires and the target has changed tile since the last successful path.
                    // Through short-circuiting, timeUntilRecalculatePath.Update is not called
                    // while pathBlocked is true, and a tick where the target stayed on its tile
                    // passes without a re-path.
                    moveResult = entity.MoveTo(target.Position, entity.Speed);
                    if (moveResult)
                    {
                        // Last known positions are stored only when MoveTo succeeds, so a failed
                        // path keeps the previous fallback goal.
                        lastTargetPosition = target.Position;
                        lastTargetTilePosition = target.PositionTile;
                    }
                }
            }
            else if ((entity.PositionTile.Equals(lastTargetTilePosition) == false) && 
                      lastTargetTilePosition != Point.Zero)
            {
                // Unaware, with a recorded position the entity is not standing on: start walking
                // there if stationary, or give up if that walk has become blocked.
                if (false == entity.IsMoving())
                {
                    moveResult = entity.MoveTo(lastTargetPosition, entity.Speed);
                    // give up chasing if we don't reach target position
                    if (moveResult == false)
                    {
                        entity.SetFsmState(FsmEvent.EnemyIdle);
                        return;
                    }
                }
                else if (entity.Flags.Get(EntityFlag.IsBlocked))
                {
                    entity.SetFsmState(FsmEvent.EnemyIdle);
                    return;
                }
            }
            else
            {
                // Reached when unaware and either already on the last known tile or with nothing
                // recorded, so the chase ends.
                entity.SetFsmState(FsmEvent.EnemyIdle);
                moveResult = false;
            }
        }
    }

    /// <summary>
    /// Under a Follow order the ally stays within a leash distance of the player; independently,
    /// when armed with ammo, it picks an enemy target, turns toward it and fires once its aim ray
    /// crosses the target.
    /// </summary>
    public class AllyBehaviourState : IFsmState
    {
        private Timer timeUntilRecalculatePath = new Timer(2000);
        private Timer timeUntilCheckZombieTarget = new Timer(2000);

        private Entity target;
        private EntityPointer player;
        private List<Entity> targets = new List<Entity>();

        public AllyBehaviourState(EntityPointer _player)
        {
            player = _player;
        }

        public void Enter(Entity entity)
        {
            target = null;
            entity.SetAnimation("walk");
        }

        public void Exit(Entity entity)
        {
            entity.StopMoving();
        }

        /// <summary>
        /// Decides by distance alone and needs target to be non-null. Example: with effective range
        /// 200 and max range 400, a target at 150 is always fired on, one at 450 never, and one at
        /// 300 only on the random roll.
        /// </summary>
        public bool ShallIFire(Entity entity)
        {
            float dist = (entity.Position - target.Position).Length();
            if (dist > entity.MaxWeaponRange())
                return false;

            if (dist < entity.EffectiveWeaponRange())
                return true;

            // 1/5 chance
            return 0 == GameBase.ptr.Rand.GetInt(5);
        }

        public void Update(Entity entity, GameTime gameTime)
        {
            bool moveResult = entity.IsMoving() && !entity.Flags.Get(EntityFlag.IsBlocked);

            bool followOrder = AIOrder.Follow == entity.AIOrder;
            float zombieSearchRadius;
            if (followOrder)
            {
                // The leash widens from 150 to 300 while a target is held, so the ally can stray
                // further from the player during a fight.
                zombieSearchRadius = target != null ? 300f : 150f;

                if (player.e != null && player.e.isAlive())
                {
                    if ((player.e.Position - entity.Position).Length() > zombieSearchRadius)
                    {
                        // Beyond the leash it re-paths to the player only on timer ticks; inside
                        // the leash it halts any movement.
                        if (timeUntilRecalculatePath.Update(gameTime))
                        {
                            entity.MoveTo(player.e.Position, entity.Speed);
                        }
                    }
                    else if (entity.IsMoving())
                        entity.StopMoving();
                }
            }

            // A dead target is dropped here so the search below can choose a new one in the same
            // update if the search timer also fires.
            if (target != null && !target.isAlive())
                target = null;

            // if we have a weapon and do not currently have a target and time permits, then search for a target
            if (entity.HasWeapon())
                if(target == null)
                    if (timeUntilCheckZombieTarget.Update(gameTime))
                    {
                        // With no ammo the target stays null, so the ally keeps walking or idling
                        // instead of aiming.
                        target = entity.HasWeapon() && entity.TotalAmmo() > 0 ?
                            GameBase.ptr.MapManager.CurrentMap.GetBestEnemyTarget(entity) : null;
                    }

            if (target != null)
            {
                entity.SetAnimation("aim");

                // get direction to target and turn ally to face zombie
                Vector2 targetDir = Vector2.Normalize(target.Position - entity.Position);
                // Rotation is updated from its current value with RotationSpeed rather than set to
                // targetDir outright, which is why firing below tests the actual aim ray instead
                // of assuming the target is lined up.
                entity.Rotation = SpatialHelper.TurnToFace(Vector2.Zero, targetDir, entity.Rotation, entity.RotationSpeed);

                // attempt to attack, if weapon recharge is finished and line of fire is clear
                if (entity.CanFire() && ShallIFire(entity) && GameBase.ptr.MapManager.CurrentMap.ClearLineOfSight(entity.Position, target.Position))
                {
                    
                    // The aim ray runs from the entity along its current rotation for
                    // MaxWeaponRange; the shot is fired only if that ray crosses the target's
                    // bounds.
                    Vector2 from = entity.Position;
                    Vector2 to = from + Vector2.Normalize(SpatialHelper.AngleToVector(entity.Rotation)) *
                                        entity.MaxWeaponRange();

                    // fire at target if we are pointing at it (steer towards it)
                    Vector2 intersectionPt;
                    if (SpatialHelper.Intersects(from, to, target.bounds(), out intersectionPt))
                    {
                        // The reused targets list is cleared first so FireWeapon receives exactly
                        // the current target.
                        targets.Clear();
                        targets.Add(target);
                        entity.FireWeapon(targets);
                    }
                }
            }
            else
            {
                // Without a target the animation follows movement, replacing the aim animation
                // once a target dies or is dropped.
                entity.SetAnimation(entity.IsMoving() ? "walk" : "idle");
            }
        }
    }

    /// <summary>
    /// Flies until it leaves the map or enters an obstacle tile, damaging an entity its bounds
    /// overlap: allies for zombie-fired projectiles, enemies otherwise.
    /// </summary>
    public class ProjectileState : IFsmState
    {
        private readonly bool firedByZombie;

        public ProjectileState(bool _firedByZombie)
        {
            firedByZombie = _firedByZombie;
        }

        public void Enter(Entity entity){}
        public void Exit(Entity entity){}
        public virtual void Update(Entity entity, GameTime gameTime)
        {
            int debugNumAttempts = 1;

            // out of map or hit level obstacle
            if (false == GameBase.ptr.MapManager.CurrentMap.InMap(entity.PositionTile) ||
                 GameBase.ptr.MapManager.CurrentMap.IsObstacle(entity.PositionTile, debugNumAttempts))
            {
                entity.State.deleteMe(true);
                return;
            }

            Entity hitEntity = firedByZombie ?
                GameBase.ptr.MapManager.CurrentMap.BoundsIntersectsWithAlly(entity) :
                GameBase.ptr.MapManager.CurrentMap.BoundsIntersectsWithEnemy(entity);

            if (hitEntity != null)
            {
                // Damage is read from the projectile's own VariantsDB under the
                // WeaponUpgrade.Damage name. A projectile that hits the player is not deleted, so
                // it keeps flying and can hit again on later updates.
                hitEntity.OnReduceHitPoints(entity.VariantsDB.GetInt(WeaponUpgrade.Damage.ToString()));

                if (false == hitEntity.isPlayer())
                    entity.State.deleteMe(true);
            }
        }
    }

    /// <summary>
    /// Holds the current state for one entity and switches states by event through its table.
    /// </summary>
    public class FiniteStateMachine
    {
        private FsmStateTransitionTable fsmStateTransitionTable;
        private IFsmState currentState;
    
        public FiniteStateMachine(FsmStateTransitionTable _fsmStateTransitionTable)
        {
            fsmStateTransitionTable = _fsmStateTransitionTable;
        }

        /// <summary>
        /// With no current state, updates do nothing until a Set succeeds.
        /// </summary>
        public void Update(Entity entity, GameTime gameTime)
        {
            if (currentState != null)
                currentState.Update(entity, gameTime);
        }

        //*********************** How it goes: 
        // The current state's Exit is called
        // Lookup state behind the FsmEvent in this class's table, and call it's Enter func
        // If lookup for FsmEvent fails, the current state is kept
        public void Set(Entity entity, object newState)
        {
            // A null event exits the current state and leaves the machine stateless, without
            // touching the table, whose lookup would throw on a null key.
            if(null == newState)
            {
                if (currentState != null)
                    currentState.Exit(entity);
                currentState = null;
                return;
            }

            IFsmState newStateFunction = fsmStateTransitionTable.Get(newState);

            // Setting the current state's own event again calls Exit and then Enter on the same
            // instance, which resets the target and timers in states whose Enter reinitialises
            // them.
            if (newStateFunction != null)
            {
                if (currentState != null)
                    currentState.Exit(entity);

                currentState = newStateFunction;
                currentState.Enter(entity);
            }
        }
    }
}
