/*
 * Provides 2D geometry helpers for collision checks: a circle that tests overlap with rectangles
 * and other circles, a line segment with a static segment-intersection routine, and a polygon
 * stored as an ordered vertex list. Polygon methods first turn the vertices into closed edges with
 * ToLineList, which writes into the shared Temp.ListLine, then walk those edges either for a
 * ray-crossing inside test or to find the nearest hit along a line. Line.Intersects signals no hit
 * by returning Vector2.Zero, and ClosestIntersection relies on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
    public class Circle
    {
        public Vector2 Position { get; set; }
        public float radius = 1;

        public Circle(Vector2 _position, float _radius)
        {
            Position = _position;
            radius = _radius;
        }

        public bool Intersects(Rectangle rectangle)
        {
            // Clamping the centre to the rectangle's edges gives the rectangle point nearest the
            // centre; e.g. centre (15,5) and rectangle 0..10 clamp to (10,5), distance squared 25,
            // so a radius of 5 is not a hit because the test is strict.
            var closestX = Temp.Vector2(MathHelper.Clamp(Position.X, rectangle.Left, rectangle.Right), MathHelper.Clamp(Position.Y, rectangle.Top, rectangle.Bottom));
            var distance = Position - closestX;
            var distanceSquared = distance.LengthSquared();
            return distanceSquared < radius * radius;
        }

        public bool Intersects(Circle circle)
        {
            var distance = Vector2.Distance(Position, circle.Position);
            // Circles that only touch (distance equal to the radius sum) do not count as
            // intersecting.
            return distance < radius + circle.radius;
        }

        public static Circle Zero()
        {
            return new Circle(Vector2.Zero, 0);
        }
    }

    public class Line
    {
        public readonly Vector2 from;
        public readonly Vector2 to;

        public Line(Vector2 _from, Vector2 _to)
        {
            from = _from;
            to = _to;
        }

        public static Vector2 Intersects(Line AB, Line CD)
        {
            // Cross product of the two direction vectors; it is zero when the segments are
            // parallel or collinear.
            double denominator = (AB.to.X - AB.from.X) * (CD.to.Y - CD.from.Y) - (AB.to.Y - AB.from.Y) * (CD.to.X - CD.from.X);
            double numerator = (AB.from.Y - CD.from.Y) * (CD.to.X - CD.from.X) - (AB.from.X - CD.from.X) * (CD.to.Y - CD.from.Y);

            // lines are the same
            if (denominator == 0)
            {
                // A zero numerator as well means the segments lie on one line.
                if (numerator == 0)
                {
                    // Only X ranges are compared here, with each from.X taken as the lower and
                    // to.X as the upper bound of its segment.
                    if (AB.from.X >= CD.from.X && AB.from.X <= CD.to.X)
                    {
                        return AB.from;
                    }
                    else if (CD.from.X >= AB.from.X && CD.from.X <= AB.to.X)
                    {
                        return CD.from;
                    }
                    else
                    {
                        return Vector2.Zero;
                    }
                }
                else // parallel
                {
                    return Vector2.Zero;
                }
            }

            // ua is the fraction along AB where the lines cross; e.g. AB (0,0)-(2,0) and CD
            // (1,-1)-(1,1) give denominator 4, numerator 2, ua 0.5, so the point is (1,0).
            double ua = numerator / denominator;
            if (ua < 0 || ua > 1)
            {
                return Vector2.Zero;
            }

            // ub is the matching fraction along CD (0.5 in the example above); both must lie in
            // 0..1 for the crossing to be on both segments.
            double ub = ((AB.from.Y - CD.from.Y) * (AB.to.X - AB.from.X) - (AB.from.X - CD.from.X) * (AB.to.Y - AB.from.Y)) / denominator;
            if (ub < 0 || ub > 1)
            {
                return Vector2.Zero;
            }

            return Temp.Vector2(
                (float)(AB.from.X + ua * (AB.to.X - AB.from.X)),
                (float)(AB.from.Y + ua * (AB.to.Y - AB.from.Y))
                );
        }
    }

    public class Polygon : List<Vector2>
    {
        public Polygon()
        {
        }

        /// <summary>
        /// Only the corners at vertices 1 and 3 are checked, using exact float equality on dot
        /// products of normalized edges, so any nonzero dot product returns false.
        /// </summary>
        public bool IsRectangle()
        {
            return
                (4 == Count) &&
                (0 == Vector2.Dot(Vector2.Normalize(this[0] - this[1]), Vector2.Normalize(this[1] - this[2]))) &&
                (0 == Vector2.Dot(Vector2.Normalize(this[0] - this[3]), Vector2.Normalize(this[3] - this[2])));
        }

        /// <summary>
        /// Gives the axis-aligned bounding box; e.g. (1,2),(5,2),(5,7),(1,7) yields
        /// Rectangle(1,2,4,5).
        /// </summary>
        public Rectangle ToRectangle()
        {
            int minX = 0, minY = 0, maxX = 0, maxY = 0;
            Extents(ref minX, ref minY, ref maxX, ref maxY);

            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Reads indexes 0 to 3 only, so at least four vertices are required and any further
        /// vertices are ignored; each value is truncated toward zero by the int cast.
        /// </summary>
        public void Extents(ref int minX, ref int minY, ref int maxX, ref int maxY)
        {
            minX = (int)Math.Min(this[0].X, this[1].X); minX = (int)Math.Min(minX, this[2].X); minX = (int)Math.Min(minX, this[3].X);
            minY = (int)Math.Min(this[0].Y, this[1].Y); minY = (int)Math.Min(minY, this[2].Y); minY = (int)Math.Min(minY, this[3].Y);
            maxX = (int)Math.Max(this[0].X, this[1].X); maxX = (int)Math.Max(maxX, this[2].X); maxX = (int)Math.Max(maxX, this[3].X);
            maxY = (int)Math.Max(this[0].Y, this[1].Y); maxY = (int)Math.Max(maxY, this[2].Y); maxY = (int)Math.Max(maxY, this[3].Y);
        }

        public bool PointInPolygon(Point point)
        {
            // A ray from the point toward +X flips inside at each edge crossed, so an odd number
            // of crossings means inside.
            bool inside = false;
            // Overwrites the shared Temp.ListLine, so its earlier contents are lost.
            ToLineList(Temp.ListLine);

            foreach (var line in Temp.ListLine)
            {
                // The half-open Y test counts a vertex shared by two edges once and skips
                // horizontal edges, so the division below never has a zero divisor.
                if (point.Y > Math.Min(line.from.Y, line.to.Y) && point.Y <= Math.Max(line.from.Y, line.to.Y) && point.X <= Math.Max(line.from.X, line.to.X))
                {
                    // X where the edge meets the point's row; e.g. edge (0,0)-(4,4) and point
                    // (1,2) give x = 2, and 1 <= 2 flips inside.
                    var x = line.from.X + (point.Y - line.from.Y) / (line.to.Y - line.from.Y) * (line.to.X - line.from.X);

                    if (point.X <= x)
                    {
                        inside = !inside;
                    }
                }
            }

            return inside;
        }

        /// <summary>
        /// An empty polygon throws on the closing edge, and a single vertex yields one zero-length
        /// edge.
        /// </summary>
        public void ToLineList(List<Line> lines)
        {
            lines.Clear();

            for (int i = 0; i < Count - 1; i++)
            {
                lines.Add(new Line(this[i], this[i + 1]));
            }

            lines.Add(new Line(this[Count - 1], this[0]));
        }

        public Vector2 ClosestIntersection(Line line)
        {
            ToLineList(Temp.ListLine);
            // If no edge is hit, the line's own start point is returned.
            Vector2 result = line.from;
            float closest = float.MaxValue;

            foreach (var child in Temp.ListLine)
            {
                var pos = Line.Intersects(line, child);

                // Because zero means no hit, a real intersection exactly at the origin is skipped.
                if (!pos.Equals(Vector2.Zero))
                {
                    // if current intersection is closer to original line origin point, then save it

                    Vector2 origin = line.from - pos;

                    if (origin.Length() < closest)
                    {
                        result = pos;
                        closest = origin.Length();
                    }
                }
            }

            return result;
        }
    }
}
