/*
 * Moves the owner entity in a straight line at a set speed. Each update scales the direction by
 * speed and the frame's elapsed seconds, and applies the step only when the owner is allowed to
 * move to the destination.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveDirectionComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		public override String name() 						{ return ComponentCommonNames.MoveDirection2DComponent; }
		
		public SpatialTranslation2DMoveDirectionComponent(Entity _EntityOwner, float _speed)
		:this(_EntityOwner, _speed, Vector2.Zero)
		{
		}
		
		public SpatialTranslation2DMoveDirectionComponent(Entity _EntityOwner, float _speed, Vector2 _direction)
		:base(_EntityOwner)
		{
			speed					= _speed;
			// The constructor stores the direction as given, without the normalizing that
			// SetDirection does. A non-unit direction such as (2,0) at speed 50 therefore moves
			// 100 units per second.
			direction				= _direction;
		}

		public override void Update(GameTime gameTime)
		{					
			base.Update(gameTime);
		
			if(IsMoving()) {
                // For example, a speed of 120 over a 16 ms frame moves 1.92 units.
                Vector2 distance		= direction * (speed * 
				  (float)gameTime.ElapsedGameTime.TotalSeconds);
                Vector2 dest            = EntityOwner.Position + distance;
				// A blocked step is dropped entirely rather than shortened.
				if(EntityOwner.CanMoveTo(dest)){						
					EntityOwner.Position = dest;
				}
			}
		}
		
		/// <summary>
		/// A zero vector stays zero, because normalizing it is undefined.
		/// </summary>
		public override void SetDirection(Vector2 dir)					{ direction 		= dir == Vector2.Zero ? Vector2.Zero : Vector2.Normalize(dir);   }
		public override Vector2 GetDirection()							{ return direction;     }
		
		public override void SetSpeed(float _speed)						{ speed 			= _speed;                        }
				
		/// <summary>
		/// The owner moves only with both a positive speed and a non-zero direction.
		/// </summary>
		public override bool IsMoving() 								{ return speed > 0.0f && direction != Vector2.Zero;           }
		
		public override void StopMoving() 								{ SetSpeed(0.0f);  SetDirection(Vector2.Zero);            }
		
		Vector2 direction				= Vector2.Zero;
		float 	speed;

	}
}
