/*
 * Builds the rooms of a text adventure's castaway desert and Monster Island as event handlers on
 * the partial game screen. Each handler sets a background, adds narrative text and registers
 * choices, where each choice names a button and the next handler to run, so play moves between
 * rooms by chaining these methods. Progress lives in the shared actions collection: handlers test
 * it with Contains to pick which text and choices to show, and record events with AddAction and
 * RemoveAction, so an item found in one room unlocks a choice in another. Arrival from sea goes
 * through MonsterIslandStart, which blocks landing until the Kraken is driven off, and in most
 * moves the two-digit room suffix works as a grid position where going east raises the first digit
 * and going south raises the second.
 */
using System;
using System.Linq;
using _Core;

namespace _Game
{
    partial class PirateAdventureGameScreen
    {
        /// <summary>
        /// Desert cell of the castaway island, reached and left only through the choices below; it
        /// follows the same grid scheme, so 57 lies east and 46 lies north.
        /// </summary>
        public void CastawayIsland47Desert(Object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            AddText("You are in the dunes of a desert island.");

            // Each AddChoice pairs a label and a button with the handler to run when that choice
            // is picked; the handler is passed as a method group, so it must keep the (Object,
            // EventArgs) signature used throughout this file.
            AddChoice("Go west", WestButton, CastawayIsland37Desert);
            AddChoice("Go east", EastButton, CastawayIsland57Desert);
            AddChoice("Go north", NorthButton, CastawayIsland46Desert);
        }

        public void CastawayIsland57Desert(Object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");

            AddText("You are in the dunes of a desert island.");

            // Exits mirror those of room 47, so going east and then west returns to the same cell.
            AddChoice("Go west", WestButton, CastawayIsland47Desert);
            AddChoice("Go east", EastButton, CastawayIsland67Beach);
            AddChoice("Go north", NorthButton, CastawayIsland56Desert);
        }

        /// <summary>
        /// Beach at the east end of the desert row shown here, linking back west to 57 and on to
        /// 66.
        /// </summary>
        public void CastawayIsland67Beach(Object sender, EventArgs args)
        {
            UpdateBackground("beach1");

            AddText("You are on the beach of a desert island");

            AddChoice("Go west", WestButton, CastawayIsland57Desert);
            AddChoice("Go east", NorthButton, CastawayIsland66Desert);
        }

        /// <summary>
        /// Entry point from the ocean map and the return point from the beach and jungle rooms
        /// beside the landing. It has three outcomes: landed, Kraken fight, or turned back, chosen
        /// by the Kraken flag first and a stat test second.
        /// </summary>
        public void MonsterIslandStart(Object sender, EventArgs args)
        {
            // Once MonsterIslandScaredOffKraken is recorded this branch is always taken, so the
            // stat test below only matters before the Kraken has been beaten.
            if (actions.Contains(PirateAdventureAction.MonsterIslandScaredOffKraken))
            {
                UpdateBackground("beach4");

                // The three location fields are set together so that all of them name Monster
                // Island while the player is on the beach; the rooms 14, 23 and 34 overwrite
                // gameLocation again when walked into.
                gameLocation = PirateAdventureLocation.MonsterIsland;
                oceanMapLocation = PirateAdventureLocation.MonsterIsland;
                map = PirateAdventureMap.MonsterIsland;

                AddText("You are on the beach at the ominously-named \"Monster Island\". A dense jungle stretches away to the north, from which you can hear all kinds of animal noises, most of which are not very welcoming. Beaches lie to either side. You can see a volcano in the far distance.");

                AddChoice("Go west along beach", WestButton, MonsterIsland14Beach);
                AddChoice("Go east along beach", EastButton, MonsterIsland34Beach);
                AddChoice("Head north into jungle", NorthButton, MonsterIsland23Jungle);
                // Setting sail is the only choice in the landed branch that leaves the island.
                AddChoice("Return to ship and set sail!", SouthButton, OceanMap);
            }
            else
            {
                // The fight is offered only when playerStats[2] is at least 4; a value of 3, for
                // example, drops to the else branch and turns the ship back without any fight.
                if (playerStats[2] >= 4)
                {
                    UpdateBackground("kraken");

                    GameBase.ptr.AudioManager.PlaySound(krakenNearbySound);

                    // The visited flag is cleared when the fight appears and set again only in the
                    // turned-back branch, so it records that the last approach ended in retreat.
                    RemoveAction(PirateAdventureAction.MonsterIslandVisitedBefore);

                    AddText("You approach the island and a Kraken emerges from beneath the waves to attack you ...");

                    // None of the three responses sets the location fields; firing leads to the
                    // landing, capturing loops back into this method, and fleeing returns straight
                    // to the ocean map.
                    AddChoice("Fire at Kraken", WestButton, MonsterIslandFireAtKraken);
                    AddChoice("Capture Kraken", NorthButton, MonsterIslandCaptureKraken);
                    AddChoice("Flee", EastButton, MonsterIslandFleeKraken);
                }
                else
                {
                    UpdateBackground("kraken");

                    GameBase.ptr.AudioManager.PlaySound(krakenNearbySound);

                    // Here the location fields point at Monster Island even though the player
                    // never lands, while map is left as it was.
                    gameLocation = PirateAdventureLocation.MonsterIsland;
                    oceanMapLocation = PirateAdventureLocation.MonsterIsland;

                    AddAction(PirateAdventureAction.MonsterIslandVisitedBefore);

                    AddText("As you approach the island a large shape can be seen in the water moving towards your ship. Your bosun tells you it's the Kraken that guards the island. He tells you that only a ship of the size of a frigate or more will be able to stand up against the monster. You instruct your helmsman to turn back ...");

                    AddChoice("Continue", SouthButton, OceanMap);
                }
            }
        }

