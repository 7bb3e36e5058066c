/*
 * Moves the owner entity with a velocity that, on each update, gains SpatialHelper.GRAVITY on Y
 * and is then divided by FRICTION, and applies that velocity scaled by elapsed seconds.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveGravityComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		public override String name() { return ComponentCommonNames.MoveGravityComponent; }

		public SpatialTranslation2DMoveGravityComponent(Entity _EntityOwner, Vector2 _speed)
		:base(_EntityOwner)
		{
			speed					= _speed;
		}

		public override void Update(GameTime gameTime)
		{	
			base.Update(gameTime);
			
			speed.Y					+= SpatialHelper.GRAVITY;
			speed					/= SpatialHelper.FRICTION;
			// Gravity and friction are applied per update rather than per second, so their effect
			// depends on the frame rate. This move does not check CanMoveTo.
			EntityOwner.Position	+= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
		}

		public override void SetSpeed(Vector2 _speed)						{ speed 			= _speed;                        }				
		public override bool IsMoving() 								{ return true;           }		
		/// <summary>
		/// Stopping removes the component instead of zeroing its speed.
		/// </summary>
		public override void StopMoving() 								{ State.deleteMe();            }
		
		Vector2 speed;
	}
}
