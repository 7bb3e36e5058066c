/*
 * Wraps a single value of any type in a boxed object, read back through typed getters that cast
 * it, and changed through Add, Subtract and Clamp, which unbox, modify and store a new boxed
 * value. Read and Write use a two-line text form, an integer type code followed by the value, for
 * string, bool, float and int. Each typed operation assumes val already holds exactly that type; a
 * mismatch throws InvalidCastException, and unboxing a null val throws as well.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;

#endregion


namespace _Core
{
    /// <summary>
    /// Plain holder returned by Variant.GetTestContainer through a direct cast.
    /// </summary>
    public class TestContainer
    {
        public int val1;
        public bool bool2;

        public TestContainer() { }
    }

    /// <summary>
    /// This is the Variant class, which is used to store information of various values over various 
    /// data formats. The Variant class will store this data, while providing maximum usability to the 
    /// programmer, and allowing cross data compatibility with ease.
    /// </summary>
    public class Variant : IStorageUser
    {
        /// <summary>
        /// ContentSerializer lets the XNA content pipeline serialize val despite its private
        /// setter.
        /// </summary>
        [ContentSerializer]
        public object val { get; private set; }

        public TestContainer GetTestContainer()
        {
            return (TestContainer)val;
        }

        public bool GetBool()
        {
            return (bool)val;
        }

        public int GetInt()
        {
            // Unboxing needs the exact stored type: a Variant holding int 5 makes GetFloat throw
            // rather than return 5f.
            return (int)val;
        }

        public float GetFloat()
        {
            return (float)val;
        }

        public SpriteEffects GetSpriteEffects()
        {
            return (SpriteEffects)val;
        }

        public Point GetPoint()
        {
            return (Point)val;
        }

        public Vector2 GetVector2()
        {
            return (Vector2)val;
        }

        public Color GetColor()
        {
            return (Color)val;
        }

        public Rectangle GetRectangle()
        {
            return (Rectangle)val;
        }

        public string GetString()
        {
            return (string)val;
        }

        public void Set(object o)
        {
            val = o;
        }

        public void Add(int i)
        {
            // Works on an unboxed copy and stores it back, since a boxed value cannot be changed
            // in place; val must already hold an int.
            int valCopy = (int)val;
            valCopy += i;
            val = valCopy;
        }

        public void Add(float f)
        {
            float valCopy = (float)val;
            valCopy += f;
            val = valCopy;
        }

        public void Add(Vector2 vec2)
        {
            Vector2 valCopy = (Vector2)val;
            valCopy += vec2;
            val = valCopy;
        }

        /// <summary>
        /// Channels add as bytes and, in the default unchecked context, wrap around: R of 200 plus
        /// 100 gives 44, not 255.
        /// </summary>
        public void Add(Color color)
        {
            Color valCopy = (Color)val;
            valCopy.R += color.R;
            valCopy.G += color.G;
            valCopy.B += color.B;
            valCopy.A += color.A;
            val = valCopy;
        }

        public void Subtract(int i)
        {
            int valCopy = (int)val;
            valCopy -= i;
            val = valCopy;
        }

        public void Subtract(float f)
        {
            float valCopy = (float)val;
            valCopy -= f;
            val = valCopy;
        }

        public void Subtract(Vector2 vec2)
        {
            Vector2 valCopy = (Vector2)val;
            valCopy -= vec2;
            val = valCopy;
        }

        public void Subtract(Color color)
        {
            // Channel subtraction wraps the same way: 10 minus 20 gives 246.
            Color valCopy = (Color)val;
            valCopy.R -= color.R;
            valCopy.G -= color.G;
            valCopy.B -= color.B;
            valCopy.A -= color.A;
            val = valCopy;
        }

        /// <summary>
        /// Example: val 12 with Clamp(0, 10) becomes 10, and val -3 becomes 0; val must hold an
        /// int, and Set stores a boxed int.
        /// </summary>
        public void Clamp(int min, int max)
        {
            // clamp val between min and max
            if ((int)val < min)
                Set(min);
            else if ((int)val > max)
                Set(max);
        }

        public void Clamp(float min, float max)
        {
            // clamp val between min and max
            if ((float)val < min)
                Set(min);
            else if ((float)val > max)
                Set(max);
        }

        /// <summary>
        /// Compares exact runtime types, so int 3 and float 3f differ; throws if either value is
        /// null.
        /// </summary>
        public bool EqualsType(object o)
        {
            return (val.GetType() == o.GetType());
        }

        public bool EqualsType(Variant v)
        {
            return EqualsType(v.val);
        }

        public Variant() { }

        /// <summary>
        /// Takes rhs's stored object as is; a later Add or Subtract on either Variant replaces only
        /// that Variant's own val.
        /// </summary>
        public Variant(Variant rhs)
        {
            val = rhs.val;
        }

        public Variant(object _val)
        {
            val = _val;
        }

        /// <summary>
        /// Consumes two lines from reader, as Read does.
        /// </summary>
        public Variant(StreamReader reader)
        {
            Read(reader);
        }

        public override string ToString()
        {
            // Gives the full type name and the value, for example "System.Int32 : 5"; throws when
            // val is null.
            return val.GetType() + " : " + val.ToString();
        }

        public void Read(StreamReader reader)
        {
            // The first line must parse as an integer or Int32.Parse throws; the same holds for
            // the value line of bool, float and int.
            VariantType variantType = (VariantType)Int32.Parse(reader.ReadLine());

            switch (variantType)
            {
                case VariantType.STRING:
                    {
                        val = reader.ReadLine();
                        break;
                    }
                case VariantType.BOOL:
                    {
                        val = bool.Parse(reader.ReadLine());
                        break;
                    }
                case VariantType.FLOAT:
                    {
                        val = float.Parse(reader.ReadLine());
                        break;
                    }
                case VariantType.INT:
                    {
                        val = Int32.Parse(reader.ReadLine());
                        break;
                    }
                default:
                    {
                        // Unknown codes still consume the value line, so the reader stays aligned
                        // on the next two-line record, and val is left unchanged.
                        reader.ReadLine();
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the pair Read expects, testing the types in order; bool is written as True or
        /// False, which bool.Parse accepts.
        /// </summary>
        public void Write(StreamWriter writer)
        {
            if (val is string)
            {
                writer.WriteLine((int)VariantType.STRING);
                writer.WriteLine(GetString());
            }
            else if (val is float)
            {
                writer.WriteLine((int)VariantType.FLOAT);
                writer.WriteLine(GetFloat());
            }
            else if (val is int)
            {
                writer.WriteLine((int)VariantType.INT);
                writer.WriteLine(GetInt());
            }
            else if (val is bool)
            {
                writer.WriteLine((int)VariantType.BOOL);
                writer.WriteLine(GetBool());
            }
            else
            {
                // a type line that Read skips past, then one value line
                writer.WriteLine(-1);
                writer.WriteLine(val);
            }
        }
    }
}
