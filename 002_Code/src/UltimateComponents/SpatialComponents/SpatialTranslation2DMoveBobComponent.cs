/*
 * Adds a sine-wave offset to the owner entity's position along one axis on each update. The wave's
 * phase is shifted by the owner's position on the other axis, so entities spaced along that axis
 * bob out of step. The component reports itself as always moving, and stopping it removes it.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveBobComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		readonly float bounceHeight 	= 0.18f;
		readonly float bounceRate 		= 10.0f;
		readonly float bounceSync 		= -0.75f;
		readonly float bounceMaxHeight	= 3f;
		public enum BOB_DIRECTION { VERTICAL, HORITZONTAL };

		public override String name() { return ComponentCommonNames.MoveBobComponent; }

		public SpatialTranslation2DMoveBobComponent(Entity _EntityOwner, BOB_DIRECTION _direction, float _bounceMaxHeight)
		:base(_EntityOwner)
		{
			// Replaces the field's default of 3. The wave's amplitude is bounceHeight times this
			// value, so the default gives 0.18 × 3 = 0.54.
			bounceMaxHeight = _bounceMaxHeight;
			direction 		= _direction;
		}
		
		public override bool IsMoving() 								{ return true;           }
		
		public override void StopMoving() 								{ State.deleteMe();            }

		public override void Update(GameTime gameTime)
		{	
			base.Update(gameTime);
		
			if(direction == BOB_DIRECTION.VERTICAL) {
				// A bounceRate of 10 radians per second gives a period of about 0.63 seconds.
				double time     = gameTime.TotalGameTime.TotalSeconds * bounceRate + EntityOwner.Position.X * bounceSync;
				bounce 			= (float)Math.Sin(time) * bounceHeight * bounceMaxHeight;			
				
				// The offset is added to the current position on each update rather than to a
				// fixed base point, so the position shifts by the sum of successive sine values.
				EntityOwner.Position = Temp.Vector2(EntityOwner.Position.X, EntityOwner.Position.Y + bounce);
			} else {
				double time     = gameTime.TotalGameTime.TotalSeconds * bounceRate + EntityOwner.Position.Y * bounceSync;
				bounce 			= (float)Math.Sin(time) * bounceHeight * bounceMaxHeight;			
				
				EntityOwner.Position = Temp.Vector2(EntityOwner.Position.X + bounce, EntityOwner.Position.Y);
			}
		}

		float bounce;
		
		readonly BOB_DIRECTION direction;
		
	}
}
