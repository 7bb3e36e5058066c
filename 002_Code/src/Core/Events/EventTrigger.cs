/*
 * Bundles an event key with a handler and its arguments, all readonly, so the three are kept
 * together.
 */
using System;

namespace _Core
{
  public class EventTrigger
  {
    public readonly Event key;
    public readonly EventHandler eventHandler;
    public readonly EventArgs args;

    public EventTrigger(Event _key, EventHandler _eventHandler, EventArgs _args)
    {
      key = _key;
      eventHandler = _eventHandler;
      args = _args;
    }
  }
}
