/*
 * Text helpers. Wrap turns spaces into line breaks so lines stay near a width in characters.
 * MeasureString and SpriteFontSupportsString measure text safely with fonts that may lack some
 * characters.
 */
namespace _Core {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class StringHelper
    {
        /// <summary>
        /// Breaks at the first space past wrapLen characters after the last break, so lines can
        /// exceed wrapLen. For example, Wrap("aaa bbb ccc", 5) skips the space at 3 (3-0 is not
        /// over 5). At the space at 7 (over 5), it becomes "aaa bbb\nccc". The remainder "ccc" is
        /// shorter than 5, so it returns at once.
        /// </summary>
        public static string Wrap(string str, int wrapLen)
        {
            int index = 0, last_index = 0, lastwrap = 0;

            string new_str = str;

            do 
            {
                last_index = new_str.IndexOf('\n', index);

                // An existing newline within wrapLen of the last break starts a new line, so later
                // measuring counts from it.
                if (-1 != last_index && (last_index - lastwrap) < wrapLen) 
                {
                    // New line, start next line here
                    index = last_index;
                    lastwrap = last_index;
                }
                else 
                {
                    index = new_str.IndexOf(' ', index);
                    if (-1 == index) 
                    {
                        return new_str;
                    }

                    if ((index - lastwrap) > wrapLen) 
                    {
                        String part1 = new_str.Substring(0, index);

                        index++;

                        String part2 = new_str.Substring(index, new_str.Length - index);

                        new_str = part1 + "\n" + part2;

                        // The rest is already short enough, so no further break is looked for.
                        if (part2.Length < wrapLen)
                            return new_str;

                        lastwrap = index;
                    }
                }
                index++;

            } while (index < new_str.Length);

            return new_str;
        }

        /// <summary>
        /// A zero vector returned when the string cannot be measured.
        /// </summary>
        private static Vector2 m_temp_Vector2 = Vector2.Zero;

        public static Vector2 MeasureString(SpriteFont MyFont, string str) 
        {
            if (SpriteFontSupportsString(MyFont, str))
            {
                return MyFont.MeasureString(str);
            }

            // return something...
            return m_temp_Vector2;
        }

        /// <summary>
        /// Probes by measuring, since SpriteFont.MeasureString throws ArgumentException for a
        /// character the font cannot draw.
        /// </summary>
        public static bool SpriteFontSupportsString(SpriteFont MyFont, string str)
        {
            try
            {
                MyFont.MeasureString(str);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }
    }
}
