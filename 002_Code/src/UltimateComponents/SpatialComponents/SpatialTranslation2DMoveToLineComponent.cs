/*
 * Moves the owning entity in a straight line toward a destination at constant speed. It counts the
 * distance travelled so that the last step lands exactly on the destination. Update advances the
 * entity only while speed is non-zero, and flags the component for deletion once the entity sits
 * on the destination.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
    public class SpatialTranslation2DMoveToLineComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		public override String name() { return ComponentCommonNames.MoveToLineComponent; }
		
		public SpatialTranslation2DMoveToLineComponent(Entity _EntityOwner, float _speed, Vector2 _destination)
		:base(_EntityOwner)
		{			
			speed					= _speed;
			destination				= _destination;
			// The normalized direction drives each step, and the raw length is the full distance
			// to cover.
			direction				= destination - EntityOwner.Position;
			distanceTravelledMax	= direction.Length();
			direction.Normalize();
		}
		
		public override void Update(GameTime gameTime)
		{					
			base.Update(gameTime);
		
			if(IsMoving()) {
				float delta				= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
				distanceTravelled		+= delta;
				// Once the running total reaches the full distance, the entity snaps to the
				// destination instead of overshooting. With distance 10, speed 100 and 0.016 s
				// frames, the seventh step brings the total to 11.2 and lands on it.
				Vector2 newPos 			= distanceTravelled >= distanceTravelledMax ? destination : EntityOwner.Position + direction * delta; 
				if(EntityOwner.CanMoveTo(newPos)){						
					EntityOwner.Position = newPos;
				}
				else {
					// A blocked step takes its distance back, so the total still matches where the
					// entity is.
					distanceTravelled -= delta;
				}
				
				EntityOwner.PositionOfInterest	= EntityOwner.Position + direction;
							
				if(EntityOwner.Position == destination) { 
					State.deleteMe(true);
				}	
			}
		}
		
		public override void SetDestination(Vector2 dest)				{ destination 	    = dest;	
			direction				= destination - EntityOwner.Position;
			distanceTravelledMax	= direction.Length();
			distanceTravelled		= 0;
			direction.Normalize();
																		}
		public override void SetDirection(Vector2 dir)					{ direction 	    = dir;	
			// The destination is one dir away, so the full distance equals dir's own length.
			destination				= EntityOwner.Position + dir;
			distanceTravelledMax	= direction.Length();
			distanceTravelled		= 0;
			direction.Normalize();
																		}
		public override void SetSpeed(float _speed)						{ speed 			= _speed;       }
				
		public override bool IsMoving() 								{ return 0 != speed;           }
		public override void StopMoving() 								{ SetSpeed(0.0f);  				}
		
		float speed;
		Vector2 direction;
		Vector2 destination;
		float distanceTravelled;
		float distanceTravelledMax;
	}
}
