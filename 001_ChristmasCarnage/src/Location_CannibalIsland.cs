/*
 * Builds the cannibal island as a graph of rooms. Each public method is an EventHandler that sets
 * the scene with a background and description, then registers choices whose handlers are other
 * room methods, so control passes from room to room as the player picks. Every choice labelled
 * with a compass direction binds X to west, B to east, Y to north and A to south, and every
 * Continue choice uses A. Progress lives in the shared actions collection: AddAction records a
 * one-off event, and later rooms test actions.Contains to hide spent options or to swap which
 * handler a choice calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    partial class PirateAdventureGameScreen : GameScreen
    {

        /// <summary>
        /// Landing room and the island's only way back to sea. It is the one room here that writes
        /// oceanMapLocation and map, so both hold CannibalIsland when Set sail hands control to
        /// OceanMap.
        /// </summary>
        public void CannibalIslandStart(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.CannibalIsland;
            oceanMapLocation = PirateAdventureLocation.CannibalIsland;
            map = PirateAdventureMap.CannibalIsland;
            UpdateBackground("beach2");
            AddText("You are standing on the beach at the only landing point on cannibal island. Your ship is anchored safely nearby.");
            AddChoice("Set sail", Buttons.X, new EventHandler(OceanMap));
            AddChoice("Go east into jungle", Buttons.B, new EventHandler(CannibalIslandJungle1));
            AddChoice("Go north along beach", Buttons.Y, new EventHandler(CannibalIslandBeach2));
            AddChoice("Go south along beach", Buttons.A, new EventHandler(CannibalIslandBeach3));
        }

        public void CannibalIslandJungle1(object sender, EventArgs args)
        {
            // Jungle1, Jungle2, Beach2 and Beach3 overwrite gameLocation with
            // PirateAdventureLocation.Max, replacing the CannibalIsland value the landing set; the
            // rooms beyond them leave gameLocation untouched.
            gameLocation = PirateAdventureLocation.Max;
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go west to beach", Buttons.X, new EventHandler(CannibalIslandStart));
            AddChoice("Go north into jungle", Buttons.Y, new EventHandler(CannibalIslandJungle2));
        }

        /// <summary>
        /// Second step of the northern route Jungle1 → Jungle2 → Jungle3 → Jungle4, which meets the
        /// beach route at Jungle4.
        /// </summary>
        public void CannibalIslandJungle2(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go east into jungle", Buttons.B, new EventHandler(CannibalIslandJungle3));
            AddChoice("Go south into jungle", Buttons.A, new EventHandler(CannibalIslandJungle1));
        }

        /// <summary>
        /// Dead end: its single exit returns to the landing.
        /// </summary>
        public void CannibalIslandBeach2(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            UpdateBackground("beach6");
            AddText("You are on the beach. The sands stretch off to the south.");
            AddChoice("Go south along beach", Buttons.A, new EventHandler(CannibalIslandStart));
        }

        /// <summary>
        /// Start of the beach route Beach3 → Beach4 → Beach5 → Jungle4, an alternative way to reach
        /// the same jungle junction as the northern route.
        /// </summary>
        public void CannibalIslandBeach3(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            UpdateBackground("beach6");
            AddText("You are on the beach. The sands stretch off north and east.");
            AddChoice("Go east along beach", Buttons.B, new EventHandler(CannibalIslandBeach4));
            AddChoice("Go north along beach", Buttons.Y, new EventHandler(CannibalIslandStart));
        }

        public void CannibalIslandBeach4(object sender, EventArgs args)
        {
            UpdateBackground("beach6");
            AddText("You are on a wide expanse of golden beach, which stretches off to the west and east.");
            AddChoice("Go west along beach", Buttons.X, new EventHandler(CannibalIslandBeach3));
            AddChoice("Go east along beach", Buttons.B, new EventHandler(CannibalIslandBeach5));
        }

        /// <summary>
        /// The north exit is where the beach route joins the jungle at Jungle4.
        /// </summary>
        public void CannibalIslandBeach5(object sender, EventArgs args)
        {
            UpdateBackground("beach6");
            AddText("You are on the beach, which stretches off to the west. The sand gradually changes to jungle foliage to the north.");
            AddChoice("Go west along beach", Buttons.X, new EventHandler(CannibalIslandBeach4));
            AddChoice("Go north into jungle", Buttons.Y, new EventHandler(CannibalIslandJungle4));
        }

        public void CannibalIslandJungle3(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go west into jungle", Buttons.X, new EventHandler(CannibalIslandJungle2));
            AddChoice("Go south into jungle", Buttons.A, new EventHandler(CannibalIslandJungle4));
        }

        /// <summary>
        /// Junction where both routes from the landing meet; east leads on through Jungle6 to the
        /// first temple.
        /// </summary>
        public void CannibalIslandJungle4(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go east into jungle", Buttons.B, new EventHandler(CannibalIslandJungle6));
            AddChoice("Go north into jungle", Buttons.Y, new EventHandler(CannibalIslandJungle3));
            AddChoice("Go south to beach", Buttons.A, new EventHandler(CannibalIslandBeach5));
        }

        /// <summary>
        /// Last room before the first temple; its north exit is the only shown way into Temple1
        /// from the landing side.
        /// </summary>
        public void CannibalIslandJungle6(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go west into jungle", Buttons.X, new EventHandler(CannibalIslandJungle4));
            AddChoice("Go north to temple", Buttons.Y, new EventHandler(CannibalIslandTemple1));
        }

        /// <summary>
        /// Hub around the first temple: Examine opens the button room, east is the dead end
        /// Jungle7, north leads to Jungle8, the branch point for the quicksand and the village.
        /// </summary>
        public void CannibalIslandTemple1(object sender, EventArgs args)
        {
            UpdateBackground("temple2");
            AddText("You are in front of an old temple made of large stone blocks. It looks as though it was abandoned years ago and is overgrown with vines and plants.");
            AddChoice("Examine temple", Buttons.X, new EventHandler(CannibalIslandTemple1Examine));
            AddChoice("Go east into jungle", Buttons.B, new EventHandler(CannibalIslandJungle7));
            AddChoice("Go north into jungle", Buttons.Y, new EventHandler(CannibalIslandJungle8));
            AddChoice("Go south into jungle", Buttons.A, new EventHandler(CannibalIslandJungle6));
        }

        /// <summary>
        /// Rebuilds the button room from the three button flags each time it runs, so what is
        /// offered always reflects what has already been pushed.
        /// </summary>
        public void CannibalIslandTemple1Examine(object sender, EventArgs args)
        {
            UpdateBackground("temple2");
            // Only when all three flags are present is the room described as finished, with no
            // buttons offered.
            if (actions.Contains(PirateAdventureAction.CannibalIslandButton1Pushed) 
                && actions.Contains(PirateAdventureAction.CannibalIslandButton2Pushed) 
                && actions.Contains(PirateAdventureAction.CannibalIslandButton3Pushed))
            {
                AddText("You're in a room with 3 stone buttons. They are in front of a stone wall with slits in it. All the buttons have been pressed.");
            }
            else
            {
                AddText("Looking through the temple you find a room with 3 stone buttons. They are in front of a stone wall with slits in it.");
                // Each button is offered only while its own flag is unset. For example, after the
                // left button has been pushed, this lists right (B) and middle (Y) plus Continue.
                // The left-to-right labels map to X, B and Y.
                if (!actions.Contains(PirateAdventureAction.CannibalIslandButton1Pushed))
                {
                    AddChoice("Push button on left", Buttons.X, new EventHandler(CannibalIslandTemple1ExaminePushButton1));
                }
                if (!actions.Contains(PirateAdventureAction.CannibalIslandButton2Pushed))
                {
                    AddChoice("Push button on right", Buttons.B, new EventHandler(CannibalIslandTemple1ExaminePushButton2));
                }
                if (!actions.Contains(PirateAdventureAction.CannibalIslandButton3Pushed))
                {
                    AddChoice("Push button in middle", Buttons.Y, new EventHandler(CannibalIslandTemple1ExaminePushButton3));
                }
            }
            // Added in both branches, so the room can always be left, even when no button remains.
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple1));
        }

        /// <summary>
        /// Left button. The flag is recorded first, so Examine stops listing this button and the
        /// crew loss cannot be triggered again from there. UpdatePlayerStats gets a delta of -1
        /// crew, and the scream sound plays.
        /// </summary>
        public void CannibalIslandTemple1ExaminePushButton1(object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.CannibalIslandButton1Pushed);
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("You push the button and a poison dart shoots out of the hole in front of you, killing one of your crew!");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple1Examine));
        }

        /// <summary>
        /// Right button, the only rewarding one. Its gold amount comes from GetRandomGoldReward,
        /// and because the flag is recorded, it pays out once.
        /// </summary>
        public void CannibalIslandTemple1ExaminePushButton2(object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.CannibalIslandButton2Pushed);
            UpdatePlayerStats(PlayerStatType.Gold, GetRandomGoldReward());
            AddText("You push the button and hear a click from somewhere in the wall. After some searching you find that one of the blocks can be removed, revealing a hoard of gold!");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple1Examine));
        }

        /// <summary>
        /// Middle button, with the same penalty as the left one: its flag is recorded, one crew is
        /// lost and the scream plays.
        /// </summary>
        public void CannibalIslandTemple1ExaminePushButton3(object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.CannibalIslandButton3Pushed);
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("You push the button and a poison dart shoots out of the hole in front of you, killing one of your crew!");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple1Examine));
        }

        /// <summary>
        /// Dead end whose only exit returns to the first temple.
        /// </summary>
        public void CannibalIslandJungle7(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle.");
            AddChoice("Go west into jungle", Buttons.X, new EventHandler(CannibalIslandTemple1));
        }

        /// <summary>
        /// Branch point: west leads through Jungle9 and Jungle10 to the village, and north leads to
        /// the quicksand.
        /// </summary>
        public void CannibalIslandJungle8(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight. The trees give way to what appears to be quicksand to the north");
            AddChoice("Go west into jungle", Buttons.X, new EventHandler(CannibalIslandJungle9));
            // Both branches register the same label on Y, so the player sees an identical choice
            // either way. Only the handler differs: with the quicksand map flag it enters
            // Quicksand1, and without it, the refusal room.
            if (actions.Contains(PirateAdventureAction.FoundMapThroughQuicksand))
            {
                AddChoice("Go north towards quicksand", Buttons.Y, new EventHandler(CannibalIslandQuicksand1));
            }
            else
            {
                AddChoice("Go north towards quicksand", Buttons.Y, new EventHandler(CannibalIslandQuicksand1Fail));
            }
            AddChoice("Go south towards temple", Buttons.A, new EventHandler(CannibalIslandTemple1));
        }

        /// <summary>
        /// Changes no state and sends the player back to Jungle8. Jungle8 re-checks the flag on
        /// every visit, so the way opens as soon as the hut search sets it.
        /// </summary>
        public void CannibalIslandQuicksand1Fail(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You would have to be insane to head through an area of quicksand without a way of knowing where not to tread!");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandJungle8));
        }

        public void CannibalIslandJungle9(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go east into jungle", Buttons.B, new EventHandler(CannibalIslandJungle8));
            AddChoice("Go north into jungle", Buttons.Y, new EventHandler(CannibalIslandJungle10));
        }

        /// <summary>
        /// Last jungle room before the village; north leads into the clearing.
        /// </summary>
        public void CannibalIslandJungle10(object sender, EventArgs args)
        {
            UpdateBackground("jungle1");
            AddText("You are in dense jungle. The foliage is so thick it is blocking most of the sunlight.");
            AddChoice("Go north to cannibal village", Buttons.Y, new EventHandler(CannibalIslandVillage1));
            AddChoice("Go south into jungle", Buttons.A, new EventHandler(CannibalIslandJungle9));
        }

        /// <summary>
        /// Assigns battleEnemy on every entry into the clearing; this method only sets the value
        /// and starts nothing itself.
        /// </summary>
        public void CannibalIslandVillage1(object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.CannibalIslandCannibals1;
            UpdateBackground("straw_huts_3");
            AddText("You are in a clearing in the jungle. There are many bamboo huts around here. Ominously there are also what appear to be human skulls on top of bamboo spikes.");
            AddChoice("Go north to village", Buttons.Y, new EventHandler(CannibalIslandVillage2));
            AddChoice("Go south into jungle", Buttons.A, new EventHandler(CannibalIslandJungle10));
        }

        /// <summary>
        /// Village hub: west leads toward the swamp, and the hut search is where the quicksand map
        /// is obtained.
        /// </summary>
        public void CannibalIslandVillage2(object sender, EventArgs args)
        {
            UpdateBackground("straw_huts_1");
            AddText("You are in a village which consists of huts made of bamboo and straw, all made from the surrounding jungle. There is a large ceramic cooking pot here. It's huge; 6 foot tall and at least as wide. There are burnt embers underneath.");
            AddChoice("Go west through village", Buttons.X, new EventHandler(CannibalIslandVillage3));
            AddChoice("Search huts", Buttons.B, new EventHandler(CannibalIslandVillage2SearchHuts));
            AddChoice("Examine pot", Buttons.Y, new EventHandler(CannibalIslandVillage2ExaminePot));
            AddChoice("Go south to village entrance", Buttons.A, new EventHandler(CannibalIslandVillage1));
        }

        /// <summary>
        /// Flavour text only: it changes no state and returns to Village2.
        /// </summary>
        public void CannibalIslandVillage2ExaminePot(object sender, EventArgs args)
        {
            AddText("Looking inside the pot you can see the villagers live entirely on a diet of protein. You wonder how many former crew mates have ended up as somebody's dinner ...");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandVillage2));
        }

        /// <summary>
        /// The only place shown that sets FoundMapThroughQuicksand, which is what opens the
        /// quicksand in Jungle8.
        /// </summary>
        public void CannibalIslandVillage2SearchHuts(object sender, EventArgs args)
        {
            // The first search records the flag and reports the map; every later search finds the
            // flag already present and reports nothing.
            if (actions.Contains(PirateAdventureAction.FoundMapThroughQuicksand))
            {
                AddText("You search the huts but find nothing of interest.");
            }
            else
            {
                AddAction(PirateAdventureAction.FoundMapThroughQuicksand);
                AddText("You search the huts to find what appears to be a map showing a route through the quicksand on the island.");
            }
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandVillage2));
        }

        /// <summary>
        /// Gateway to the swamp, guarded by the diving suit flag in the same way Jungle8 guards the
        /// quicksand.
        /// </summary>
        public void CannibalIslandVillage3(object sender, EventArgs args)
        {
            UpdateBackground("straw_huts_1");
            AddText("You are in an area with bamboo huts. To the north is swampland, the smell is very pungent.");
            AddChoice("Go east to village", Buttons.B, new EventHandler(CannibalIslandVillage2));
            // The same label and button are registered in both branches; the flag only decides
            // whether the choice leads into the swamp or to the refusal room.
            if (actions.Contains(PirateAdventureAction.FoundDivingSuit))
            {
                AddChoice("Go north towards swamp", Buttons.Y, new EventHandler(CannibalIslandVillage3EnterSwampSuccess));
            }
            else
            {
                AddChoice("Go north towards swamp", Buttons.Y, new EventHandler(CannibalIslandVillage3EnterSwampFail));
            }
        }

        /// <summary>
        /// The only entry into the swamp; Continue moves on to Swamp1, whose south exit comes back
        /// to Village3.
        /// </summary>
        public void CannibalIslandVillage3EnterSwampSuccess(object sender, EventArgs args)
        {
            UpdateBackground("swamp2");
            AddText("Using the diving suit you found earlier you are able to navigate the swamp.");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandSwamp1));
        }

        /// <summary>
        /// Changes no state and returns to Village3, which re-checks the flag on the next visit.
        /// </summary>
        public void CannibalIslandVillage3EnterSwampFail(object sender, EventArgs args)
        {
            UpdateBackground("straw_huts_1");
            AddText("You begin moving forward but the fumes from the swamp are so strong you almost faint and have to fall back. That way is impassable until you have some way of dealing with the fumes.");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandVillage3));
        }

        /// <summary>
        /// First room of the chain Swamp1 → Swamp2 → Swamp3 → Temple3.
        /// </summary>
        public void CannibalIslandSwamp1(object sender, EventArgs args)
        {
            UpdateBackground("swamp2");
            AddText("You are in an area of swampland. The ground has given way to foul smelling organic matter which seems to have little insects living in it.");
            AddChoice("Go east towards swamp", Buttons.B, new EventHandler(CannibalIslandSwamp2));
            AddChoice("Go south towards village", Buttons.A, new EventHandler(CannibalIslandVillage3));
        }

        public void CannibalIslandSwamp2(object sender, EventArgs args)
        {
            UpdateBackground("swamp2");
            AddText("You are in an area of swampland which goes off to the north and west.");
            AddChoice("Go west towards swamp", Buttons.X, new EventHandler(CannibalIslandSwamp1));
            AddChoice("Go north towards swamp", Buttons.Y, new EventHandler(CannibalIslandSwamp3));
        }

        public void CannibalIslandSwamp3(object sender, EventArgs args)
        {
            UpdateBackground("swamp2");
            AddText("You are in a swamp which goes off to the south. To the west is what appears to be a large stone building.");
            AddChoice("Go west towards temple", Buttons.X, new EventHandler(CannibalIslandTemple3));
            AddChoice("Go south towards swamp", Buttons.A, new EventHandler(CannibalIslandSwamp2));
        }

        /// <summary>
        /// Third temple, reached only through the swamp chain.
        /// </summary>
        public void CannibalIslandTemple3(object sender, EventArgs args)
        {
            UpdateBackground("temple2");
            AddText("You are in front of a temple. It's completely overgrown with trees and plants.");
            AddChoice("Go east towards swamp", Buttons.B, new EventHandler(CannibalIslandSwamp3));
            // Until the mirror piece flag is set, Examine calls the success handler; after that,
            // the same choice calls the empty-altar handler.
            if (!actions.Contains(PirateAdventureAction.FoundMirrorPieceCannibalIsland))
            {
                AddChoice("Examine temple", Buttons.A, new EventHandler(CannibalIslandTemple3ExploreSuccess));
            }
            else
            {
                AddChoice("Examine temple", Buttons.A, new EventHandler(CannibalIslandTemple3ExploreFail));
            }
        }

        /// <summary>
        /// Records the flag before anything else, so the Continue back to Temple3 already routes
        /// Examine to the empty-altar version and the piece can be found only once. The chord is
        /// played by asset name rather than through a sound field.
        /// </summary>
        public void CannibalIslandTemple3ExploreSuccess(object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.FoundMirrorPieceCannibalIsland);
            AddText("The temple consists of a set of steps leading up to what looks like a sacrificial altar. On the alter you find a magical mirror piece!");
            GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple3));
        }



        /// <summary>
        /// Reached only after the mirror piece has been taken; it changes no state.
        /// </summary>
        public void CannibalIslandTemple3ExploreFail(object sender, EventArgs args)
        {
            AddText("The temple consists of a set of steps leading up to what looks like a sacrificial altar. There's nothing of interest here.");
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple3));
        }

        /// <summary>
        /// Entered only from Jungle8 once the map flag is set. The route through runs Quicksand1 →
        /// Quicksand2 → Quicksand3 → Quicksand5 → Quicksand6 → Temple2, and each step also links
        /// back.
        /// </summary>
        public void CannibalIslandQuicksand1(object sender, EventArgs args)
        {
            UpdateBackground("swamp1");
            AddText("You are in an area full of quicksand. You had better watch your step!");
            AddChoice("Go east towards quicksand", Buttons.B, new EventHandler(CannibalIslandQuicksand2));
            AddChoice("Go south towards jungle", Buttons.A, new EventHandler(CannibalIslandJungle8));
        }

        public void CannibalIslandQuicksand2(object sender, EventArgs args)
        {
            UpdateBackground("swamp1");
            AddText("You are surrounded by quicksand, which stretches off to the west.");
            AddChoice("Go west to quicksand", Buttons.X, new EventHandler(CannibalIslandQuicksand1));
            AddChoice("Go south towards quicksand", Buttons.A, new EventHandler(CannibalIslandQuicksand3));
        }

        public void CannibalIslandQuicksand3(object sender, EventArgs args)
        {
            UpdateBackground("swamp1");
            AddText("You're in an area of dangerous quicksand.");
            AddChoice("Go east towards quicksand", Buttons.B, new EventHandler(CannibalIslandQuicksand5));
            AddChoice("Go north towards quicksand", Buttons.Y, new EventHandler(CannibalIslandQuicksand2));
        }

        /// <summary>
        /// Junction with three exits; south continues toward the second temple.
        /// </summary>
        public void CannibalIslandQuicksand5(object sender, EventArgs args)
        {
            UpdateBackground("swamp1");
            AddText("You're in an area of dangerous quicksand.");
            AddChoice("Go west towards quicksand", Buttons.X, new EventHandler(CannibalIslandQuicksand3));
            AddChoice("Go north towards quicksand", Buttons.Y, new EventHandler(CannibalIslandQuicksand4));
            AddChoice("Go south towards quicksand", Buttons.A, new EventHandler(CannibalIslandQuicksand6));
        }

        /// <summary>
        /// Last quicksand room; south leads to the second temple.
        /// </summary>
        public void CannibalIslandQuicksand6(object sender, EventArgs args)
        {
            UpdateBackground("swamp1");
            AddText("You're in an area of dangerous quicksand. There appears to be some kind of ancient building to the south.");
            AddChoice("Go north towards quicksand", Buttons.Y, new EventHandler(CannibalIslandQuicksand5));
            AddChoice("Go south towards temple", Buttons.A, new EventHandler(CannibalIslandTemple2));
        }

        /// <summary>
        /// Second temple, reachable only across the quicksand; it sets no state itself.
        /// </summary>
        public void CannibalIslandTemple2(object sender, EventArgs args)
        {
            UpdateBackground("temple2");
            AddText("You are in front of an ancient temple. It's overgrown with vines and moss and looks like it hasn't been disturbed in a very long time ...");
            AddChoice("Go north towards quicksand", Buttons.Y, new EventHandler(CannibalIslandQuicksand6));
            AddChoice("Examine temple", Buttons.A, new EventHandler(CannibalIslandTemple2Examine));
        }

        /// <summary>
        /// Works like Temple1Examine but with the three lever flags: it rebuilds the room from
        /// those flags on every visit, offers a pull choice only for levers not yet flagged (left
        /// X, right B, middle Y) and always ends with Continue on A.
        /// </summary>
        public void CannibalIslandTemple2Examine(object sender, EventArgs args)
        {
            // All three lever flags together mark the room as finished, and no lever choices are
            // added.
            if (actions.Contains(PirateAdventureAction.CannibalIslandLever1Pulled)
                && actions.Contains(PirateAdventureAction.CannibalIslandLever2Pulled)
                && actions.Contains(PirateAdventureAction.CannibalIslandLever3Pulled))
            {
                AddText("Looking through the temple you find a room with 3 wooden levers. They are in front of a stone wall with slits in it. All the levers have been pulled.");
            }
            else
            {
                AddText("Looking through the temple you find a room with 3 wooden levers. They are in front of a stone wall with slits in it.");
                if (!actions.Contains(PirateAdventureAction.CannibalIslandLever1Pulled))
                {
                    AddChoice("Pull lever on left", Buttons.X, new EventHandler(CannibalIslandTemple2ExaminePullLevel1));
                }
                if (!actions.Contains(PirateAdventureAction.CannibalIslandLever2Pulled))
                {
                    AddChoice("Pull lever on right", Buttons.B, new EventHandler(CannibalIslandTemple2ExaminePullLevel2));
                }
                if (!actions.Contains(PirateAdventureAction.CannibalIslandLever3Pulled))
                {
                    AddChoice("Pull level in middle", Buttons.Y, new EventHandler(CannibalIslandTemple2ExaminePullLevel3));
                }
            }
            AddChoice("Continue", Buttons.A, new EventHandler(CannibalIslandTemple2));
        }
    }
}
