/*
 * Fades an entity's Alpha between a start value and a target over durationMS, advancing a
 * millisecond timer on each Update and passing the elapsed fraction to SpatialHelper.Interpolate.
 * When the fraction reaches 1, the onFinish mode decides whether to delete this component, delete
 * the owning entity, reverse direction or restart from the start value. A play count allows
 * optional removal after a set number of plays.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace _Core
{
    public class InterpolateAlphaComponent : Component, IUpdateable
    {
        private readonly float varTarget;
        private readonly float varStartPoint;
        private readonly SpatialHelper.InterpolateType interpolateType;
        private readonly InterpolateComponentOnFinish onFinish;
        /// <summary>
        /// True runs from the start point to the target, false runs from the target back to the
        /// start point; bounce mode flips it after each play.
        /// </summary>
        private Boolean direction;
        /// <summary>
        /// Zero disables removal by count; otherwise the component marks itself for deletion once
        /// playCount reaches this value.
        /// </summary>
        private int deleteAfterPlayCount;
        private int playCount;
        private int timeMS;
        private int durationMS;

        public override String name()
        {
            return "InterpolateComponent";
        }

        public InterpolateAlphaComponent(
            Entity _EntityOwner, 
            float _varTarget,
            float _varStartPoint,
            SpatialHelper.InterpolateType _interpolateType,
            InterpolateComponentOnFinish _onFinish,
            bool _direction,
            int _deleteAfterPlayCount,
            int _durationMS)
            : base(_EntityOwner)
        {
            varTarget = _varTarget;
            varStartPoint = _varStartPoint;
            interpolateType = _interpolateType;
            onFinish = _onFinish;
            direction = _direction;
            deleteAfterPlayCount = _deleteAfterPlayCount;
            durationMS = _durationMS;
            timeMS = 0;
        }

        public void Update(GameTime gameTime)
        {
            float varStart;
            float varEnd;
            if ( direction )
            {
                varStart = varStartPoint;
                varEnd = varTarget;
            }
            else
            {
                varStart = varTarget;
                varEnd = varStartPoint;
            }

            timeMS += gameTime.ElapsedGameTime.Milliseconds;
            // Example: 250 ms elapsed of a 500 ms duration gives 0.5.
            float percentComplete = ((float)timeMS / (float)durationMS);
            if (percentComplete >= 1.0f)
            {
                // Stop and Die return before playCount is incremented, so only bounce and repeat
                // count as completed plays.
                switch (onFinish)
                {
                    case InterpolateComponentOnFinish.OnFinishStop:
                        State.deleteMe(true);
                        return;

                    case InterpolateComponentOnFinish.OnFinishDie:
                        EntityOwner.State.deleteMe(true);
                        return;

                    case InterpolateComponentOnFinish.OnFinishBounce:
                        direction = !direction;
                        timeMS = 0;
                        break;

                    case InterpolateComponentOnFinish.OnFinishRepeat:
                        timeMS = 0;
                        // Repeat snaps Alpha back to the start point so the next play begins there
                        // rather than at the target.
                        EntityOwner.Alpha = varStartPoint;
                        break;
                }
                playCount += 1;
            }
            else
            {
                // This check runs only on updates that did not just finish a play, so deletion
                // lands on the frame after the count is reached.
                if ((deleteAfterPlayCount != 0 && playCount >= deleteAfterPlayCount))
                {
                    State.deleteMe(true);
                }
                else
                {
                    // Alpha is passed by reference, and whatever the interpolation leaves in it is
                    // written back to the entity.
                    float newVar = EntityOwner.Alpha;
                    SpatialHelper.Interpolate(ref newVar, varStart, varEnd, ref percentComplete, interpolateType);
                    EntityOwner.Alpha = newVar;
                }

            }

        }
    }
}
