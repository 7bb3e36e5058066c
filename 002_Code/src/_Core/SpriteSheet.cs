/*
 * Maps sprite names to source rectangles on one texture, filled by the content serializer; the
 * texture itself is fetched by name from the game's texture manager on first use.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    // One texture plus named source rectangles, read from XML through the XmlImporter
    public class SpriteSheet
    {
        [ContentSerializerAttribute]
        private string textureName;
        [ContentSerializerAttribute]
        private Dictionary<string, Rectangle> sprites = new Dictionary<string, Rectangle>();

        private Texture2D texture;

        [ContentSerializerIgnore]
        public Texture2D Texture
        {
            get
            {
                // Fetched once, then cached, so the manager must hold textureName by first access.
                if (texture == null)
                    texture = GameBase.ptr.TextureManager.Get(textureName);
                return texture;
            }
        }

        public Rectangle SourceRectangle(string spriteName)
        {
            // An unknown name throws KeyNotFoundException.
            return sprites[spriteName];
        }
    }
}
