using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;

namespace _Core
{
    /// <remarks>
    /// currently we essentially lump weapons under one "placeholder" component.  We may want more weapon C component's
    /// on an entity in the future.  Imagine a character with 1 sword and 2 guns.  Or possibly a plane with 2 types of 
    /// armament.
    /// </remarks>
    public class WeaponsComponent : Component, IUpdateable
    {
        /// <summary>
        /// weaponKeys and ammo are parallel lists indexed by currentWeaponIndex, and -1 means no
        /// weapon. TotalAmmo and AddAmmo index ammo without checking, so they throw when
        /// HasWeapon() is false.
        /// </summary>
        private List<String> weaponKeys = new List<String>();
        private int currentWeaponIndex = -1;
        /// <summary>
        /// Reserve rounds only. Rounds in the clip are kept in ammoInClip and go back into the
        /// reserve when the weapon changes.
        /// </summary>
        private List<int> ammo = new List<int>();
        private int ammoInClip;
        private int clipCapacity;
        private int maxWeaponRange = 0;
        private int effectiveWeaponRange = 0;
        private int reloadTime;
        private Boolean isReloading = false;
        private int timeUntilCanFireInMs = 0;

        public override String name()
        {
            return ComponentCommonNames.weapon;
        }

        public VariantContainer CurrentWeaponVariantContainer{ get; private set; }

        public bool HasWeapon()
        {
            return !(-1 == currentWeaponIndex);
        }

        public int NumWeapons()
        {
            return weaponKeys.Count;
        }

        public bool CanFire()
        {
            return HasWeapon() &&
                   timeUntilCanFireInMs <= 0 &&
                   !IsReloading() &&
                   !RequiresReloading() &&
                   !IsRecoiling();
        }

        public bool IsAiming()
        {
            // Aiming counts only once the "aim" animation has finished, not while it is still
            // playing.
            bool aimAnimIsPlaying = EntityOwner.CurrentAnimName().Equals("aim");
            return (aimAnimIsPlaying && EntityOwner.AnimFinished() );
        }

        public bool CanReload()
        {
            return HasWeapon() &&
                   !IsReloading() &&
                   !IsRecoiling() &&
                   ammo[currentWeaponIndex] > 0 &&
                   !FullClip();
        }

        // we want the client to be able to say "display total ammo going into a reload" while
        // still displaying AmmoInClip going up (using the animation).  So we do the calculating
        // in Update, rather than during Reload.
        public int TotalAmmo()
        {
            return ammo[currentWeaponIndex];
        }
        public int AmmoInClip()
        {
            return ammoInClip;
        }
        public bool FullClip()
        {
            return AmmoInClip() == clipCapacity;
        }

        public void AddAmmo( int amt )
        {
            ammo[currentWeaponIndex] += amt;
        }

        public int MaxWeaponRange()
        {
            return maxWeaponRange;
        }
        public int EffectiveWeaponRange()
        {
            return effectiveWeaponRange;
        }
        public Boolean IsReloading()
        {
            return isReloading;
        }

        // we need a flag to allow us to stay in Anim_Recoil for the duration of the recoil anim
        public Boolean IsRecoiling()
        {
            // Recoil lasts exactly as long as "recoil" is the owner's current animation.
            // FireWeapon starts it, and something else must replace it before CanFire or CanReload
            // can pass.
            return EntityOwner.CurrentAnimName() == "recoil";
        }
        public Boolean RequiresReloading()
        {
            return HasWeapon() && !IsReloading() && 0 == ammoInClip;
        }

        public WeaponsComponent(Entity _EntityOwner)
            : base(_EntityOwner)
        {}

