/*
 * Saves and restores the adventure's progress as plain text with one value per line. Write emits
 * three count-prefixed integer lists, actions, player stats and battle strengths, followed by the
 * location and the difficulty. Read consumes lines in that same order, so the two methods must
 * change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Game {

    /// <summary>
    /// Both Read and Write set done to true when they finish.
    /// </summary>
    public class PirateAdventureStorage : _Core.IStorageUser {

        public List<PirateAdventureAction> actions = new List<PirateAdventureAction>();
        public List<int> playerStats = new List<int>();
        public List<int> battlesStrength = new List<int>();
        /// <summary>
        /// Until Read runs, the location defaults to PirateAdventureLocation.Max.
        /// </summary>
        public PirateAdventureLocation gameLocation = PirateAdventureLocation.Max;

        public bool done;
        public PirateAdventureDifficulty difficulty;

        public void Read(StreamReader reader) {
            actions.Clear();
            string line = reader.ReadLine();
            int count = Convert.ToInt32(line);
            while(count > 0) {
                count--;
                line = reader.ReadLine();
                actions.Add((PirateAdventureAction)Convert.ToInt32(line));
            }

            playerStats.Clear();
            line = reader.ReadLine();
            count = Convert.ToInt32(line);
            while(count > 0) {
                count--;
                line = reader.ReadLine();
                playerStats.Add(Convert.ToInt32(line));
            }

            battlesStrength.Clear();
            line = reader.ReadLine();
            count = Convert.ToInt32(line);
            while(count > 0) {
                count--;
                line = reader.ReadLine();
                battlesStrength.Add(Convert.ToInt32(line));
            }

            // The enum casts accept any integer the line holds, with no range check.
            line = reader.ReadLine();
            gameLocation = (PirateAdventureLocation)Convert.ToInt32(line);
            
            line = reader.ReadLine();
            difficulty = (PirateAdventureDifficulty)Convert.ToInt32(line);

            done = true;
        }

        /// <summary>
        /// Counts are written before their items, which is how Read knows how many lines belong to
        /// each list.
        /// </summary>
        public void Write(StreamWriter writer) {
            writer.WriteLine(actions.Count);
            foreach (PirateAdventureAction action in actions) {
                writer.WriteLine(((int)action));
            }
            writer.WriteLine(playerStats.Count);
            for(int i = 0; i < playerStats.Count; i++) {
                writer.WriteLine(playerStats[i]);
            }
            writer.WriteLine(battlesStrength.Count);
            for (int i = 0; i < battlesStrength.Count; i++) {
                writer.WriteLine(battlesStrength[i]);
            }
            writer.WriteLine(((int)gameLocation).ToString());
            
            writer.WriteLine((int)difficulty);

            done = true;
        }
    }
}
