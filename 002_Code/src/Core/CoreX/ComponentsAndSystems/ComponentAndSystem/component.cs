using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace _Core
{
    public enum UpdateFrequency
    {
        UpdateFrequency_Low,
        UpdateFrequency_Always
    };

    public abstract class Component
    {
        /// <remarks>
        /// This is the name to use for retrieval from a ComponentsContainer
        /// This should be overloaded in most cases as this is used to 
        /// retrieve the component via a map.
        /// 
        /// We use a polymorpic name instead of GetType().ToString() since 
        /// GetType().ToString() is slow.
        /// </remarks>
        public abstract String name();

        public Entity EntityOwner { get; protected set; }

        public ObjectState State { get; set; }

        public Component(Entity _entityOwner)
        {
            EntityOwner = _entityOwner;
            State = new ObjectState();
        }
    }

    /// <remarks>
    /// A Container for all Components.  This allows for grouping based on type.
    /// Having everything in one list create lots of iterations and testing for interface type.
    /// </remarks>
    public class ComponentContainer : GenericContainer<String,Component>, IUpdateable, iDrawableSpriteBatch, iInputHandler
    {
        /// <remarks>
        /// Container is UpdateAlways
        /// </remarks>
        public void Update( GameTime gameTime )
        {
            // want to allow elements to add new elements as we iterate
            List<String> updateKeys = new List<String>();

            foreach ( KeyValuePair<String,Component> entry in dictionary )
            {
                updateKeys.Add(entry.Key);
            }

            foreach ( String key in updateKeys )
            {
                if ( ContainsKey(key) )
                {
                    Component component = Get(key);
                    if (component is IUpdateable && component.State.canUpdate())
                    {
                        (component as IUpdateable).Update(gameTime);
                    }
                }
            }
        }

        /// <remarks>
        /// Container is DrawPosition
        /// </remarks>
        public void Draw( SpriteBatch spriteBatch )
        {
            foreach (var component in dictionary)
            {
                if (component.Value is iDrawableSpriteBatch && component.Value.State.canDraw() )
                {
                    (component.Value as iDrawableSpriteBatch).Draw(spriteBatch);
                }
            }
        }

        /// <remarks>
        /// Container is inputHandler
        /// The ordering here is important, since an event handler could
        /// query for any move/fire, and we want to execute them after
        /// all these components have executed.
        /// </remarks>
        public bool HandleInput(InputState input)
        {
            foreach (var component in dictionary)
            {
                if (component.Value is iInputHandler && (component.Value as iInputHandler).HandleInput(input))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
