/*
 * Keeps a list of handlers, each tied to an event key and its own stored arguments. Raising a key
 * invokes every handler registered for it, in the order they were added, with this component as
 * the sender.
 */
using System;
using System.Collections.Generic;

namespace _Core
{
	public class EventHandlerComponent : Component
	{
		public override String name() { return ComponentCommonNames.eventHandler; }

		public EventHandlerComponent(Entity _EntityOwner) 
		:base(_EntityOwner)
		{	
		}
		
		 public void Add(Event key, EventHandler e, EventArgs args)
        {
            if (e == null)
               { throw new ArgumentException("Event Handler cannot be null.", "e"); }
			
            // Duplicates are kept, so registering the same handler twice makes it run twice.
            eventTriggers.Add(new EventTrigger(key, e, args));
		}

		public void OnEvent(Event key)
		{
			foreach(EventTrigger pair in eventTriggers) {
				if(pair.key == key) {
					pair.eventHandler.Invoke(this, pair.args);
				}
			}
		}
		
		public void OnEvent(Event key, EventArgs args)
		{
			// This overload passes the caller's arguments in place of the ones stored with each
			// handler.
			foreach(EventTrigger pair in eventTriggers) {
				if(pair.key == key) {
					pair.eventHandler.Invoke(this, args);
				}
			}
		}
		
		List<EventTrigger> eventTriggers 	= new List<EventTrigger>();
	}
}
