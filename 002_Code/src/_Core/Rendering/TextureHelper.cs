/*
 * Builds new textures on the source's or given graphics device, either one solid color or a pixel
 * copy of a rectangle cut from an existing texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    public static class TextureHelper
    {
        public static Texture2D CreateTexture(GraphicsDevice graphicsDevice, int width, int height, Color color)
        {
            Texture2D texture = new Texture2D(graphicsDevice, width, height);
            // One entry per pixel, so a 4x2 texture fills 8 entries with the same color.
            Color[] data = new Color[width * height];
            for (int i = 0; i < data.Length; i++)
                data[i] = color;
            texture.SetData(data);
            return texture;
        }

        public static Texture2D CopyFrom(Texture2D source, Rectangle region)
        {
            // Clipping shrinks the copy, so (0,0,64,64) on a 32x32 source yields 32x32.
            region = Rectangle.Intersect(region, source.Bounds); // a placeholder may be smaller than the art the caller crops
            Texture2D texture = new Texture2D(source.GraphicsDevice, region.Width, region.Height);
            Color[] data = new Color[region.Width * region.Height];
            source.GetData(0, region, data, 0, data.Length);
            texture.SetData(data);
            return texture;
        }
    }
}