        /// <summary>
        /// Firing always succeeds: the flag is set with no test, so the Continue choice re-enters
        /// MonsterIslandStart and takes the landed branch from then on.
        /// </summary>
        public void MonsterIslandFireAtKraken(Object sender, EventArgs args)
        {
            UpdateBackground("kraken_flee");

            AddAction(PirateAdventureAction.MonsterIslandScaredOffKraken);

            AddText("You wheel the ship around and fire a broadside at the monster, which causes it to flee in panic leaving a trail of blood in its wake. The island is open to you at last ...");

            AddChoice("Continue", SouthButton, MonsterIslandStart);
        }

        public void MonsterIslandCaptureKraken(Object sender, EventArgs args)
        {
            AddText("You instruct your men to fire grappling hooks at the Kraken in an attempt to capture it, but not surprisingly this doesn't turn out very well. Were you thinking of catching it to keep it as a pet?");
            // Each capture attempt costs 3 crew and loops back to MonsterIslandStart; while the
            // stat test still passes the Kraken appears again, so two attempts cost 6 crew in
            // total.
            UpdatePlayerStats(PlayerStatType.Crew, -3);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddChoice("Continue", SouthButton, MonsterIslandStart);
        }

        /// <summary>
        /// Fleeing records nothing, so the next approach to the island runs the whole encounter
        /// again.
        /// </summary>
        public void MonsterIslandFleeKraken(Object sender, EventArgs args)
        {
            UpdateBackground("kraken");

            AddText("The Kraken still looks terrifying, you steer hard to port and flee the area ...");

            AddChoice("Continue", SouthButton, OceanMap);
        }

        /// <summary>
        /// West-edge scrubland cell, one of four rooms that each hold a mortis flower; its only
        /// exit leads east to 10.
        /// </summary>
        public void MonsterIsland00Scrubland(Object sender, EventArgs args)
        {
            UpdateBackground("scrub2");

            // The flower is given once, since FoundMortisFlower2 blocks a second pickup; once
            // PortSpiceCreateVoodooCharmMissionCompleted is recorded no flower appears here even
            // if this one was never taken.
            if (!actions.Contains(PirateAdventureAction.FoundMortisFlower2) && !actions.Contains(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundMortisFlower2);

                AddText("You are in an area of scrubland which ends abruptly at steep cliffs. You see a mortis flower growing here, which you decide to keep.");
            }
            else
            {
                AddText("You are in an area of scrubland which ends abruptly at steep cliffs.");
            }

            AddChoice("Go east", EastButton, MonsterIsland10Scrubland);
        }

