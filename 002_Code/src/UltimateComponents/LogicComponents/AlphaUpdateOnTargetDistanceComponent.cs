/*
 * Fades the owner entity by its distance to the nearest entity in a target set on each update, and
 * flags itself for removal once the owner is dead.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class AlphaUpdateOnTargetDistanceComponent : Component, IUpdateable
	{
		public override String name() { return ComponentCommonNames.alphaUpdateOnTargetDistance; }
		
		public AlphaUpdateOnTargetDistanceComponent(Entity _EntityOwner, EntityManager _targets, float _multiplier) 
			:base(_EntityOwner)
		{
			targets 				= _targets;
			multiplier				= _multiplier;
		}
		
		public void Update(GameTime gameTime)
		{			
			if(EntityOwner.isAlive()) {
				Entity nearest			= SpatialHelper.GetNearest(EntityOwner, targets);
				if(null != nearest) {
					float distance			= (EntityOwner.Position - nearest.Position).Length();					
					// Alpha falls linearly with distance, so a multiplier of 0.002 at distance 200
					// gives 0.6. The clamp keeps alpha at 0.025 or above, so the owner never fully
					// vanishes, and beyond a distance of 1/multiplier it sits at that floor.
					float newAlpha			= 1.0f - distance * multiplier;
					EntityOwner.Alpha 		= MathHelper.Clamp(newAlpha, 0.025f, 1.0f);
				}
			} else {
				State.deleteMe(true);
			}
		}
		
		readonly EntityManager targets;
		readonly float 	multiplier;
	}
}
