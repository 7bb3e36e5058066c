using System;
using System.IO;
using _Core;

namespace _Game
{
    // store the high score for this game
    public class ChristmasCarnageStorage : IStorageUser
    {
        #region members
        public int highScore;
        public int unlockedArena;
        public bool done;
        #endregion

        // read
        public void Read(StreamReader reader)
        {
            // Read must consume lines in Write's order: high score, then unlocked arena. A missing
            // line (null) converts to 0; non-numeric text throws FormatException.
            string line = reader.ReadLine();
            highScore = Convert.ToInt32(line);

            line = reader.ReadLine();
            unlockedArena = Convert.ToInt32(line);

            // indicates EOT is handled correctly
            line = reader.ReadLine();
            done = true;
        }

        // write
        public void Write(StreamWriter writer)
        {
            writer.WriteLine(highScore);
            writer.WriteLine(unlockedArena);

            // indicates EOT is handled correctly
            done = true;
        }
    }
}
