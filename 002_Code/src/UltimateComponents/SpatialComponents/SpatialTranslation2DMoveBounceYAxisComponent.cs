/*
 * Moves the owner entity along a direction scaled by its speed and elapsed seconds. On every 50 ms
 * timer tick the direction's Y grows by 0.1, pulling it downward. When the owner would pass below
 * a base line (larger Y), it snaps back to that line and its starting Y direction is restored,
 * which produces a repeating hop.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveBounceYAxisComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		public override String name() { return ComponentCommonNames.MoveBounceComponent; }
		
		public SpatialTranslation2DMoveBounceYAxisComponent(Entity _EntityOwner, Vector2 _direction)
		:base(_EntityOwner)
		{
			SetDirection(_direction);
		}
		
		public override void SetDirection(Vector2 dir)					
		{
			direction 			= dir;
			startDirectionY 	= direction.Y;
			// The base line is the owner's Y at the moment the direction is set, so calling
			// SetDirection again moves the floor to the current height.
			basePositionY		= EntityOwner.Position.Y;
		}
		
		public override bool IsMoving() 								{ return true;           }
		
		public override void StopMoving() 								{ State.deleteMe();            }
		
		public override void Update(GameTime gameTime)
		{			
			base.Update(gameTime);
			
			if(IsMoving()) {
				// The new position uses the direction as it was before this update's downward
				// step.
				Vector2 newPos 	= EntityOwner.Position + direction * (EntityOwner.Speed * (float)gameTime.ElapsedGameTime.TotalSeconds);
				
				if(updateTime.Update(gameTime)) {
					direction.Y += 0.1f;
				}
				
				if(newPos.Y > basePositionY) {
					newPos.Y 		= basePositionY;
					// Restoring the starting Y restarts the hop. For example, a starting Y of -1
					// rises until it reaches about 0 after ten ticks (0.5 s), and then falls back.
					direction.Y 	= startDirectionY;
				}
				
				if(EntityOwner.CanMoveTo(newPos)){						
					// If the move is refused, the owner stays put, but the direction change above
					// still applies.
					EntityOwner.Position = newPos;
				}
			}
		}
		
		Timer updateTime 		= new Timer(50);
		
		Vector2 direction;
		float 	startDirectionY;
		float 	basePositionY;
	}
}
