/*
 * Loads each SpriteFont from the content manager once and returns the cached instance afterwards.
 * Fonts requested by FontType are named by GameBase.GetFontString.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    public class FontManager
    {
        ContentManager content;
        Dictionary<string, SpriteFont> fonts = new Dictionary<string, SpriteFont>();

        public FontManager(ContentManager content)
        {
            this.content = content;
        }

        public SpriteFont Add(string assetName)
        {
            SpriteFont font;
            if (!fonts.TryGetValue(assetName, out font))
            {
                font = content.Load<SpriteFont>(assetName);
                fonts[assetName] = font;
            }
            return font;
        }

        /// <summary>
        /// Goes through Add, so the first request loads the font and later requests reuse it.
        /// </summary>
        public SpriteFont Get(FontType fontType)
        {
            return Add(GameBase.ptr.GetFontString(fontType));
        }
    }
}
