namespace _Core
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class VariantContainer : GenericContainer<string, Variant>, IStorageUser
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public VariantContainer()
            : base()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public VariantContainer(VariantContainer rhs)
            : base(rhs)
        {
        }

        /// <summary>
        /// Debug: Return a string.
        /// </summary>
        public override string ToString() 
        {
            string s = "Variants Count (" + dictionary.Count + ")\n";

            Dictionary<string, Variant>.Enumerator i = this.GetEnumerator();

            while (i.MoveNext()) 
            {
                s += ToString(i.Current.Key);
                s += "\n";
            }

            return s;
        }

        /// <summary>
        /// Return a string representation of a given object.
        /// </summary>
        private string ToString(VariantCommonNames name)
        {
            return ToString(name.ToString());
        }

        /// <summary>
        /// Return a string representation of a given object.
        /// </summary>
        private string ToString(string str)
        {
            return (str + " : " + Get(str).ToString());
        }

        /// <summary>
        /// Is a variant in this container?
        /// </summary>
        public bool ContainsKey(VariantCommonNames name)
        {
            return ContainsKey(name.ToString());
        }

        /// <summary>
        /// Override for ContainsKey.
        /// </summary>
        public override bool ContainsKey(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get variant of a given name.
        /// </summary>
        public Variant Get(VariantCommonNames name)
        {
            return Get(name.ToString());
        }

        /// <summary>
        /// Set variant of a given name.
        /// </summary>
        public Variant Set(VariantCommonNames name, Variant value)
        {
            return Set(name.ToString(), value);
        }

        /// <summary>
        /// Get a float of a given key.
        /// </summary>
        public float GetFloat(VariantCommonNames name)
        {
            return GetFloat(name.ToString());
        }

        /// <summary>
        /// Get a test container of a given key.
        /// </summary>
        public TestContainer GetTestContainer(string key)
        {
            return Get(key).GetTestContainer();
        }

        /// <summary>
        /// Get a float of a given key.
        /// </summary>
        public float GetFloat(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetFloat();
            }

            return 0.0f;
        }

        /// <summary>
        /// Get an int of a given key.
        /// </summary>
        public int GetInt(VariantCommonNames name)
        {
            return GetInt(name.ToString());
        }

        /// <summary>
        /// Get an int of a given key.
        /// </summary>
        public int GetInt(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetInt();
            }

            return 0;
        }

        /// <summary>
        /// Get a bool of a given key.
        /// </summary>
        public bool GetBool(VariantCommonNames name)
        {
            return GetBool(name.ToString());
        }

        /// <summary>
        /// Get a bool of a given key.
        /// </summary>
        public bool GetBool(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetBool();
            }

            return false;
        }

        /// <summary>
        /// Get sprite effects of a given key.
        /// </summary>
        public SpriteEffects GetSpriteEffects(VariantCommonNames name)
        {
            return GetSpriteEffects(name.ToString());
        }

        /// <summary>
        /// Get sprite effects of a given key.
        /// </summary>
        public SpriteEffects GetSpriteEffects(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetSpriteEffects();
            }

            return SpriteEffects.None;
        }

        /// <summary>
        /// Get a point of a given key.
        /// </summary>
        public Point GetPoint(VariantCommonNames name)
        {
            return GetPoint(name.ToString());
        }

        /// <summary>
        /// Get a point of a given key.
        /// </summary>
        public Point GetPoint(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetPoint();
            }

            return Point.Zero;
        }

        /// <summary>
        /// Get a vector2 of a given key.
        /// </summary>
        public Vector2 GetVector2(VariantCommonNames name)
        {
            return GetVector2(name.ToString());
        }

        /// <summary>
        /// Get a vector2 of a given key.
        /// </summary>
        public Vector2 GetVector2(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetVector2();
            }

            return Vector2.Zero;
        }

        /// <summary>
        /// Get a Color of a given name.
        /// </summary>
        public Color GetColor(VariantCommonNames name)
        {
            return GetColor(name.ToString());
        }

        /// <summary>
        /// Get a Color of a given key.
        /// </summary>
        public Color GetColor(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetColor();
            }

            return Color.White;
        }

        /// <summary>
        /// Get a rectangle of a given name.
        /// </summary>
        public Rectangle GetRectangle(VariantCommonNames name)
        {
            return GetRectangle(name.ToString());
        }

        /// <summary>
        /// Get a rectangle of a given name.
        /// </summary>
        public Rectangle GetRectangle(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetRectangle();
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Get a string of a given name.
        /// </summary>
        public string GetString(VariantCommonNames name)
        {
            return GetString(name.ToString());
        }

        /// <summary>
        /// Get a string of a given key.
        /// </summary>
        public string GetString(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                return Get(key).GetString();
            }

            return String.Empty;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if var already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, Point p)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(p));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if var already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, float f)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(f));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if var already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, int i)
        {
            if (!ContainsKey(name))
            {
                Set(name, new Variant(i));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if var already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, Vector2 v)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(v));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if var already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, Color color)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(color));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if var already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, Rectangle rect)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(rect));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if variant already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, string str)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(str));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if variant already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, bool b)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(b));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check a variant exists with a given name. It not default value of that variant type is added 
        /// </summary>
        /// <returns>true if variant already existed.</returns>
        public bool EnsureVariantExists(VariantCommonNames name, SpriteEffects s)
        {
            if (!ContainsKey(name)) 
            {
                Set(name, new Variant(s));
                return false;
            }

            return true;
        }

        /// <summary>
        /// IStorageUser.Read
        /// </summary>
        public void Read(StreamReader reader) 
        {
            Clear();

            int count = Int32.Parse(reader.ReadLine());

            for (int i = 0; i < count; i++) 
            {
                Set(reader.ReadLine(), new Variant(reader));
            }
        }

        /// <summary>
        /// IStorageUser.Write
        /// </summary>
        public void Write(StreamWriter writer) 
        {
            writer.WriteLine(dictionary.Count);

            Dictionary<string, Variant>.Enumerator i = dictionary.GetEnumerator();

            while (i.MoveNext()) 
            {
                writer.WriteLine(i.Current.Key);
                i.Current.Value.Write(writer);
            }
        }
    }
}
