/*
 * Builds game entities: bare or textured sprites, text labels, projectiles, short-lived effects
 * and particles, corpses, UI buttons, and entities configured from variant data looked up by key.
 * Most builders start from CreateSprite(key, position) and then add components, flags and motion.
 * Sprite sheets and variants come from the global database through GameBase.ptr, and random values
 * come from its shared Rand. The variant-driven Create overloads funnel into the six-argument
 * Create, which returns null for unknown keys; the callers that take an owner check for that
 * before setting Owner.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Core
{
	public class EntityFactory
	{
		/// <summary>
		/// Makes an entity with only a key and no components; every other builder here starts from
		/// this.
		/// </summary>
		public static Entity Create(string key)
		{
			return new Entity(key);
		}

		/// <summary>
		/// Sets only the position and adds no visual component, so callers add their own texture,
		/// sprite-sheet or text component afterwards.
		/// </summary>
		public static Entity CreateSprite(string key, Vector2 position)
		{
			Entity entity = Create(key);
			entity.Position = position;

			return entity;
		}

		/// <summary>
		/// Position is not set here, so it stays at whatever the Entity constructor leaves.
		/// </summary>
		public static Entity CreateSprite(string key, Texture2D texture, Vector2 origin)
		{
			Entity entity = Create(key);
			entity.Add(new Texture2DComponent(entity, texture, origin));
			return entity;
		}

		public static Entity CreateSprite(string key, Texture2D texture, Vector2 origin, Rectangle sourceRectangle)
		{
			Entity entity = Create(key);
			entity.Add(new Texture2DSubTextureComponent(entity, texture, origin, sourceRectangle));
			return entity;
		}

		/// <summary>
		/// Places the entity at the origin of the world with a zero texture origin, so the texture
		/// is drawn from its top-left corner.
		/// </summary>
		public static Entity CreateSprite(string key, Texture2D texture)
		{
			Entity entity = CreateSprite(key, Vector2.Zero);

			entity.Add(new Texture2DComponent(entity, texture, Temp.Vector2(0, 0)));

			return entity;
		}

		public static Entity CreateSprite(string key, Texture2D texture, Vector2 position, Vector2 origin)
		{
			Entity entity = CreateSprite(key, position);

			entity.Add(new Texture2DComponent(entity, texture, origin));

			return entity;
		}

		/// <summary>
		/// Rotation is set on the entity before the sprite-sheet component is built, and
		/// textureName picks the frame inside the sheet independently of the entity key.
		/// </summary>
		public static Entity CreateSprite(string key, SpriteSheet spriteSheet, string textureName, Vector2 position, float rotation)
		{
			Entity entity = CreateSprite(key, position);

			entity.Rotation = rotation;

			Texture2DSpriteSheetComponent c = NewTexture2DSpriteSheetComponent(entity, spriteSheet, textureName);

			entity.Add(c);

			return entity;
		}

		public static Entity CreateSprite(string key, SpriteSheet spriteSheet, string textureName, Vector2 position)
		{
			return CreateSprite(key, spriteSheet, textureName, position, 0);
		}

		/// <summary>
		/// Same as the seven-argument overload with left justification.
		/// </summary>
		public static Entity CreateText(string key, FontType fontType, Vector2 position, string str, Color color, Vector2 offset)
		{
			return CreateText(key, fontType, position, str, color, offset, TextProperties.JustifiedLeft);
		}

		public static Entity CreateText(string key, FontType fontType, Vector2 position, string str, Color color, Vector2 offset, TextProperties properties)
		{
			Entity entity = CreateSprite(key, position);

			entity.Add(new DrawTextComponent(entity, fontType, str, color, offset, properties));

			return entity;
		}

		/// <summary>
		/// Same as the seven-argument overload with a zero offset and left justification.
		/// </summary>
		public static Entity CreateText(string key, FontType fontType, Vector2 position, string str, Color color)
		{
			Entity entity = CreateSprite(key, position);

			entity.Add(new DrawTextComponent(entity, fontType, str, color, Vector2.Zero, TextProperties.JustifiedLeft));

			return entity;
		}

		/// <summary>
		/// Projectile whose settings come from the variant entry with the same key as the entity;
		/// the VariantsDB is assigned before Move reads entity.Speed. Its state machine has a
		/// single transition, keyed EnemyProjectile, which is also the starting event, and
		/// ProjectileState is told whether the shooter counts as an enemy.
		/// </summary>
		public static Entity CreateSpriteProjectile(
            Entity firedByEntity,
			string key,
			Vector2 position, 
			Vector2 direction,
			string textureName,
			SpriteSheet spriteSheet
			)
		{
			Entity entity = CreateSprite(key, spriteSheet, textureName, position, 0);
			VariantContainer variantContainer = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get(key);

			entity.VariantsDB = variantContainer;
			entity.Flags.Set(EntityFlag.IsMapInhabitant, true);

	        entity.Move(entity.Speed, direction);

		    FsmStateTransitionTable transitions = new FsmStateTransitionTable();
		    transitions.Add(FsmEvent.EnemyProjectile, new ProjectileState(firedByEntity.IsEnemy()));
			entity.Add(new FiniteStateMachineComponent(entity, transitions, FsmEvent.EnemyProjectile));

			return entity;
		}

		public static AnimatedTexture2DComponent NewAnimatedTexture2DComponent(Entity entity, string componentName, string animSet, SpriteSheet spriteSheet, string animName)
		{
			return new AnimatedTexture2DComponent(entity, componentName, animSet, spriteSheet, animName);
		}

        public static Texture2DSpriteSheetComponent NewTexture2DSpriteSheetComponent(Entity entity, SpriteSheet spriteSheet, string textureName)
        {
            return new Texture2DSpriteSheetComponent(entity, spriteSheet, textureName);
        }

		/// <summary>
		/// Sprite from the "default" sheet that fades out and removes itself after fadeTime; the
		/// texture name is passed separately so many textures can share one key.
		/// </summary>
		public static Entity CreateShortLivedEntity(string key, string textureName, Vector2 position, float rotation, int size, int fadeTime)
		{
			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

			Entity entity = CreateSprite(key, position);

			entity.Rotation = rotation;
			entity.Flags.Set(EntityFlag.IsMapInhabitant, true);
			Texture2DSpriteSheetComponent c = NewTexture2DSpriteSheetComponent(entity, spriteSheet, textureName);
			entity.Add(c);
			entity.FadeAndDie(fadeTime);

			return entity;
		}

		/// <summary>
		/// Key and texture name are the same string, with a fade time of 500.
		/// </summary>
		public static Entity CreateWeaponImpact(Vector2 position, float rotation, int size)
		{
			String name = "effect_weapon_impact";

			return CreateShortLivedEntity(name, name, position, rotation, size, 500);
		}

		/// <summary>
		/// Muzzle flash texture picked as "effect_gunfire_" plus Rand.GetInt(3). A copy component
		/// keeps it at the owner's position and rotation, offset by (38, 0), while it fades over
		/// 200.
		/// </summary>
		public static Entity CreateWeaponFireEffect(Entity owner)
		{
			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
			String name = "effect_gunfire_" + GameBase.ptr.Rand.GetInt(3);

			Entity entity = CreateSprite(name, owner.Position);

			entity.Rotation = owner.Rotation;
			entity.Flags.Set(EntityFlag.IsMapInhabitant, true);
			entity.Add(NewTexture2DSpriteSheetComponent(entity, spriteSheet, name));
			entity.Add(new CopyEntityPositionAndRotationComponent(entity, owner, new Vector2(38, 0)));
			entity.FadeAndDie(200);

			return entity;
		}

		/// <summary>
		/// Texture name combines size and a random variant, so size 2 with a random result of 1
		/// gives "blood_splatter_2_1", while the key stays "blood_splatter".
		/// </summary>
		public static Entity CreateBloodSplatter(Vector2 position, float rotation, int size)
		{
			String name = "blood_splatter";
			String textureName = name + "_" + size + "_" + GameBase.ptr.Rand.GetInt(2);

			return CreateShortLivedEntity(name, textureName, position, rotation, size, 1000);
		}

		/// <summary>
		/// The key doubles as the texture name in the "default" sheet. The particle fades out over
		/// 500 to 1000, gets a random scale of 0.5 to 2, spins in a random direction and is tinted
		/// yellow.
		/// </summary>
		public static Entity CreateQuickParticle(string key, Vector2 position)
		{
			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
			Entity entity = CreateSprite(key, position);

			if (null != entity)
			{
				Texture2DSpriteSheetComponent c = NewTexture2DSpriteSheetComponent(entity, spriteSheet, key);
				entity.Add(c);
				entity.FadeAndDie(GameBase.ptr.Rand.GetInt(500, 1000));
				entity.Scale = (GameBase.ptr.Rand.GetFloat(0.5f, 2));
				entity.RandomDirectionSpin(0.1f, GameBase.ptr.Rand.GetInt(10, 50));
				entity.Color = Color.Yellow;
			}

			return entity;
		}

		/// <summary>
		/// Adds straight-line motion with each direction component drawn between -1 and 1 and a
		/// speed between 50 and 150.
		/// </summary>
		public static Entity CreateQuickRandomDirectionParticle(string key, Vector2 position)
		{
			Entity entity = CreateQuickParticle(key, position);

			if (null != entity)
			{
				Vector2 direction = GameBase.ptr.Rand.GetVector2(Temp.Vector2(-1, -1), Temp.Vector2(1, 1));
				int speed = GameBase.ptr.Rand.GetInt(50, 150);
				entity.Move(speed, direction);
			}

			return entity;
		}

		/// <summary>
		/// The starting velocity always has a negative y, between -50 and -20, so the particle
		/// moves up the screen before MoveGravity pulls it.
		/// </summary>
		public static Entity CreateQuickGravityParticle(string key, Vector2 position)
		{
			Entity entity = CreateQuickParticle(key, position);

			if (null != entity)
			{
				Vector2 velocity = GameBase.ptr.Rand.GetVector2(Temp.Vector2(-20, -50), Temp.Vector2(20, -20));
				entity.MoveGravity(velocity);
			}

			return entity;
		}

		/// <summary>
		/// Builds a corpse for the dead entity and sends it along the normalized direction at a
		/// fixed speed of 50.
		/// </summary>
		public static Entity CreateEntityThrownBack(Entity entityDead, Vector2 direction)
		{
			Entity entity = CreateEntityFallDownDead(entityDead);

			float speed = 50f;
			entity.Move(speed, Vector2.Normalize(direction));

			return entity;
		}

		/// <summary>
		/// The corpse is a new "corpse" entity at the dead entity's position, and the dead entity
		/// itself is left untouched. Its animation set is read from the dead entity's VariantsDB
		/// Anim entry, plays "fall", and fades after 1000.
		/// </summary>
		public static Entity CreateEntityFallDownDead(Entity entity)
		{
			string key = "corpse";

			Entity newEntity = CreateSprite(key, entity.Position);
			newEntity.Flags.Set(EntityFlag.IsMapInhabitant, true);

			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
			string animSet = entity.VariantsDB.GetString(ComponentCommonNames.Anim);

			AnimatedTexture2DComponent c = NewAnimatedTexture2DComponent(newEntity, ComponentCommonNames.Anim, animSet, spriteSheet, "fall");
			newEntity.Add(c);
			newEntity.FadeAndDie(1000);

			return newEntity;
		}

		/// <summary>
		/// Base button: a sprite-sheet sprite plus left-justified text at the given offset, with no
		/// input handling; the input-aware overloads build on it.
		/// </summary>
		public static Entity CreateUIButton(
			string name,
			SpriteSheet spriteSheet,
			String textureName,
			Vector2 position,
			String text,
			Color color,
			FontType font,
			Vector2 offset
			)
		{
			Entity entity = CreateSprite(name, spriteSheet, textureName, position, 0);

			entity.Add(new DrawTextComponent(entity, font, text, color, offset, TextProperties.JustifiedLeft));

			return entity;
		}

		/// <summary>
		/// Defaults to visible off-map white text in the default font, zero offset and the
		/// currently active player.
		/// </summary>
		public static Entity CreateUIButton(string name, SpriteSheet spriteSheet, String textureName, Vector2 position, String text, Buttons button, Keys key, EventHandler eventHandler)
		{
			return CreateUIButton(name, spriteSheet, textureName, position, text, button, key, eventHandler, false, Color.White, FontType.Default, Vector2.Zero, GameBase.ptr.InputState.ActivePlayerIndex());
		}

		public static Entity CreateUIButton(string name, SpriteSheet spriteSheet, String textureName, Vector2 position, String text, Buttons button, Keys key, EventHandler eventHandler, bool IsMapInhabitant, Color color)
		{
			return CreateUIButton(name, spriteSheet, textureName, position, text, button, key, eventHandler, IsMapInhabitant, color, FontType.Default, Vector2.Zero, GameBase.ptr.InputState.ActivePlayerIndex());
		}

		public static Entity CreateUIButton(
			string name,
			SpriteSheet spriteSheet,
			String textureName,
			Vector2 position,
			String text,
			Buttons button,
			Keys key,
			EventHandler eventHandler,
			bool IsMapInhabitant,
			Color color,
			FontType font
			)
		{
			return CreateUIButton(
				name,
				spriteSheet,
				textureName,
				position,
				text,
				button,
				key,
				eventHandler,
				IsMapInhabitant,
				color,
				font,
				Vector2.Zero,
				GameBase.ptr.InputState.ActivePlayerIndex()
				);
		}

		public static Entity CreateUIButton(
			string name,
			SpriteSheet spriteSheet,
			String textureName,
			Vector2 position,
			String text,
			Buttons button,
			Keys key,
			EventHandler eventHandler,
			bool IsMapInhabitant,
			Color color,
			FontType font,
			PlayerIndex playerIndex
			)
		{
			return CreateUIButton(
				name,
				spriteSheet,
				textureName,
				position,
				text,
				button,
				key,
				eventHandler,
				IsMapInhabitant,
				color,
				font,
				Vector2.Zero,
				playerIndex
				);
		}

		public static Entity CreateUIButton(
			string name,
			SpriteSheet spriteSheet,
			String textureName,
			Vector2 position,
			String text,
			Buttons button,
			Keys key,
			EventHandler eventHandler,
			bool IsMapInhabitant,
			Color color,
			FontType font,
			Vector2 offset
			)
		{
			return CreateUIButton(
				name,
				spriteSheet,
				textureName,
				position,
				text,
				button,
				key,
				eventHandler,
				IsMapInhabitant,
				color,
				font,
				offset,
				GameBase.ptr.InputState.ActivePlayerIndex()
				);
		}

		/// <summary>
		/// Every sprite-sheet button overload with input ends here. Both the gamepad button and the
		/// keyboard key raise OnSelected, and eventHandler is subscribed to that event, so either
		/// input triggers the same handler.
		/// </summary>
		public static Entity CreateUIButton(
			string name,
			SpriteSheet spriteSheet,
			String textureName,
			Vector2 position,
			String text,
			Buttons button,
			Keys key,
			EventHandler eventHandler,
			bool IsMapInhabitant,
			Color color,
			FontType font,
			Vector2 offset,
			PlayerIndex playerIndex
			)
		{
			Entity entity = CreateUIButton(
				name,
				spriteSheet,
				textureName,
				position,
				text,
				color,
				font, 
				offset
				);

			entity.Flags.Set(EntityFlag.IsMapInhabitant, IsMapInhabitant);
			entity.Add(new EventOnButtonPressComponent(entity, button, Event.OnSelected, playerIndex));
			entity.Add(new EventOnKeyPressComponent(entity, key, Event.OnSelected));
			entity.AddEvent(Event.OnSelected, eventHandler);

			return entity;
		}

        /// <summary>
        /// Texture-based button built separately from the sprite-sheet chain, with the same input
        /// wiring and text drawn at a zero offset.
        /// </summary>
        public static Entity CreateUIButton(
			string name,
			Texture2D texture,
			Vector2 position,
			Vector2 origin,
			String text,
			Buttons button,
			Keys key,
			EventHandler eventHandler,
			bool IsMapInhabitant,
			Color color,
			FontType font,
			PlayerIndex playerIndex
			)
        {
			Entity entity = CreateSprite(name, texture, position, origin);

			entity.Flags.Set(EntityFlag.IsMapInhabitant, IsMapInhabitant);
			entity.Add(new EventOnButtonPressComponent(entity, button, Event.OnSelected, playerIndex));
			entity.Add(new EventOnKeyPressComponent(entity, key, Event.OnSelected));
			entity.AddEvent(Event.OnSelected, eventHandler);
            entity.Add(new DrawTextComponent(entity, font, text, color, Temp.Vector2(0f, 0f), TextProperties.JustifiedLeft));

            return entity;
        }

        /// <summary>
        /// Unlike the five-argument owner overload, the owner is stored as given, without looking
        /// at the owner's own owner.
        /// </summary>
        public static Entity Create(
            string key,
            Vector2 position,
            float rotation,
            Vector2 origin,
            EntityManager allies,
			EntityManager enemies,
            Entity owner
            )
        {
            Entity entity = Create(key, position, rotation, origin, allies, enemies);

			// Needed because Create returns null when the key has no variant entry.
			if (null != entity)
			{
            	entity.Owner = new EntityPointer(owner);
			}

            return entity;
        }

		public static Entity Create(
			string key,
			Vector2 position,
			float rotation,
			Vector2 origin,
			Entity owner
			)
		{
			// Only one level is climbed: a bullet from a turret owned by the player gets the
			// player as owner, and a deeper chain is not followed further.
			Entity entity = Create(key, position, rotation, origin);

			if (null != entity)
			{
				// if entity already has an owner, then owner is the owner of the owner
				entity.Owner = new EntityPointer((null != owner.Owner) ? owner.Owner.e : owner);
			}

			return entity;
		}

		public static Entity Create(
			string key,
			Vector2 position,
			float rotation,
			Vector2 origin
			)
		{
			// Passes null for both managers, so the state machine, projectile-fire and alpha
			// components built by the next overload receive null managers.
			return Create(
				key,
				position,
				rotation,
				origin,
				null,
				null
				);
		}

        public static Entity Create(
            string key, 
            Vector2 position, 
            float rotation, 
            Vector2 origin, 
            EntityManager allies,
			EntityManager enemies
            )
        {
            // An unknown key, or a key whose container is null, makes the whole method return null
            // with nothing created.
            if ((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).ContainsKey(key))
            {
                VariantContainer variantContainer = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get(key);

                if (variantContainer != null)
                {
                    Entity entity = new Entity(key, variantContainer);
                    entity.Origin = origin;
                    entity.Rotation = rotation;
                    entity.Position = position;

                    if (variantContainer.ContainsKey(VariantCommonNames.texture))
                    {
                        // The texture component takes entity.Origin, which is why the origin is
                        // assigned above before this step.
                        var texture = GameBase.ptr.TextureManager.Get(variantContainer.GetString(VariantCommonNames.texture));
						entity.Add(new Texture2DComponent(entity, texture, entity.Origin));
                    }

					// Fetched unconditionally because both the sprite-sheet component and the
					// animation component below use the "default" sheet. An entity with both
					// texture keys gets both components.
					SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
					if (variantContainer.ContainsKey(VariantCommonNames.texture_sprite_sheet))
                    {
						entity.Add(NewTexture2DSpriteSheetComponent(entity, spriteSheet, variantContainer.GetString(VariantCommonNames.texture_sprite_sheet)));
					}

                    if (variantContainer.ContainsKey(ComponentCommonNames.Anim))
                    {
						string animSet = variantContainer.GetString(ComponentCommonNames.Anim);
						// Animated entities always start on the "idle" animation of their set.
						AnimatedTexture2DComponent c = NewAnimatedTexture2DComponent(entity, ComponentCommonNames.Anim, animSet, spriteSheet, "idle");
						entity.Add(c);
					}

					// The spawn-position keys form an else-if chain, so only the first present key
					// in this order applies. Left and right spawns sit 1 unit inside the edge at a
					// random height and move inward at entity.Speed; with Resolution.Width 1280, a
					// right spawn starts at x 1279 and moves left.
					float off = 1f;
					if (variantContainer.ContainsKey(VariantCommonNames.OnCreatedRandomPositionOutsideScreenLeft))
					{
						entity.Position = Temp.Vector2(off, GameBase.ptr.Rand.GetInt(Resolution.Height));
						entity.Move(entity.Speed, Temp.Vector2(1, 0));
					}
					else if (variantContainer.ContainsKey(VariantCommonNames.OnCreatedRandomPositionOutsideScreenRight))
					{
						entity.Position = Temp.Vector2(Resolution.Width - off, GameBase.ptr.Rand.GetInt(Resolution.Height));
						entity.Move(entity.Speed, Temp.Vector2(-1, 0));
					}
					else if (variantContainer.ContainsKey(VariantCommonNames.OnCreatedRandomPositionOutsideScreenTop))
					{
						// Top and bottom spawns stay 20 units in from the edge vertically and
						// start at least 20 in from the left, but get no motion.
						entity.Position = Temp.Vector2(20 + GameBase.ptr.Rand.GetInt(Resolution.Width - 40), 20);
					}
					else if (variantContainer.ContainsKey(VariantCommonNames.OnCreatedRandomPositionOutsideScreenBottom))
					{
						entity.Position = Temp.Vector2(20 + GameBase.ptr.Rand.GetInt(Resolution.Width - 40), Resolution.Height - 20);
					}
					else if (variantContainer.ContainsKey(VariantCommonNames.OnCreatedRandomPositionOutsideScreen))
					{
						// Uses the texture width, so any texture component must already have been
						// added above.
						entity.Position = SpatialHelper.RandomPositionOutsideScreen(entity.TextureSize.X);
					}
					else if (variantContainer.ContainsKey(VariantCommonNames.OnCreatedRandomPositionOutsideScreenHorizontal))
					{
						// A coin flip picks between the right-edge and left-edge spawns, each with
						// the same inward motion as the single-side cases.
						if (GameBase.ptr.Rand.GetBool())
						{
							entity.Position = Temp.Vector2(Resolution.Width - off, GameBase.ptr.Rand.GetInt(Resolution.Height));
							entity.Move(entity.Speed, Temp.Vector2(-1, 0));
						}
						else
						{
							entity.Position = Temp.Vector2(off, GameBase.ptr.Rand.GetInt(Resolution.Height));
							entity.Move(entity.Speed, Temp.Vector2(1, 0));
						}
					}

					// A rotation in the variant data overrides the rotation argument set earlier.
					if (variantContainer.ContainsKey(VariantCommonNames.rotation))
					{
						entity.Rotation = variantContainer.GetFloat(VariantCommonNames.rotation);
					}

					// has to be added after position is set, 
                    // because it may remove itself due to position being outside of world
                    if (variantContainer.ContainsKey(ComponentCommonNames.fsm))
                    {
                        FiniteStateMachineFactory.Create(variantContainer.GetString(ComponentCommonNames.fsm), entity, allies, enemies);                        
                    }

					// Only non-player allies marked IsArmed get a WeaponsComponent, added before
					// the fixed "weapon_ak47" is given to AddWeapon.
					if (entity.IsAlly() && !entity.isPlayer() && entity.VariantsDB.ContainsKey(VariantCommonNames.IsArmed))
					{
						entity.Add(new WeaponsComponent(entity));
						
						entity.AddWeapon("weapon_ak47");
					}

					if (variantContainer.ContainsKey(VariantCommonNames.color))
                    {
						entity.Color = ColorHelper.ColorFromString(variantContainer.GetString(VariantCommonNames.color));
                    }

                    if (variantContainer.ContainsKey(VariantCommonNames.scale))
                    {
                        entity.Scale = variantContainer.GetFloat(VariantCommonNames.scale);
                    }
        
                    // True only when a map manager exists and has a current map.
                    bool isMap = GameBase.ptr.MapManager != null && !(null == GameBase.ptr.MapManager.CurrentMap);

                    // only add map event elements during game runs, not while in map editor, incase Editor changes map layout
                    if (isMap && !GameBase.ptr.MapManager.IsEditor())
                    {
                        // Entities with a zero obstacle mask register nothing. Neutral entities
                        // write their mask into the obstacle layer on creation, and every masked
                        // entity writes 0 there on deletion, including allies and enemies, which
                        // never wrote on creation.
                        int obstacleMask = entity.ObstacleMask();

                        if (obstacleMask != 0)
                        {
                            if (!entity.IsAlly() && !entity.IsEnemy())
                            {
                                entity.AddEvent(Event.OnCreate, GameBase.ptr.MapManager.CurrentMap.OnSetMapElements, new MapElementEventArgs(MapLayer.Obstacle, entity.ObstacleMask()));
                            }

                            entity.AddEvent(Event.OnDelete, GameBase.ptr.MapManager.CurrentMap.OnSetMapElements, new MapElementEventArgs(MapLayer.Obstacle, 0));
                        }
                    }

                    // this only needs to be done in editor mode, when hold up/down/left/right and a bunch of objects onscreen to edit
                    // it might lag if we dont early out on updates and draws
                    if (isMap)
                    {
                        // Applies to every entity created while a map is loaded, in editor mode or
                        // not.
                        entity.State.canDraw(false);
                        entity.State.canUpdate(false);
                    }

                    if (variantContainer.ContainsKey("StartBob"))
                    {
                        entity.StartBob();
                    }

                    // The manager type name is parsed into the enum; Max marks a name that did not
                    // match, and then the entity is not added anywhere. A match indexes the
                    // container by the enum's integer value.
                    if (variantContainer.ContainsKey(VariantCommonNames.OnCreateAddToEntityManagerType))
                    {
                        String manager = variantContainer.GetString(VariantCommonNames.OnCreateAddToEntityManagerType);
                        
                        EntityManagerContainer.EntityManagerTypes type = EntityManagerContainer.FromString(manager);

                        if (EntityManagerContainer.EntityManagerTypes.Max != type)
                        {
                            GameBase.ptr.EntityManagerContainer[(int)type].Add(entity);
                        }
                    }

                    if (variantContainer.ContainsKey("TestContainer"))
                    {
                        variantContainer.GetTestContainer("TestContainer");
                    }

					// Both components receive the enemies manager passed in, which is null on the
					// path through the four-argument overload.
					if (variantContainer.ContainsKey(VariantCommonNames.FiresProjectiles))
					{
						entity.Add(new ProjectileFireComponent(entity, enemies));                        
					}

					if (variantContainer.ContainsKey(VariantCommonNames.alphaUpdateOnTargetDistance))
					{
						entity.Add(new AlphaUpdateOnTargetDistanceComponent(entity, enemies, variantContainer.GetFloat(VariantCommonNames.alphaUpdateOnTargetDistance)));
					}

					return entity;
                }
            }

            return null;
        }
    }
}
