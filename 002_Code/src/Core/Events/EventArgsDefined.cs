/*
 * Event argument classes. Each one carries only the values its kind of event needs, in public
 * readonly fields, so a payload cannot change after it is built.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
  public class CreateEntityEventArgs : EventArgs
  {
    public readonly string key;

    public CreateEntityEventArgs(string _key)
    {
      key = _key;
    }
  }

  public class FadeAndDieEventArgs : EventArgs 
  {
    public readonly int time;

    public FadeAndDieEventArgs(int _time)
    {
      time = _time;
    }
  }

  /// <summary>
  /// Carries the same single time value as FadeAndDieEventArgs, but is a separate type.
  /// </summary>
  public class FadeInEventArgs : EventArgs
  {
    public readonly int time;

    public FadeInEventArgs(int _time)
    {
      time = _time;
    }
  }

  /// <summary>
  /// Names which player's controller the stop applies to.
  /// </summary>
  public class StopVibrationEventArgs : EventArgs
  {
    public readonly PlayerIndex playerIndex;

    public StopVibrationEventArgs(PlayerIndex _playerIndex)
    {
      playerIndex = _playerIndex;
    }
  }

  /// <summary>
  /// Pairs a map layer with an integer for that layer.
  /// </summary>
  public class MapElementEventArgs : EventArgs
  {
    public readonly MapLayer layer;
    public readonly int val;

    public MapElementEventArgs(MapLayer _layer, int _val)
    {
      layer = _layer;
      val = _val;
    }
  }
}
