/*
 * Defines the base for movement components: every setter throws unless a subclass overrides it,
 * while the query and per-frame members return harmless defaults (zero direction, not moving,
 * nothing done on stop or update). Callers can hold any movement component through this type and
 * use only the members the concrete subclass supports.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace _Core
{
    public abstract class SpatialTranslation2DMoveBaseComponent : Component
    {
        /// <summary>
        /// Throws instead of returning a name, so any subclass that will be looked up by name must
        /// override it.
        /// </summary>
        public override String name()
        {
            throw new ArgumentNullException("SpatialTranslation2DMoveBaseComponent:SetDestination() : unsupported context");
        }

        public SpatialTranslation2DMoveBaseComponent(Entity _EntityOwner)
            : base(_EntityOwner)
        {}

        /// <summary>
        /// Each setter below throws unless it is overridden, so asking a subclass for a kind of
        /// movement it lacks fails at once instead of being ignored.
        /// </summary>
        public virtual void SetDestination(Vector2 dest)
        {
            throw new ArgumentNullException("SpatialTranslation2DMoveBaseComponent:SetDestination() : unsupported context");
        }

        public virtual void SetDirection(Vector2 dir)
        {
            throw new ArgumentNullException("SpatialTranslation2DMoveBaseComponent:SetDirection() : unsupported context");
        }

        /// <summary>
        /// Returns a zero vector when not overridden, so callers get no direction instead of an
        /// exception.
        /// </summary>
        public virtual Vector2 GetDirection()
        {
            return Vector2.Zero;
        }

        public virtual void SetSpeed(float _speed)
        {
            throw new ArgumentNullException("SpatialTranslation2DMoveBaseComponent:SetSpeed() : unsupported context");
        }

        public virtual void SetSpeed(Vector2 _speed)
        {
            throw new ArgumentNullException("SpatialTranslation2DMoveBaseComponent:SetSpeed() : unsupported context");
        }

        public virtual void SetPath(List<Vector2> _path)
        {
            throw new ArgumentNullException("SpatialTranslation2DMoveBaseComponent:SetPath() : unsupported context");
        }

        public virtual bool IsMoving()
        {
            return false;
        }

        public virtual void StopMoving()
        { }

        /// <summary>
        /// Virtual with an empty body so subclasses can override it. The base is not IUpdateable,
        /// so ComponentContainer.Update only calls it on subclasses that implement that interface.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
        }
    }
}
