/*
 * Runs one of four games, ChristmasCarnage by default unless the first command-line argument names
 * another Game value; the using block disposes the game once Run returns.
 */
using Microsoft.Xna.Framework;

namespace _Game
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Enum.Parse here is case-sensitive and throws on a name that is not a Game member, so
            // an unknown argument stops startup.
            if (args.Length > 0)
                GameSettings.game = (GameSettings.Game)System.Enum.Parse(typeof(GameSettings.Game), args[0]);

            // Every Game value has its own case, and each case creates and runs a different game
            // type.
            switch( GameSettings.game )
            {
                case GameSettings.Game.DeadWar:
                {
                    using( Game game = new DwGame() )
                    {
                        game.Run();
                    }
                }
                break;
                case GameSettings.Game.HalloweenScream:
                {
                    using( Game game = new HalloweenScreamGame() )
                    {
                        game.Run();
                    }
                }
                break;
                case GameSettings.Game.PirateAdventure:
                {
                    using( Game game = new PirateAdventureGame() )
                    {
                        game.Run();
                    }
                }
                break;

                case GameSettings.Game.ChristmasCarnage:
                {
                    using( Game game = new ChristmasCarnageMain() )
                    {
                        game.Run();
                    }
                }
                break;
            }
        }
    }
}
