/*
 * Builds the tavern conversations and the castle's rooms as linked story scenes. Each public
 * handler has the (sender, EventArgs) shape and sets up one scene. It adds text with AddText and
 * button-bound choices with AddChoice, and each choice's callback is another scene method here, so
 * control moves from handler to handler as the player presses buttons. The scenes share the
 * actions flag set, read with Contains and written with AddAction, plus isAVampire, which picks
 * alternate text, and the savegameLocation and mapName fields. Order matters because a flag
 * recorded in one scene unlocks a choice in another: the bathing chamber window leads to the hall
 * tile, which leads to the catacomb steps.
 */
using _Core;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace _Game
{
    partial class HalloweenScreamGameScreen : GameScreen
    {



        /// <summary>
        /// Opens the bar conversation. Buying a drink goes straight to the conversation hub,
        /// TavernSpeakToMan0, and records no flag on the way. Raising your voice is a dead end that
        /// returns to Tavern.
        /// </summary>
        public void TavernSpeakToMan(object sender, System.EventArgs args)
        {
            AddText("You go up to the man and introduce yourself, asking him a few questions about the local area and the castle in particular. He looks maudlin and doesn't seem to be interested in talking to you.");
            AddChoice("Raise your voice", Buttons.X, TavernSpeakToManRaiseVoice);
            AddChoice("Buy him a drink", Buttons.B, TavernSpeakToMan0);
            AddChoice("Leave him alone", Buttons.A, Tavern);
        }

        /// <summary>
        /// Records nothing, so the player can go back to TavernSpeakToMan later and pick a
        /// different option.
        /// </summary>
        public void TavernSpeakToManRaiseVoice(object sender, System.EventArgs args)
        {
            AddText("You are annoyed that he seems to be ignoring you. You raise your voice and he fixes you with a withering stare. You back away ...");
            AddChoice("Continue", Buttons.A, Tavern);
        }

        /// <summary>
        /// Hub of the conversation. Both question scenes return here, so the choice list is rebuilt
        /// on every visit and reflects any flag recorded since the last visit.
        /// </summary>
        public void TavernSpeakToMan0(object sender, System.EventArgs args)
        {
            AddText("The man at the man bar seems to have loosened up a bit, for some reason he keeps lamenting his brother. Maybe you should ask him some questions?");
            AddChoice("Ask about him", Buttons.B, TavernSpeakToManAskAboutHim);
            AddChoice("Ask about his brother", Buttons.X, TavernSpeakToManAskAboutHisBrother);
            // Offer to help appears only once TavernSpeakToManAskAboutHisBrother has recorded
            // tavern_asked_about_brother. For example, the first visit shows three choices; after
            // asking about the brother and pressing Continue, the rebuilt hub shows four, with the
            // new one on Y.
            if (actions.Contains(Action.tavern_asked_about_brother))
            {
                // Among the conversation options, only this choice passes successSound as the
                // extra AddChoice argument.
                AddChoice("Offer to help", Buttons.Y, TavernSpeakToManOfferToHelp, successSound);
            }
            AddChoice("Leave him alone", Buttons.A, Tavern);
        }

        /// <summary>
        /// A flavour branch that records no flag and loops straight back to the hub.
        /// </summary>
        public void TavernSpeakToManAskAboutHim(object sender, System.EventArgs args)
        {
            AddText("He says he's a manual worker who does occasional work at the castle. He says he never sees his employer. He is given tasks and gets paid through his bank account.");
            AddChoice("Continue", Buttons.A, TavernSpeakToMan0);
        }

        public void TavernSpeakToManAskAboutHisBrother(object sender, System.EventArgs args)
        {
            // Recorded before control returns to the hub, and that is what makes Offer to help
            // show up when TavernSpeakToMan0 rebuilds its choices.
            AddAction(Action.tavern_asked_about_brother);
            AddText("He says his brother went missing a week ago. He went to the castle and never returned. He would go to the police but he's too scared.");
            AddChoice("Continue", Buttons.A, TavernSpeakToMan0);
        }

        public void TavernSpeakToManOfferToHelp(object sender, System.EventArgs args)
        {
            // Records the offer so other scenes can test tavern_offered_to_help_brother. Unlike
            // the question branches, Continue goes back to Tavern rather than to the hub, which
            // ends the conversation.
            AddAction(Action.tavern_offered_to_help_brother);
            AddText("He's very grateful for your offer and says that if you do rescue his brother he will make it worth your while. He tells you to identify his brother by a tattoo of an eagle on his right forearm.");
            AddChoice("Continue", Buttons.A, Tavern);
        }

        public void TavernSpeakToGroup(object sender, System.EventArgs args)
        {
            // rescued_brother is tested first, so once it is recorded the friendly text is shown
            // even when isAVampire is true. All three texts lead to the same single choice back to
            // Tavern.
            if (actions.Contains(Action.rescued_brother))
            {
                AddText("You approach the group of people. They are very friendly and invite you to continue drinking with them.");
            }
            else if (isAVampire)
            {
                AddText("You approach the group of people, explaining that you're new in town and asking questions about the castle. However they seem frightened of you for some reason, so you leave awkwardly.");
            }
            else
            {
                AddText("You approach the group of people, explaining that you're new in town and asking questions about the castle. However it's obvious they don't really want to speak to you. You leave awkwardly.");
            }
            AddChoice("Continue", Buttons.A, Tavern);
        }

        /// <summary>
        /// First step of a four-scene drinking chain, 1 to 2 to 3 to 4. Each step offers X to keep
        /// drinking and B to stop and go back to Tavern. Only this first step records
        /// tavern_had_a_drink, so a single drink is enough to set the flag.
        /// </summary>
        public void TavernDrinkBeer1(object sender, System.EventArgs args)
        {
            AddAction(Action.tavern_had_a_drink);
            AddText("You order a martini, which results in a chuckle from the bartender. Instead you buy a pint of cider, the only thing they sell. The drink goes down easily, giving you a pleasant glow.");
            AddChoice("Continue drinking", Buttons.X, TavernDrinkBeer2);
            AddChoice("Stop drinking", Buttons.B, Tavern);
        }

        public void TavernDrinkBeer2(object sender, System.EventArgs args)
        {
            AddText("You have another mouthful of the cider. In your mind all is going well in the world ...");
            AddChoice("Continue drinking", Buttons.X, TavernDrinkBeer3);
            AddChoice("Stop drinking", Buttons.B, Tavern);
        }

        public void TavernDrinkBeer3(object sender, System.EventArgs args)
        {
            AddText("Another swig and you're definitely feeling a little drunk. The other bar patrons seem to be more attractive now, for some reason ...");
            AddChoice("Continue drinking", Buttons.X, TavernDrinkBeer4);
            AddChoice("Stop drinking", Buttons.B, Tavern);
        }

        public void TavernDrinkBeer4(object sender, System.EventArgs args)
        {
            AddText("You finish the glass and take a moment to steady yourself on your feet. The room seems to be swimming ...");
            // Last step of the chain. Its only exit is Tavern, and it is bound to B rather than
            // the A that Continue uses elsewhere in this file.
            AddChoice("Continue", Buttons.B, Tavern);
        }

        /// <summary>
        /// Ground-floor hub of the castle, and the only scene here that sets savegameLocation to
        /// savegameLocationCastle. Stables, TrainingGround, CastleMainHall and SecondaryHall clear
        /// it to string.Empty, while the other rooms leave whatever value it already holds.
        /// </summary>
        public void CastleCourtyard(object sender, System.EventArgs args)
        {
            savegameLocation = savegameLocationCastle;
            // mapName is assigned before AddMapButton on the same line. SecondaryHall repeats this
            // pair, while BanquetingHall and CastleFirstFloorLanding assign mapName without
            // calling AddMapButton.
            mapName = "map_castle_ground_floor"; AddMapButton();
            AddInventoryButton();
            UpdateBackground("castle_outside_close");
            AddText("You're in a courtyard in front of the castle entrance. It towers above you.");
            // Movement choices follow a compass layout throughout: X is west, B is east, Y is
            // north and A is south. In one-exit scenes, A is also used for Continue.
            AddChoice("Go west to stables", Buttons.X, Stables);
            AddChoice("Go east to training ground", Buttons.B, TrainingGround);
            AddChoice("Go north to main hall", Buttons.Y, CastleMainHall);
            AddChoice("Go south to castle moat", Buttons.A, Moat);
        }

        public void Stables(object sender, System.EventArgs args)
        {
            // Clears the value the courtyard just set, so stepping into this side room does not
            // keep the castle savegame location.
            savegameLocation = string.Empty;
            UpdateBackground("stables");
            AddText("You're in the stables. It doesn't look as though horses have been kept here in a long time. However, judging by the smell of the place, you suspect they once were.");
            AddChoice("Examine surroundings", Buttons.X, StablesExamineSurroundings);
            AddChoice("Go east to castle courtyard", Buttons.B, CastleCourtyard);
            AddChoice("Call horses", Buttons.Y, StablesCallHorses);
            // The stables have no southern exit, so the A button is reused for an examine option.
            // TrainingGround does the same with its dummies.
            AddChoice("Examine manure", Buttons.A, StablesExamineManur);
        }

        public void StablesCallHorses(object sender, System.EventArgs args)
        {
            AddText("You shout out the special horse-call you knew from your childhood. Unfortunately, nothing happens. It didn't during your childhood, either.");
            AddChoice("Continue", Buttons.A, Stables);
        }

        public void StablesExamineManur(object sender, System.EventArgs args)
        {
            AddText("You bend down to examine the manure-encrusted stable floor. It smells like ... well, you can imagine that for yourself!");
            AddChoice("Continue", Buttons.A, Stables);
        }

        public void StablesExamineSurroundings(object sender, System.EventArgs args)
        {
            AddText("Bales of decomposing hay lie about the place. There's nothing else of interest here.");
            AddChoice("Continue", Buttons.A, Stables);
        }

        public void TrainingGround(object sender, System.EventArgs args)
        {
            // Cleared as in Stables, so only the courtyard itself holds the castle value.
            savegameLocation = string.Empty;
            UpdateBackground("archery_target");
            AddText("You're in a large training ground. Some targets for archery practice are stacked up against a nearby wall. There are also some dummies here which were used for melee weapons training.");
            AddChoice("Go west to castle courtyard", Buttons.X, CastleCourtyard);
            AddChoice("Examine archery targets", Buttons.B, TrainingGroundArcheryTarget);
            AddChoice("Search for weapons", Buttons.Y, TrainingGroundSearchForWeapons);
            AddChoice("Examine dummies", Buttons.A, TrainingGroundDummy);
        }

        public void TrainingGroundSearchForWeapons(object sender, System.EventArgs args)
        {
            AddText("You look about the place but don't find any weapons. Seems like the soldiers took all their toys home with them.");
            AddChoice("Continue", Buttons.A, TrainingGround);
        }

        public void TrainingGroundArcheryTarget(object sender, System.EventArgs args)
        {
            AddText("You turn over some of the round targets, which are mostly made of hay and very old. Judging by all the holes in the target you doubt if the castle would withstand a siege for very long; the archers were terrible shots!");
            AddChoice("Continue", Buttons.A, TrainingGround);
        }

        public void TrainingGroundDummy(object sender, System.EventArgs args)
        {
            AddText("You look at the rather worn dummy. It seems the castle soldiers were even more useless with the sword then they were with the bow ...");
            AddChoice("Continue", Buttons.A, TrainingGround);
        }

        public void CastleMainHall(object sender, System.EventArgs args)
        {
            // Ground-floor junction that links the armory, the secondary hall, the banqueting hall
            // and the courtyard. It clears savegameLocation just as the side rooms do.
            savegameLocation = string.Empty;
            UpdateBackground("castle_main_hall");
            AddText("You are in the main hall of the castle. There's very little of interest here now as most of the furniture has been removed. You wonder how many people once traveled through this hall in days gone by.");
            AddChoice("Go west to armory", Buttons.X, CastleArmory);
            AddChoice("Go east to secondary hall", Buttons.B, SecondaryHall);
            AddChoice("Go north to banqueting hall", Buttons.Y, BanquetingHall);
            AddChoice("Go south to castle courtyard", Buttons.A, CastleCourtyard);
        }

        public void CastleArmory(object sender, System.EventArgs args)
        {
            // The armory and its three sub-scenes each set the same "castle_armor" background.
            // None of them touches savegameLocation or records a flag.
            UpdateBackground("castle_armor");
            AddText("You are in the armory. Suits of armor stand by the weapons once used by the soldiers.");
            AddChoice("Examine armor", Buttons.X, CastleArmoryExamineArmor);
            AddChoice("Go east to main hall", Buttons.B, CastleMainHall);
            AddChoice("Examine weapons", Buttons.A, CastleArmoryExamineWeapons);
        }

        public void CastleArmoryExamineArmor(object sender, System.EventArgs args)
        {
            UpdateBackground("castle_armor");
            AddText("The armor is beaten and worn, and look as though they have been in many battles.");
            AddChoice("Continue", Buttons.A, CastleArmory);
        }

        public void CastleArmoryExamineWeapons(object sender, System.EventArgs args)
        {
            UpdateBackground("castle_armor");
            AddText("The weapon racks hold halberds, spears, swords, and other medieval tools of battle. Some of them look almost worn out through use.");
            // Taking weapons can only be reached from this scene. It records nothing, so the
            // armory offers the same options on every later visit.
            AddChoice("Take weapons", Buttons.Y, CastleArmoryTakeWeapons);
            AddChoice("Continue", Buttons.A, CastleArmory);
        }

        public void CastleArmoryTakeWeapons(object sender, System.EventArgs args)
        {
            UpdateBackground("castle_armor");
            AddText("You take a sword, but the blade breaks off as you pick it up. You try a spear, but the wood is so old it snaps in two. None of these weapons are fit for purpose.");
            AddChoice("Continue", Buttons.A, CastleArmory);
        }

        public void SecondaryHall(object sender, System.EventArgs args)
        {
            savegameLocation = string.Empty;
            mapName = "map_castle_ground_floor"; AddMapButton();
            // Each time the hall is entered, its choices are rebuilt from three flag states.
            UpdateBackground("castle_disused_hall");

            // States are checked in order: unlocked_catacombs first, then found_chessboard_clue,
            // then neither. UnlockCatacombs records unlocked_catacombs and returns here, so on the
            // very next visit the tile choice is replaced by the steps.
            if (actions.Contains(Action.unlocked_catacombs))
            {
                AddText("You are in a large disused hall. The place is empty, but looks as though it may once have been a ballroom. The floor has a chessboard pattern on it, and one of the tiles has been removed. There are steps leading down ...");
                // Without found_flashlight the steps lead to CatacombsNoFlashlight, which sends
                // the player back here, so the catacombs stay closed until the flashlight flag
                // exists.
                if (actions.Contains(Action.found_flashlight))
                {
                    // The steps carry successSound only until catacombs_visited_before is
                    // recorded. For example, flags {unlocked_catacombs, found_flashlight} give the
                    // choice with successSound; once catacombs_visited_before is added too, the
                    // same choice is offered without it.
                    if (actions.Contains(Action.catacombs_visited_before))
                    {
                        AddChoice("Go down steps", Buttons.B, Catacomb37);
                    }
                    else
                    {
                        AddChoice("Go down steps", Buttons.B, Catacomb37, successSound);
                    }
                }
                else
                {
                    AddChoice("Go down steps", Buttons.B, CatacombsNoFlashlight);
                }
            }
            else if (actions.Contains(Action.found_chessboard_clue))
            {
                // found_chessboard_clue is recorded by CastleBathingChamberExamineWindow on the
                // upper floor, so the tile can only be examined after looking at that window.
                AddText("You are in a large disused hall. The place is empty, but looks as though it may once been a ballroom. The floor has a chessboard pattern on it. It reminds you of the pattern you saw on the glass window ...");
                AddChoice("Examine tile", Buttons.B, UnlockCatacombs, successSound);
            }
            else
            {
                // With neither flag recorded, the only choice offered is the way back west.
                AddText("You are in a large disused hall. The place is empty, but looks as though it may once been a ballroom. The floor has a chessboard pattern on it.");
            }

            // Added after the whole branch, so every state ends with the exit to the main hall.
            AddChoice("Go west to main hall", Buttons.X, CastleMainHall);
        }

        public void CatacombsNoFlashlight(object sender, System.EventArgs args)
        {
            // Only the wording depends on isAVampire. No flag is recorded, and Continue always
            // returns to SecondaryHall.
            if (isAVampire)
            {
                AddText("Although you can see better in the dark than you used to since you were bitten by your aunt, you still won't be able to go down the steps without a means of illumination. Maybe you can buy something back at the town?");
            }
            else
            {
                AddText("You won't be able to go down the steps without a means of illumination. Maybe you can buy something back at the town?");
            }
            AddChoice("Continue", Buttons.A, SecondaryHall);
        }

        public void UnlockCatacombs(object sender, System.EventArgs args)
        {
            // Recorded before the player is sent back, so SecondaryHall rebuilds straight into its
            // steps state.
            AddAction(Action.unlocked_catacombs);
            AddText("You go to the same tile as where you saw the rook on the window pattern. You inspect the tile and find you can remove it ...");
            AddChoice("Continue", Buttons.A, SecondaryHall);
        }

        public void BanquetingHall(object sender, System.EventArgs args)
        {
            // Resets mapName to the ground-floor name. This replaces the first-floor name set by
            // CastleFirstFloorLanding when the player comes back down.
            mapName = "map_castle_ground_floor";
            UpdateBackground("castle_banquet_hall");
            AddText("You're in a large banqueting hall. There's a long table with a single chair at the end of the table. There appears to be some food on the table.");
            AddChoice("Examine food", Buttons.B, BanquetingHallExamineFood);
            // This is the only link to the upper floor. This choice and its return from the
            // landing pass the string "footsteps-4" to AddChoice, where other choices pass
            // successSound or nothing.
            AddChoice("Go north to first floor landing", Buttons.Y, CastleFirstFloorLanding, "footsteps-4");
            AddChoice("Go south to main hall", Buttons.A, CastleMainHall);
        }

        public void BanquetingHallExamineFood(object sender, System.EventArgs args)
        {
            AddText("The food appears to be a large slab of meat. It seems fresh, as though prepared recently. There's a glass of liquid next to it.");
            AddChoice("Taste food", Buttons.X, BanquetingHallExamineTasteFood);
            AddChoice("Taste drink", Buttons.B, BanquetingHallExamineTasteDrink);
            AddChoice("Continue", Buttons.A, BanquetingHall);
        }

        public void BanquetingHallExamineTasteFood(object sender, System.EventArgs args)
        {
            // As in every isAVampire test in this file, only the text changes; the choices that
            // follow are the same either way.
            if (isAVampire)
            {
                AddText("The meat is a piece of uncooked liver. You usually like your meat well done and crispy, but for some reason the rare meat looks very inviting ...");
            }
            else
            {
                AddText("The meat is a piece of uncooked liver. The person whose meal this is obviously likes their meat rare!");
            }
            AddChoice("Continue", Buttons.A, BanquetingHall);
        }

        public void BanquetingHallExamineTasteDrink(object sender, System.EventArgs args)
        {
            // Same pattern: no flag is recorded, and both texts return to BanquetingHall.
            if (isAVampire)
            {
                AddText("The liquid looks like wine but you can sense that it is actually blood. You feel an urge to drink it but manage to stop yourself.");
            }
            else
            {
                AddText("The liquid looks like wine ... but has the smell of blood ...");
            }
            AddChoice("Continue", Buttons.A, BanquetingHall);
        }

        public void CastleFirstFloorLanding(object sender, System.EventArgs args)
        {
            // Sets mapName to the first-floor name. None of the upper rooms reached from here
            // assigns mapName, so this value holds until BanquetingHall sets the ground-floor name
            // again.
            mapName = "map_castle_first_floor";
            UpdateBackground("castle_interior_ceiling");
            AddText("You are on the first floor landing, at the top of a wide stone staircase. You can see the large banqueting hall stretching below you.");
            AddChoice("Go north to hall of statues", Buttons.Y, CastleStatueHall);
            AddChoice("Go south to banqueting hall", Buttons.A, BanquetingHall, "footsteps-4");
        }

        public void CastleStatueHall(object sender, System.EventArgs args)
        {
            UpdateBackground("hall_with_statues");
            AddText("You are in a long corridor lined with statues on either side.");
            AddChoice("Go west to master bedroom", Buttons.X, CastleMasterBedroom);
            AddChoice("Go east to passageway", Buttons.B, CastlePassageway);
            // The key scene is offered only while the hiding-place flag is recorded and the key
            // flag is not. For example, with {found_vampire_lair_key_hiding_place} the Y choice
            // opens the key scene. After that scene adds found_vampire_lair_key, the else branch
            // gives the plain statue scene from then on.
            if (actions.Contains(Action.found_vampire_lair_key_hiding_place) && !actions.Contains(Action.found_vampire_lair_key))
            {
                AddChoice("Examine statues", Buttons.Y, CastleStatueHallExamineStatuesFindVampireLairKey, successSound);
            }
            else
            {
                AddChoice("Examine statues", Buttons.Y, CastleStatueHallExamineStatues);
            }
            AddChoice("Go south to first floor landing", Buttons.A, CastleFirstFloorLanding);
        }

        public void CastleStatueHallExamineStatuesFindVampireLairKey(object sender, System.EventArgs args)
        {
            AddText("The man in the tavern said you would find something useful here. There are a lot of statues to look at, and after a while you begin to think you won't find anything. Eventually you come across a secret panel. You open it and find a strange key. It has a picture of a rook on it ...");
            // Recording the key is what stops this scene from being offered again when the player
            // returns to CastleStatueHall.
            AddAction(Action.found_vampire_lair_key);
            AddChoice("Continue", Buttons.A, CastleStatueHall);
        }

        public void CastleStatueHallExamineStatues(object sender, System.EventArgs args)
        {
            UpdateBackground("hall_with_statues");
            AddText("The statues all seem to be from the Greek or Roman era.");
            AddChoice("Continue", Buttons.A, CastleStatueHall);
        }

        public void CastleMasterBedroom(object sender, System.EventArgs args)
        {
            UpdateBackground("bedroom2");
            AddText("You are in a lavish master bedroom, a four poster bed dominates the room. The bed is immaculate, and appears to be spotlessly clean. You wonder if it ever actually gets used, as the material doesn't look at all worn.");
            AddChoice("Go east to hall of statues", Buttons.B, CastleStatueHall);
            AddChoice("Go south to dressing chamber", Buttons.A, CastleDressingChamber);
        }

        public void CastlePassageway(object sender, System.EventArgs args)
        {
            UpdateBackground("castle_passageway");
            AddText("You are in a stone passageway connecting various parts of the upper floor of the castle.");
            AddChoice("Go west to hall of statues", Buttons.X, CastleStatueHall);
            AddChoice("Go north to bathing chamber", Buttons.Y, CastleBathingChamber);
            AddChoice("Go south to guest bedroom", Buttons.A, CastleGuestBedroom);
        }

        public void CastleDressingChamber(object sender, System.EventArgs args)
        {
            UpdateBackground("dressing_chamber");
            // The goblet sentence is appended only under the same test that later guards the Take
            // goblet choice.
            string additionalText = "You're in what is obviously a dressing chamber. Ornate furniture decorates the room. There is a blue dress on a mannequin here.";
            // Both the goblet sentence and the choice use this two-flag test, so they must be
            // changed together. The goblet is offered only when neither found_silver_goblet nor
            // found_flashlight is recorded. For example, with found_flashlight alone the goblet is
            // gone even though it was never taken.
            if (!actions.Contains(Action.found_silver_goblet) && !actions.Contains(Action.found_flashlight))
            {
                additionalText += " There's also a valuable-looking silver goblet.";
            }
            AddText(additionalText);
            AddChoice("Examine dress", Buttons.X, CastleDressingChamberExamineDress);
            if (!actions.Contains(Action.found_silver_goblet) && !actions.Contains(Action.found_flashlight))
            {
                AddChoice("Take goblet", Buttons.B, TakeSilverGoblet);
            }
            AddChoice("Go north to master bedroom", Buttons.Y, CastleMasterBedroom);
        }

        public void CastleDressingChamberExamineDress(object sender, System.EventArgs args)
        {
            AddText("The dress is expensively made, of a fashion that was popular many years ago. You notice a few strands of jet black hair on the shoulders of the dress ...");
            AddChoice("Continue", Buttons.A, CastleDressingChamber);
        }

        public void TakeSilverGoblet(object sender, System.EventArgs args)
        {
            // Recording found_silver_goblet and returning to CastleDressingChamber rebuilds the
            // chamber without the goblet sentence or choice.
            AddAction(Action.found_silver_goblet);
            AddText("You put the silver goblet in your bag. Maybe you could use it to barter with? Failing that it would look lovely on your mantelpiece.");
            AddChoice("Continue", Buttons.A, CastleDressingChamber);
        }

        public void CastleBathingChamber(object sender, System.EventArgs args)
        {
            UpdateBackground("bathroom");
            AddText("You are in the bathing table. A large iron bath stands in the middle of the room. A large stained glass window bathes the room in a colorful glow.");
            AddChoice("Examine bath", Buttons.B, CastleBathingChamberExamineBath);
            AddChoice("Examine window", Buttons.Y, CastleBathingChamberExamineWindow);
            AddChoice("Go south to passageway", Buttons.A, CastlePassageway);
        }

        public void CastleBathingChamberExamineBath(object sender, System.EventArgs args)
        {
            if (isAVampire)
            {
                AddText("The bath is rusty and surprisingly large. The interior is stained by a dark red color. Using your heightened sense of smell you realize that this bath used to be filled with blood ...");
            }
            else
            {
                AddText("The bath is rusty and surprisingly large. The interior is stained by a dark red color.");
            }
            AddChoice("Continue", Buttons.A, CastleBathingChamber);
        }

        public void CastleBathingChamberExamineWindow(object sender, System.EventArgs args)
        {
            // The clue flag is recorded before either text, so a single look at the window unlocks
            // the Examine tile choice in SecondaryHall, whatever the value of isAVampire.
            AddAction(Action.found_chessboard_clue);
            if (isAVampire)
            {
                AddText("The window has a chessboard pattern on it. There's only one piece on the chessboard ... a rook. You also notice that you don't see your own reflection in the glass.");
            }
            else
            {
                AddText("The window has a chessboard pattern on it. There's only one piece on the chessboard ... a rook.");
            }
            AddChoice("Continue", Buttons.A, CastleBathingChamber);
        }

        public void CastleGuestBedroom(object sender, System.EventArgs args)
        {
            UpdateBackground("bedroom2");
            AddText("You are in what appears to be a guest bedroom. It's a sorry excuse of a room compared to what else you've seen in the rest of the castle. There is a small glass of water here.");
            AddChoice("Examine water", Buttons.B, CastleGuestBedroomExamineWater);
            AddChoice("Go north to passageway", Buttons.Y, CastlePassageway);
            AddChoice("Examine bed", Buttons.A, CastleGuestBedroomExamineBed);
        }

        public void CastleGuestBedroomExamineWater(object sender, System.EventArgs args)
        {
            UpdateBackground("bedroom2");
            if (isAVampire)
            {
                // The water's effect appears only in the text; no flag is recorded and nothing
                // else changes for a vampire.
                AddText("The water burns to your touch! It must be holy water ...");
            }
            else
            {
                AddText("There's nothing unusual about the water, but you do notice the sign of the cross etched into the side of the glass.");
            }
            AddChoice("Continue", Buttons.A, CastleGuestBedroom);
        }

        public void CastleGuestBedroomExamineBed(object sender, System.EventArgs args)
        {
            UpdateBackground("bedroom2");
            AddText("The bed is tiny ... and ridden with fleas. Either the owners of the castle didn't have many visitors or they didn't like their visitors very much!");
            AddChoice("Get in bed", Buttons.X, CastleGuestBedroomGetInBed);
            AddChoice("Continue", Buttons.B, CastleGuestBedroom);
        }

        public void CastleGuestBedroomGetInBed(object sender, System.EventArgs args)
        {
            UpdateBackground("bedroom2");
            AddText("This is no time to be taking a nap. Besides, the bed looks so filthy you may end up catching something.");
            // Declining the nap loops back to CastleGuestBedroomExamineBed rather than to the
            // bedroom, so the bed scene is shown again with its two choices.
            AddChoice("Continue", Buttons.A, CastleGuestBedroomExamineBed);
        }

        /// <summary>
        /// The catacomb scenes form a grid named CatacombXY. Going east adds one to the first digit
        /// and going south adds one to the second. For example, Catacomb00 east gives Catacomb10
        /// and south gives Catacomb01, and Catacomb21 north gives Catacomb20. Each scene adds only
        /// its open exits, so a direction with no choice acts as a wall.
        /// </summary>
        public void Catacomb00(object sender, System.EventArgs args)
        {
            // catacombsTexture is a shared field, so every cell that sets it shows the same
            // background. The description text is also identical from cell to cell, and only the
            // exits differ.
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");

            // Catacomb 00
            // right:Catacomb10; forward:Catacomb01
            AddChoice("Go east", Buttons.B, Catacomb10);
            AddChoice("Go south", Buttons.A, Catacomb01);
        }

        /// <summary>
        /// A straight east-west corridor with no southern exit.
        /// </summary>
        public void Catacomb10(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb00);
            AddChoice("Go east", Buttons.B, Catacomb20);
        }

        public void Catacomb20(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb10);
            AddChoice("Go east", Buttons.B, Catacomb30);
            // A three-way junction that joins this row to the column running down through
            // Catacomb21.
            AddChoice("Go south", Buttons.A, Catacomb21);
        }

        public void Catacomb30(object sender, System.EventArgs args)
        {
            AddText("You are in a maze of catacombs. The walls are made of human skulls");

            // Catacomb30 
            // left:Catacomb20; right:none; forward:Catacomb31
            AddChoice("Go west", Buttons.X, Catacomb20);
            AddChoice("Go south", Buttons.A, Catacomb31);
        }

        /// <summary>
        /// Catacomb40 has no west exit and Catacomb30 has no east exit, so this row is split in
        /// two. Catacomb40 is reached from Catacomb41 or from Catacomb50.
        /// </summary>
        public void Catacomb40(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go east", Buttons.B, Catacomb50);
            AddChoice("Go south", Buttons.A, Catacomb41);
        }

        public void Catacomb50(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb40);
            AddChoice("Go east", Buttons.B, Catacomb60);
        }

        /// <summary>
        /// Corner cell: the row turns south here towards Catacomb61.
        /// </summary>
        public void Catacomb60(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go west", Buttons.X, Catacomb50);
            AddChoice("Go south", Buttons.A, Catacomb61);
        }

        /// <summary>
        /// Column 0 carries the path from Catacomb00 down to Catacomb02.
        /// </summary>
        public void Catacomb01(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb00);
            AddChoice("Go south", Buttons.A, Catacomb02);
        }

        /// <summary>
        /// A north-south corridor below the Catacomb20 junction. It has no east or west exit, so it
        /// does not connect to Catacomb31 beside it.
        /// </summary>
        public void Catacomb21(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb20);
            AddChoice("Go south", Buttons.A, Catacomb22);
        }

        /// <summary>
        /// Runs parallel to Catacomb21 with no side link, and carries the path from Catacomb30 down
        /// to Catacomb32.
        /// </summary>
        public void Catacomb31(object sender, System.EventArgs args)
        {
            UpdateBackground(catacombsTexture);
            AddText("You are in a maze of catacombs. The walls are made of human skulls");
            AddChoice("Go north", Buttons.Y, Catacomb30);
            AddChoice("Go south", Buttons.A, Catacomb32);
        }
    }
}