        /// <summary>
        /// Room 10 has no east exit, so it is not joined directly to room 20 even though the two
        /// cells sit side by side.
        /// </summary>
        public void MonsterIsland10Scrubland(Object sender, EventArgs args)
        {
            UpdateBackground("scrub2");

            AddText("You are in an area of scrubland. The place is mercifully free of animals.");

            AddChoice("Go west", WestButton, MonsterIsland00Scrubland);
            AddChoice("Go south", SouthButton, MonsterIsland11Scrubland);
        }

        /// <summary>
        /// Room 20 is reached from 30, or from the boulder room to its south once the boulder is
        /// gone, since that room only offers north after it is destroyed.
        /// </summary>
        public void MonsterIsland20Scrubland(Object sender, EventArgs args)
        {
            UpdateBackground("scrub2");

            AddText("You are in scrubland which stretches away to the east and south. The place is mercifully free of animals.");

            AddChoice("Go east", EastButton, MonsterIsland30Scrubland);
            AddChoice("Go south", SouthButton, MonsterIsland21ScrublandBoulder);
        }

        public void MonsterIsland30Scrubland(Object sender, EventArgs args)
        {
            UpdateBackground("scrub2");

            AddText("You are in scrubland which stretches away to the west and south.");

            AddChoice("Go west", WestButton, MonsterIsland20Scrubland);
            AddChoice("Go south", SouthButton, MonsterIsland31ScrublandMermaid);
        }

        /// <summary>
        /// Volcano summit; the glinting object text and its Examine choice are shown only until the
        /// mirror piece is recorded as found.
        /// </summary>
        public void MonsterIsland40VolcanoSummit1(Object sender, EventArgs args)
        {
            UpdateBackground("volcano_rim_3");

            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceMonsterIsland))
            {
                AddText("You are at the summit of the volcano. Despite keeping a safe distance from the volcano rim, the heat is still intense.");
            }
            else
            {
                AddText("You are at the summit of the volcano. Despite keeping a safe distance from the volcano rim, the heat is still intense. There appears to be an object glinting in the light by the rim ...");

                // Examine uses NorthButton and Descend uses SouthButton, so the two choices on
                // this screen never share a button.
                AddChoice("Examine object", NorthButton, MonsterIsland40VolcanoSummit1GetMirrorPiece);
            }

