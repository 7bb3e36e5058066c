/*
 * Moves the owner entity's Position between two points over a fixed duration along the chosen
 * interpolation curve. Each Update adds the frame time to a timer and turns it into a completion
 * fraction. While the fraction is below 1, the entity is placed on the path. When the fraction
 * reaches 1, onFinish decides what happens: remove this component, remove the entity, reverse the
 * path, or restart it. A nonzero deleteAfterPlayCount caps how many plays run.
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
    public class InterpolatePositionComponent: SpatialTranslation2DMoveBaseComponent, IUpdateable
    {
        private readonly Vector2 varTarget;
        private readonly Vector2 varStartPoint;
        private readonly SpatialHelper.InterpolateType interpolateType;
        private readonly InterpolateComponentOnFinish onFinish;
        /// <summary>
        /// True runs from varStartPoint to varTarget and false runs the reverse; a bounce flips it
        /// at each finish.
        /// </summary>
        private Boolean direction;
        /// <summary>
        /// Zero means no limit; otherwise this component deletes itself once playCount reaches it.
        /// </summary>
        private int deleteAfterPlayCount;
        private int playCount;
        /// <summary>
        /// Milliseconds elapsed in the current play; bounce and repeat reset it to zero.
        /// </summary>
        private int timeMS;
        private int durationMS;

        public override String name()
        {
            return ComponentCommonNames.MoveInterloation2DComponent;
        }

        public override Vector2 GetDirection()
        {
            // The zero check is needed because normalizing a zero-length vector divides by zero.
            Vector2 delta = direction ? varTarget - varStartPoint : varStartPoint - varTarget;
            if (delta == Vector2.Zero)
                return Vector2.Zero;
            return Vector2.Normalize(delta);
        }

        /// <summary>
        /// Reports true unconditionally; the component ends by marking itself for deletion instead.
        /// </summary>
        public override bool IsMoving()
        {
            return true;
        }

        /// <summary>
        /// Marks only this component for deletion; the entity stays wherever the last Update put
        /// it.
        /// </summary>
        public override void StopMoving()
        {
            State.deleteMe(true);
        }

        public InterpolatePositionComponent(
            Entity _EntityOwner,
            Vector2 _varTarget, 
            Vector2 _varStartPoint,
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

        public override void Update(GameTime gameTime)
        {
            Vector2 varStart;
            Vector2 varEnd;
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

            // Milliseconds is only the millisecond part of the frame's TimeSpan, so a 16.7 ms
            // frame adds 16.
            timeMS += gameTime.ElapsedGameTime.Milliseconds;
            // For example, durationMS 500 and timeMS 250 give 0.5.
            float percentComplete = ((float)timeMS / (float)durationMS);
            // The frame that reaches the duration does not move the entity, so the last position
            // written comes from the previous frame's fraction below 1.
            if (percentComplete >= 1.0f)
            {
                switch (onFinish)
                {
                    case InterpolateComponentOnFinish.OnFinishStop:
                        State.deleteMe(true);
                        return;

                    case InterpolateComponentOnFinish.OnFinishDie:
                        EntityOwner.State.deleteMe(true);
                        return;

                    case InterpolateComponentOnFinish.OnFinishBounce:
                        // Swaps the endpoints for the next play, and the timer restarts from zero,
                        // dropping any overshoot.
                        direction = !direction;
                        timeMS = 0;
                        break;

                    case InterpolateComponentOnFinish.OnFinishRepeat:
                        timeMS = 0;
                        // Snaps back to varStartPoint whatever the current direction is.
                        EntityOwner.Position = varStartPoint;
                        break;
                }
                // Only bounce and repeat reach this line, because stop and die return first.
                playCount += 1;
            }
            else
            {
                // The limit is checked on the frame after a finish. With a limit of 2, the second
                // finish sets playCount to 2, and the next frame deletes the component instead of
                // moving it.
                if ((deleteAfterPlayCount != 0 && playCount >= deleteAfterPlayCount))
                {
                    State.deleteMe(true);
                }
                else
                {
                    Vector2 newVar = EntityOwner.Position;
                    // newVar starts as the current Position and is passed by ref, and whatever
                    // SpatialHelper.Interpolate leaves in it is written back to the entity.
                    SpatialHelper.Interpolate(ref newVar, varStart, varEnd, ref percentComplete, interpolateType);
                    EntityOwner.Position = newVar;
                }

            }

        }
    }
}
