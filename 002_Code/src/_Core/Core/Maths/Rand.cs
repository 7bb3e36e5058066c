/*
 * Wraps one System.Random, seeded when the Rand is created, for ints, floats, booleans and vectors
 * in given ranges.
 */
using System;
using Microsoft.Xna.Framework;

namespace _Core
{
    public class Rand
    {
        private Random random = new Random();

        /// <summary>
        /// Returns an int in [0, max).
        /// </summary>
        public int GetInt(int max)
        {
            return random.Next(max);
        }

        /// <summary>
        /// Returns an int in [min, max).
        /// </summary>
        public int GetInt(int min, int max)
        {
            return random.Next(min, max);
        }

        public float GetFloat(float max)
        {
            return (float)random.NextDouble() * max;
        }

        public float GetFloat(float min, float max)
        {
            // Returns a value from min up to, but not including, max; for example, min 2 and max 6
            // with a draw of 0.5 gives 4.
            return min + (float)random.NextDouble() * (max - min);
        }

        public bool GetBool()
        {
            // Each outcome has an even chance, since Next(2) returns 0 or 1.
            return 0 == random.Next(2);
        }

        public Vector2 GetVector2(Vector2 min, Vector2 max)
        {
            return new Vector2(GetFloat(min.X, max.X), GetFloat(min.Y, max.Y));
        }
    }
}
