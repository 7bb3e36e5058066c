/*
 * Implements a game object as a set of named components plus directly held state such as position,
 * map tile, hit points, flags and appearance. A VariantContainer supplies numeric settings. The
 * presence of its keys also switches on behaviours: effects on creation, on losing hit points and
 * on being killed. InitFlags derives role flags from the entity's name and the same data. Typed
 * lookup fields cache the components the entity calls into; Add and Remove keep them in step, and
 * the movement helpers replace the previous movement component rather than stacking them. Update
 * runs OnCreate once, updates the components, purges those marked for deletion, then applies the
 * rotation, animation and colour rules.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace _Core
{
    /// <summary>
    /// Update, sprite-batch drawing and input are each forwarded to the component container; the
    /// entity's own per-frame logic runs in Update around that call.
    /// </summary>
    public class Entity : IUpdateable, iDrawableSpriteBatch, iInputHandler
    {
        /// <summary>
        /// Shared counter for unique_id. Each constructor takes the current value and then
        /// increments it, so the first entity gets 0, the next 1, and so on.
        /// </summary>
        private static int next_id = 0;
        public readonly int unique_id;
        /// <summary>
        /// Cap on the entity count in EntityManagerContainer[1]. Only OnKilled consults it, when
        /// spawning gravity particles; the on-lose-HP particle loops ignore it.
        /// </summary>
        private static int S_MAX_PARTICLES = 10;

        /// <summary>
        /// Named components. Keys usually come from component.name(), but some are fixed names such
        /// as ComponentCommonNames.fade, so a second Add under such a key replaces the first.
        /// </summary>
        ComponentContainer components = new ComponentContainer();
        public string Name
        {
            get;
            private set;
        }
        /// <summary>
        /// Reference to the current movement component, kept by AddComponentLookup and
        /// RemoveComponentLookup and nulled by DeleteMovementComponent. Every movement helper below
        /// branches on it.
        /// </summary>
        private SpatialTranslation2DMoveBaseComponent SpatialTranslation2DMoveBaseComponentLookup
        {
            get;
            set;
        }
        private DrawTextComponent DrawTextComponentLookup
        {
            get;
            set;
        }
        private FiniteStateMachineComponent FiniteStateMachineComponentLookup
        {
            get;
            set;
        }
        private WeaponsComponent WeaponsComponentLookup
        {
            get;
            set;
        }
        private EventHandlerComponent EventHandlerComponentLookup
        {
            get;
            set;
        }
        private SpinComponent SpinComponentLookup
        {
            get;
            set;
        }
        private Texture2DProgressBarComponent Texture2DProgressBarComponentLookup
        {
            get;
            set;
        }
        private AnimatedTexture2DComponent AnimatedTexture2DComponentLookup
        {
            get;
            set;
        }
        /// <summary>
        /// Set for a Texture2DBaseComponent that no earlier branch of AddComponentLookup's chain
        /// matched; adding it can also switch collision to the texture outline.
        /// </summary>
        private Texture2DBaseComponent Texture2DBaseComponentLookup
        {
            get;
            set;
        }
        public ObjectState State
        {
            get;
            set;
        }

        /// <summary>
        /// InitFlags wipes and rebuilds these whenever VariantsDB is assigned, so run-time values
        /// such as IsOnScreen, IsBlocked or a cleared IsCollidable are reset at that point.
        /// </summary>
        public EntityFlagContainer Flags
        {
            get;
            set;
        }
        private VariantContainer variantsDB;
        public VariantContainer VariantsDB
        {
            get { return variantsDB; }
            // Assigning new data re-reads the numeric settings, then rebuilds all flags. Hit
            // points are reset to hitPointsMax through the field, so no lose-HP or killed effects
            // fire. Flags and Name must already exist, which is why both constructors create them
            // first.
            set
            {
                variantsDB = value;
                InitDataMembersFromDB();
                InitFlags();
            }
        }
        public EntityPointer Owner
        {
            get;
            set;
        }
        /// <summary>
        /// Last attacker passed to OnLoseHP(Entity); OnKilled reads it for
        /// OnKilledCopyKillerDirection.
        /// </summary>
        public EntityPointer OnLoseHPBy
        {
            get;
            set;
        }
        /// <summary>
        /// Position before the most recent assignment through the Position setter; writes straight
        /// to the position field, as in StayInSafeArea, leave it unchanged.
        /// </summary>
        public Vector2 PreviousPosition
        {
            get;
            set;
        }
        public Vector2 Origin
        {
            get;
            set;
        }
        public float Scale
        {
            get;
            set;
        }
        public float RotationSpeed
        {
            get;
            set;
        }
        public float Rotation
        {
            get;
            set;
        }
        public float Alpha
        {
            get;
            set;
        }
        public float Speed
        {
            get;
            set;
        }
        public Color Color
        {
            get;
            set;
        }
        public SpriteEffects SpriteEffects
        {
            get;
            set;
        }
        public AIOrder AIOrder
        {
            get;
            set;
        }
        public UiState UiState
        {
            get;
            set;
        }
        public Vector2 DrawOffset
        {
            get;
            set;
        }
        public int AttackRange
        {
            get;
            set;
        }
        public int SightRange
        {
            get;
            set;
        }
        private float boundsRadius;
        public float BoundsRadius
        {
            get { return boundsRadius; }
            // A positive radius switches collision to a circle around Position. Because
            // AddComponentLookup only sets TextureOutline while the type is still Max, this wins
            // whether the texture component was added before or after. Zero or negative values
            // leave the current type alone.
            set
            {
                boundsRadius = value;
                if (boundsRadius > 0)
                {
                    CollisionType = CollisionTypeEnum.RadiusFromPosition;
                }
            }
        }
        /// <summary>
        /// Max acts as the unset marker: AddComponentLookup switches to TextureOutline only while
        /// the type is still Max.
        /// </summary>
        private CollisionTypeEnum collisionType = CollisionTypeEnum.Max;
        public CollisionTypeEnum CollisionType
        {
            get { return collisionType; }
            private set { collisionType = value; }
        }
        private Vector2 textureSize;
        public Vector2 TextureSize
        {
            get
            {
                return textureSize;
            }
            set
            {
                textureSize = value;
                // When the data contains originCentreOfTexture, every size change recentres the
                // origin; a 64x32 texture gives an origin of (32, 16). VariantsDB must already be
                // assigned.
                if (VariantsDB.ContainsKey(VariantCommonNames.originCentreOfTexture))
                {
                    Origin = Temp.Vector2(TextureSize.X / 2, TextureSize.Y / 2);
                }
            }
        }
        private int hitPoints;
        public int HitPoints
        {
            get
            {
                return hitPoints;
            }
            set
            {
                // Lose-HP effects run only for a drop that leaves the entity alive, and they run
                // before the new value is stored, so OnLoseHP still sees the old HitPoints. Any
                // assignment that leaves the value at 0 or below runs OnKilled, repeated ones
                // included. Example: 10 to 4 runs OnLoseHP; 4 to 0 skips it and runs OnKilled.
                if (value < hitPoints)
                {
                    if (value > 0)
                    {
                        OnLoseHP();
                    }
                }
                hitPoints = value;
                if (!isAlive())
                {
                    OnKilled();
                }
            }
        }
        private Vector2 positionOfInterest;
        public Vector2 PositionOfInterest
        {
            get { return positionOfInterest; }
            set { positionOfInterest = value; }
        }
        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            // The old value is saved before the new one is written because OnChangePosition
            // compares the two; assigning the same value twice makes them equal and it returns at
            // once.
            set { PreviousPosition = position; position = value; OnChangePosition(); }
        }
        private void OnChangePosition()
        {
            // No movement means no tile, facing, screen or safe-area work; this also makes the
            // zero assignment in InitDataMembers do nothing.
            if (Position.Equals(PreviousPosition))
            {
                return;
            }

            // The tile is tracked only for map inhabitants, and only while a map is loaded outside
            // the editor. Assigning PositionTile can in turn rewrite obstacle tiles.
            if (Flags.Get(EntityFlag.IsMapInhabitant) && GameBase.ptr.MapManager != null && GameBase.ptr.MapManager.CurrentMap != null && !GameBase.ptr.MapManager.IsEditor())
            {
                PositionTile = GameBase.ptr.MapManager.CurrentMap.WorldToMap(Position);
            }
            if (Flags.Get(EntityFlag.SpriteEffectFaceDirection))
            {
                // v points from the new position back to the old one, so v.X > 0 means the entity
                // moved left and the sprite is flipped. Moving from x = 10 to x = 5 gives v.X = 5
                // and FlipHorizontally; purely vertical moves give None.
                Vector2 v = PreviousPosition - Position;
                SpriteEffects = (v.X <= 0) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            }

            if (SpatialHelper.IsOnScreen(Position))
            {
                Flags.Set(EntityFlag.IsOnScreen, true);
            }
            else
            {
                if (Flags.Get(EntityFlag.OnOutsideScreenDeleteMe))
                {
                    // Deletes when the entity has just left the screen (it was flagged on screen
                    // until now) or lies outside Resolution.DoubleBounds. An entity spawned off
                    // screen but inside the doubled area survives until it comes on screen and
                    // leaves again.
                    if (Flags.Get(EntityFlag.IsOnScreen) || !Resolution.DoubleBounds.Contains((int)Position.X, (int)Position.Y))
                    {
                        State.deleteMe(true);
                    }
                }
                else if (Flags.Get(EntityFlag.OnOutsideScreenBounce))
                {
                    // StayInScreenBounce assigns Position again, which re-enters this method with
                    // the corrected position.
                    StayInScreenBounce();
                }

                if (Flags.Get(EntityFlag.IsOnScreen))
                {
                    Flags.Set(EntityFlag.IsOnScreen, false);
                }
            }

            // Runs after the screen checks. It writes the position field directly, so the clamp
            // neither recurses nor changes PreviousPosition.
            if (Flags.Get(EntityFlag.StayInSafeArea))
            {
                StayInSafeArea();
            }
        }
        private Point positionTile;
        public Point PositionTile
        {
            get { return positionTile; }
            set
            {
                // Moving obstacles mark their own tile in the map's obstacle layer. The old tile
                // is set to 0 and, while alive, the new tile is set to 2, so a dead moving
                // obstacle releases its tile on its next move. Point.Zero counts as no previous
                // tile, so tile (0, 0) is not cleared here, and the editor is skipped.
                if (Flags.Get(EntityFlag.IsMovingObstacle))
                {
                    if (!PositionTile.Equals(value) && !GameBase.ptr.MapManager.IsEditor())
                    {
                        if (!positionTile.Equals(Point.Zero))
                        {
                            GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, 0, PositionTile);
                        }
                        if (isAlive())
                        {
                            GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, 2, value);
                        }
                    }
                }
                positionTile = value;
            }
        }
        /// <summary>
        /// Builds a bit set of obstacle roles: bit 0 fixed, bit 1 moving, bit 2 sight. A fixed,
        /// sight-blocking wall gives 1 | 4 = 5.
        /// </summary>
        public int ObstacleMask()
        {
            int mask = 0;
            if (Flags.Get(EntityFlag.IsFixedObstacle))
            {
                mask |= 1 << 0;
            }
            if (Flags.Get(EntityFlag.IsMovingObstacle))
            {
                mask |= 1 << 1;
            }
            if (Flags.Get(EntityFlag.IsSightObstacle))
            {
                mask |= 1 << 2;
            }
            return mask;
        }
        /// <summary>
        /// State, Flags and Name are created before VariantsDB is assigned, because its setter runs
        /// InitFlags, which reads Name and writes Flags. InitDataMembers then resets defaults such
        /// as hit points 1000 and speed 0. That is why InitDataMembersFromDB and InitFlags run a
        /// second time, to put the data values back on top.
        /// </summary>
        public Entity(string _name)
        {
            State = new ObjectState();
            Flags = new EntityFlagContainer();
            unique_id = next_id++;
            Name = _name;

            VariantsDB = new VariantContainer();
            InitDataMembers();
            InitDataMembersFromDB();
            InitFlags();
        }
        /// <summary>
        /// Same sequence as the name-only constructor, using the given container. The reference is
        /// stored, so later changes to that container are seen here.
        /// </summary>
        public Entity(string _name, VariantContainer _VariantsDB)
        {
            State = new ObjectState();
            Flags = new EntityFlagContainer();
            unique_id = next_id++;
            Name = _name;

            VariantsDB = _VariantsDB;
            InitDataMembers();
            InitDataMembersFromDB();
            InitFlags();
        }

        /// <summary>
        /// Raises OnDelete when the garbage collector finalises the entity, at a time the game does
        /// not choose; OnReduceHitPoints also raises OnDelete explicitly when the entity dies.
        /// </summary>
        ~Entity()
        {
            OnEvent(Event.OnDelete);
        }

        /// <summary>
        /// Records the attacker in OnLoseHPBy and subtracts its hitPointsDamage, or 1 when the
        /// attacker is null or has no such key. Example: an entity at 100 HP hit by an attacker
        /// with hitPointsDamage 25 drops to 75 through the HitPoints setter, which runs the private
        /// OnLoseHP effects.
        /// </summary>
        public void OnLoseHP(Entity entity)
        {
            if (entity != null)
            {
                OnLoseHPBy = new EntityPointer(entity);
                if (entity.VariantsDB.ContainsKey(VariantCommonNames.hitPointsDamage))
                {
                    HitPoints -= entity.VariantsDB.GetInt(VariantCommonNames.hitPointsDamage);
                    return;
                }
            }
            HitPoints -= 1;
        }
        /// <summary>
        /// Each effect is chosen by the presence of its variant key, and several can fire together.
        /// HitPoints still holds the pre-hit value here, because the setter calls this before
        /// storing.
        /// </summary>
        private void OnLoseHP()
        {
            if (VariantsDB.ContainsKey(VariantCommonNames.OnLoseHPCreateRandomDirectionEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnLoseHPCreateRandomDirectionEntities);
                // Spawns a count taken from Rand.GetInt(5, 15) of particles, each built from s at
                // the current position, into EntityManagerContainer[1]; no S_MAX_PARTICLES cap
                // applies here.
                for (int i = 0, count = GameBase.ptr.Rand.GetInt(5, 15); i < count; i++)
                {
                    GameBase.ptr.EntityManagerContainer[1].Add(EntityFactory.CreateQuickRandomDirectionParticle(s, Position));
                }
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnLoseHPCreateGravityEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnLoseHPCreateGravityEntities);
                for (int i = 0, count = GameBase.ptr.Rand.GetInt(5, 15); i < count; i++)
                {
                    GameBase.ptr.EntityManagerContainer[1].Add(EntityFactory.CreateQuickGravityParticle(s, Position));
                }
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnLoseHPChangeAnim))
            {
                SetAnimation(VariantsDB.GetString(VariantCommonNames.OnLoseHPChangeAnim));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnLoseHPPlaySound))
            {
                GameBase.ptr.AudioManager.PlaySound(VariantsDB.GetString(VariantCommonNames.OnLoseHPPlaySound));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnLoseHPPlayVoice))
            {
                GameBase.ptr.AudioManager.PlayVoice(VariantsDB.GetString(VariantCommonNames.OnLoseHPPlayVoice));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnLoseHPDarkenColor))
            {
                if (isAlive() && VariantsDB.ContainsKey(VariantCommonNames.hitPointsMax))
                {
                    int hpMax = VariantsDB.GetInt(VariantCommonNames.hitPointsMax);
                    if (hpMax > 1)
                    {
                        // Darkening grows as health falls and compounds across hits, because it
                        // lerps from the current Color. With hpMax 100 and a pre-hit HitPoints of
                        // 75, tMul = 1.3 - 0.75 = 0.55. At 10 it is 1.2, clamped to 1.0 (fully
                        // black); at 100 it is 0.3. An hpMax of 1 or less is skipped.
                        float tMul = 1.3f - (((float)HitPoints) * (1.0f / (float)hpMax));
                        tMul = MathHelper.Clamp(tMul, 0.2f, 1.0f);
                        Color = Color.Lerp(Color, Color.Black, tMul);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the HitPoints setter. Collision is turned off first, so the dying entity no
        /// longer intersects others. Effects run in source order, and a later movement effect
        /// replaces an earlier one, because each Move or MoveGravity installs a new movement
        /// component.
        /// </summary>
        private void OnKilled()
        {
            Flags.Set(EntityFlag.IsCollidable, false);
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledStopMoving))
            {
                StopMoving();
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledCreateTwoHorizontalEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnKilledCreateTwoHorizontalEntities);
                // Children are created at this entity's position with this entity as the last
                // factory argument, then sent left and right at this entity's Speed.
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(-1, 0));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(1, 0));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledCreateTwoVerticalEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnKilledCreateTwoVerticalEntities);
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(0, -1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(0, 1));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledCreateFourEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnKilledCreateFourEntities);
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(-1, -1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(-1, 1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(1, -1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(Speed, Temp.Vector2(1, 1));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledCreateEightEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnKilledCreateEightEntities);
                // The eight-way burst uses a fixed speed of 300 rather than the entity's Speed.
                float speed = 300.0f;
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(-1, -1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(-1, 1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(1, -1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(1, 1));

                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(-1, 0));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(1, 0));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(0, -1));
                EntityFactory.Create(s, Position, 0, Vector2.Zero, this).Move(speed, Temp.Vector2(0, 1));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledFadeAndDie))
            {
                // Durations are read in milliseconds from the data. A value of 0 makes FadeAndDie
                // only set Alpha to 0, while ScaleAndDie marks the entity for deletion at once.
                FadeAndDie(VariantsDB.GetInt(VariantCommonNames.OnKilledFadeAndDie));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledScaleDownAndDie))
            {
                ScaleAndDie(VariantsDB.GetInt(VariantCommonNames.OnKilledScaleDownAndDie));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledScaleDown))
            {
                // ScaleDown and ScaleUp share the scale component key, so if both keys are
                // present, ScaleUp (to 2.0) replaces ScaleDown (to 0).
                ScaleTo(VariantsDB.GetInt(VariantCommonNames.OnKilledScaleDown), 0);
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledScaleUp))
            {
                ScaleTo(VariantsDB.GetInt(VariantCommonNames.OnKilledScaleUp), 2.0f);
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledSpin))
            {
                // A spin rate of 0.1 gets a random sign; the data value is passed as the spin
                // time.
                RandomDirectionSpin(0.1f, VariantsDB.GetInt(VariantCommonNames.OnKilledSpin));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledChangeAnim))
            {
                SetAnimation(VariantsDB.GetString(VariantCommonNames.OnKilledChangeAnim));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledChangeTexture))
            {
                SetTexture(VariantsDB.GetString(VariantCommonNames.OnKilledChangeTexture));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledChangeColor))
            {
                Color = VariantsDB.GetColor(VariantCommonNames.OnKilledChangeColor);
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledFallGravity))
            {
                // The direction is read before StopMoving and handed to MoveGravity as its
                // starting vector, so the fall continues from the entity's last heading.
                Vector2 prevDir = GetDirection();
                StopMoving();
                MoveGravity(prevDir);
            }
            // Needs both a recorded attacker and a live reference inside it. The entity is then
            // pushed at a fixed 200 along the attacker's current movement direction, replacing any
            // fall set above.
            if (OnLoseHPBy != null && OnLoseHPBy.e != null)
            {
                if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledCopyKillerDirection))
                {
                    StopMoving();
                    Move(200.0f, OnLoseHPBy.e.GetDirection());
                }
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledPlaySound))
            {
                GameBase.ptr.AudioManager.PlaySound(VariantsDB.GetString(VariantCommonNames.OnKilledPlaySound));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledPlayVoice))
            {
                GameBase.ptr.AudioManager.PlayVoice(VariantsDB.GetString(VariantCommonNames.OnKilledPlayVoice));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnKilledCreateGravityEntities))
            {
                string s = VariantsDB.GetString(VariantCommonNames.OnKilledCreateGravityEntities);
                // Each particle is added only while EntityManagerContainer[1].Count is below
                // S_MAX_PARTICLES (10), so the drawn count is an upper bound.
                for (int i = 0, count = GameBase.ptr.Rand.GetInt(5, 15); i < count; i++)
                {
                    if (GameBase.ptr.EntityManagerContainer[1].Count < S_MAX_PARTICLES)
                    {
                        GameBase.ptr.EntityManagerContainer[1].Add(EntityFactory.CreateQuickGravityParticle(s, Position));
                    }
                }
            }
        }
        /// <summary>
        /// Called once from the first Update, not from the constructor, so fields set after
        /// construction, such as Position, are already in place. The OnCreate event fires before
        /// any data-driven effect. Movement options replace one another, leaving the last one
        /// present in charge.
        /// </summary>
        private void OnCreate()
        {
            OnEvent(Event.OnCreate);
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedMoveIntoScreenBounds))
            {
                MoveDirectionFromOutsideScreen();
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedFadeAndDie))
            {
                FadeAndDie(VariantsDB.GetInt(VariantCommonNames.OnCreatedFadeAndDie));
            }
            // FadeUp uses the same fade key as FadeAndDie above, so when both keys exist the
            // fade-in replaces the fade-out-and-die.
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedFadeUp))
            {
                FadeIn(VariantsDB.GetInt(VariantCommonNames.OnCreatedFadeUp));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedScaleUp))
            {
                // The current Scale is saved as the target before zeroing, so the entity grows
                // from 0 back to its configured size.
                float origin = Scale;
                Scale = 0;
                ScaleTo(VariantsDB.GetInt(VariantCommonNames.OnCreatedScaleUp), origin);
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedScaleDown))
            {
                ScaleTo(VariantsDB.GetInt(VariantCommonNames.OnCreatedScaleDown), 0);
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedSpin))
            {
                Spin(0.1f, VariantsDB.GetInt(VariantCommonNames.OnCreatedSpin));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedPlaySound))
            {
                GameBase.ptr.AudioManager.PlaySound(VariantsDB.GetString(VariantCommonNames.OnCreatedPlaySound));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedPlayVoice))
            {
                GameBase.ptr.AudioManager.PlayVoice(VariantsDB.GetString(VariantCommonNames.OnCreatedPlayVoice));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedFallGravity))
            {
                MoveGravity(Temp.Vector2(0, 1));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.WhilstMovingCreateEntity))
            {
                // Registers OnEvent as the handler for OnCreateEntity and schedules it every 100
                // ms with a loop count of -1. That handler spawns the named entity at the current
                // position and rotation.
                AddDelayedEvent(100, -1, Event.OnCreateEntity, new CreateEntityEventArgs(VariantsDB.GetString(VariantCommonNames.WhilstMovingCreateEntity)), OnEvent);
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedMoveInDirection))
            {
                Move(Speed, VariantsDB.GetVector2(VariantCommonNames.OnCreatedMoveInDirection));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedBounce))
            {
                Bounce(VariantsDB.GetVector2(VariantCommonNames.OnCreatedBounce));
            }
            if (VariantsDB.ContainsKey(VariantCommonNames.OnCreatedChangeColor))
            {
                Color = ColorHelper.ColorFromString(VariantsDB.GetString(VariantCommonNames.OnCreatedChangeColor));
            }
        }
        /// <summary>
        /// Returns true only when a movement component is cached and the container holds a non-null
        /// entry under componentName. Otherwise any cached movement component is marked for
        /// deletion and forgotten before false is returned. The cached component need not be the
        /// entry under componentName, so callers cast it and fall back to Add when the cast fails.
        /// </summary>
        private bool MoveComponentExists(string componentName)
        {
            if (SpatialTranslation2DMoveBaseComponentLookup == null)
            {
                return false;
            }
            if (components.ContainsKey(componentName))
            {
                Component c = components.Get(componentName);
                if (c != null)
                {
                    return true;
                }
            }
            DeleteMovementComponent();
            return false;
        }
        private void DeleteMovementComponent()
        {
            // Marks the component for deletion instead of removing it; PurgeComponents takes it
            // out of the container after the next component update.
            if (SpatialTranslation2DMoveBaseComponentLookup != null)
            {
                SpatialTranslation2DMoveBaseComponentLookup.State.deleteMe(true);
                SpatialTranslation2DMoveBaseComponentLookup = null;
            }
        }
        public bool IsMoving()
        {
            return SpatialTranslation2DMoveBaseComponentLookup != null && SpatialTranslation2DMoveBaseComponentLookup.IsMoving();
        }
        /// <summary>
        /// Updates an existing direction mover in place. With no mover, or a mover of another type,
        /// a new direction component is added with only a speed, and AddComponentLookup then marks
        /// the old mover for deletion.
        /// </summary>
        public void SetSpeed(float speed)
        {
            if (SpatialTranslation2DMoveBaseComponentLookup != null)
            {
                SpatialTranslation2DMoveDirectionComponent c = SpatialTranslation2DMoveBaseComponentLookup as SpatialTranslation2DMoveDirectionComponent;
                if (c != null)
                {
                    c.SetSpeed(speed);
                    return;
                }
            }
            Add(new SpatialTranslation2DMoveDirectionComponent(this, speed));
        }
        public void SetDestination(Vector2 dest)
        {
            // Does nothing when the entity has no movement component; SetDirection behaves the
            // same way.
            if (SpatialTranslation2DMoveBaseComponentLookup != null)
            {
                SpatialTranslation2DMoveBaseComponentLookup.SetDestination(dest);
            }
        }
        public void SetDirection(Vector2 dir)
        {
            if (SpatialTranslation2DMoveBaseComponentLookup != null)
            {
                SpatialTranslation2DMoveBaseComponentLookup.SetDirection(dir);
            }
        }
        public Vector2 GetDirection()
        {
            if (SpatialTranslation2DMoveBaseComponentLookup != null)
            {
                return SpatialTranslation2DMoveBaseComponentLookup.GetDirection();
            }
            return Vector2.Zero;
        }
        /// <summary>
        /// Returns false for the current position and true for entities that are not moving
        /// obstacles; otherwise it tests the destination tile. IsBlocked is reset and recomputed on
        /// each call, and MoveTo later reads it to widen its pathfinding mask.
        /// </summary>
        public bool CanMoveTo(Vector2 position)
        {
            if (position == Position)
            {
                return false;
            }
            if (Flags.Get(EntityFlag.IsMovingObstacle))
            {
                Point tile = GameBase.ptr.MapManager.CurrentMap.WorldToMap(position);
                Flags.Set(EntityFlag.IsBlocked, false);
                // Staying on the same tile is never blocked. Map obstacles (bit 0) block everyone,
                // while tiles held by moving entities (bit 1) block everyone except the player.
                if (!tile.Equals(PositionTile))
                {
                    int mapElemMask = (1 << 0);
                    int entityMask = (1 << 1);
                    if (GameBase.ptr.MapManager.CurrentMap.IsObstacle(tile, mapElemMask) || (!isPlayer() && GameBase.ptr.MapManager.CurrentMap.IsObstacle(tile, entityMask)))
                    {
                        Flags.Set(EntityFlag.IsBlocked, true);
                    }
                }
                return !Flags.Get(EntityFlag.IsBlocked);
            }
            return true;
        }
        /// <summary>
        /// Picks an inward direction for an entity placed beyond an edge, with a random sign on the
        /// other axis. The Y tests run after X and overwrite it: at (-10, -10) with up false, X
        /// gives (1, -1), then Y replaces it with (-1, 1). Inside the screen the direction stays
        /// zero.
        /// </summary>
        public void MoveDirectionFromOutsideScreen()
        {
            Vector2 dir = Vector2.Zero;
            bool up = GameBase.ptr.Rand.GetBool() ? true : false;
            if (Position.X < 0)
            {
                dir = Temp.Vector2(1, up ? 1 : -1);
            }
            else if (Position.X > Resolution.Width)
            {
                dir = Temp.Vector2(-1, up ? 1 : -1);
            }
            if (Position.Y < 0)
            {
                dir = Temp.Vector2(up ? 1 : -1, 1);
            }
            else if (Position.Y > Resolution.Height)
            {
                dir = Temp.Vector2(up ? 1 : -1, -1);
            }
            Move(Speed, dir);
        }
        /// <summary>
        /// Only moving entities bounce. The position is pulled back onto the edge (1 on the low
        /// side, Width or Height on the high side). Movement then restarts with that axis pointing
        /// inward and the other axis kept from the current direction.
        /// </summary>
        private void StayInScreenBounce()
        {
            if (IsMoving())
            {
                if (Position.X < 0)
                {
                    Position = Temp.Vector2(1, Position.Y);
                    Move(Speed, Temp.Vector2(1, GetDirection().Y));
                }
                else if (Position.X > Resolution.Width)
                {
                    Position = Temp.Vector2(Resolution.Width, Position.Y);
                    Move(Speed, Temp.Vector2(-1, GetDirection().Y));
                }
                if (Position.Y < 0)
                {
                    Position = Temp.Vector2(Position.X, 1);
                    Move(Speed, Temp.Vector2(GetDirection().X, 1));
                }
                else if (Position.Y > Resolution.Height)
                {
                    Position = Temp.Vector2(Position.X, Resolution.Height);
                    Move(Speed, Temp.Vector2(GetDirection().X, -1));
                }
            }
        }
        /// <summary>
        /// Clamps each axis into [offset, size - offset]. With Width 1280 and SafeAreaXOffset 64, x
        /// = 1300 becomes 1216 and x = 10 becomes 64.
        /// </summary>
        private void StayInSafeArea()
        {
            if (Position.X < Resolution.SafeAreaXOffset)
            {
                position = Temp.Vector2((float)Resolution.SafeAreaXOffset, Position.Y);
            }
            else if (Position.X > Resolution.Width - Resolution.SafeAreaXOffset)
            {
                position = Temp.Vector2((float)(Resolution.Width - Resolution.SafeAreaXOffset), Position.Y);
            }

            if (Position.Y < Resolution.SafeAreaYOffset)
            {
                position = Temp.Vector2(Position.X, (float)Resolution.SafeAreaYOffset);
            }
            else if (Position.Y > Resolution.Height - Resolution.SafeAreaYOffset)
            {
                position = Temp.Vector2(Position.X, (float)(Resolution.Height - Resolution.SafeAreaYOffset));
            }
        }
        /// <summary>
        /// Reuses the current mover when it is registered under MoveDirection2DComponent and is a
        /// direction component. Any other mover is dropped by MoveComponentExists, and a new
        /// direction component is added.
        /// </summary>
        public void Move(float speed, Vector2 direction)
        {
            if (MoveComponentExists(ComponentCommonNames.MoveDirection2DComponent))
            {
                SpatialTranslation2DMoveDirectionComponent c = SpatialTranslation2DMoveBaseComponentLookup as SpatialTranslation2DMoveDirectionComponent;
                if (c != null)
                {
                    c.SetDirection(direction);
                    c.SetSpeed(speed);
                    return;
                }
            }
            Add(new SpatialTranslation2DMoveDirectionComponent(this, speed, direction));
        }
        /// <summary>
        /// Same reuse-or-replace pattern as Move, here for moving toward a destination.
        /// MoveToTrivialAccelerate, MoveToLine and MoveToWaypoints follow it with their own
        /// component types and keys.
        /// </summary>
        public void MoveToTrivial(float speed, Vector2 destination)
        {
            if (MoveComponentExists(ComponentCommonNames.MoveDirection2DTrivialComponent))
            {
                SpatialTranslation2DMoveToTrivialComponent c = SpatialTranslation2DMoveBaseComponentLookup as SpatialTranslation2DMoveToTrivialComponent;
                if (c != null)
                {
                    c.SetDestination(destination);
                    c.SetSpeed(speed);
                    return;
                }
            }
            Add(new SpatialTranslation2DMoveToTrivialComponent(this, speed, destination));
        }
        public void MoveToTrivialAccelerate(float speed, Vector2 destination)
        {
            if (MoveComponentExists(ComponentCommonNames.MoveDirection2DTrivialAccelerateComponent))
            {
                SpatialTranslation2DMoveToTrivialAccelerateComponent c = SpatialTranslation2DMoveBaseComponentLookup as SpatialTranslation2DMoveToTrivialAccelerateComponent;
                if (c != null)
                {
                    c.SetDestination(destination);
                    c.SetSpeed(speed);
                    return;
                }
            }
            Add(new SpatialTranslation2DMoveToTrivialAccelerateComponent(this, speed, destination));
        }
        public void MoveToLine(float speed, Vector2 destination)
        {
            if (MoveComponentExists(ComponentCommonNames.MoveToLineComponent))
            {
                SpatialTranslation2DMoveToLineComponent c = SpatialTranslation2DMoveBaseComponentLookup as SpatialTranslation2DMoveToLineComponent;
                if (c != null)
                {
                    c.SetSpeed(speed);
                    c.SetDestination(destination);
                    return;
                }
            }
            Add(new SpatialTranslation2DMoveToLineComponent(this, speed, destination));
        }
        public void MoveToWaypoints(float speed, List<Vector2> path)
        {
            if (MoveComponentExists(ComponentCommonNames.MoveWaypoints))
            {
                SpatialTranslation2DMoveToWaypointsComponent c = SpatialTranslation2DMoveBaseComponentLookup as SpatialTranslation2DMoveToWaypointsComponent;
                if (c != null)
                {
                    c.SetSpeed(speed);
                    c.SetPath(path);
                    return;
                }
            }
            Add(new SpatialTranslation2DMoveToWaypointsComponent(this, speed, path));
        }
        /// <summary>
        /// Returns false when already at the destination or when no path is found, and true once a
        /// mover is installed. Map inhabitants move in a straight line if the line between the two
        /// tiles crosses no obstacle under the mask; otherwise they follow the pathfinder's
        /// waypoints. Other entities always move in a straight line.
        /// </summary>
        public bool MoveTo(Vector2 destPosition, float speed)
        {
            if (!Position.Equals(destPosition))
            {
                if (Flags.Get(EntityFlag.IsMapInhabitant))
                {
                    Point destTile = GameBase.ptr.MapManager.CurrentMap.WorldToMap(destPosition);
                    // Bit 0 (map obstacles) is always avoided. Bit 1 (tiles held by moving
                    // entities) is added only while CanMoveTo has left IsBlocked set.
                    int mask = 1 << 0;
                    if (Flags.Get(EntityFlag.IsBlocked))
                    {
                        mask |= (1 << 1);
                    }

                    if (GameBase.ptr.MapManager.CurrentMap.LineOfSightNumPathfindingObstacleTiles(PositionTile, destTile, true, mask) == 0)
                    {
                        MoveToLine(speed, destPosition);
                        return true;
                    }
                    else
                    {
                        List<Vector2> path = GameBase.ptr.MapManager.PathFinder.FindPath(PositionTile, destTile, mask);
                        bool found = path != null;
                        if (found)
                        {
                            MoveToWaypoints(speed, path);
                        }
                        return found;
                    }
                }
                else
                {
                    MoveToLine(speed, destPosition);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The argument is the gravity component's starting vector. The previous mover is deleted
        /// first so it does not keep running alongside the new one.
        /// </summary>
        public void MoveGravity(Vector2 speed)
        {
            DeleteMovementComponent();
            Add(new SpatialTranslation2DMoveGravityComponent(this, speed));
        }
        public void MoveToInterpolate(Vector2 destination, int duration, SpatialHelper.InterpolateType interpolateType, InterpolateComponentOnFinish onFinish, int deleteAfterPlayCount)
        {
            DeleteMovementComponent();
            Add(new InterpolatePositionComponent(this, destination, Position, interpolateType, onFinish, true, deleteAfterPlayCount, duration));
        }
        /// <summary>
        /// Uses smoothstep easing, stops on arrival and passes 0 as deleteAfterPlayCount. The
        /// overload repeats the delete, which then finds nothing cached.
        /// </summary>
        public void MoveToInterpolate(Vector2 destination, int duration)
        {
            DeleteMovementComponent();
            MoveToInterpolate(destination, duration, SpatialHelper.InterpolateType.InterpolateSmoothstep, InterpolateComponentOnFinish.OnFinishStop, 0);
        }
        public void StopMoving()
        {
            if (SpatialTranslation2DMoveBaseComponentLookup != null)
            {
                SpatialTranslation2DMoveBaseComponentLookup.StopMoving();
            }
        }
        /// <summary>
        /// Replaces any mover with a vertical bob of amount 3.0.
        /// </summary>
        public void StartBob()
        {
            DeleteMovementComponent();
            Add(new SpatialTranslation2DMoveBobComponent(this, SpatialTranslation2DMoveBobComponent.BOB_DIRECTION.VERTICAL, 3.0f));
        }
        public void Bounce(Vector2 dir)
        {
            DeleteMovementComponent();
            Add(new SpatialTranslation2DMoveBounceYAxisComponent(this, dir));
        }
        /// <summary>
        /// Stops movement, removes the AI state machine and any flash, then hides the entity from
        /// the game without marking it for deletion.
        /// </summary>
        public void PrepareToDie()
        {
            if (IsMoving())
            {
                StopMoving();
            }
            if (IsAI())
            {
                StopAI();
            }
            if (IsFlashing())
            {
                StopFlashing();
            }
            State.isVisibleToGame(false);
        }
        public void StartFlashing(int durationMS)
        {
            StartFlashing(durationMS, 0);
        }
        /// <summary>
        /// Interpolates alpha between 1 - Alpha and Alpha, bouncing at each end. With Alpha 1 it
        /// pulses between 0 and 1; with Alpha 0.5 both ends are 0.5 and nothing visibly changes. It
        /// is stored under the flash key, so a new call replaces a running flash.
        /// </summary>
        public void StartFlashing(int durationMS, int deleteAfterPlayCount)
        {
            Add(ComponentCommonNames.flash, new InterpolateAlphaComponent(this, 1.0f - Alpha, Alpha, SpatialHelper.InterpolateType.InterpolateSmoothstep, InterpolateComponentOnFinish.OnFinishBounce, true, deleteAfterPlayCount, durationMS));
        }
        public void FlashOnce(int durationMS)
        {
            // Passes 2 as the flash component's deleteAfterPlayCount.
            StartFlashing(durationMS, 2);
        }
        public bool IsFlashing()
        {
            return components.ContainsKey(ComponentCommonNames.flash);
        }
        public void StopFlashing()
        {
            // Alpha is reset to 1 because removing the interpolator can leave it anywhere between
            // its two ends.
            Remove(ComponentCommonNames.flash);
            Alpha = 1.0f;
        }
        public void SetProgress(float progress)
        {
            if (Texture2DProgressBarComponentLookup != null)
            {
                Texture2DProgressBarComponent c = Texture2DProgressBarComponentLookup as Texture2DProgressBarComponent;
                if (c != null)
                {
                    c.SetProgress(progress);
                }
            }
        }
        public void RandomDirectionSpin(float direction, int time)
        {
            Spin(GameBase.ptr.Rand.GetBool() ? direction : -direction, time);
        }
        /// <summary>
        /// Reuses an existing spin component through Set, otherwise adds one. StopSpin removes by
        /// the spin key, so it finds only a component registered under that name.
        /// </summary>
        public void Spin(float direction, int time)
        {
            if (SpinComponentLookup != null)
            {
                SpinComponent c = SpinComponentLookup as SpinComponent;
                if (c != null)
                {
                    c.Set(direction, time);
                    return;
                }
            }
            Add(new SpinComponent(this, direction, time));
        }
        public void StopSpin()
        {
            Remove(ComponentCommonNames.spin);
        }
        public void FadeIn(int durationMS)
        {
            Alpha = 0;
            Fade(durationMS, 1.0f, InterpolateComponentOnFinish.OnFinishStop);
        }
        public void FadeOut(int durationMS)
        {
            Fade(durationMS, 0.0f, InterpolateComponentOnFinish.OnFinishStop);
        }
        public void FadeAndDie(int durationMS)
        {
            Fade(durationMS, 0.0f, InterpolateComponentOnFinish.OnFinishDie);
        }
        /// <summary>
        /// A positive duration adds an alpha interpolator under the fade key, replacing any running
        /// fade. Zero or negative sets Alpha at once and ignores onFinish, so FadeAndDie(0) leaves
        /// the entity alive but invisible.
        /// </summary>
        public void Fade(int durationMS, float fadeTo, InterpolateComponentOnFinish onFinish)
        {
            if (durationMS > 0)
            {
                Add(ComponentCommonNames.fade, new InterpolateAlphaComponent(this, fadeTo, Alpha, SpatialHelper.InterpolateType.InterpolateSmoothstep, onFinish, true, 0, durationMS));
            }
            else
            {
                Alpha = fadeTo;
            }
        }
        public void ScaleTo(int durationMS, float scaleTo)
        {
            ScaleInterpolate(durationMS, scaleTo, InterpolateComponentOnFinish.OnFinishStop);
        }
        /// <summary>
        /// Unlike Fade, a zero or negative duration does nothing here: Scale keeps its current
        /// value.
        /// </summary>
        public void ScaleInterpolate(int durationMS, float scaleTo, InterpolateComponentOnFinish onFinish)
        {
            if (durationMS > 0)
            {
                Add(ComponentCommonNames.scale, new InterpolateScaleComponent(this, scaleTo, Scale, SpatialHelper.InterpolateType.InterpolateSmoothstep, onFinish, true, 0, durationMS));
            }
        }
        public void ScaleAndDie(int durationMS)
        {
            ScaleAndDie(durationMS, 0);
        }
        /// <summary>
        /// A zero or negative duration skips the interpolation and marks the entity for deletion
        /// immediately.
        /// </summary>
        public void ScaleAndDie(int durationMS, float scaleTo)
        {
            if (durationMS > 0)
            {
                ScaleInterpolate(durationMS, scaleTo, InterpolateComponentOnFinish.OnFinishDie);
            }
            else
            {
                State.deleteMe(true);
            }
        }
        /// <summary>
        /// Requires a DrawTextComponent, because the lookup is used without a null check;
        /// SetTextProperties and SetFont have the same requirement.
        /// </summary>
        public void SetText(string str)
        {
            DrawTextComponentLookup.SetText(str);
        }
        public void SetTextProperties(TextProperties properties)
        {
            DrawTextComponentLookup.SetProperties(properties);
        }
        public void SetFont(FontType fontType)
        {
            DrawTextComponentLookup.SetFont(fontType);
        }
        /// <summary>
        /// A plain Texture2DComponent is given the loaded texture, and a name the texture manager
        /// returns null for leaves it unchanged. Other texture components receive the name itself.
        /// </summary>
        public void SetTexture(string textureName)
        {
            if (Texture2DBaseComponentLookup != null)
            {
                if (Texture2DBaseComponentLookup is Texture2DComponent)
                {
                    Texture2D t = GameBase.ptr.TextureManager.Get(textureName);
                    if (t != null)
                    {
                        Texture2DBaseComponentLookup.SetTexture(t);
                    }
                }
                else
                {
                    Texture2DBaseComponentLookup.SetTexture(textureName);
                }
            }
        }
        public void SetTexture(Texture2D texture)
        {
            if (Texture2DBaseComponentLookup != null)
            {
                Texture2DBaseComponentLookup.SetTexture(texture);
            }
        }
        public void SetAnimation(string animName, bool forceOverride, int _frameTimeInMs)
        {
            if (AnimatedTexture2DComponentLookup != null)
            {
                AnimatedTexture2DComponentLookup.SetAnimation(animName, forceOverride, _frameTimeInMs);
            }
        }
        public void SetAnimation(string str)
        {
            if (AnimatedTexture2DComponentLookup != null)
            {
                AnimatedTexture2DComponentLookup.SetAnimation(str);
            }
        }
        public string CurrentAnimName()
        {
            if (AnimatedTexture2DComponentLookup != null)
            {
                return AnimatedTexture2DComponentLookup.AnimName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns true when there is no animator.
        /// </summary>
        public bool AnimFinished()
        {
            return AnimatedTexture2DComponentLookup == null || AnimatedTexture2DComponentLookup.Finished();
        }
        /// <summary>
        /// While alive, each Update forces the walk or idle animation depending on IsMoving. Any
        /// other animation set on a living entity, such as flinch or OnLoseHPChangeAnim, therefore
        /// lasts only until the next Update. Dead entities keep whatever was set last, for example
        /// OnKilledChangeAnim.
        /// </summary>
        private void UpdateAnimation()
        {
            if (isAlive())
            {
                AnimatedTexture2DComponent animatorComponent = AnimatedTexture2DComponentLookup;
                if (animatorComponent != null)
                {
                    string anim = IsMoving() ? "walk" : "idle";
                    if (!animatorComponent.AnimName.Equals(anim))
                    {
                        animatorComponent.SetAnimation(anim);
                    }
                }
            }
        }
        /// <summary>
        /// AI presence is judged by the fsm key in the container, not by the cached lookup.
        /// </summary>
        public bool IsAI()
        {
            return components.ContainsKey(ComponentCommonNames.fsm);
        }
        /// <summary>
        /// Requires a state machine component; pauses or resumes its updates without removing it.
        /// </summary>
        public void AIActive(bool f)
        {
            FiniteStateMachineComponentLookup.State.canUpdate(f);
        }
        public void StopAI()
        {
            Remove(ComponentCommonNames.fsm);
        }

        public void SetFsmState(object newState)
        {
            FiniteStateMachineComponentLookup.Set(newState);
        }
        /// <summary>
        /// Circle test using the raw BoundsRadius rather than the scaled radius(). It is true when
        /// the centres lie within either entity's radius.
        /// </summary>
        public bool IntersectsWith(Entity target)
        {
            return SpatialHelper.WithinRange(Position, target.Position, BoundsRadius) || SpatialHelper.WithinRange(Position, target.Position, target.BoundsRadius);
        }
        /// <summary>
        /// Subtracts through the HitPoints setter, so lose-HP or killed effects run, and spawns
        /// blood at the current position. A survivor then plays flinch; a dead entity spawns the
        /// fall-down-dead entity, raises OnDelete and is marked for deletion. Needs a current map.
        /// </summary>
        public void OnReduceHitPoints(int hitPointsReduction)
        {
            HitPoints -= hitPointsReduction;
            GameBase.ptr.MapManager.CurrentMap.CreateBloodDrops(Position);
            if (isAlive())
            {
                SetAnimation("flinch");
            }
            else
            {
                GameBase.ptr.MapManager.CurrentMap.CreateEntityFallDownDead(this);
                OnEvent(Event.OnDelete);
                State.deleteMe(true);
            }
        }
        /// <summary>
        /// Zero or below counts as dead; the HitPoints setter, OnLoseHP, UpdateAnimation and the
        /// moving-obstacle tile code all rely on this test.
        /// </summary>
        public bool isAlive()
        {
            return HitPoints > 0;
        }
        public bool isLoot()
        {
            return Flags.Get(EntityFlag.IsLoot);
        }
        public bool isDoor()
        {
            return Flags.Get(EntityFlag.IsDoor);
        }
        public bool IsAlly()
        {
            // A player counts as an ally alongside allied troopers and civilians.
            return IsAllyCivilian() || IsAllyTrooper() || isPlayer();
        }
        public bool IsAllyTrooper()
        {
            return Flags.Get(EntityFlag.IsAllyTrooper);
        }
        public bool IsAllyCivilian()
        {
            return Flags.Get(EntityFlag.IsAllyCivilian);
        }
        public bool IsEnemy()
        {
            return Flags.Get(EntityFlag.IsEnemy);
        }
        public bool isPlayer()
        {
            return Flags.Get(EntityFlag.IsPlayer);
        }
        /// <summary>
        /// Toggles one component's update, draw or delete state by key; the key must name an
        /// existing component.
        /// </summary>
        public void CanUpdate(string componentName, bool f)
        {
            Get(componentName).State.canUpdate(f);
        }
        public void CanDraw(string componentName, bool f)
        {
            Get(componentName).State.canDraw(f);
        }
        public void DeleteMe(string componentName, bool f)
        {
            Get(componentName).State.deleteMe(f);
        }
        public void PlaySound3d(string soundName)
        {
            // Plays only for map inhabitants that are on screen, always at volume 1.
            if (Flags.Get(EntityFlag.IsMapInhabitant) && Flags.Get(EntityFlag.IsOnScreen))
            {
                float volume = 1.0f;
                GameBase.ptr.AudioManager.PlaySound(soundName, volume);
            }
        }


        public bool HasWeapon()
        {
            // The only weapon helper that tolerates a missing WeaponsComponent; the others below
            // use the lookup directly and require one.
            if (WeaponsComponentLookup == null)
            {
                return false;
            }
            return WeaponsComponentLookup.HasWeapon();
        }
        public int NumWeapons()
        {
            return WeaponsComponentLookup.NumWeapons();
        }
        public VariantContainer CurrentWeaponVariantContainer()
        {
            return WeaponsComponentLookup.CurrentWeaponVariantContainer;
        }
        public bool CanFire()
        {
            return WeaponsComponentLookup.CanFire();
        }
        public bool CanReload()
        {
            return WeaponsComponentLookup.CanReload();
        }
        public bool IsReloading()
        {
            return WeaponsComponentLookup.IsReloading();
        }
        public bool RequiresReloading()
        {
            return WeaponsComponentLookup.RequiresReloading();
        }
        public void AddAmmo(int amt)
        {
            WeaponsComponentLookup.AddAmmo(amt);
        }
        public void AddWeapon(string key)
        {
            WeaponsComponentLookup.AddWeapon(key);
        }
        public bool CanChangeWeapon()
        {
            return WeaponsComponentLookup.CanChangeWeapon();
        }
        public void PreviousWeapon()
        {
            WeaponsComponentLookup.PreviousWeapon();
        }
        public void NextWeapon()
        {
            WeaponsComponentLookup.NextWeapon();
        }
        public void StartReloading()
        {
            WeaponsComponentLookup.StartReloading();
        }
        public void FireWeapon(List<Entity> targets)
        {
            WeaponsComponentLookup.FireWeapon(targets);
        }
        public int AmmoInClip()
        {
            return WeaponsComponentLookup.AmmoInClip();
        }
        public int TotalAmmo()
        {
            return WeaponsComponentLookup.TotalAmmo();
        }
        public int MaxWeaponRange()
        {
            return WeaponsComponentLookup.MaxWeaponRange();
        }
        public int EffectiveWeaponRange()
        {
            return WeaponsComponentLookup.EffectiveWeaponRange();
        }
        public int attackRange()
        {
            // Uses the weapon's maximum range while the clip holds ammunition, otherwise the
            // entity's own AttackRange; an empty clip with ammunition still in reserve falls back
            // to AttackRange.
            if (HasWeapon() && AmmoInClip() > 0)
            {
                return MaxWeaponRange();
            }
            return AttackRange;
        }
        public bool withinAttackRange(Entity entity)
        {
            // Compares straight-line distance with attackRange(); a target exactly at the range
            // counts as inside.
            return ((Position - entity.Position).Length() <= attackRange()) ? true : false;
        }
        public Vector2 screenPosition()
        {
            // Map inhabitants are shifted by the map's scroll offset as well; other entities only
            // get DrawOffset.
            Vector2 p = Position + DrawOffset;
            if (Flags.Get(EntityFlag.IsMapInhabitant) && GameBase.ptr.MapManager != null)
            {
                p -= GameBase.ptr.MapManager.DrawOffset;
            }
            return p;
        }
        public bool BoundsIntersects(Entity e)
        {
            // Both entities must be collidable. Each side uses its own shape: the texture
            // rectangle for TextureOutline, otherwise the radius square.
            if (e != null && Flags.Get(EntityFlag.IsCollidable) && e.Flags.Get(EntityFlag.IsCollidable))
            {
                Rectangle other = (e.CollisionType == CollisionTypeEnum.TextureOutline) ? e.boundsFromTexture() : e.bounds();
                if (CollisionType == CollisionTypeEnum.TextureOutline)
                {
                    return boundsFromTexture().Intersects(other);
                }
                return bounds().Intersects(other);
            }
            return false;
        }
        /// <summary>
        /// Uses the radius square whatever the CollisionType.
        /// </summary>
        public bool PointInsideBounds(Point p)
        {
            return bounds().Contains(p);
        }
        public bool PointInsideBounds(int x, int y)
        {
            return bounds().Contains(x, y);
        }
        public float radius()
        {
            return BoundsRadius * Scale;
        }
        /// <summary>
        /// Axis-aligned square of side 2r centred on Position. Position (100, 50) with BoundsRadius
        /// 8 and Scale 2 gives r = 16 and the rectangle (84, 34, 32, 32); the int casts truncate
        /// fractions toward zero.
        /// </summary>
        public Rectangle bounds()
        {
            float r = radius();
            return Temp.Rectangle((int)(Position.X - r), (int)(Position.Y - r), (int)(r * 2), (int)(r * 2));
        }
        /// <summary>
        /// Unscaled texture rectangle whose top-left is Position minus Origin. A 64x32 texture with
        /// origin (32, 16) at (100, 50) gives (68, 34, 64, 32).
        /// </summary>
        public Rectangle boundsFromTexture()
        {
            return Temp.Rectangle((int)(Position.X - Origin.X), (int)(Position.Y - Origin.Y), (int)TextureSize.X, (int)TextureSize.Y);
        }
        /// <summary>
        /// Same rectangle as boundsFromTexture, but built from screenPosition().
        /// </summary>
        public Rectangle screenBounds()
        {
            Vector2 p = screenPosition();
            return Temp.Rectangle((int)(p.X - Origin.X), (int)(p.Y - Origin.Y), (int)TextureSize.X, (int)TextureSize.Y);
        }
        /// <summary>
        /// Created lazily on the first AddEvent; OnEvent does nothing until it exists.
        /// </summary>
        private void AddEventHandlerComponent()
        {
            if (!ContainsKey(ComponentCommonNames.eventHandler))
            {
                Add(ComponentCommonNames.eventHandler, new EventHandlerComponent(this));
            }
        }
        public void RemoveEventHandler()
        {
            Remove(ComponentCommonNames.eventHandler);
        }
        public void AddEvent(Event key, EventHandler e)
        {
            AddEvent(key, e, EventArgs.Empty);
        }
        public void AddEvent(Event key, EventHandler e, EventArgs args)
        {
            AddEventHandlerComponent();
            EventHandlerComponentLookup.Add(key, e, args);
        }
        /// <summary>
        /// Registers the handler, then adds a DelayedEventComponent under one fixed key, so a
        /// second delayed event on the same entity replaces the first component.
        /// </summary>
        public void AddDelayedEvent(int delayInMs, int numTimesToLoop, Event key, EventArgs args, EventHandler e)
        {
            AddEvent(key, e);
            Add(ComponentCommonNames.delayedEvent, new DelayedEventComponent(this, delayInMs, numTimesToLoop, key, args));
        }
        public void OnEvent(Event key, EventArgs args)
        {
            if (ContainsKey(ComponentCommonNames.eventHandler))
            {
                EventHandlerComponentLookup.OnEvent(key, args);
            }
        }
        public void OnEvent(Event key)
        {
            if (ContainsKey(ComponentCommonNames.eventHandler))
            {
                EventHandlerComponentLookup.OnEvent(key);
            }
        }
        /// <summary>
        /// Matches the EventHandler signature so it can be registered as a callback, as OnCreate
        /// does; it dispatches on the type of the arguments. Created entities take this entity's
        /// position and rotation.
        /// </summary>
        public void OnEvent(object sender, EventArgs args)
        {
            if (args is FadeAndDieEventArgs)
            {
                FadeAndDie(((FadeAndDieEventArgs)args).time);
            }
            else if (args is StopVibrationEventArgs)
            {
            }
            else if (args is CreateEntityEventArgs)
            {
                EntityFactory.Create(((CreateEntityEventArgs)args).key, Position, Rotation, Vector2.Zero);
            }
        }
        public void SetVibration(PlayerIndex playerIndex, int time, float leftMotor, float rightMotor)
        {
        }
        /// <summary>
        /// Defaults applied after VariantsDB. Assigning Position and PositionTile goes through
        /// their setters, which do nothing since the values do not change. The constructor then
        /// runs InitDataMembersFromDB again, which overwrites hitPoints and Speed.
        /// </summary>
        private void InitDataMembers()
        {
            Position = new Vector2();
            PositionTile = new Point();
            PreviousPosition = new Vector2();
            Origin = new Vector2();
            TextureSize = new Vector2();
            Scale = 1.0f;
            Rotation = 0.0f;
            Alpha = 1.0f;
            Color = Color.White;
            SpriteEffects = SpriteEffects.None;
            hitPoints = 1000;
            AIOrder = AIOrder.Follow;
            UiState = UiState.Unhighlighted;
            DrawOffset = new Vector2();
            PositionOfInterest = new Vector2();
            Speed = 0.0f;
        }
        /// <summary>
        /// hitPoints is written through the field, so setting full health triggers no lose-HP or
        /// killed effects. BoundsRadius goes through its setter, so a positive radius selects
        /// radius collision.
        /// </summary>
        private void InitDataMembersFromDB()
        {
            BoundsRadius = VariantsDB.GetFloat(VariantCommonNames.boundsRadius);
            RotationSpeed = VariantsDB.GetFloat(VariantCommonNames.rotationSpeed);
            hitPoints = VariantsDB.GetInt(VariantCommonNames.hitPointsMax);
            Speed = VariantsDB.GetFloat(VariantCommonNames.speed);
            AttackRange = VariantsDB.GetInt(VariantCommonNames.attackRange);
            SightRange = VariantsDB.GetInt(VariantCommonNames.sightRange);
        }
        /// <summary>
        /// Clears every flag and rebuilds it. Role flags come from case-sensitive name checks:
        /// enemies need a name starting with zombie, the others only a name containing the word, so
        /// player_trooper is both player and ally trooper. Map flags use the stored bool when the
        /// key exists; the remaining flags are on whenever their key is present.
        /// </summary>
        private void InitFlags()
        {
            Flags.Clear();
            Flags.Set(EntityFlag.IsEnemy, Name.StartsWith("zombie"));
            Flags.Set(EntityFlag.IsPlayer, Name.Contains("player"));
            Flags.Set(EntityFlag.IsAllyTrooper, Name.Contains("trooper"));
            Flags.Set(EntityFlag.IsAllyCivilian, Name.Contains("civilian"));
            Flags.Set(EntityFlag.IsDoor, Name.Contains("door"));
            Flags.Set(EntityFlag.IsLoot, Name.Contains("loot"));
            Flags.Set(EntityFlag.IsMapInhabitant, VariantsDB.ContainsKey(VariantCommonNames.IsMapInhabitant) ? VariantsDB.GetBool(VariantCommonNames.IsMapInhabitant) : false);
            Flags.Set(EntityFlag.IsFixedObstacle, VariantsDB.ContainsKey(VariantCommonNames.IsFixedObstacle) ? VariantsDB.GetBool(VariantCommonNames.IsFixedObstacle) : false);
            Flags.Set(EntityFlag.IsSightObstacle, VariantsDB.ContainsKey(VariantCommonNames.IsSightObstacle) ? VariantsDB.GetBool(VariantCommonNames.IsSightObstacle) : false);
            Flags.Set(EntityFlag.IsMovingObstacle, VariantsDB.ContainsKey(VariantCommonNames.IsMovingObstacle) ? VariantsDB.GetBool(VariantCommonNames.IsMovingObstacle) : false);
            Flags.Set(EntityFlag.SpriteEffectFaceDirection, VariantsDB.ContainsKey(VariantCommonNames.SpriteEffectFaceDirection));
            Flags.Set(EntityFlag.RotateTowardsPositionOfInterest, VariantsDB.ContainsKey(VariantCommonNames.RotateTowardsPositionOfInterest));
            Flags.Set(EntityFlag.UpdateRandomColor, VariantsDB.ContainsKey(VariantCommonNames.UpdateRandomColor));
            Flags.Set(EntityFlag.OnOutsideScreenBounce, VariantsDB.ContainsKey(VariantCommonNames.OnOutsideScreenBounce));
            Flags.Set(EntityFlag.OnOutsideScreenDeleteMe, VariantsDB.ContainsKey(VariantCommonNames.OnOutsideScreenDeleteMe));
            Flags.Set(EntityFlag.StayInSafeArea, VariantsDB.ContainsKey(VariantCommonNames.StayInSafeArea));
            Flags.Set(EntityFlag.IsCollidable, VariantsDB.ContainsKey(VariantCommonNames.IsCollidable));
        }
        /// <summary>
        /// Caches the component in its typed field. The chain stops at the first match, so a
        /// component of several listed types is cached only under the first. A new movement
        /// component marks the previous one for deletion, and a texture component enables outline
        /// collision only if no collision type was chosen yet.
        /// </summary>
        private void AddComponentLookup(Component component)
        {
            if (component is WeaponsComponent)
            {
                WeaponsComponentLookup = component as WeaponsComponent;
            }
            else if (component is FiniteStateMachineComponent)
            {
                FiniteStateMachineComponentLookup = component as FiniteStateMachineComponent;
            }
            else if (component is DrawTextComponent)
            {
                DrawTextComponentLookup = component as DrawTextComponent;
            }
            else if (component is SpatialTranslation2DMoveBaseComponent)
            {
                if (SpatialTranslation2DMoveBaseComponentLookup != null)
                {
                    SpatialTranslation2DMoveBaseComponentLookup.State.deleteMe(true);
                }
                SpatialTranslation2DMoveBaseComponentLookup = component as SpatialTranslation2DMoveBaseComponent;
            }
            else if (component is EventHandlerComponent)
            {
                EventHandlerComponentLookup = component as EventHandlerComponent;
            }
            else if (component is SpinComponent)
            {
                SpinComponentLookup = component as SpinComponent;
            }
            else if (component is Texture2DProgressBarComponent)
            {
                Texture2DProgressBarComponentLookup = component as Texture2DProgressBarComponent;
            }
            else if (component is AnimatedTexture2DComponent)
            {
                AnimatedTexture2DComponentLookup = component as AnimatedTexture2DComponent;
            }
            else if (component is Texture2DBaseComponent)
            {
                Texture2DBaseComponentLookup = component as Texture2DBaseComponent;
                if (CollisionType == CollisionTypeEnum.Max)
                {
                    CollisionType = CollisionTypeEnum.TextureOutline;
                }
            }
        }
        /// <summary>
        /// Nulls the typed field that matches the removed component's type, tested in the same
        /// order as AddComponentLookup.
        /// </summary>
        private void RemoveComponentLookup(Component component)
        {
            if (component is WeaponsComponent)
            {
                WeaponsComponentLookup = null;
            }
            else if (component is FiniteStateMachineComponent)
            {
                FiniteStateMachineComponentLookup = null;
            }
            else if (component is DrawTextComponent)
            {
                DrawTextComponentLookup = null;
            }
            else if (component is SpatialTranslation2DMoveBaseComponent)
            {
                SpatialTranslation2DMoveBaseComponentLookup = null;
            }
            else if (component is EventHandlerComponent)
            {
                EventHandlerComponentLookup = null;
            }
            else if (component is SpinComponent)
            {
                SpinComponentLookup = null;
            }
            else if (component is Texture2DProgressBarComponent)
            {
                Texture2DProgressBarComponentLookup = null;
            }
            else if (component is AnimatedTexture2DComponent)
            {
                AnimatedTexture2DComponentLookup = null;
            }
            else if (component is Texture2DBaseComponent)
            {
                Texture2DBaseComponentLookup = null;
            }
        }
        public void Add(string str, Component component)
        {
            // An empty key falls back to the component's own name. The old entry is removed,
            // clearing its lookup, before the new one is cached; the other order would null the
            // freshly cached field when the replaced component has the same type.
            if (str == "")
            {
                str = component.name();
            }
            Remove(str);
            AddComponentLookup(component);
            components.Set(str, component);
        }
        public void Add(Component component)
        {
            Add(component.name(), component);
        }
        public bool ContainsKey(string key)
        {
            return components.ContainsKey(key);
        }
        public Component Get(string str)
        {
            return components.Get(str);
        }
        public void Remove(string str)
        {
            // Keys that are not present are ignored.
            if (components.ContainsKey(str))
            {
                RemoveComponentLookup(Get(str));
                components.Remove(str);
            }
        }
        public void Clear()
        {
            // Empties the container without resetting the cached lookup fields.
            components.Clear();
        }
        private void UpdateRotation()
        {
            // Applies only to entities with RotateTowardsPositionOfInterest. A RotationSpeed of 0
            // snaps straight to the angle of the vector toward PositionOfInterest; otherwise
            // TurnToFace is called from the current Rotation with RotationSpeed.
            if (Flags.Get(EntityFlag.RotateTowardsPositionOfInterest))
            {
                Vector2 newDir = PositionOfInterest - Position;
                newDir.Normalize();
                if (!newDir.Equals(Rotation))
                {
                    if (RotationSpeed == 0)
                    {
                        Rotation = SpatialHelper.VectorToAngle(PositionOfInterest - Position);
                    }
                    else
                    {
                        Rotation = SpatialHelper.TurnToFace(Vector2.Zero, newDir, Rotation, RotationSpeed);
                    }
                }
            }
        }
        private void UpdateColor()
        {
            // Picks a new random colour on every Update while the flag is on.
            if (Flags.Get(EntityFlag.UpdateRandomColor))
            {
                Color = ColorHelper.RandomColor();
            }
        }
        public void Update(GameTime gameTime)
        {
            // The first call initialises state and runs OnCreate even when updating is disabled.
            // Components then update, deleted ones are purged, and the entity's rotation,
            // animation and colour rules run last, after the components have moved it.
            if (!State.initialised())
            {
                State.initialise();
                OnCreate();
            }
            if (State.canUpdate())
            {
                components.Update(gameTime);
                PurgeComponents();
                UpdateRotation();
                UpdateAnimation();
                UpdateColor();
            }
        }
        private void PurgeComponents()
        {
            // Keys are copied first because Remove changes the container, which cannot happen
            // while it is being enumerated. Components marked deleteMe, including movers dropped
            // by DeleteMovementComponent, leave the container here.
            List<string> del = new List<string>();
            foreach (KeyValuePair<string, Component> pair in components)
            {
                del.Add(pair.Key);
            }
            foreach (string str in del)
            {
                if (ContainsKey(str))
                {
                    Component c = Get(str);
                    if (c.State.deleteMe())
                    {
                        Remove(str);
                    }
                }
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            // Components draw themselves; the entity adds no drawing of its own.
            if (State.canDraw())
            {
                components.Draw(spriteBatch);
            }
        }
        public override string ToString()
        {
            // Name followed by the unique id, for example zombie (7).
            return Name + " (" + unique_id.ToString() + ")";
        }

        public bool HandleInput(InputState input)
        {
            // Returns whatever the container's HandleInput returns.
            return components.HandleInput(input);
        }
    }
}
