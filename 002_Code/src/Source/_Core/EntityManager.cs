using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    /// <summary>
    /// A list of entities updated, drawn and given input together. It does not own them:
    /// an entity may sit in several managers.
    /// </summary>
    public class EntityManager : List<Entity>, IUpdateable, iDrawableSpriteBatch, iInputHandler
    {
        public void Update(GameTime gameTime)
        {
            // entities may add new entities as we iterate
            for (int i = 0; i < Count; ++i)
            {
                this[i].Update(gameTime);
            }

            RemoveAll(IsDeleted);
        }

        private static bool IsDeleted(Entity entity)
        {
            return entity.State.deleteMe();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < Count; ++i)
            {
                this[i].Draw(spriteBatch);
            }
        }

        public bool HandleInput(InputState input)
        {
            for (int i = 0; i < Count; ++i)
            {
                if (this[i].HandleInput(input))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
