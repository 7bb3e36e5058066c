/*
 * Turns the colour names used in variant data into XNA colours. "random" picks one of seven named
 * colours through the shared Rand, and any unmatched name, like any unlisted roll, yields white.
 */
using Microsoft.Xna.Framework;

namespace _Core
{
    public class ColorHelper
    {
		/// <summary>
		/// The comparison is exact and case-sensitive, so "Red" falls through to white.
		/// </summary>
		public static Color ColorFromString(string str)
		{
			if ("random" == str) {
				return RandomColor();
			}

			if ("dark_blue" == str) {
				return Color.DarkBlue;
			}

			if ("blue" == str) {
				return Color.Blue;
			}

			if ("yellow" == str) {
				return Color.Yellow;
			}

			if ("red" == str) {
				return Color.Red;
			}

			if ("green" == str) {
				return Color.Green;
			}

			return Color.White;
		}

		public static Color RandomColor()
		{
			// Results 0 to 6 map to seven colours in spectrum order; any other result falls to the
			// default and gives white.
			int c = GameBase.ptr.Rand.GetInt(8);

			switch (c)
			{
				case 0:
					return Color.Red;

				case 1:
					return Color.Orange;

				case 2:
					return Color.Yellow;

				case 3:
					return Color.Green;

				case 4:
					return Color.Blue;

				case 5:
					return Color.Indigo;

				case 6:
					return Color.Violet;

				default:
					return Color.White;
			}
		}
    }
}