            AddChoice("Descend volcano", SouthButton, MonsterIsland50VolcanoSummit2);
        }

        /// <summary>
        /// The flag is set before Continue redraws the summit, so the redraw shows the plain text
        /// and no Examine choice; the sound is played by name here rather than through a sound
        /// field.
        /// </summary>
        public void MonsterIsland40VolcanoSummit1GetMirrorPiece(Object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.FoundMirrorPieceMonsterIsland);

            GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");

            AddText("Although the heat is almost too intense to bear you manage to retrieve the object from the rim. It's a piece of the magical mirror!");

            AddChoice("Continue", SouthButton, MonsterIsland40VolcanoSummit1);
        }

        /// <summary>
        /// Middle of the volcano path, linking the summit at 40 with the base at 51; it can only be
        /// reached from 51 once the log bridge exists.
        /// </summary>
        public void MonsterIsland50VolcanoSummit2(Object sender, EventArgs args)
        {
            UpdateBackground("volcano1");

            AddText("You on the steep slopes of the volcano. It's getting rather hot now ...");

            AddChoice("Head up to summit", NorthButton, MonsterIsland40VolcanoSummit1);
            AddChoice("Descend volcano", SouthButton, MonsterIsland51Volcano);
        }

        /// <summary>
        /// Jungle edge with three states: monkeys fed, monkeys hungry with bananas in hand, and
        /// monkeys hungry without bananas.
        /// </summary>
        public void MonsterIsland01JungleMonkeys(Object sender, EventArgs args)
        {
            UpdateBackground("jungle1");

            if (actions.Contains(PirateAdventureAction.MonsterIslandGaveBananasToMonkeys))
            {
                AddText("You are at the edge of the dense jungle, which gradually gives way to scrubland to the east. There are lots of monkeys contentedly eating bananas.");

                AddChoice("Go east", EastButton, MonsterIsland11Scrubland);
            }
            else
            {
                AddText("You are at the edge of the dense jungle, which gradually gives way to scrubland to the east. There are lots of monkeys here. They seem quite agitated for some reason ...");

                // The east button always leads somewhere different by state: to feeding when
                // bananas are carried, to the attack scene when they are not, and to room 11 only
                // after the monkeys have been fed.
                if (actions.Contains(PirateAdventureAction.FoundBananas))
                {
                    AddChoice("Give bananas to monkeys", EastButton, MonsterIsland01JungleMonkeysGiveBananasToMonkeys);
                }
                else
                {
                    AddChoice("Go east", EastButton, MonsterIsland01JungleMonkeysAttack);
                }
            }

            // South to room 02 is offered in every state, so the player is never trapped here.
            AddChoice("Go south", SouthButton, MonsterIsland02Jungle);
        }

        /// <summary>
        /// The attack has no lasting effect: nothing is recorded or deducted, and Continue just
        /// redraws the monkey room.
        /// </summary>
        public void MonsterIsland01JungleMonkeysAttack(Object sender, EventArgs args)
        {
            AddText("As you and your crew begin proceeding on your way hundreds of monkeys leap from the trees and begin attacking you. You stagger back, humiliated. The monkeys appear to be crazed with hunger.");

            AddChoice("Continue", SouthButton, MonsterIsland01JungleMonkeys);
        }

        public void MonsterIsland01JungleMonkeysGiveBananasToMonkeys(Object sender, EventArgs args)
        {
            // Feeding is recorded before bananas are removed, so when Continue redraws the room it
            // takes the fed branch and offers the east exit.
            AddAction(PirateAdventureAction.MonsterIslandGaveBananasToMonkeys);

            // Removing FoundBananas consumes them, which also makes the banana grove at 54 offer
            // gathering again.
            RemoveAction(PirateAdventureAction.FoundBananas);

            AddText("You begin throwing your bananas around, much to the delight of the monkeys. They all jump out of the trees and gather up the food appreciatively.");

            AddChoice("Continue", SouthButton, MonsterIsland01JungleMonkeys);
        }

        /// <summary>
        /// Room 11 links the monkey room to the west with the northern scrubland; walking west from
        /// here into the monkeys is always allowed, only leaving them eastwards is gated.
        /// </summary>
        public void MonsterIsland11Scrubland(Object sender, EventArgs args)
        {
            UpdateBackground("scrub2");

            AddText("You are in an area of scrubland. It looks as though someone has been felling trees and reducing the size of the jungle on the island.");

            AddChoice("Go west into jungle", WestButton, MonsterIsland01JungleMonkeys);
            AddChoice("Go north along scrubland", NorthButton, MonsterIsland10Scrubland);
        }

        /// <summary>
        /// Boulder room with three states checked in order: destroyed, then gunpowder carried, then
        /// blocked; the destroyed check comes first so a later barrel never brings back the blow-up
        /// choice.
        /// </summary>
        public void MonsterIsland21ScrublandBoulder(Object sender, EventArgs args)
        {
            if (actions.Contains(PirateAdventureAction.MonsterIslandDestroyedBoulder))
            {
                UpdateBackground("scrub1");

                AddText("You are in an area of scrubland, just north of the jungle. There's are rock fragments all over the ground where you destroyed the boulder.");

                AddChoice("Go north along path", NorthButton, MonsterIsland20Scrubland);
            }
            else if (actions.Contains(PirateAdventureAction.FoundGunpowderBarrel))
            {
                UpdateBackground("boulder");

                AddText("You are in an area of scrubland, just north of the jungle. There's a huge boulder here blocking your way to the north. You will need to find a way past it ...");

                // Blowing up the boulder is the only northern choice before it is destroyed;
                // without gunpowder the room offers no way north at all.
                AddChoice("Blow up boulder", NorthButton, MonsterIsland21ScrublandBoulderBlowUp);
            }
            else
            {
                UpdateBackground("boulder");

                AddText("You are in an area of scrubland, just north of the jungle. There's a huge boulder here blocking your way to the north. You will need to find a way past it ...");
            }

            // South into the jungle is added after every branch, so it is always available.
            AddChoice("Go south into jungle", SouthButton, MonsterIsland22Jungle);
        }

        public void MonsterIsland21ScrublandBoulderBlowUp(Object sender, EventArgs args)
        {
            // Both flag changes happen before Continue redraws the room, so the redraw takes the
            // destroyed branch and opens the path north; the barrel is removed and cannot be used
            // again.
            AddAction(PirateAdventureAction.MonsterIslandDestroyedBoulder);

            RemoveAction(PirateAdventureAction.FoundGunpowderBarrel);

            GameBase.ptr.AudioManager.PlaySound(explosionSound);

            AddText("Boom! You feel a rush of dizzy excitement as the gunpowder barrel explodes to shatter the boulder. Isn't blowing stuff up just marvelous!?");

            AddChoice("Continue", SouthButton, MonsterIsland21ScrublandBoulder);
        }

        /// <summary>
        /// Lake room guarded by the mermaid until the pearl is handed over.
        /// </summary>
        public void MonsterIsland31ScrublandMermaid(Object sender, EventArgs args)
        {
            UpdateBackground("lake");

            // On entry character is set to PirateAdventureCharacter.Max, and the conversation sets
            // it to the mermaid, so returning here from the conversation resets it.
            character = PirateAdventureCharacter.Max;

            // Once the pearl mission is completed the east exit to 41 replaces the choice to speak
            // with the mermaid; before that east is not offered.
            if (actions.Contains(PirateAdventureAction.MonsterIslandGivePearlToMermaidMissionCompleted))
            {
                AddText("There is a lake here, with the volcano to the east.");

                AddChoice("Go east", EastButton, MonsterIsland41Volcano);
            }
            else
            {
                AddText("You are in a clearing. There is a lake here. A mermaid is splashing around in the lake ...");

                AddChoice("Speak to mermaid", SouthButton, MonsterIsland31ScrublandMermaidConverseStart);
            }

            // North back to 30 is offered in both states.
            AddChoice("Go north", NorthButton, MonsterIsland30Scrubland);
        }

        /// <summary>
        /// Conversation hub; the question answers return here with Ok, while Bye and handing over
        /// the pearl return to the lake room instead.
        /// </summary>
        public void MonsterIsland31ScrublandMermaidConverseStart(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.MonsterIslandMermaid;

            AddText("Hello there, big boy. I have been splashing around in this lake for quite a while and I'm getting rather bored. If you want to pass, you must offer me something to cheer me up.");

            AddChoice("What do you want?", WestButton, MonsterIsland31ScrublandMermaidConverseWhatDoYouWant);

            // The pearl offer is shown only while FoundGiantPearl is recorded, so it appears
            // without first asking what she wants.
            if (actions.Contains(PirateAdventureAction.FoundGiantPearl))
            {
                AddChoice("Here, have this giant pearl", EastButton, MonsterIsland31ScrublandMermaidConverseOfferPearl);
            }

            AddChoice("Why do you want something?", NorthButton, MonsterIsland31ScrublandMermaidConverseWhyDoYouWantSomething);
            AddChoice("Bye", SouthButton, MonsterIsland31ScrublandMermaidConverseBye);
        }

        public void MonsterIsland31ScrublandMermaidConverseWhyDoYouWantSomething(Object sender, EventArgs args)
        {
            AddText("Why do I want something? I am a girl, silly. I take pleasure in watching men run around doing my bidding ...");

            AddChoice("Ok", SouthButton, MonsterIsland31ScrublandMermaidConverseStart);
        }

        public void MonsterIsland31ScrublandMermaidConverseWhatDoYouWant(Object sender, EventArgs args)
        {
            // Asking what she wants is the only way the in-progress flag is set; no handler in
            // this file reads that flag, it is only removed when the pearl is given.
            AddAction(PirateAdventureAction.MonsterIslandGivePearlToMermaidMissionInProgress);

            AddText("You must bring me a treasure of the deep. I like to play with big things, if you get my meaning.");

            AddChoice("Ok", SouthButton, MonsterIsland31ScrublandMermaidConverseStart);
        }

        public void MonsterIsland31ScrublandMermaidConverseBye(Object sender, EventArgs args)
        {
            AddText("Suit yourself! But you can't pass unless you bring me what I want ...");

            AddChoice("Ok", SouthButton, MonsterIsland31ScrublandMermaid);
        }

        public void MonsterIsland31ScrublandMermaidConverseOfferPearl(Object sender, EventArgs args)
        {
            // Completion is recorded, the in-progress flag cleared and the pearl consumed before
            // Continue redraws the lake room, so that redraw shows the east exit.
            AddAction(PirateAdventureAction.MonsterIslandGivePearlToMermaidMissionCompleted);

            RemoveAction(PirateAdventureAction.MonsterIslandGivePearlToMermaidMissionInProgress);

            RemoveAction(PirateAdventureAction.FoundGiantPearl);

            AddText("Ooh this giant pearl looks lovely. I think you are lovely as well ... in a non-physical way. You may pass ...");

            AddChoice("Ok", SouthButton, MonsterIsland31ScrublandMermaid);
        }

        /// <summary>
        /// Volcano base between the lake and room 51; it holds another of the four mortis flowers.
        /// </summary>
        public void MonsterIsland41Volcano(Object sender, EventArgs args)
        {
            UpdateBackground("volcano1");

            // Same once-only rule as the other flower rooms, keyed on FoundMortisFlower4.
            if (!actions.Contains(PirateAdventureAction.FoundMortisFlower4) && !actions.Contains(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundMortisFlower4);

                AddText("You are at the base of the volcano. The ground is covered in a light covering of ash. You can feel the heat from the volcano from here. You see a mortis flower growing here, which you decide to keep.");
            }
            else
            {
                AddText("You are at the base of the volcano. The ground is covered in a light covering of ash. You can feel the heat from the volcano from here.");
            }

            AddChoice("Go west to lake", WestButton, MonsterIsland31ScrublandMermaid);
            AddChoice("Go east towards volcano", EastButton, MonsterIsland51Volcano);
        }

        /// <summary>
        /// Lava crossing with three states checked in order: tree already chopped, axe carried, or
        /// neither.
        /// </summary>
        public void MonsterIsland51Volcano(Object sender, EventArgs args)
        {
            UpdateBackground("volcano1");

            // After the tree is down, Ascend leads to 50; this is the only way up from the base.
            if (actions.Contains(PirateAdventureAction.MonsterIslandChoppedDownTree))
            {
                AddText("You are at the base of the volcano on Monster island. Lava meanders its way slowly but threateningly down the slope. There's a log crossing one of the lava flows, making a convenient bridge.");

                AddChoice("Ascend volcano", NorthButton, MonsterIsland50VolcanoSummit2);
            }
            else if (actions.Contains(PirateAdventureAction.FoundAxe))
            {
                AddText("You are at the base of the volcano on Monster island. Lava meanders its way slowly but threateningly down the slope. There's a single tall tree next to one of the lava flows.");

                AddChoice("Chop down tree", NorthButton, MonsterIsland51VolcanoChopTree);
            }
            else
            {
                AddText("You are at the base of the volcano on Monster island. Lava meanders its way slowly but threateningly down the slope. There's a single tall tree next to one of the lava flows.");

                // Without the axe, Ascend leads only to a refusal scene that returns here.
                AddChoice("Ascend volcano", NorthButton, MonsterIsland51VolcanoCannotPassLava);
            }

            AddChoice("Go west", WestButton, MonsterIsland41Volcano);
        }

        public void MonsterIsland51VolcanoChopTree(Object sender, EventArgs args)
        {
            UpdateBackground("volcano1");

            // The flag alone opens the bridge; Continue redraws room 51, which now takes its first
            // branch.
            AddAction(PirateAdventureAction.MonsterIslandChoppedDownTree);

            GameBase.ptr.AudioManager.PlaySound(treeFallDownSound);

            AddText("Using your trusty ax you make short work of the tree, which falls over the lava flow to make a bridge! How convenient, you never thought this kind of thing happened in real life.");

            AddChoice("Continue", SouthButton, MonsterIsland51Volcano);
        }

        public void MonsterIsland51VolcanoCannotPassLava(Object sender, EventArgs args)
        {
            AddText("Unfortunately you cannot pass the lava flow. If only there was a way across ...");

            AddChoice("Continue", SouthButton, MonsterIsland51Volcano);
        }

        /// <summary>
        /// Jungle cell linking room 12 to the east with the monkey room to the north.
        /// </summary>
        public void MonsterIsland02Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. You can hear the sound of monkeys coming from the north ...");

            AddChoice("Go east", EastButton, MonsterIsland12Jungle);
            AddChoice("Go north", NorthButton, MonsterIsland01JungleMonkeys);
        }

        public void MonsterIsland12Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            // Entering room 12 stores BattleEnemy.MonsterIsland1; nothing in this file reads
            // battleEnemy, and only room 42 here assigns it a different value.
            battleEnemy = BattleEnemy.MonsterIsland1;

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", WestButton, MonsterIsland02Jungle);
            AddChoice("Go east", EastButton, MonsterIsland22Jungle);
        }

        /// <summary>
        /// Four-way junction linking the west jungle, room 32, the boulder room to the north and
        /// the central jungle at 23.
        /// </summary>
        public void MonsterIsland22Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle, which starts petering out to the north.");

            AddChoice("Go west", WestButton, MonsterIsland12Jungle);
            AddChoice("Go east", EastButton, MonsterIsland32Jungle);
            AddChoice("Go north", NorthButton, MonsterIsland21ScrublandBoulder);
            AddChoice("Go south", SouthButton, MonsterIsland23Jungle);
        }

        /// <summary>
        /// Dead end whose only exit is back west to 22.
        /// </summary>
        public void MonsterIsland32Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", WestButton, MonsterIsland22Jungle);
        }

        /// <summary>
        /// Entering room 42 stores BattleEnemy.MonsterIsland2 in the same way room 12 stores
        /// MonsterIsland1.
        /// </summary>
        public void MonsterIsland42Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            battleEnemy = BattleEnemy.MonsterIsland2;

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", EastButton, MonsterIsland52Jungle);
            AddChoice("Go east", SouthButton, MonsterIsland43Jungle);
        }

        /// <summary>
        /// Room 52 links 42 with the flower room at 53 to the south.
        /// </summary>
        public void MonsterIsland52Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", WestButton, MonsterIsland42Jungle);
            AddChoice("Go south", SouthButton, MonsterIsland53Jungle);
        }

        /// <summary>
        /// Dead end at the west edge of the southern jungle row, holding the mortis flower keyed on
        /// FoundMortisFlower3.
        /// </summary>
        public void MonsterIsland03Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            if (!actions.Contains(PirateAdventureAction.FoundMortisFlower3) && !actions.Contains(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundMortisFlower3);

                AddText("You are in a dense jungle. You see a mortis flower growing here, which you decide to keep.");
            }
            else
            {
                AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");
            }

            AddChoice("Go east", EastButton, MonsterIsland13Jungle);
        }

        /// <summary>
        /// Passage between the flower room at 03 and the central jungle at 23.
        /// </summary>
        public void MonsterIsland13Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", WestButton, MonsterIsland03Jungle);
            AddChoice("Go east", EastButton, MonsterIsland23Jungle);
        }

        /// <summary>
        /// Central jungle just north of the landing beach; its south choice returns to
        /// MonsterIslandStart.
        /// </summary>
        public void MonsterIsland23Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            // Rooms next to the landing (23, 14 and 34) set gameLocation to
            // PirateAdventureLocation.Max, replacing the Monster Island value, and
            // MonsterIslandStart sets it back when the player returns to the beach.
            gameLocation = PirateAdventureLocation.Max;

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. You see the beach towards the south.");

            AddChoice("Go west", WestButton, MonsterIsland13Jungle);
            AddChoice("Go east", EastButton, MonsterIsland33Jungle);
            AddChoice("Go north", NorthButton, MonsterIsland22Jungle);
            AddChoice("Go south to beach", SouthButton, MonsterIslandStart);
        }

        /// <summary>
        /// Room 33 links 23 with 43, the start of the route north-east to 42.
        /// </summary>
        public void MonsterIsland33Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", WestButton, MonsterIsland23Jungle);
            AddChoice("Go east", EastButton, MonsterIsland43Jungle);
        }

        /// <summary>
        /// Room 43 turns north to 42; its only other exit is back west.
        /// </summary>
        public void MonsterIsland43Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west", WestButton, MonsterIsland33Jungle);
            AddChoice("Go north", NorthButton, MonsterIsland42Jungle);
        }

        /// <summary>
        /// Dead end reached only from 43, holding the mortis flower keyed on FoundMortisFlower1.
        /// </summary>
        public void MonsterIsland53Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            if (!actions.Contains(PirateAdventureAction.FoundMortisFlower1) && !actions.Contains(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundMortisFlower1);

                AddText("You are in a dense jungle. You see a mortis flower growing here, which you decide to keep.");
            }
            else
            {
                AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");
            }

            AddChoice("Go north", NorthButton, MonsterIsland43Jungle);
        }

        /// <summary>
        /// West beach, a dead end whose only exit is east back to the landing.
        /// </summary>
        public void MonsterIsland14Beach(Object sender, EventArgs args)
        {
            UpdateBackground("beach4");

            gameLocation = PirateAdventureLocation.Max;

            AddText("You are on a sandy beach. Your ship is moored to the east.");

            AddChoice("Go east towards ship", EastButton, MonsterIslandStart);
        }

        /// <summary>
        /// East beach linking the landing with the jungle path that leads to the banana grove.
        /// </summary>
        public void MonsterIsland34Beach(Object sender, EventArgs args)
        {
            UpdateBackground("beach4");

            gameLocation = PirateAdventureLocation.Max;

            AddText("You are on a sandy beach at the jungle's edge.");

            AddChoice("Go west toward ship", WestButton, MonsterIslandStart);
            AddChoice("Go east into jungle", EastButton, MonsterIsland44Jungle);
        }

        /// <summary>
        /// Room 44 is the only way between the east beach and the banana grove.
        /// </summary>
        public void MonsterIsland44Jungle(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. It's dark and humid, the sun barely breaking through the foliage above. There are animal noises all around ...");

            AddChoice("Go west to beach", WestButton, MonsterIsland34Beach);
            AddChoice("Go east", EastButton, MonsterIsland54JungleBananas);
        }

        /// <summary>
        /// Banana grove; gathering is the only way in this file to get FoundBananas, which the
        /// monkey room needs.
        /// </summary>
        public void MonsterIsland54JungleBananas(Object sender, EventArgs args)
        {
            UpdateBackground("jungle2");

            AddText("You are in a dense jungle. The soil must be different here, as there are a number of banana trees growing at the beaches edge.");

            AddChoice("Go west", WestButton, MonsterIsland44Jungle);

            // The gather choice is hidden while bananas are carried and reappears after feeding
            // the monkeys removes them, so at most one bunch is held at a time.
            if (!actions.Contains(PirateAdventureAction.FoundBananas))
            {
                AddChoice("Gather bananas", EastButton, MonsterIsland54JungleBananasGather);
            }
        }

        public void MonsterIsland54JungleBananasGather(Object sender, EventArgs args)
        {
            // Recording FoundBananas before Continue redraws the grove makes the redraw leave out
            // the gather choice.
            AddAction(PirateAdventureAction.FoundBananas);

            AddText("You and your crew gather up a sizable bunch of bananas? Maybe they would come in handy in the Isle of Amazonia?");

            AddChoice("Continue", SouthButton, MonsterIsland54JungleBananas);
        }
    }
}
