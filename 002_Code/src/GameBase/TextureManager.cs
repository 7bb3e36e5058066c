/*
 * Loads textures by asset name without regard to case or slash direction. On first use it scans
 * the content folder once to learn how each built asset is spelled on disk, and keeps every loaded
 * texture under its normalised name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    // Asset names are matched case-insensitively: the code spells some folders two ways
    // ("textures/ui/.." and "textures/UI/..") while the content files have one spelling.
    public class TextureManager
    {
        ContentManager content;
        Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        Dictionary<string, string> assetNames;

        public TextureManager(ContentManager content)
        {
            this.content = content;
        }

        public Texture2D Add(string assetName)
        {
            return Get(assetName);
        }

        // Returns null when there is no such asset
        public Texture2D Get(string assetName)
        {
            // Example: "Textures\UI\Button" becomes the key "textures/ui/button".
            string key = assetName.Replace('\\', '/').ToLowerInvariant();
            Texture2D texture;
            if (textures.TryGetValue(key, out texture))
                return texture;

            string fileName;
            // Unknown names are not cached, so each call for a missing asset looks it up again and
            // returns null.
            if (!AssetNames().TryGetValue(key, out fileName))
                return null;

            // Loads using the spelling found on disk, since the content manager is given the exact
            // file name.
            texture = content.Load<Texture2D>(fileName);
            textures[key] = texture;
            return texture;
        }

        public Texture2D Get(string assetName, Point size, Color color)
        {
            // The placeholder made from size and colour is not cached, so each call for a missing
            // asset creates a new texture.
            Texture2D texture = Get(assetName);
            if (texture == null)
                texture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, size.X, size.Y, color);
            return texture;
        }

        // Built content on disk, lower-case asset name -> asset name as spelled on disk
        Dictionary<string, string> AssetNames()
        {
            // The scan runs once. If the root folder is absent, the map stays empty and every
            // later Get returns null.
            if (assetNames == null)
            {
                assetNames = new Dictionary<string, string>();
                string root = Path.Combine(AppContext.BaseDirectory, content.RootDirectory);
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.GetFiles(root, "*.xnb", SearchOption.AllDirectories))
                    {
                        // Example: a file at root/textures/UI/button.xnb is stored as
                        // "textures/UI/button" under the key "textures/ui/button". Names that
                        // differ only in case collide, and the last file scanned wins.
                        string name = Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/');
                        assetNames[name.ToLowerInvariant()] = name;
                    }
                }
            }
            return assetNames;
        }
    }
}
