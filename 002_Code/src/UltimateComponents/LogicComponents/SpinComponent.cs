/*
 * Rotates the owner entity by a fixed step each time a millisecond countdown expires.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class SpinComponent : Component, IUpdateable
	{
		public override String name() { return ComponentCommonNames.spin; }
		
		public SpinComponent(Entity _EntityOwner, float _direction, int _delayInMs)
			:base(_EntityOwner)
		{	
			Set(_direction, _delayInMs);
		}
		
		public void Set(float _direction, int _delayInMs)
		{
			direction			= _direction;
			delayInMs			= _delayInMs;
			// Time is reset to zero so the first update after Set applies a step at once.
			time				= 0;
		}
	
		public void Update(GameTime gameTime)
		{
			time				-= gameTime.ElapsedGameTime.Milliseconds;
			if(time <= 0) {
				// At most one step is applied per update, so with a 10 ms delay and a 33 ms frame,
				// time goes from -33 to -23 and the owner still turns only once.
				time				+= delayInMs;
				EntityOwner.Rotation += direction;
			}
		}
		
		int delayInMs;
		float direction;
		int time;
	}
}
