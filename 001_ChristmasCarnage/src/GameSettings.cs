/*
 * Static settings shared across the program: Main may replace the selected game from the command
 * line, and getGameFileName builds a name by appending an underscore and the number to gameName.
 */
namespace _Game
{
    public class GameSettings
    {
        public enum Game
        {
            DeadWar,
            HalloweenScream,
            PirateAdventure,
            ChristmasCarnage
        }

        public static Game game = Game.ChristmasCarnage;
        public static string gameName = "";
        public static int gameVersion = 0;
        public static int gameVersionMinor = 0;
        public static bool simulatedTrialMode = false;

        public static string getGameFileName( int i )
        {
            return gameName + "_" + i;
        }
    }
}
