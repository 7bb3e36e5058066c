/*
 * Static 2D geometry helpers for an XNA game. They cover nearest-object searches, distance checks,
 * rectangle overlap depth, segment-versus-rectangle hit tests, angle math, screen-bounds tests,
 * random spawn points, grid neighbours, Bresenham line rasterization, integer parsing and eased
 * interpolation. The class keeps no mutable state of its own; the shared inputs it reads are
 * Resolution's bounds and size and the random source on GameBase.ptr. Several methods build on
 * each other: the nearest-intersecting searches filter with Intersects and then hand the survivors
 * to GetNearest, TurnToFace relies on WrapAngle to turn the short way round, and GetCollisionDepth
 * loops over GetIntersectionDepth.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace _Core
{
    public class SpatialHelper
    {
        /// <summary>
        /// The AsColor members get exactly the same easing curve as their plain counterparts in
        /// both Interpolate overloads below.
        /// </summary>
        public enum InterpolateType {InterpolateLinear, InterpolateSmoothstep, InterpolateEaseTo, 
                                     InterpolateEaseFrom, InterpolateSmoothstepAsColor, InterpolateLinearAsColor};

        public static readonly float GRAVITY = 9.8f;
        public static readonly float FRICTION = 1.0035f;

        /// <summary>
        /// Uses the entity's position only, so if the entity itself is in the manager and visible
        /// it is its own nearest match at distance 0.
        /// </summary>
        public static Entity GetNearest(Entity entity, EntityManager entities)
        {
            return GetNearest(entity.Position, entities);
        }

        public static Entity GetNearest(Vector2 pos, EntityManager entities)
        {
            // A null manager yields null, as does a manager with no visible entities.
            if (entities == null)
                return null;

            // Sentinel start distance: anything at this distance or farther is never picked.
            float dist = 10000000f;
            Entity closestEntity = null;

            float thisDist;
            foreach (Entity entity in entities)
            {
                // Entities not visible to the game are ignored entirely, even if they are closest.
                if (entity.State.isVisibleToGame() == false)
                    continue;

                thisDist = (pos - entity.Position).Length();
                // Strict comparison, so on equal distances the first entity enumerated wins.
                if (thisDist < dist)
                {
                    closestEntity = entity;
                    dist = thisDist;
                }
            }

            return closestEntity;
        }

        /// <summary>
        /// Measures to each rectangle's integer Center, not to its nearest edge; returns
        /// Rectangle.Empty for an empty list.
        /// </summary>
        public static Rectangle GetNearest(Vector2 pos, List<Rectangle> rectangles)
        {
            float dist = 10000000f;
            Rectangle nearest = Rectangle.Empty;

            float thisDist;
            foreach (Rectangle rect in rectangles)
            {
                Point p = rect.Center;
                thisDist = (pos - Temp.Vector2(p.X, p.Y)).Length();
                if (thisDist < dist)
                {
                    nearest = rect;
                    dist = thisDist;
                }
            }

            return nearest;
        }

        public static bool WithinRange(Entity ent1, Entity ent2, float dist)
        {
            return (WithinRange(ent1.Position, ent2.Position, dist));
        }
        public static bool WithinRange(Vector2 pos1, Vector2 pos2, float dist)
        {
            // Strictly less than, so two points exactly dist apart are out of range.
            return ((pos1 - pos2).Length () < dist);
        }

        /// <summary>
        /// Take the intersection depth rect A from B, and you get the minimum distance you need
        /// to move rectA to push it safely out of the clear / overlapping it.
        /// </summary>
        public static Vector2 GetIntersectionDepth(Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = Temp.Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = Temp.Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            // Touching edges do not count as overlap: A = (0,0,10,10), B = (10,0,10,10) gives
            // |distanceX| = 10, equal to minDistanceX = 10, so Zero is returned.
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            // Each depth carries the sign that moves A away from B's center. Example: A =
            // (0,0,10,10), B = (5,0,10,10) gives centers (5,5) and (10,5), distanceX = -5 and
            // distanceY = 0. That yields depthX = -10 - (-5) = -5 and depthY = -10 - 0 = -10, so
            // shifting A by -5 on X clears it.
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;

            return Temp.Vector2(depthX, depthY);
        }

        /// <summary>
        /// Returns the depth against the first overlapping rectangle in list order, not the deepest
        /// one; Vector2.Zero when nothing overlaps.
        /// </summary>
        public static Vector2 GetCollisionDepth(Entity entity, List<Rectangle> collisionRectangles)
        {
            Rectangle entityBounds = entity.bounds();
            foreach (Rectangle collisionRect in collisionRectangles)
            {
                Vector2 depth = GetIntersectionDepth(entityBounds, collisionRect);
                if (depth != Vector2.Zero)
                    return depth;
            }

            return Vector2.Zero;
        }


        /// <summary>
        /// X uses float division so odd widths give a half-pixel center; Y is rect.Bottom, i.e. Y +
        /// Height.
        /// </summary>
        public static Vector2 GetBottomCenter(Rectangle rect)
        {
            return Temp.Vector2(rect.X + rect.Width / 2f, rect.Bottom);
        }



        public static float TurnToFace(Vector2 position, Vector2 faceThis,
                                       float currentAngle, float turnSpeed)
        {
            // A zero, negative or non-finite turn returns the current angle unchanged.
            if (0f == turnSpeed)
                return currentAngle;

            if (Single.IsNaN(currentAngle) || Single.IsInfinity(currentAngle) || turnSpeed <= 0f)
            {
                return currentAngle;
            }

            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // What direction to go!
            float desiredAngle = (float)Math.Atan2(y, x);
            // Wrapping the difference makes the turn go the short way: current 3.0, desired -3.0
            // gives -6.0, wrapped to about 0.283, so it turns positively through Pi.
            float difference = WrapAngle(desiredAngle - currentAngle);

            // Limits each call to at most turnSpeed radians. Example: current 0, target straight
            // along +Y gives desired Pi/2, and with turnSpeed 0.1 the result is 0.1.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + difference);
        }

        // http://stackoverflow.com/questions/163436/generic-vector-unit-circle-angle-calculation-for-2d-3d-4d-vectors
        // for now only 2D is supported.
        public static float VectorToAngle( Vector2 vector )
        {
            // Atan2 returns a value in -Pi..Pi; a zero vector gives 0.
            return (float) Math.Atan2 (vector.Y, vector.X);
        }
        public static Vector2 AngleToVector( float angle )
        {
            // Produces a unit vector, so AngleToVector(VectorToAngle(v)) is v normalized.
            return Temp.Vector2 ( (float) Math.Cos( (double)angle), (float) Math.Sin((double)angle));
        }

        /// <summary>
        /// Gets the signed difference between 2 3D / 2D vectors
        /// </summary>
        /// <param name="DestVectorsRight">This has to be a vector that is at right angles to DestVector</param>
        public static double GetSignedAngleBetween2DVectors(Vector3 FromVector, Vector3 DestVector, Vector3 DestVectorsRight)
        {
            // Vector3 is a struct passed by value, so these Normalize calls change only local
            // copies, not the caller's vectors.
            FromVector.Normalize();
            DestVector.Normalize();
            DestVectorsRight.Normalize();

            float dot = Vector3.Dot(FromVector, DestVector);
            
            // HACK: for the SkyRandomizerGame, we just don't need too much accuracy here
            // without the clamp, the method occationally returns NAN
            dot = MathHelper.Clamp(dot, -1, 1);

            // Acos yields 0..Pi; the sign is applied below.
            var DeltaAngleAsRads = Math.Acos(dot);

            //this just gives a positive number so I need to make sure i have the correct sign
            float x = Vector3.Dot(FromVector, DestVectorsRight);
            // A negative projection onto the right vector means FromVector lies on the other side,
            // so the angle is negated.
            if (x < 0) { DeltaAngleAsRads *= -1; }
            return DeltaAngleAsRads; 
        }


        public static float UnsignedAngleBetweenTwoV2(Vector2 v1, Vector2 v2)
        {
            // http://xboxforums.create.msdn.com/forums/t/14938.aspx
            v1.Normalize ();
            v2.Normalize ();
            // Result lies in 0..Pi with no sign; unlike the 3D method there is no clamp before
            // Acos.
            double ang = (float)Math.Acos(Vector2.Dot(v1, v2));
            return (float)ang;
        }

        /// <summary>
        /// Wraps the angle into the range -Pi..Pi.
        /// </summary>
        public static float WrapAngle(float radians)
        {
            // Loops rather than using a modulo, so very large inputs take many iterations; exactly
            // -Pi or Pi is returned as is.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        public static Entity GetNearestIntersectingEntity(Vector2 lineFrom, Vector2 lineTo, List<Entity> entities)
        {
            if (entities.Count == 0)
                return null;

            // Collects hits in a fresh EntityManager so the GetNearest overload taking a manager
            // can be reused.
            EntityManager em = new EntityManager();
            Vector2 tmp;
            foreach (Entity e in entities)
            {
                // Only visible entities whose bounds' sides the segment crosses are kept; a
                // segment lying wholly inside a bounds rectangle crosses no side and does not
                // count.
                if (e.State.isVisibleToGame() && SpatialHelper.Intersects(lineFrom, lineTo, e.bounds(), out tmp))
                    em.Add(e);
            }

            if (em.Count == 0)
                return null;

            if (1 == em.Count)
                return em[0];

            // Nearest is measured from lineFrom to each entity's Position, not to the point where
            // the segment hits it.
            return GetNearest(lineFrom, em);
        }

        public static Rectangle GetNearestIntersectingRectangle(Vector2 lineFrom, Vector2 lineTo, List<Rectangle> rectangles)
        {
            if (rectangles.Count == 0)
                return Rectangle.Empty;

            List<Rectangle> rects = new List<Rectangle>();
            Vector2 tmp;
            foreach (Rectangle rect in rectangles)
                if (SpatialHelper.Intersects(lineFrom, lineTo, rect, out tmp))
                    rects.Add(rect);

            if (rects.Count == 0)
                return Rectangle.Empty;

            if (1 == rects.Count)
                return rects[0];

            // Nearest is judged by distance from lineFrom to each hit rectangle's center.
            return GetNearest(lineFrom, rects);
        }

        /// <summary>
        /// Do any of the lines (or any of the individual sides of the rectangle) intersect?
        /// </summary>
        public static bool Intersects(Vector2 lineFrom, Vector2 lineTo, Rectangle rect, out Vector2 intersection)
        {
            // Sides are tested top, right, bottom, left and evaluation stops at the first hit. The
            // intersection output is therefore the point on that side, not necessarily the hit
            // closest to lineFrom. When nothing hits, it holds Vector2.Zero from the last test.
            if (!Intersects(lineFrom, lineTo, 
                            Temp.Vector2(rect.X, rect.Y),
                            Temp.Vector2(rect.X + rect.Width, rect.Y), out intersection)
                && !Intersects(lineFrom, lineTo, 
                               Temp.Vector2(rect.X + rect.Width, rect.Y),
                               Temp.Vector2(rect.X + rect.Width, rect.Y + rect.Height), out intersection)
                && !Intersects(lineFrom, lineTo,
                               Temp.Vector2(rect.X, rect.Y + rect.Height),
                               Temp.Vector2(rect.X + rect.Width, rect.Y + rect.Height), out intersection)
                && !Intersects(lineFrom, lineTo,
                               Temp.Vector2(rect.X, rect.Y),
                               Temp.Vector2(rect.X, rect.Y + rect.Height), out intersection))
                return false;
            return true;
        }
        private static bool Intersects(Vector2 lineFrom, Vector2 lineTo, Vector2 b1, Vector2 b2, out Vector2 intersection)
        {
            intersection = Vector2.Zero;
            Vector2 v1 = lineTo - lineFrom;
            Vector2 v2 = b2 - b1;
            // 2D cross product of the two direction vectors; zero means parallel or collinear, and
            // both cases report no hit.
            float denominator = (v1.X * v2.Y) - (v1.Y * v2.X);
            if (denominator == 0)
                return false; // They are parallel

            Vector2 b1ToA1 = b1 - lineFrom;
            // t is the fraction along lineFrom..lineTo and s the fraction along b1..b2. Both
            // bounds are inclusive, so touching an endpoint counts. Example: line (0,0)-(10,0) and
            // side (5,-5)-(5,5) give denominator 100 and t = s = 0.5, so the hit is (5,0).
            float t = ((b1ToA1.X * v2.Y) - (b1ToA1.Y * v2.X)) / denominator;
            if (t < 0 || t > 1)
                return false; // Out of range

            float s = ((b1ToA1.X * v1.Y) - (b1ToA1.Y * v1.X)) / denominator;
            if (s < 0 || s > 1)
                return false; // Out of range

            intersection = lineFrom + t * v1; // Export the intersection t on the range of a
            return true;
        }


        /// <summary>
        /// Rounded to smaller if uneven.
        /// </summary>
        public static Point Center(Rectangle rect)
        {
            // Integer division truncates, so Rectangle(0,0,5,5) gives (2,2).
            return Temp.Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
        }










        public static bool IsOnScreen(Rectangle rect)
        {
            // Any overlap with the screen bounds counts, even a partly visible rectangle.
            return (Rectangle.Intersect(rect, Resolution.Bounds) != Rectangle.Empty);
        }
        public static bool IsOnScreen(int x, int y)
        {
            return Resolution.Bounds.Contains(x, y);
        }
        public static bool IsOnScreen(Vector2 pos)
        {
            // The casts truncate toward zero before the Contains test; XNA Contains includes the
            // left and top edges but excludes the right and bottom edges.
            return Resolution.Bounds.Contains((int)pos.X, (int)pos.Y);
        }
        public static bool IsOnScreen(Point pos)
        {
            return Resolution.Bounds.Contains(pos);
        }







        /// <summary>
        /// Spawn along either the left/right sides or top/bottom sides.  Not at the corners.
        /// Does not adjust position by the width/height of a sprite, so you need to do that yourself.
        /// </summary>
        public static Vector2 RandomPositionOutsideScreen(float offset)
        {
            // The first coin flip picks the left/right pair or the top/bottom pair, and the second
            // picks which side. The other coordinate is random along that edge, and offset pushes
            // the point outward past it.
            if (!GameBase.ptr.Rand.GetBool()) // choose left/right or top/bottom edge
                return Temp.Vector2(GameBase.ptr.Rand.GetBool() ? -offset : Resolution.Width + offset,
                                GameBase.ptr.Rand.GetInt(Resolution.Height));
            else
                return Temp.Vector2(GameBase.ptr.Rand.GetInt(Resolution.Width),
                                GameBase.ptr.Rand.GetBool() ? -offset : Resolution.Height + offset);
        }

        public static Vector2 RandomPositionInsideScreen(float offset)
        {
            Vector2 v = Temp.Vector2(GameBase.ptr.Rand.GetInt(Resolution.Width), GameBase.ptr.Rand.GetInt(Resolution.Height));

            if (v.X < offset)
                v.X = offset;
            // Clamps into offset..size-offset. If offset exceeds half the size the second clamp
            // wins: Width 100 and offset 60 take X = 10 up to 60, then down to 40.
            if (v.X > Resolution.Width - offset)
                v.X = Resolution.Width - offset;

            if (v.Y < offset)
                v.Y = offset;
            if (v.Y > Resolution.Height - offset)
                v.Y = Resolution.Height - offset;

            return v;
        }


        /// <summary>
        /// Rotate all 4 corners of the rectangle
        /// </summary>
        public static Polygon Rotated(Rectangle rect, Vector2 origin, float angleInRadians)
        {
            // Corners are added in the order top-left, top-right, bottom-right, bottom-left; with
            // a zero angle they are the unrotated corners.
            Polygon corners = new Polygon();
            Vector2 corner = new Vector2(rect.X, rect.Y);
            // Each corner rotates about its own pivot, offset from the corner by origin mirrored
            // toward the inside. With origin = (Width/2, Height/2) all four pivots land on the
            // rectangle's center, so the rectangle spins about its center.
            if (0f != angleInRadians)
                corner = SpatialHelper.Rotated(corner, corner + origin, angleInRadians);
            corners.Add(corner);

            corner.X = rect.X + rect.Width;
            corner.Y = rect.Y;
            if (0f != angleInRadians)
                corner = SpatialHelper.Rotated(corner, new Vector2(corner.X - origin.X, corner.Y + origin.Y), angleInRadians);
            corners.Add(corner);

            corner.X = rect.X + rect.Width;
            corner.Y = rect.Y + rect.Height;
            if (0f != angleInRadians)
                corner = SpatialHelper.Rotated(corner, new Vector2(corner.X - origin.X, corner.Y - origin.Y), angleInRadians);
            corners.Add(corner);

            corner.X = rect.X;
            corner.Y = rect.Y + rect.Height;
            if (0f != angleInRadians)
                corner = SpatialHelper.Rotated(corner, new Vector2(corner.X + origin.X, corner.Y - origin.Y), angleInRadians);
            corners.Add(corner);

            return corners;
        }




        /// <summary>
        /// This is around the Z-Axis, which we use for rotating 2D sprites
        /// </summary>
        public static Vector2 Rotated(Vector2 PointToRotate, Vector2 OriginOfRotation, float ThetaInRads)
        {
            Vector2 PointDist = PointToRotate - OriginOfRotation;
            // Standard rotation matrix; with Y pointing down on screen, a positive angle turns +X
            // toward +Y, e.g. (1,0) about (0,0) by Pi/2 becomes (0,1).
            Vector2 RotPointDist = Temp.Vector2(
                (float)(PointDist.X * System.Math.Cos(ThetaInRads) - PointDist.Y * System.Math.Sin(ThetaInRads)),
                (float)(PointDist.X * System.Math.Sin(ThetaInRads) + PointDist.Y * System.Math.Cos(ThetaInRads)));
            return (OriginOfRotation + RotPointDist);
        }


        /// <summary>
        /// Receive all 8 points *around* point p where gird p = {1,1}, thus surrounding grid =
        /// {{0,0}, {0,1}, {0,2},
        ///  {1,0}, {1,1}, {1,2},
        ///  {2,0}, {2,1}, {2,2}}
        /// </summary>
        public static void GetSurroundingEightPoints(int x1, int y1, List<Point> surround)
        {
            // Appends to surround without clearing it and without bounds checks, so coordinates
            // can be negative. Order runs column by column: all three y values for x-1, then for
            // x, then for x+1, skipping the center.
            for (int i = x1 - 1; i <= x1 + 1; i++)
                for (int j = y1 - 1; j <= y1 + 1; j++)
                    if (x1 != i || y1 != j)
                        surround.Add(new Point(i, j));
        }

        public static void GetSurroundingFourPoints(int x, int y, List<Point> surround)
        {
            // Appends left, right, up, down, again without clearing or bounds checks.
            surround.Add(new Point(x - 1, y));
            surround.Add(new Point(x + 1, y));
            surround.Add(new Point(x, y - 1));
            surround.Add(new Point(x, y + 1));
        }

        /// <summary>
        /// Must include parameter types.
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }

        /// <summary>
        /// Does not like null parameters.
        /// This method fills result with the grid points that are covered by a line between
        /// p0 and p1.
        /// </summary>
        public static void BresenhamLine(Point p0, Point p1, List<Point> result)
        {
            BresenhamLine(p0.X, p0.Y, p1.X, p1.Y, result);            
        }
        public static void BresenhamLine(int x0, int y0, int x1, int y1, List<Point> result)
        {
           
            // The list is cleared first, so it holds only this line's points afterwards.
            result.Clear();

            // For steep lines the axes are swapped so the loop steps along the longer axis and
            // leaves no gaps; points are swapped back when added.
            bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);

            if (steep)
            {
                Swap(ref x0, ref y0);
                Swap(ref x1, ref y1);
            }

            // Endpoints are swapped to run left to right, so the points may come out ordered from
            // p1 to p0.
            if (x0 > x1)
            {
                Swap(ref x0, ref x1);
                Swap(ref y0, ref y1);
            }

            int deltax = x1 - x0;
            int deltay = Math.Abs(y1 - y0);
            int error = 0;
            int ystep;
            int y = y0;
            if (y0 < y1) ystep = 1; else ystep = -1;
            for (int x = x0; x <= x1; x++)
            {
                if (steep)
                    result.Add(new Point(y, x));
                else
                    result.Add(new Point(x, y));
                
                error += deltay;
                // The error accumulates the minor-axis slope and y steps once it reaches half a
                // pixel. Example: (0,0)-(3,1) gives deltax 3 and deltay 1, producing (0,0), (1,0),
                // (2,1), (3,1). That is deltax+1 points; equal endpoints give one point.
                if (2 * error >= deltax)
                {
                    y += ystep;
                    error -= deltax;
                }
            }
        }

        /// <summary>
        /// No, zero on error.
        /// </summary>
        public static int StringToInt(string s)
        {
            // A null string throws on Length; an empty string returns 0.
            int totalDigits = s.Length;
            int i;
            int total = 0;
            int place;
            int digit = 0;
            bool neg = false;
            int start = 0;

            // Only a leading minus sign is recognised; a plus sign or a minus after spaces stops
            // parsing.
            if (totalDigits > 0 && s[0] == '-')
            {
                neg = true;
                start = 1;
            }

            for (i = start; i < totalDigits; i++)
            {
                // Spaces anywhere are skipped, so "1 2" parses as 12.
                if (s[i] == ' ') continue;

                // If character is not a digit, something is wrong!
                if (s[i] < '0' || s[i] > '9')
                    break;

                // Parsing stops at the first non-digit and returns the digits read so far: "12a3"
                // gives 12 and "abc" gives 0.
                digit = s[i] - '0';

                // When a minus sign was read, total is still 0 at the first digit, so multiplying
                // by 10 there has no effect.
                if (i > 0) total *= 10;
                total += digit;
            }

            if (neg)
                total = -1 * total;

            return total;
        }




        /// <summary>
        /// curPos is passed by ref and replaced with the eased value, so after the call it no
        /// longer holds the progress the caller passed in.
        /// </summary>
        public static void Interpolate(ref float varResult, float varA, float varB, ref float curPos, InterpolateType interpolateType)
        {

            switch (interpolateType)
            {
                case InterpolateType.InterpolateSmoothstep:
                case InterpolateType.InterpolateSmoothstepAsColor:
                    // Smoothstep: 0.25 becomes 0.0625 * 2.5 = 0.15625, and the ends 0 and 1 stay
                    // fixed.
                    curPos = curPos * curPos * (3 - 2 * curPos);
                    break;
                case InterpolateType.InterpolateEaseTo:
                    // Fast start, slow finish: 0.5 becomes 1 - 0.25 = 0.75.
                    curPos = 1 - (1 - curPos) * (1 - curPos);
                    break;
                case InterpolateType.InterpolateEaseFrom:
                    // Slow start, fast finish: 0.5 becomes 0.25.
                    curPos = curPos * curPos;
                    break;
                case InterpolateType.InterpolateLinear:
                case InterpolateType.InterpolateLinearAsColor:
                default:
                    break;
            }

            // curPos is not clamped, so values outside 0..1 extrapolate beyond varA or varB.
            varResult = varA + (varB - varA) * curPos;
        }

        /// <summary>
        /// Same easing and ref replacement of curPos as the float overload, applied to both
        /// components at once.
        /// </summary>
        public static void Interpolate(ref Vector2 varResult, Vector2 varA, Vector2 varB, ref float curPos, InterpolateType interpolateType)
        {
            
            switch (interpolateType)
            {
                case InterpolateType.InterpolateSmoothstep:
                case InterpolateType.InterpolateSmoothstepAsColor:
                    curPos = curPos * curPos * (3 - 2 * curPos);
                    break;
                case InterpolateType.InterpolateEaseTo:
                    curPos = 1 - (1 - curPos) * (1 - curPos);
                    break;
                case InterpolateType.InterpolateEaseFrom:
                    curPos = curPos * curPos;
                    break;
                case InterpolateType.InterpolateLinear:
                case InterpolateType.InterpolateLinearAsColor:
                default:
                    break;
            }

            varResult = varA + (varB - varA) * curPos;
        }
    }
}
