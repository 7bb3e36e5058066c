/*
 * Hands out scratch values. Each factory writes into one static field per type and returns it, and
 * since Point, Vector2 and Rectangle are structs, the caller receives a copy. TypePointer wraps
 * any value in a class so it can be shared by reference.
 */
using System;
using Microsoft.Xna.Framework; 
using System.Collections.Generic;

namespace _Core
{
  public class TypePointer<TYPE>
  {
    public TypePointer(TYPE _t)
    {
      t = _t;
    }

    public TYPE t { get; set; }
  }

  public class Temp
  {
    /// <summary>
    /// One static Point shared by all three Point overloads. Each call overwrites it.
    /// </summary>
    private static Point tempPoint;
    public static Point Point(Int32 x, Int32 y)
    {
      tempPoint.X = x;
      tempPoint.Y = y;
      return tempPoint;
    }
    public static Point Point(Point p)
    {
      tempPoint = p;
      return tempPoint;
    }
    public static Point Point()
    {
      tempPoint.X = 0;
      tempPoint.Y = 0;
      return tempPoint;
    }
    private static Vector2 tempVector2;
    public static Vector2 Vector2(Single x, Single y)
    {
      tempVector2.X = x;
      tempVector2.Y = y;
      return tempVector2;
    }
    public static Vector2 Vector2(Vector2 v)
    {
      tempVector2 = v;
      return tempVector2;
    }
    /// <summary>
    /// Goes through the two-argument overload, so it also resets tempVector2 to zero.
    /// </summary>
    public static Vector2 Vector2()
    {
      return Vector2(0, 0);
    }

    private static Rectangle tempRectangle;
    public static Rectangle Rectangle(Int32 x, Int32 y, Int32 Width, Int32 Height)
    {
      tempRectangle.X = x;
      tempRectangle.Y = y;
      tempRectangle.Width = Width;
      tempRectangle.Height = Height;
      return tempRectangle;
    }
    public static Rectangle Rectangle()
    {
      return Rectangle (0, 0, 0, 0);
    }

    /// <summary>
    /// Static lists shared by every user of Temp. Nothing in this class ever clears them.
    /// </summary>
    public static List<Entity> ListEntity = new List<Entity>();
    public static List<Line> ListLine = new List<Line>();
  }
}
