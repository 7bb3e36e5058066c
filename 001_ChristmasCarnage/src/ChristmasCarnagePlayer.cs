/*
 * Holds one player's state: score, on-screen entity, active power-up with its timer, and a firing
 * cooldown. PowerUp.Max acts as "no power-up". UpdateFiringDelay swaps the firing delay and
 * projectile speed to the values for the current power-up, falling back to defaults read once in
 * the constructor. Update counts the timers down by elapsed milliseconds. HandleInput fires along
 * the right stick and restarts the cooldown. OnHit either grants respawn invincibility or removes
 * the entity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using _Core;

namespace _Game
{
  public class ChristmasCarnagePlayer
  {
    public int score = 0;

    /// <summary>
    /// Milliseconds, since the timers are reduced by ElapsedGameTime.Milliseconds.
    /// </summary>
    const int playerRespawnInvincibilityTime = 6000;

    public Entity entity = null;

    public bool IsAlive()
    {
      return (entity != null && entity.isAlive());
    }

    public bool IsInvincible()
    {
      return powerUp == PowerUp.Invincible;
    }

    /// <summary>
    /// PowerUp.Max is the "none" value, so any other value counts as active, Invincible included.
    /// </summary>
    public bool PowerUpActive()
    { return powerUp != PowerUp.Max; }

    public PowerUp powerUp = PowerUp.Max;

    public int powerUpTimeLeft = 0;
    /// <summary>
    /// Zeroed together with powerUpTimeLeft when a power-up expires.
    /// </summary>
    public int powerUpTimeMax = 0;

    /// <summary>
    /// Firing cooldown; Update counts it down, and a shot is allowed only once it is zero or below.
    /// </summary>
    public int fireTimeLeft = 0;
    private int firingDelay;
    private int projectileSpeed;

    private readonly int defaultFiringDelay;
    private readonly int defaultProjectileSpeed;

    public readonly PlayerIndex playerIndex;

    public ChristmasCarnagePlayer(PlayerIndex _playerIndex, bool createEntity)
    {
      playerIndex = _playerIndex;
      if (createEntity)
        CreateEntity();
      // Defaults come from the "player_projectile" entry; the float speed is truncated to int, so
      // 7.9 becomes 7.
      defaultFiringDelay = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_projectile").GetInt(VariantCommonNames.firingDelay);
      defaultProjectileSpeed = (int)((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_projectile").GetFloat(VariantCommonNames.speed));
      // Runs after the defaults are set, because the default branch copies them and powerUp is
      // still Max here.
      UpdateFiringDelay();
    }

    /// <summary>
    /// Recreates the entity, clears score and timers, then starts the 6000 ms respawn
    /// invincibility.
    /// </summary>
    public void Initialise()
    {
      CreateEntity();

      score = 0;
      powerUpTimeMax = 0;
      powerUpTimeLeft = 0;
      fireTimeLeft = 0;

      UpdateFiringDelay();

      OnPowerUp(PowerUp.Invincible, playerRespawnInvincibilityTime);
    }

    /// <summary>
    /// Replaces any current power-up and restarts its timer rather than adding time.
    /// </summary>
    public void OnPowerUp(PowerUp _powerUp, int time)
    {
      powerUp = _powerUp;
      powerUpTimeMax = time;
      powerUpTimeLeft = time;

      // Recomputed so the next shot uses the new power-up's stats; Invincible and Max fall to the
      // defaults.
      UpdateFiringDelay();
    }

    private void UpdateFiringDelay()
    {
      switch (powerUp)
      {
        case PowerUp.TripleFire:
          firingDelay = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_triple_fire_projectile").GetInt(VariantCommonNames.firingDelay);
          projectileSpeed = (int)((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_triple_fire_projectile").GetFloat(VariantCommonNames.speed));
          break;
        case PowerUp.RocketFire:
          firingDelay = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_rocket_projectile").GetInt(VariantCommonNames.firingDelay);
          projectileSpeed = (int)((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_rocket_projectile").GetFloat(VariantCommonNames.speed));
          break;
        case PowerUp.LaserFire:
          firingDelay = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_laser_projectile").GetInt(VariantCommonNames.firingDelay);
          projectileSpeed = (int)((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_laser_projectile").GetFloat(VariantCommonNames.speed));
          break;
        case PowerUp.BigShot:
          firingDelay = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_big_shot_projectile").GetInt(VariantCommonNames.firingDelay);
          projectileSpeed = (int)((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_big_shot_projectile").GetFloat(VariantCommonNames.speed));
          break;
        case PowerUp.RapidFire:
          firingDelay = (GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_rapid_projectile").GetInt(VariantCommonNames.firingDelay);
          projectileSpeed = (int)((GameBase.ptr.Database.Get(VariantDB.key) as VariantDB).Get("player_rapid_projectile").GetFloat(VariantCommonNames.speed));
          break;
        default:
          firingDelay = defaultFiringDelay;
          projectileSpeed = defaultProjectileSpeed;
          break;
      }
    }

    private void CreateEntity()
    {
      // Entity key comes from the player index, for example "player_One"; it spawns at screen
      // centre with size 35x37.
      entity = EntityFactory.Create("player_" + playerIndex.ToString(), Temp.Vector2(Resolution.WidthHalf, Resolution.HeightHalf), 0, Temp.Vector2(35, 37));
      entity.SetSpeed(entity.Speed);
      // Movement input is handled by a component bound to this player's controller.
      entity.Add(new MoveInputHandlerComponent(entity, playerIndex));
    }
    /// <summary>
    /// Returns true when the hit counted and false when invincibility absorbed it.
    /// </summary>
    public bool OnHit()
    {
      if (!IsInvincible())
      {
        entity.HitPoints--;
        if (!entity.isAlive())
        {
          entity.FadeAndDie(1000);
          // Cleared after the fade starts, so IsAlive turns false and Update and HandleInput skip
          // this player.
          entity = null;
          powerUp = PowerUp.Max;
        }
        else
        {
          // Surviving a hit restarts the 6000 ms invincibility, which replaces any weapon
          // power-up.
          OnPowerUp(PowerUp.Invincible, playerRespawnInvincibilityTime);
          entity.StartFlashing(100, 60);
          entity.SetVibration(playerIndex, 1000, 0.5f, 0.5f);
        }
        return true;
      }
      return false;
    }

    public void Update(GameTime gameTime)
    {
      if (entity != null)
      {
        if (powerUpTimeLeft > 0)
        {
          // A 6000 ms timer at 16 ms frames runs about 375 frames; on expiry the firing stats
          // return to the defaults and flashing stops.
          powerUpTimeLeft -= gameTime.ElapsedGameTime.Milliseconds;
          if (powerUpTimeLeft <= 0)
          {
            powerUpTimeMax = 0;
            OnPowerUp(PowerUp.Max, 0);
            entity.StopFlashing();
          }
        }

        if (fireTimeLeft > 0)
          fireTimeLeft -= gameTime.ElapsedGameTime.Milliseconds;
      }
    }

    public bool HandleInput(InputState input)
    {
      if (!IsAlive())
        return false;

      // Movement is processed even while the weapon is cooling down.
      entity.HandleInput(input);

      if (fireTimeLeft > 0)
        return false;

      Vector2 dir = Vector2.Zero;
      GamePadState gamepadState = input.CurrentGamePadStates[(int)playerIndex];

      Vector2 rightStick = Vector2.Zero;
      rightStick.X = gamepadState.ThumbSticks.Right.X;
      // Stick Y is positive upward and screen Y grows downward, so it is negated.
      rightStick.Y = -gamepadState.ThumbSticks.Right.Y;

      if (rightStick != Vector2.Zero)
      {
        // Any nonzero stick deflection fires; the angle is turned back into a unit vector.
        dir = SpatialHelper.AngleToVector((float)Math.Atan2(rightStick.Y, rightStick.X));
        dir.Normalize();
      }

      if (dir != Vector2.Zero)
      {
        switch (powerUp)
        {
          case PowerUp.TripleFire:
            CreateProjectile("player_projectile", dir);
            // Triple fire spreads the outer shots 0.25 degrees either side of the centre shot.
            float triRot = MathHelper.ToRadians(0.25f);
            CreateProjectile("player_projectile", SpatialHelper.Rotated(dir, Vector2.Zero, triRot));
            CreateProjectile("player_projectile", SpatialHelper.Rotated(dir, Vector2.Zero, -triRot));
            break;
          case PowerUp.LaserFire:
            CreateProjectile("player_laser_projectile", dir);
            break;
          case PowerUp.RocketFire:
            CreateProjectile("player_rocket_projectile", dir);
            break;
          case PowerUp.BigShot:
            CreateProjectile("player_big_shot_projectile", dir);
            break;
          case PowerUp.RapidFire:
            CreateProjectile("player_rapid_projectile", dir);
            break;
          default:
            CreateProjectile("player_projectile", dir);
            break;
        }
        // The cooldown restarts only when a shot is fired; the method still returns true when no
        // shot was fired.
        fireTimeLeft = firingDelay;
      }
      return true;
    }

    void CreateProjectile(string key, Vector2 dir)
    {
      // Spawns at a copy of the player's position, rotated to face dir, and passes the player
      // entity to the factory.
      Entity proj = EntityFactory.Create(key, Temp.Vector2(entity.Position), SpatialHelper.VectorToAngle(dir), Vector2.Zero, entity);
      // A unit direction (1,0) becomes (0.1,0) before Move applies projectileSpeed.
      dir *= 0.1f;
      proj.Move(projectileSpeed, dir);
    }
  }

}
