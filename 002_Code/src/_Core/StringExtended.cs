namespace _Core
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class StringExtended
    {
    #region Private Data

        public static SpriteFont debugFont = null;

        public static Color[] DrawStringColors = {
            Color.White,
            Color.Black,
            Color.Navy,
            Color.Red,
            Color.Green,
            Color.Brown,
            Color.Purple,
            Color.Orange,
            Color.Yellow,
            Color.Lime,
            Color.Teal,
            Color.Aqua,
            Color.Blue, 
            Color.Fuchsia,
            Color.Gray,
            Color.Silver
        };

        public const char colorChar = '~';
 
    #endregion

        /// <summary>
        /// Adds string formatting capability to the standard DrawString method.
        /// Run-time colour control: a tilde followed by a one or two digit number
        /// selects the colour at that index of DrawStringColors for the text that
        /// follows, e.g. "~3Red~0White". Parts without a colour are drawn in white.
        /// </summary>
        /// <param name="spriteBatch">Pass through from the caller.</param>
        /// <param name="str">String to display. See description.</param>
        /// <param name="xy">Pass through from caller.</param>
        /// <param name="font">Pass through from caller, font to draw string with.</param>
        /// <param name="scale">Pass through from caller, scale by which the drawing changes.</param>
        /// <param name="rotation">Pass through from caller, rotation of the drawn string</param>
        public static void DrawString(SpriteBatch spriteBatch, string str, Vector2 xy, SpriteFont font, float scale, float rotation)
        {
            // For each part of the string in DrawColors separated by parameters ~
            string[] str_pos = str.Split(new char[] { colorChar }, StringSplitOptions.RemoveEmptyEntries);

            int total_len = 0, color_index;

            Color color;

            // For all the separated pars of the string, including the first set regardless of '~'
            for (int i = 0; i < str_pos.Length; i++) 
            {
                 color = Color.White;

                // If there is more to this new pars than just a color identifier, and it is
                if ((i > 0 || str[0] == colorChar) && str_pos[i].Length > 2) 
                {
                    // Is it a number representing a color?
                    color_index = 0;

                    char c0 = str_pos[i][0];
                    char c1 = str_pos[i][1];

                    if (char.IsNumber(c0) && char.IsNumber(c1))
                    {
                        color_index = int.Parse("" + str_pos[i][0]) * 10 + int.Parse("" + str_pos[i][1]);
                        str_pos[i] = str_pos[i].Substring(2);
                    }
                    else if (char.IsNumber(c0) && !char.IsNumber(c1))
                    {   
                        color_index = int.Parse("" + str_pos[i][0]);
                        str_pos[i] = str_pos[i].Substring(1);
                    }

                    if (color_index < DrawStringColors.Length && color_index >= 0)
                    {
                        color = DrawStringColors[color_index];
                    }
                }

                Vector2 bounds = font.MeasureString(str_pos[i]);

                spriteBatch.DrawString(font, str_pos[i], xy + Temp.Vector2(total_len,0), color, rotation, Vector2.Zero, scale, SpriteEffects.None, 0);

                total_len += (int)bounds.X;
            }
        }
    }
}
