/*
 * Collects coloured debug line segments and draws each one by rotating and stretching a single
 * texture. Rectangles, polygons and circles are split into segments through the two-point Add.
 * Draw renders the stored list on every call, and it keeps growing until ClearDebugLines empties
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    public class Primitive
    {
        Texture2D drawTexture;

        private class ColoredLine : Line
        {
            public readonly Color color;

            public ColoredLine(Vector2 _from, Vector2 _to, Color _color)
                :base(_from, _to)
            {
                color = _color;
            }
        }

        private List<ColoredLine> coloredLines = new List<ColoredLine>();
        /// <summary>
        /// Only the endpoints are tested, so a segment that crosses the screen with both ends off
        /// screen is dropped.
        /// </summary>
        public void Add(Vector2 _from, Vector2 _to, Color color)
        {
            if(SpatialHelper.IsOnScreen(_from) || 
               SpatialHelper.IsOnScreen(_to))
            {
                coloredLines.Add(new ColoredLine(_from, _to, color));
            }
        }

        public void Add(Rectangle rect, Color color)
        {
            // For example, X=10, Y=20, W=30, H=40 traces (10,20), (40,20), (40,60), (10,60) and
            // back.
            Add(new Vector2(rect.X, rect.Y), new Vector2(rect.X + rect.Width, rect.Y), color);
            Add(new Vector2(rect.X + rect.Width, rect.Y), new Vector2(rect.X + rect.Width, rect.Y + rect.Height), color);
            Add(new Vector2(rect.X + rect.Width, rect.Y + rect.Height), new Vector2(rect.X, rect.Y + rect.Height), color);
            Add(new Vector2(rect.X, rect.Y + rect.Height), new Vector2(rect.X, rect.Y), color);
        }

        public void Add(Polygon polygon, Color color)
        {
            for(int i = 0; i < polygon.Count - 1; ++i)
            {
                Add(polygon[i], polygon[i+1], color);
            }
            // The loop stops one edge short, so this edge closes the outline.
            Add(polygon[polygon.Count - 1], polygon[0], color);
        }

        public void Add(Vector2 position, float radius, Color color)
        {
            float pi = (float)Math.PI * 2;
            // A step of one hundredth of a turn gives about 100 rim points. The first point is
            // appended again after the loop.
            float inc = pi / 100;
            Polygon pg = new Polygon();
            Vector2 cen = new Vector2(0, 0);
            for (float i = 0; i < pi; i += inc)
            {
                cen.X = radius * (float)Math.Cos(i);
                cen.Y = radius * (float)Math.Sin(i);
                cen += position;
                pg.Add(cen);
            }
            cen.X = radius * (float)Math.Cos(0);
            cen.Y = radius * (float)Math.Sin(0);
            cen += position;
            pg.Add(cen);
            Add(pg, color);
        }

        public void ClearDebugLines()
        {
            coloredLines.Clear();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach(var line in coloredLines)
                DrawLine(spriteBatch, line.from, line.to, 2f, line.color);
        }

        public Primitive(Texture2D _drawTexture)
        {
            drawTexture = _drawTexture;
        }

        public void DrawLine(SpriteBatch spriteBatch, Vector2 a, Vector2 b, float scale, Color col)
        {
            // Origin is in texture pixels and sits at a. The y scale stretches the texture height
            // to the segment length, so a 100-unit segment with an 8-pixel-high texture gives
            // 12.5.
            Vector2 origin = Temp.Vector2(0.5f, 0);
            Vector2 diff = b - a;
            float rotation;
            Vector2 scales = Temp.Vector2(scale, (diff.Length() / drawTexture.Height));

            // At rotation zero the texture's length points down +y, so subtracting PiOver2 aligns
            // it with diff. For example, diff (1,0) gives -π/2.
            rotation = (float)Math.Atan2(diff.Y, diff.X) - MathHelper.PiOver2;

            spriteBatch.Draw(drawTexture, a, null, col, rotation, origin, scales, SpriteEffects.None, 0);
        }

        public void RenderLine(SpriteBatch spriteBatch, Vector2 a, Vector2 b, Color col)
        {
            // Stamps the unscaled texture once per 8 units from a toward b. A 40-unit segment
            // gives five stamps 8 units apart, the last one a step short of b.
            Vector2 diff = a - b;
            float length = diff.Length() / 8;
            for (int i = 0; i < length; ++i)
            {
                spriteBatch.Draw(drawTexture, a, col);
                a.X -= diff.X / length;
                a.Y -= diff.Y / length;
            }
        }
    }
}
