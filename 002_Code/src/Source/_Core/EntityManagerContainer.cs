/*
 * A list of EntityManagers that passes update, draw and input on to each of them in index order,
 * so a lower index draws earlier. Input stops at the first manager that handles it. FromString
 * maps a name to one of the manager indices.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    /// <summary>
    /// The entity managers of a game or map; the index is the draw order.
    /// </summary>
    public class EntityManagerContainer : List<EntityManager>, IUpdateable, iDrawableSpriteBatch, iInputHandler
    {
        /// <summary>
        /// Names a VariantDB entry can give as OnCreateAddToEntityManagerType (Christmas Carnage's manager indices).
        /// </summary>
        public enum EntityManagerTypes
        {
            Backgrounds = 0,
            Particles,
            PowerUps,
            EnemyProjectiles,
            PlayerProjectiles,
            Enemies,
            Players,
            Unused,
            Hud,
            Max
        }

        /// <summary>
        /// Compares the name against each enum name from Backgrounds up to Hud. The match is exact,
        /// so "enemies" is not found.
        /// </summary>
        public static EntityManagerTypes FromString(string name)
        {
            for (EntityManagerTypes type = 0; type < EntityManagerTypes.Max; ++type)
            {
                if (type.ToString() == name)
                {
                    return type;
                }
            }

            // Max serves as the not-found value; it is one past the last real index.
            return EntityManagerTypes.Max;
        }

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < Count; ++i)
            {
                this[i].Update(gameTime);
            }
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
                // Managers are asked in draw order, so the lowest index that handles the input
                // takes it, and the ones after it are not asked.
                if (this[i].HandleInput(input))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
