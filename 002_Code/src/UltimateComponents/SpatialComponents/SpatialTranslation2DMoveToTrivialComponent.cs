/*
 * Moves the owner entity toward a destination point. X and Y each advance separately by up to
 * speed times elapsed seconds, and the component removes itself once the owner sits exactly on the
 * destination.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveToTrivialComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable
	{
		public override String name() 						{ return ComponentCommonNames.MoveDirection2DTrivialComponent; }
		
		public SpatialTranslation2DMoveToTrivialComponent(Entity _EntityOwner, float _speed, Vector2 _destination)
		:base(_EntityOwner)
		{
			SetSpeed(_speed);
			SetDestination(_destination);
		}
		
		/// <summary>
		/// Steps one coordinate toward dest and clamps it so it never passes dest; a coordinate
		/// already equal to dest is left alone.
		/// </summary>
		void update(ref float pos, float dest, float speed, GameTime gameTime)
		{
			if(IsMoving()) {
				if(pos < dest) {
					// For example, with pos 0, dest 5, speed 100 and 16 ms frames, each step adds
					// 1.6, and the fourth step reaches 6.4, which is clamped to 5.
					pos += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
					if(pos > dest) {
						pos = dest;					
					}
				}
				else if(pos > dest) {
					pos -= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
					if(pos < dest) {
						pos = dest;
					}
				}
			}
		}

		public override void Update(GameTime gameTime)
		{			
			base.Update(gameTime);
			
			if(IsMoving()) {
				float posX 		= EntityOwner.Position.X;
				float posY 		= EntityOwner.Position.Y;
				// Because each axis moves at full speed on its own, diagonal travel covers up to
				// speed × √2 per second. The path also bends once one axis arrives: heading from
				// the origin to (10,2), both coordinates advance until Y arrives, and then only X
				// does.
				update(ref posX, destination.X, speed, gameTime);
				update(ref posY, destination.Y, speed, gameTime);
				Vector2 newPos 	= Temp.Vector2(posX, posY);
					
				if(EntityOwner.CanMoveTo(newPos)){						
					EntityOwner.Position = newPos;
				}
				// Exact equality works here because update clamps each coordinate to the
				// destination value. If CanMoveTo keeps refusing the move, this never holds and
				// the component stays.
				if(EntityOwner.Position == destination){
					State.deleteMe(true);
				}
			}
		}
		
		public override void SetDestination(Vector2 dest)				{ destination 	    = dest; 		}
		public override void SetSpeed(float _speed)						{ speed 			= _speed;    	}

		public override bool IsMoving() 								{ return 0 != speed;           }
		public override void StopMoving() 								{ SetSpeed(0.0f);            }
		
		float 	speed;
		Vector2 destination;		
	}
}
