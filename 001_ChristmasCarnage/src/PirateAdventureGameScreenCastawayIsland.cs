/*
 * Builds the castaway island as a grid of location handlers, each of which sets a background, adds
 * descriptive text and offers choices that point to neighbouring handlers, so moving around is a
 * chain of handlers calling each other through AddChoice. The digits in each name act as
 * coordinates: the first rises going east and the second rises going south, so 53 links east to
 * 63, north to 52 and south to 54. Progress is kept in the shared actions collection, which
 * decides whether dig spots, the bracelet and the ghost ship map are still offered. The parrot,
 * bottle and castaway dialogues share previousRandomChoice, so none of them repeats the value that
 * was drawn last.
 */
using System;
using System.Linq;
using _Core;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.IO.Compression;

namespace _Game
{
    internal partial class PirateAdventureGameScreen : GameScreen
    {
        /// <summary>
        /// Dune square with one of the six dig spots, keyed by CastawayIslandDugForTreasture3. The
        /// dig choice appears only while that spot is undug and FoundSpade is held; once dug, the
        /// text mentions the hole instead.
        /// </summary>
        public void CastawayIsland53Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture3))
            {
                AddText("You are in the dunes of a desert island.");

                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    // Uses X because this square has no west exit, so the dig choice never shares
                    // a button with a movement choice.
                    AddChoice("Dig for treasure", Buttons.X, CastawayIsland53DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }

            // Buttons follow a compass layout across the island: X for west, B for east, Y for
            // north and A for south.
            AddChoice("Go east to beach", Buttons.B, CastawayIsland63Beach);
            AddChoice("Go north to beach", Buttons.Y, CastawayIsland52Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland54Desert);
        }

        /// <summary>
        /// Each dig finds nothing. It marks this spot as dug and takes the spade away, so one spade
        /// buys exactly one dig anywhere on the island.
        /// </summary>
        public void CastawayIsland53DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            // Without this flag, returning to the desert square would offer the dig again once the
            // player had another spade.
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture3);
            // Removing the spade hides the dig choice on every other dig square until FoundSpade
            // is added again.
            RemoveAction(PirateAdventureAction.FoundSpade);
            // Continue re-enters the square, which now takes the dug branch and shows the hole
            // text.
            AddChoice("Continue", Buttons.A, CastawayIsland53Desert);
        }

        /// <summary>
        /// The glint and the Examine choice show only when neither the bracelet has been found nor
        /// the Amazon mission flag is set. Either flag alone hides them.
        /// </summary>
        public void CastawayIsland63Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");

            if (!actions.Contains(PirateAdventureAction.FoundGoldenBracelet) && !actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionCompleted))
            {
                AddText("You are on the beach of a desert island. You see something glinting in the sand here.");

                // Y is free here because this beach has no north exit.
                AddChoice("Examine sand", Buttons.Y, CastawayIsland63BeachExamineSand);
            }
            else
            {
                AddText("You are on the beach of a desert island");
            }

            AddChoice("Go west", Buttons.X, CastawayIsland53Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland64Desert);
        }

        /// <summary>
        /// No UpdateBackground call here. This is reached only from the beach at 63, which has
        /// already set the beach background.
        /// </summary>
        public void CastawayIsland63BeachExamineSand(object sender, EventArgs args)
        {
            AddText("You find a golden bracelet buried in the sand. What a stroke of luck it was to find it!");
            // After this flag is added, Continue goes back to 63Beach, whose check now fails, so
            // the bracelet cannot be picked up twice.
            AddAction(PirateAdventureAction.FoundGoldenBracelet);

            AddChoice("Continue", Buttons.A, CastawayIsland63Beach);
        }

        /// <summary>
        /// Plain beach strip on the west coast, with only north and south links.
        /// </summary>
        public void CastawayIsland04Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");

            AddChoice("Go north along beach", Buttons.Y, CastawayIsland03Beach);
            AddChoice("Go south along beach", Buttons.A, CastawayIsland05Beach);
        }

        /// <summary>
        /// Dig spot keyed by CastawayIslandDugForTreasture5. It follows the same spade and flag
        /// rule as the other dig squares.
        /// </summary>
        public void CastawayIsland14Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture5))
            {
                AddText("You are in the dunes of a desert island.");

                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    // X is free because this square offers no west exit.
                    AddChoice("Dig for treasure", Buttons.X, CastawayIsland14DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }

            AddChoice("Go east", Buttons.B, CastawayIsland24Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland13Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland15Desert);
        }

        /// <summary>
        /// Marks spot 5 as dug and consumes the spade before returning to 14Desert.
        /// </summary>
        public void CastawayIsland14DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture5);
            RemoveAction(PirateAdventureAction.FoundSpade);

            AddChoice("Continue", Buttons.A, CastawayIsland14Desert);
        }

        /// <summary>
        /// Plain dune square with no flags and no north link.
        /// </summary>
        public void CastawayIsland24Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland14Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland34Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland25Desert);
        }

        /// <summary>
        /// Borders the oasis at 35, which lies one row south.
        /// </summary>
        public void CastawayIsland34Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island. You see an oasis to the south.");

            AddChoice("Go west", Buttons.X, CastawayIsland24Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland44Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland33Desert);
            AddChoice("Go south to oasis", Buttons.A, CastawayIsland35Oasis);
        }

        /// <summary>
        /// Dig spot keyed by CastawayIslandDugForTreasture4.
        /// </summary>
        public void CastawayIsland44Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture4))
            {
                AddText("You are in the dunes of a desert island.");

                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    // A is used here because this square has no south exit, so the dig choice
                    // takes the otherwise unused button.
                    AddChoice("Dig for treasure", Buttons.A, CastawayIsland44DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }

            AddChoice("Go west", Buttons.X, CastawayIsland34Desert);
            // The east link goes to 54Desert, and 54 links back west to 44.
            AddChoice("Go east", Buttons.B, CastawayIsland54Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland43Desert);
        }

        /// <summary>
        /// Marks spot 4 as dug and removes the spade, then goes back to 44Desert.
        /// </summary>
        public void CastawayIsland44DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture4);
            RemoveAction(PirateAdventureAction.FoundSpade);

            AddChoice("Continue", Buttons.A, CastawayIsland44Desert);
        }

        /// <summary>
        /// Has no east exit. 54's neighbours to the north and south are the dunes at 53 and 55.
        /// </summary>
        public void CastawayIsland54Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland44Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland53Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland55Desert);
        }

        /// <summary>
        /// Offers no west choice, though 54 lies at that coordinate.
        /// </summary>
        public void CastawayIsland64Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go east", Buttons.B, CastawayIsland74Desert);
            AddChoice("Go north to beach", Buttons.Y, CastawayIsland63Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland65Desert);
        }

        public void CastawayIsland74Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland64Desert);
            AddChoice("Go east to beach", Buttons.B, CastawayIsland84Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland75Desert);
        }

        /// <summary>
        /// East-coast beach linking back into the desert at 74 and south along the shore to 85.
        /// </summary>
        public void CastawayIsland84Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");

            AddChoice("Go west", Buttons.X, CastawayIsland74Desert);
            AddChoice("Go south to beach", Buttons.A, CastawayIsland85Beach);
        }

        /// <summary>
        /// Entry scene for the parrot beach. It puts character back to Max, replacing the parrot
        /// value that the talk handler sets, whenever the player leaves the conversation with
        /// "That's all".
        /// </summary>
        public void CastawayIsland05Beach(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;

            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island. There's a parrot sat on the branch of a tree here. It looks a bit mad ...");

            AddChoice("Speak to parrot", Buttons.X, CastawayIsland05BeachSpeakToParrot);
            AddChoice("Go east into desert", Buttons.B, CastawayIsland15Desert);
            AddChoice("Go north along beach", Buttons.Y, CastawayIsland04Beach);
            AddChoice("Go south along beach", Buttons.A, CastawayIsland06Beach);
        }

        /// <summary>
        /// Picks one of six parrot lines at random, never the same index as the previous draw
        /// stored in previousRandomChoice. That field is shared with the bottle and castaway
        /// dialogues. For example, if the castaway's last line was index 2, the parrot cannot open
        /// with index 2 either.
        /// </summary>
        public void CastawayIsland05BeachSpeakToParrot(object sender, EventArgs args)
        {
            // Sets the speaker before any text is added.
            character = PirateAdventureCharacter.CastawayIslandParrot;

            // The do-while loop draws again whenever the result equals the last stored choice, so
            // two taps of "Tell me more" never give the same line twice in a row.
            int n = -1;
            do
            {
                n = GameBase.ptr.Rand.GetInt(6);
            } while (n == previousRandomChoice);

            // Stores the draw so the next dialogue call, from any speaker, can exclude it.
            previousRandomChoice = n;

            switch (n)
            {
                case 0:
                    AddText("Chase me off he did! Chased me away from my own camp! The old fool! Squawk!");
                    break;
                case 1:
                    AddText("You think I'm mad? I'm not the one talking to a bird!");
                    break;
                case 2:
                    AddText("... gold ... lovely gold ... buried in the ground ... pieces of eight!");
                    break;
                case 3:
                    AddText("My lovely ship ... what happened to it? Where did it go? ");
                    break;
                case 4:
                    AddText("Are you going to drink that? Are you really going to drink that? Try the seawater instead, you old fool!");
                    break;
                // Default catches every value not matched by cases 0 to 4.
                default:
                    AddText("How many pantaloons did you say you could fit into that bag? Squawk!");
                    break;
            }

            // "That's all" leads back to the beach handler, which resets character. "Tell me more"
            // re-runs this method for another line.
            AddChoice("That's all, thanks", Buttons.X, CastawayIsland05Beach);
            AddChoice("Tell me more", Buttons.B, CastawayIsland05BeachSpeakToParrot);
        }

        /// <summary>
        /// Links west to the parrot beach, east to 25 and north to 14. There is no south choice.
        /// </summary>
        public void CastawayIsland15Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west to beach", Buttons.X, CastawayIsland05Beach);
            AddChoice("Go east", Buttons.B, CastawayIsland25Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland14Desert);
        }

        /// <summary>
        /// Borders the oasis at 35, which lies one column east.
        /// </summary>
        public void CastawayIsland25Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island. You see an oasis to the east.");

            AddChoice("Go west", Buttons.X, CastawayIsland15Desert);
            AddChoice("Go east to oasis", Buttons.B, CastawayIsland35Oasis);
            AddChoice("Go north", Buttons.Y, CastawayIsland24Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland26Desert);
        }

        /// <summary>
        /// Oasis at the centre of the island. It is the only square with its own background and has
        /// four exits into the surrounding dunes.
        /// </summary>
        public void CastawayIsland35Oasis(object sender, EventArgs args)
        {
            UpdateBackground("desert_oasis_2");
            AddText("You are at a beautiful oasis in the middle of the desert.");

            AddChoice("Go west into desert", Buttons.X, CastawayIsland25Desert);
            AddChoice("Go east into desert", Buttons.B, CastawayIsland45Desert);
            AddChoice("Go north into desert", Buttons.Y, CastawayIsland34Desert);
            AddChoice("Go south into desert", Buttons.A, CastawayIsland36Desert);
        }

        /// <summary>
        /// Borders the oasis to the west. It has no north exit.
        /// </summary>
        public void CastawayIsland45Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island. You see an oasis to the west.");

            AddChoice("Go west to oasis", Buttons.X, CastawayIsland35Oasis);
            AddChoice("Go east", Buttons.B, CastawayIsland55Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland46Desert);
        }

        /// <summary>
        /// Joins 45, 65 and 54. It has no south exit.
        /// </summary>
        public void CastawayIsland55Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland45Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland65Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland54Desert);
        }

        /// <summary>
        /// Leads south to 66, which reaches both southern beaches.
        /// </summary>
        public void CastawayIsland65Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland55Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland64Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland66Desert);
        }

        /// <summary>
        /// Dig spot keyed by CastawayIslandDugForTreasture8.
        /// </summary>
        public void CastawayIsland75Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture8))
            {
                AddText("You are in the dunes of a desert island.");

                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    // X is free because there is no west exit from this square.
                    AddChoice("Dig for treasure", Buttons.X, CastawayIsland75DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }

            AddChoice("Go east to beach", Buttons.B, CastawayIsland85Beach);
            AddChoice("Go north", Buttons.Y, CastawayIsland74Desert);
            AddChoice("Go south to beach", Buttons.A, CastawayIsland76Beach);
        }

        /// <summary>
        /// Marks spot 8 as dug and consumes the spade before returning to 75Desert.
        /// </summary>
        public void CastawayIsland75DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture8);
            RemoveAction(PirateAdventureAction.FoundSpade);

            AddChoice("Continue", Buttons.A, CastawayIsland75Desert);
        }

        /// <summary>
        /// Southern end of the east coast. It has no south or east exit.
        /// </summary>
        public void CastawayIsland85Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");

            AddChoice("Go west into desert", Buttons.X, CastawayIsland75Desert);
            AddChoice("Go north along beach", Buttons.Y, CastawayIsland84Beach);
        }

        /// <summary>
        /// South-west beach. From here the only way on is east into the dunes at 16 or back north
        /// to the parrot.
        /// </summary>
        public void CastawayIsland06Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");

            AddChoice("Go east into desert", Buttons.B, CastawayIsland16Desert);
            AddChoice("Go north along beach", Buttons.Y, CastawayIsland05Beach);
        }

        /// <summary>
        /// Dig spot keyed by CastawayIslandDugForTreasture6.
        /// </summary>
        public void CastawayIsland16Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture6))
            {
                AddText("You are in the dunes of a desert island.");

                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    // Y is free because this square has no north exit.
                    AddChoice("Dig for treasure", Buttons.Y, CastawayIsland16DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }

            AddChoice("Go west to beach", Buttons.X, CastawayIsland06Beach);
            AddChoice("Go east", Buttons.B, CastawayIsland26Desert);
            // South leads to the bottle beach at 17 rather than to a plain beach square.
            AddChoice("Go south to beach", Buttons.A, CastawayIsland17MessagesInBottles);
        }

        /// <summary>
        /// Marks spot 6 as dug and removes the spade, then re-enters 16Desert.
        /// </summary>
        public void CastawayIsland16DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture6);
            RemoveAction(PirateAdventureAction.FoundSpade);

            AddChoice("Continue", Buttons.A, CastawayIsland16Desert);
        }

        /// <summary>
        /// Its south exit reaches the castaway camp at 27.
        /// </summary>
        public void CastawayIsland26Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland16Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland36Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland25Desert);
            AddChoice("Go south towards camp", Buttons.A, CastawayIsland27CastawayCamp);
        }

        /// <summary>
        /// Borders the oasis, which lies one row north.
        /// </summary>
        public void CastawayIsland36Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island. You see an oasis to the north.");

            AddChoice("Go west", Buttons.X, CastawayIsland26Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland46Desert);
            AddChoice("Go north to oasis", Buttons.Y, CastawayIsland35Oasis);
            AddChoice("Go south", Buttons.A, CastawayIsland37Desert);
        }

        /// <summary>
        /// Four-way dune square. Its south link goes to 47Desert.
        /// </summary>
        public void CastawayIsland46Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland36Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland56Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland45Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland47Desert);
        }

        /// <summary>
        /// Dig spot keyed by CastawayIslandDugForTreasture7.
        /// </summary>
        public void CastawayIsland56Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture7))
            {
                AddText("You are in the dunes of a desert island.");

                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    // Y is free because no north exit is offered here.
                    AddChoice("Dig for treasure", Buttons.Y, CastawayIsland56DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }

            AddChoice("Go west", Buttons.X, CastawayIsland46Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland66Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland57Desert);
        }


        /// <summary>
        /// Marks spot 7 as dug and consumes the spade before returning to 56Desert.
        /// </summary>
        public void CastawayIsland56DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture7);
            RemoveAction(PirateAdventureAction.FoundSpade);

            AddChoice("Continue", Buttons.A, CastawayIsland56Desert);
        }

        /// <summary>
        /// Links east and south to the beaches at 76 and 67.
        /// </summary>
        public void CastawayIsland66Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");

            AddChoice("Go west", Buttons.X, CastawayIsland56Desert);
            AddChoice("Go east to beach", Buttons.B, CastawayIsland76Beach);
            AddChoice("Go north", Buttons.Y, CastawayIsland65Desert);
            AddChoice("Go south to beach", Buttons.A, CastawayIsland67Beach);
        }

        /// <summary>
        /// Beach with exits back into the desert only.
        /// </summary>
        public void CastawayIsland76Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");

            AddChoice("Go west into desert", Buttons.X, CastawayIsland66Desert);
            AddChoice("Go north into desert", Buttons.Y, CastawayIsland75Desert);
        }

        /// <summary>
        /// Bottle beach. Examining bottles is the route by which the ghost ship flag gets set.
        /// </summary>
        public void CastawayIsland17MessagesInBottles(object sender, EventArgs args)
        {
            UpdateBackground("beach_bottle");
            AddText("You are on the beach of a desert island. Lots of bottles are washed up against the beach here. They all seem to have messages in them ...");

            AddChoice("Go east to camp", Buttons.B, CastawayIsland27CastawayCamp);
            AddChoice("Go north into desert", Buttons.Y, CastawayIsland16Desert);
            // Offered on every visit, since bottles can be examined without limit.
            AddChoice("Examine bottles", Buttons.A, CastawayIsland17MessagesInBottlesExamineBottle);
        }

        /// <summary>
        /// Draws a bottle message different from the last shared random choice. Index 0 is the ship
        /// map, which adds GhostShipDiscovered.
        /// </summary>
        public void CastawayIsland17MessagesInBottlesExamineBottle(object sender, EventArgs args)
        {
            int n = -1;
            do
            {
                // Redraws until the result differs from previousRandomChoice, the same rule the
                // parrot and castaway use.
                n = GameBase.ptr.Rand.GetInt(6);                
            } while (n == previousRandomChoice);

            // After the map has been found, a draw of 0 is thrown away by calling this method
            // again and returning. The nested call adds the text and choices, so the current call
            // must not add them as well.
            if (n == 0 && actions.Contains(PirateAdventureAction.GhostShipDiscovered))
            {
                // previousRandomChoice is not updated before this call, so the retry still
                // excludes the old value and only rejects 0 again through this check.
                CastawayIsland17MessagesInBottlesExamineBottle(this, EventArgs.Empty);
                return;
            }
            
            // Stored only once a draw is accepted, so a rejected 0 never becomes the excluded
            // value.
            previousRandomChoice = n;

            switch (n)
            {
                case 0:
                    AddText("You look at the message, which appears to be a map showing the location of a ship in the ocean. Maybe you should head to see to see if you can find it?");
                    // Adding the flag is what stops case 0 being shown again, through the check
                    // above.
                    AddAction(PirateAdventureAction.GhostShipDiscovered);
                    break;
                case 1:
                    AddText("The note reads : \"I'll send an S.O.S. to the world, I hope that someone gets my ... message in a bottle\"");
                    break;
                case 2:
                    AddText("The note reads : \"This pesky parrot! I throw it overboard and it just flies straight back!\"");
                    break;
                case 3:
                    AddText("The note reads : \"I've been on this ship for months and still can't find the duty free ...\"");
                    break;
                case 4:
                    AddText("The note reads : \"This leaky ship feels so unsafe ... I wish they would hurry up and invent lifeboats\"");
                    break;
                default:
                    AddText("The note reads : \"Six months at sea with only men for company ... and I'm beginning to like it ...\"");
                    break;
            }

            // Y re-runs this method for another message, while A goes back to the beach scene.
            AddChoice("Examine another bottle", Buttons.Y, CastawayIsland17MessagesInBottlesExamineBottle);
            AddChoice("Continue", Buttons.A, CastawayIsland17MessagesInBottles);
        }

        /// <summary>
        /// Castaway camp. Entering it resets character to Max, so leaving the conversation clears
        /// the castaway speaker.
        /// </summary>
        public void CastawayIsland27CastawayCamp(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;

            UpdateBackground("beach_hut");
            AddText("You are at the beach. There is a camp of sorts here, including small building made of pieces of driftwood. A burning fire is in front of it and spears are propped against a tree, some of them with fish on them. There is a crazy man here, dressed in rags.");

            AddChoice("Go west along beach", Buttons.X, CastawayIsland17MessagesInBottles);
            AddChoice("Go east into desert", Buttons.B, CastawayIsland37Desert);
            AddChoice("Go north into desert", Buttons.Y, CastawayIsland26Desert);
            AddChoice("Speak to man", Buttons.A, CastawayIsland27CastawayCampSpeakToMan);            
        }

        /// <summary>
        /// Picks one of seven castaway lines at random with the same no-repeat rule, sharing
        /// previousRandomChoice with the parrot and the bottles.
        /// </summary>
        public void CastawayIsland27CastawayCampSpeakToMan(object sender, EventArgs args)
        {
            // Sets the speaker before the dialogue text is added.
            character = PirateAdventureCharacter.CastawayIslandCastaway;

            int n = -1;
            do
            {
                // Draws from seven values here, against six for the parrot and the bottles. Cases
                // 0 to 5 plus default cover the extra line.
                n = GameBase.ptr.Rand.GetInt(7);
            } while (n == previousRandomChoice);

            // Records the accepted draw for whichever dialogue runs next.
            previousRandomChoice = n;

            switch (n)
            {
                case 0:
                    AddText("My lovely ship ... my lovely ship ... whatever happened to it? I wrote down the location and put it in a bottle ...");
                    break;
                case 1:
                    AddText("How long have I been here? Well let me see ... 100 years? 10 minutes? 5 centuries? All of the above, and none!");
                    break;
                case 2:
                    AddText("Coconuts! Coconuts every day! I eat them and I think of them! Oh, for the touch of a woman!");
                    break;
                case 3:
                    AddText("I love my bird as much as the next man, but she drove me wild! I chased her off, I did!");
                    break;
                case 4:
                    AddText("Even sea water doesn't taste so bed when the only alternative is to drink your own ... well never mind ...");
                    break;
                case 5:
                    AddText("You're not the first pirate to pass this way! The other had a blond beard. Quite silly he looked as well ...");
                    break;
                // Default takes every value not matched by cases 0 to 5.
                default:
                    AddText("Treasure? Treasure you say? I know I left it somewhere on this island! Did you bring a spade?");
                    break;
            }

            // "That's all" returns to the camp handler, which resets character. "Tell me more"
            // re-runs this method.
            AddChoice("That's all, thanks", Buttons.X, CastawayIsland27CastawayCamp);
            AddChoice("Tell me more", Buttons.B, CastawayIsland27CastawayCampSpeakToMan);
        }        

        /// <summary>
        /// Dune square next to the camp. This is the only handler in this group that sets
        /// gameLocation, and its south exit leaves this grid for CastawayIslandStart.
        /// </summary>
        public void CastawayIsland37Desert(object sender, EventArgs args)
        {
            // Assigned before the choices are added, so the value is already in place whichever
            // exit is taken, including the south one to the ship.
            gameLocation = PirateAdventureLocation.Max;

            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island. There seems to be some kind of camp to the west.");

            AddChoice("Go west to camp", Buttons.X, CastawayIsland27CastawayCamp);
            AddChoice("Go east", Buttons.B, CastawayIsland47Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland36Desert);
            AddChoice("Go south towards ship", Buttons.A, CastawayIslandStart);
        }
    }
}
