/*
 * Walks the owning entity through a list of waypoints in order at constant speed, one straight
 * segment at a time. GetNextWaypoint pops the head of the list and sets up that segment's
 * direction and length. Update advances along the segment, moves on to the next waypoint on
 * arrival, and flags the component for deletion after the last one. A blocked step clears the path
 * and parks the destination at the current position, so movement ends without deletion.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpatialTranslation2DMoveToWaypointsComponent : SpatialTranslation2DMoveBaseComponent, IUpdateable, iDrawableSpriteBatch
	{
		public override String name() { return ComponentCommonNames.MoveWaypoints; }
		
		public SpatialTranslation2DMoveToWaypointsComponent(Entity _EntityOwner, float _speed, List<Vector2> _path) 
		:base(_EntityOwner)
		{
			speed					= _speed;
			path					= _path;
			
			GetNextWaypoint();		
			
			State.canDraw(false);
		}
		
		void GetNextWaypoint()
		{
			// The list must hold at least one point here, and since it is the caller's own list,
			// popping consumes it.
			destination				= path[0];
			path.RemoveAt(0);
			direction				= destination - EntityOwner.Position;
			destinationTile			= GameBase.ptr.MapManager.CurrentMap.WorldToMap(destination);
			distanceTravelledMax	= direction.Length();
			distanceTravelled		= 0;
			direction.Normalize();
		}
		
		public override void StopMoving()
		{
			path.Clear();
			destination				= EntityOwner.Position;
		}
		
		public override bool IsMoving()
		{
			// After StopMoving both conditions are false, so Update stops advancing.
			return 0 != path.Count || EntityOwner.Position != destination;
		}
		
		public override void Update(GameTime gameTime)
		{					
			base.Update(gameTime);
						
			if(IsMoving()) {
				float delta				= speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
				// Distance is committed only when the step is allowed, so a blocked frame leaves
				// the count unchanged.
				float distanceTravelled2= distanceTravelled + delta;
				Vector2 newPos 			= distanceTravelled2 >= distanceTravelledMax ? destination : EntityOwner.Position + direction * delta; 
				if(EntityOwner.CanMoveTo(newPos)){	
					distanceTravelled 		= distanceTravelled2;
					
					EntityOwner.Position	= newPos;
					
					EntityOwner.PositionOfInterest	= EntityOwner.Position + direction;
					
					if(EntityOwner.Position == destination) { 
						if(0 == path.Count) {
							State.deleteMe(true);
						} else {
							GetNextWaypoint();
						}
					}
				} else {
					StopMoving();
				}
			}
		}
		
		public void Draw(SpriteBatch spriteBatch)
		{
		}
		
		/// <summary>
		/// The first waypoint of the new path is popped at once and becomes the current segment.
		/// </summary>
		public override void SetPath(List<Vector2> _path)			{ path 		    = _path; 		GetNextWaypoint();      }
		public override void SetSpeed(Single _speed)				{ speed 	    = _speed; 		                        }

		Vector2 					direction;
		Vector2 					destination;
		Point 						destinationTile;
		float						distanceTravelled;
		float						distanceTravelledMax;
		float 						speed;
		
		List<Vector2> path = new List<Vector2>();
	}
}
