/*
 * Raises one fixed event with fixed arguments on the owner entity each time a millisecond
 * countdown, driven by elapsed game time, reaches zero.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
	public class DelayedEventComponent : Component, IUpdateable
	{		
		public override String name() { return ComponentCommonNames.delayedEvent; }

		public DelayedEventComponent(Entity _EntityOwner, int _delayInMs, int _numTimesToLoop, Event _key, EventArgs _args) 
		:base(_EntityOwner)
		{	
			delayInMs			= _delayInMs;
			time				= _delayInMs;
			key					= _key;
			args				= _args;
			numTimesToLoop		= _numTimesToLoop;
		}		
		
		public void Update(GameTime gameTime)
		{
			if(EntityOwner.isAlive()) {
				time				-= gameTime.ElapsedGameTime.Milliseconds;
				if(time <= 0) {
					EntityOwner.OnEvent(key, args);
					
					// Adding the delay rather than resetting to it carries any overshoot into the
					// next period; for example, a 500 ms delay with time at -20 becomes 480.
					time				+= delayInMs;
					
					// A loop count of zero or less is never decremented, so the event repeats
					// until the owner dies. A positive count removes the component after that many
					// firings.
					if(numTimesToLoop > 0) {
						numTimesToLoop--;
						if(0 == numTimesToLoop) {
							State.deleteMe(true);
						}
					}
				}
			} else {
				State.deleteMe(true);
			}
		}
		
		readonly int delayInMs;
		int time;
		int numTimesToLoop;
		readonly Event key;
		readonly EventArgs args;
	}
}
