/*
 * Steers the owning entity toward a destination by building up a velocity. Each frame adds speed
 * times the frame time to each axis in the direction of the target, and clamps each axis to plus
 * or minus speed. The entity moves by that velocity when CanMoveTo allows it, and this continues
 * until StopMoving or a zero speed.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveToTrivialAccelerateComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		public override String name() 						{ return ComponentCommonNames.MoveDirection2DTrivialAccelerateComponent; }
		
		public SpatialTranslation2DMoveToTrivialAccelerateComponent(Entity _EntityOwner, float _speed, Vector2 _destination)
		:base(_EntityOwner)
		{
			SetDestination(_destination);			
			speed					= _speed;
		}
		
		public override void Update(GameTime gameTime)
		{			
			base.Update(gameTime);
			
			if(IsMoving()) {
				// This local hides the field and holds this frame's velocity change, while
				// this.speed stays the clamp limit.
				float speed 	= this.speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
				direction.X		+= EntityOwner.Position.X < destination.X ? speed : -speed;
				direction.Y		+= EntityOwner.Position.Y < destination.Y ? speed : -speed;
				direction.X		= MathHelper.Clamp(direction.X, -this.speed, this.speed);
				direction.Y		= MathHelper.Clamp(direction.Y, -this.speed, this.speed);
				Vector2 newPos 	= EntityOwner.Position + direction * (float)gameTime.ElapsedGameTime.TotalSeconds;
					
				if(EntityOwner.CanMoveTo(newPos)){						
					EntityOwner.Position = newPos;
				}
			}
		}
		
		public override void SetDestination(Vector2 dest)				{ destination 	    = dest; 		}
		public override void SetSpeed(float _speed)						{ speed 			= _speed;    	}
		
		/// <summary>
		/// A destination of exactly zero counts as stopped, which is how StopMoving ends the
		/// motion.
		/// </summary>
		public override bool IsMoving() 								{ return false == destination.Equals(Vector2.Zero) && speed != 0; }
		public override void StopMoving() 								{ destination 		= Vector2.Zero; }
		
		Vector2 direction				= Vector2.Zero;
		float 	speed;
		Vector2 destination;		
	}
}
