/*
 * Each time a timer ticks, fires a projectile from the owner entity toward the nearest entity in a
 * target set. The projectile kind is read from the owner's variant data, and its fire delay comes
 * from that kind's record in the global variant database; both are read once, at construction.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class ProjectileFireComponent : Component, IUpdateable
	{
		public override String name() { return ComponentCommonNames.projectileLauncher; }
		
		public ProjectileFireComponent(Entity _EntityOwner, EntityManager _targets) 
			:base(_EntityOwner)
		{
			targets 						= _targets;
			
			projectileKey					= EntityOwner.VariantsDB.GetString(VariantCommonNames.FiresProjectiles);
			VariantDB db					= GameBase.ptr.Database.Get(VariantDB.key) as VariantDB;
			projectileVariantDB 			= db.Get(projectileKey);
			updateTime 						= new Timer(projectileVariantDB.GetInt(VariantCommonNames.delayUntilFire));			
		}
		
		public void Update(GameTime gameTime)
		{		
			if(updateTime.Update(gameTime)) {		
				Entity nearest			= SpatialHelper.GetNearest(EntityOwner, targets);	
				if(null != nearest) {
					Vector2 dir   			= nearest.Position - EntityOwner.Position;
					dir.Normalize ();
				
				// The projectile is created at the owner's position, rotated toward the target,
				// and given the same target set.
				Entity entity = EntityFactory.Create(projectileKey, EntityOwner.Position, SpatialHelper.VectorToAngle(dir),  
						Vector2.Zero, null, targets);
				// The unit direction is cut to a tenth of its length before being passed to Move
				// along with the projectile's own speed.
				dir *= 0.1f;  
				entity.Move(entity.Speed, dir);
				}
			}
		}
		
		readonly Timer updateTime;
		readonly VariantContainer projectileVariantDB;
		readonly EntityManager targets;
		readonly String projectileKey;		
	}
}
