/*
 * Counts down game time per Update and returns true each time the delay elapses.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
  public class Timer
  {
    private Int32 delayInMs; 
    private Int32 time;

    public Timer(Int32 _delayInMs)
    {
      delayInMs = _delayInMs;
    }

    public void Set(Int32 _delayInMs)
    {
      delayInMs = _delayInMs;
      time = 0;
    }

    public Boolean Update(GameTime gameTime)
    {
      time -= gameTime.ElapsedGameTime.Milliseconds;
      if (time <= 0)
      {
        // Adding keeps the overshoot; time starts at zero, so the first Update fires.
        time += delayInMs;
        return true;
      }
      return false;
    }
  }
}