        public void Update(GameTime gameTime)
        {
            // cooldown
            if ( timeUntilCanFireInMs > 0 )
            {
                // May go below zero. CanFire only tests for <= 0.
                timeUntilCanFireInMs -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Reload
            if (isReloading)
            {
                // A reload completes when the owner's animation is no longer "reload". Rounds move
                // then, so TotalAmmo still shows the old reserve during the animation. Example:
                // capacity 10, clip 3, reserve 4 gives clip 7, reserve 0.
                if (EntityOwner.CurrentAnimName() != "reload")
                {
                    isReloading = false;
                    int numBulletsToReload = clipCapacity - ammoInClip;
                    int availableAmmo = ammo[currentWeaponIndex];
                    if (availableAmmo < numBulletsToReload)
                    {
                        // The Math.Max keeps a negative reserve from taking rounds out of the
                        // clip.
                        numBulletsToReload = Math.Max(availableAmmo, 0);
                    }

                    ammoInClip += numBulletsToReload;
                    ammo[currentWeaponIndex] -= numBulletsToReload;
                }
            }
            else
            {
                // Automatic reload on an empty clip. CanReload needs reserve rounds, so an empty
                // weapon with no reserve stays empty and cannot fire.
                if (RequiresReloading() && CanReload())
                {
                    StartReloading();
                }
            }
        }

        /// <summary>
        /// A new key is appended and becomes current. A duplicate key leaves the current weapon in
        /// place but still receives the ammo grant below.
        /// </summary>
        public void AddWeapon(String key)
        {
            if (!weaponKeys.Contains(key))
            {
                weaponKeys.Add(key);
                ammo.Add(0);
                if (HasWeapon())
                {
                    // Returns the outgoing weapon's clip to its own reserve before the index
                    // moves. The new weapon's clip is set by ChangeWeapon(), not drawn from its
                    // reserve.
                    ammo[currentWeaponIndex] += ammoInClip;
                }

                // on first weapon just get the current weapon and move on
                currentWeaponIndex = weaponKeys.Count - 1;
                ChangeWeapon();
            }

            // Set weapons; give 'em bounty for now
            ammo[currentWeaponIndex] += EntityOwner.isPlayer() ? 200 : 1000000;
        }

        public bool CanChangeWeapon()
        {
            return NumWeapons() > 1;
        }

        /// <summary>
        /// direction must be -1 or 1, since wraparound only checks for -1 and Count. Example with 3
        /// weapons: index 2 plus 1 gives 0. This throws when there is no weapon.
        /// </summary>
        private void ChangeWeapon(int direction)
        {
            ammo[currentWeaponIndex] += ammoInClip;
            currentWeaponIndex += direction;

            if (currentWeaponIndex < 0)
            {
                currentWeaponIndex = weaponKeys.Count - 1;
            }
            else if (currentWeaponIndex == weaponKeys.Count)
            {
                currentWeaponIndex = 0;
            }

            ChangeWeapon();
            // Must follow ChangeWeapon(), which overwrites ammoInClip and clipCapacity. Example:
            // reserve 4 gives clip 4, reserve 0. Reserve 200 gives clip 10, reserve 190.
            ammoInClip = Math.Min(clipCapacity, ammo[currentWeaponIndex]);
            ammo[currentWeaponIndex] -= ammoInClip;
        }

        private void ChangeWeapon()
        {
            /*
             * Get Variant with the map set above.
             */
            CurrentWeaponVariantContainer = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get(weaponKeys[currentWeaponIndex]);
            maxWeaponRange = CurrentWeaponVariantContainer.GetInt("max_weapon_range");
            effectiveWeaponRange = CurrentWeaponVariantContainer.GetInt("effective_weapon_range");

            // clipCapacity copies this value, so every weapon's capacity is 10.
            ammoInClip = 10; // some reasonable starting value
            clipCapacity = ammoInClip;
            reloadTime = CurrentWeaponVariantContainer.GetInt(WeaponUpgrade.Reload_Time.ToString());
            
            EntityOwner.PlaySound3d("change_weapon");
        }

        public void PreviousWeapon()
        {
            ChangeWeapon(-1);
        }

        public void NextWeapon()
        {
            ChangeWeapon( 1 );
        }

        /// <remarks>
        /// Just like firing, this begins the process of handling the
        /// asynchronous tasks.  You must wait for the associated event
        /// with it to occur before use is allowed again.
        /// </remarks>
        public void StartReloading()
        {
            isReloading = true;
            // reloadTime is the animation duration. Update finishes the reload when that animation
            // ends or is replaced.
            EntityOwner.SetAnimation("reload", false, reloadTime);
            EntityOwner.PlaySound3d(CurrentWeaponVariantContainer.GetString(VariantCommonNames.audioReloadWeapon));
        }

        public void FireWeapon( List<Entity> targets )
        {
            // No CanFire() check here. Callers are expected to check first.
            ammoInClip--;

            // Visual effect
            GameBase.ptr.MapManager.CurrentMap.CreateWeaponFireEffect( EntityOwner);

            // Audio effect. We can play 2d sounds as the speaker/camera are too far apart to hear 3d sounds.
            EntityOwner.PlaySound3d(CurrentWeaponVariantContainer.GetString(VariantCommonNames.audioFireWeapon));

            // the recoil animation will be looping, it is up to the effect/projectile
            // (if one is created) to stop the recoil animation
            EntityOwner.SetAnimation("recoil");

            // Rate_Of_Fire is read as the delay in milliseconds before the next shot.
            timeUntilCanFireInMs = CurrentWeaponVariantContainer.GetInt(WeaponUpgrade.Rate_Of_Fire.ToString());

            Vector2 weaponFirePosition = EntityOwner.Position;
            // Ray end point, running from the owner along its Rotation with the length from
            // EntityOwner.MaxWeaponRange().
            Vector2 maxRange = EntityOwner.Position + Vector2.Normalize(SpatialHelper.AngleToVector(EntityOwner.Rotation)) * (float)EntityOwner.MaxWeaponRange();

            // entities first
            Entity NearestEntity = null;
            if (targets.Count != 0)
            {
                NearestEntity = SpatialHelper.GetNearestIntersectingEntity(weaponFirePosition, maxRange, targets);
            }

            // now rectangles
            Rectangle NearestRectangle = Rectangle.Empty;
            // Obstacles are always tested. Entities are tested only when targets is non-empty.
            NearestRectangle = SpatialHelper.GetNearestIntersectingRectangle(weaponFirePosition, maxRange, GameBase.ptr.MapManager.CurrentMap.GetBounds());
            Boolean weaponImpactEntity = false;
            Boolean weaponImpactWorldObstacle = false;

            // If both entity and object, weapon fire collides with whichever has the shortest distance to "fire point" (muzzle)
            if ( NearestRectangle != Rectangle.Empty && NearestEntity != null )
            {
                // The entity distance is measured to its Position and the obstacle distance to the
                // rectangle's center. On a tie the obstacle is hit.
                Vector2 distanceFromWeaponFirePositionToNearestEntity = weaponFirePosition - NearestEntity.Position;
                float distanceEntity = distanceFromWeaponFirePositionToNearestEntity.Length();
                Vector2 v = Temp.Vector2(SpatialHelper.Center(NearestRectangle).X, SpatialHelper.Center(NearestRectangle).Y);
                float distanceRectangle = (weaponFirePosition - v).Length();
                if ( distanceEntity < distanceRectangle )
                {
                    weaponImpactEntity = true;
                }
                else
                {
                    weaponImpactWorldObstacle = true;
                }
            }
            else if ( NearestEntity != null )
            {
                weaponImpactEntity = true;
            }
            else if ( NearestRectangle != Rectangle.Empty )
            {
                weaponImpactWorldObstacle = true;
            }

            if ( weaponImpactEntity)
            {
                // Ray end moves to the victim, so the thrown-back vector points from muzzle to
                // victim.
                maxRange = NearestEntity.Position;

                // hit an entity; inflict damage
                int damage = CurrentWeaponVariantContainer.GetInt(WeaponUpgrade.Damage.ToString());
                NearestEntity.HitPoints = NearestEntity.HitPoints - damage;

                // visual feedback for variant kills or hits
                Boolean entityDied = !NearestEntity.isAlive();

                if (entityDied)
                {
                    if (CurrentWeaponVariantContainer.ContainsKey("thrown_back_by_impact"))
                    {
                        Vector2 focalPoint = maxRange - weaponFirePosition;
                        GameBase.ptr.MapManager.CurrentMap.CreateEntityThrownBack(NearestEntity, focalPoint);
                    }
                    else
                    {
                        GameBase.ptr.MapManager.CurrentMap.CreateEntityFallDownDead(NearestEntity);
                    }

                    // set the dead persons tile to open in the obstacle layer
                    GameBase.ptr.MapManager.CurrentMap.SetMapElement(MapLayer.Obstacle, 0, NearestEntity.PositionTile);

                    // The tile is freed before OnDelete fires and the entity is flagged for
                    // deletion. The death scream is read from the victim's variants.
                    NearestEntity.OnEvent( Event.OnDelete );
                    NearestEntity.State.deleteMe(true);
                    EntityOwner.PlaySound3d(NearestEntity.VariantsDB.GetString(VariantCommonNames.audioDeathScream));
                }
                else
                {
                    NearestEntity.SetAnimation("flinch");
                }

                // Bloody hit
                BloodyImpactType bloodyImpactType;
                // Kills and damage above 5 give Dead, damage below 2 gives Nohit, and the rest
                // give Alive. Example: damage 3 on a survivor gives Alive, and 6 gives Dead.
                if ( entityDied )
                {
                    bloodyImpactType = BloodyImpactType.Dead;
                }
                else if (damage < 2)
                {
                    bloodyImpactType = BloodyImpactType.Nohit;
                }
                else if (damage > 5)
                {
                    bloodyImpactType = BloodyImpactType.Dead;
                }
                else
                {
                    bloodyImpactType = BloodyImpactType.Alive;
                }

                GameBase.ptr.MapManager.CurrentMap.CreateBloodyImpact(NearestEntity.Position, NearestEntity.Rotation, bloodyImpactType);
            }
            else if ( weaponImpactWorldObstacle )
            {
                // Obstacle hits are placed at the rectangle's center, not at the ray's crossing
                // point.
                Point impactCenter = SpatialHelper.Center(NearestRectangle);
                maxRange.X = impactCenter.X;
                maxRange.Y = impactCenter.Y;
                GameBase.ptr.MapManager.CurrentMap.CreateWeaponImpact(maxRange, 0, 0);
            }

            weaponFirePosition -= GameBase.ptr.MapManager.DrawOffset;
            maxRange -= GameBase.ptr.MapManager.DrawOffset;
        }
    }
}
