/*
 * Countdown that returns true once from Update each time it runs out. It then rearms with a random
 * delay drawn between the minimum and the maximum.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
  public class TimerRandom
  {
    private Int32 delayMin;
    private Int32 delayMax;
    private Int32 time;

    public TimerRandom(Int32 min, Int32 max)
    {
      Set(min, max);
    }

    public void Set(Int32 min, Int32 max)
    {
      delayMin = min;
      delayMax = max;
      // The first expiry always comes after 500 ms. For example, with 16 ms frames, the 32nd
      // Update takes time to -12 and returns true.
      time = 500;
    }

    public Boolean Update(GameTime gameTime)
    {
      time -= gameTime.ElapsedGameTime.Milliseconds;
      if (time <= 0)
      {
        time = GameBase.ptr.Rand.GetInt(delayMin, delayMax);
        return true;
      }
      return false;
    }
  }
}
