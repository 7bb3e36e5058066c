/*
 * Runs the Shipwreck Reef and Port Spice areas as a web of scene handlers that all take the
 * (sender, args) event signature. Each handler writes narrative with AddText and registers button
 * choices with AddChoice, and each choice points at the next handler, so play moves from one
 * handler to the next as the player presses buttons. Progress is kept as flags in the shared
 * actions collection. Handlers read these flags to pick text and decide which choices appear, and
 * add or remove flags with AddAction and RemoveAction. Most reward handlers add their flag before
 * offering "Continue" back to the scene they came from, so the redrawn scene already shows the
 * changed state. Some scenes also set location, map, battleEnemy, character or background fields
 * that the rest of the screen shares.
 */
using System;
using System.Linq;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
    partial class PirateAdventureGameScreen : GameScreen
    {
        /// <summary>
        /// Entry scene for the reef. It sets gameLocation, oceanMapLocation and map together. The
        /// ship decks reached from here later change gameLocation to Max but leave oceanMapLocation
        /// as ShipwreckReef. Exploring the wrecks is unlocked in two stages: the wreckage flag
        /// opens the warship and the galleon, and a second flag opens the pirate ship.
        /// </summary>
        public void ShipwreckReefStart(Object sender, EventArgs args)
        {
            UpdateBackground("shipwreck_reef");
            gameLocation = PirateAdventureLocation.ShipwreckReef;
            oceanMapLocation = PirateAdventureLocation.ShipwreckReef;
            map = PirateAdventureMap.ShipwreckReef;

            // Only ShipwreckReefStartSucceed adds ShipwreckReefCanExploreWreckage. Until then the
            // player can only try to examine the wreckage.
            if (actions.Contains(PirateAdventureAction.ShipwreckReefCanExploreWreckage))
            {
                AddText("You are in an area of low reefs. There are several wrecked ships here, which have all fallen victim to the treacherous rocks. Some of the wrecked ships are above the waterline and could be searched.");
                AddChoice("Explore first ship", Buttons.X, ShipwreckReef13Warship);
                AddChoice("Explore second ship", Buttons.B, ShipwreckReef33SpanishGalleon);

                // The crow's nest scene on the galleon adds ShipwreckReefCanExplorePirateShip. The
                // third ship therefore appears only after the player has climbed the galleon's
                // rigging, and it uses the Y button.
                if(actions.Contains(PirateAdventureAction.ShipwreckReefCanExplorePirateShip))
                {
                    AddChoice("Explore third ship", Buttons.Y, ShipwreckReef22PirateShip);
                }
            }
            else
            {
                AddText("You are in an area of low reefs. There are several wrecked ships here, which have all fallen victim to the treacherous rocks. Some of the wrecked ships are above the waterline and could be searched.");
                
                // Owning the diving suit only decides which outcome handler is offered. Neither
                // outcome adds or removes the suit.
                if(actions.Contains(PirateAdventureAction.FoundDivingSuit))
                {
                    AddChoice("Examine wreckage with diving suit", Buttons.Y, ShipwreckReefStartSucceed);
                }
                else
                {
                    AddChoice("Examine wreckage", Buttons.Y, ShipwreckReefStartFail);
                }
            }

            // Offered in both branches, so the player can always leave the reef with the A button.
            AddChoice("Return to ship and set sail!", Buttons.A, OceanMap);
        }

        /// <summary>
        /// Adds no flag. "Continue" reopens the start scene with the same "Examine wreckage"
        /// choice, so the player can retry as often as they like without getting stuck.
        /// </summary>
        public void ShipwreckReefStartFail(Object sender, EventArgs args)
        {
            AddText("You begin moving your ship slowly forward but hear a grinding sound as something scrapes against the ships hull! You quickly instruct your crew to put the ship into reverse gear (!). Perhaps if you had the means to explore underwater you might be able to remove the obstruction?");
            AddChoice("Continue", Buttons.A, ShipwreckReefStart);
        }

        public void ShipwreckReefStartSucceed(Object sender, EventArgs args)
        {
            // The flag is added before the "Continue" choice. When ShipwreckReefStart runs again
            // it takes the first branch and lists the ships to explore.
            AddAction(PirateAdventureAction.ShipwreckReefCanExploreWreckage);
            AddText("You instruct one of your crew to suit up and search below the hull of the ship. After half an hour he reappears again. When he clambers on board he tells you there was a large anchor that had been tearing at the hulls of ships that passed through this way, which he managed to topple over. You reward him with rum for his efforts.");
            AddChoice("Continue", Buttons.A, ShipwreckReefStart);
        }

        /// <summary>
        /// Captain's cabin with a three-way branch, and the order of the checks matters. If either
        /// the Amazonian mirror piece or the shoes are held, the plain box search is offered even
        /// without a lockpick. Otherwise the lockpick decides between the fail and success
        /// handlers. Example: with a lockpick but no shoes, Success runs and adds FoundFineShoes,
        /// so every later visit routes to ExploreBoxes.
        /// </summary>
        public void ShipwreckReef00Warship(Object sender, EventArgs args)
        {
            AddText("You're in the captains cabin, which appears to have been stripped of most of its valuables. The water is up to your chest here and you can see the dim outlines of storage boxes in the water.");

            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceIsleOfTheAmazonians) || actions.Contains(PirateAdventureAction.FoundFineShoes))
            {
                AddChoice("Examine boxes", Buttons.X, ShipwreckReef00WarshipExploreBoxes);
            }
            else if (!actions.Contains(PirateAdventureAction.FoundLockpick))
            {
                AddChoice("Examine boxes", Buttons.X, ShipwreckReef00WarshipExploreBoxesFail);
            }
            else
            {
                AddChoice("Examine boxes", Buttons.X, ShipwreckReef00WarshipExploreBoxesSuccess);
            }

            AddChoice("Go east to infirmary", Buttons.B, ShipwreckReef10Warship);
        }

        public void ShipwreckReef00WarshipExploreBoxesSuccess(Object sender, EventArgs args)
        {
            // Adding FoundFineShoes moves later visits onto the first branch, so the shoes can
            // only be found once. The lockpick is not removed and stays usable elsewhere.
            AddAction(PirateAdventureAction.FoundFineShoes);
            AddText("You use the lockpick to open the box to find a pair of elegant ladies shoes. They are delightful ... but unfortunately not in your size.");
            AddChoice("Continue", Buttons.A, ShipwreckReef00Warship);
        }

        public void ShipwreckReef00WarshipExploreBoxesFail(Object sender, EventArgs args)
        {
            AddText("One of the boxes is securely locked. If only you had a means of opening it ...");
            AddChoice("Continue", Buttons.A, ShipwreckReef00Warship);
        }

        public void ShipwreckReef00WarshipExploreBoxes(Object sender, EventArgs args)
        {
            // The champagne is given only if the player neither holds it nor has the Port Crown
            // champagne mission flag. Because of the second check, a new bottle is not handed out
            // once that mission flag is set, even if FoundBottleOfChampagne is no longer present.
            if(!actions.Contains(PirateAdventureAction.FoundBottleOfChampagne) && !actions.Contains(PirateAdventureAction.PortCrownChampagneMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundBottleOfChampagne);
                AddText("You open one of the boxes to find a fine vintage of champagne. It's far too good for the likes of you.");
            }
            else
            {
                AddText("There's nothing of interest in any of the boxes.");
            }
            
            AddChoice("Continue", Buttons.A, ShipwreckReef00Warship);
        }

        /// <summary>
        /// Room that links the cabin to the west and the galley to the south. It has no flags or
        /// state changes.
        /// </summary>
        public void ShipwreckReef10Warship(Object sender, EventArgs args)
        {
            AddText("By the look of things you are in the infirmary. There are a number of wooden bunks here, a main operating table and boxes of surgical equipment floating around. The water is at waist height.");
            AddChoice("Go west to captain's cabin", Buttons.X, ShipwreckReef00Warship);
            AddChoice("Go south to galley", Buttons.A, ShipwreckReef11Warship);
        }

        /// <summary>
        /// Lower deck of the pirate ship, reached from the upper deck. The flooded clam room lies
        /// east.
        /// </summary>
        public void ShipwreckReef20PirateShip(Object sender, EventArgs args)
        {
            AddText("You're in the lower deck of the pirate ship. To the east this part of the ship becomes increasingly flooded with water.");
            AddChoice("Go east", Buttons.B, ShipwreckReef30PirateShip);
            AddChoice("Head to upper deck", Buttons.A, ShipwreckReef21PirateShip);
        }

        /// <summary>
        /// Clam room. The pearl flag is tested first, so once the clam is opened the crowbar check
        /// no longer matters. A crowbar then leads to the success handler, and having neither leads
        /// to the fail handler. The last two branches show the same text and differ only in where
        /// the choice leads.
        /// </summary>
        public void ShipwreckReef30PirateShip(Object sender, EventArgs args)
        {
            if (actions.Contains(PirateAdventureAction.FoundGiantPearl))
            {
                AddText("You are in an almost totally submerged part of the pirate ship. There is a huge clam which has set up home here, under the water. The clam has been opened and is looking rather forlorn and empty.");
                AddChoice("Examine clam", Buttons.A, ShipwreckReef30PirateShipOpenClam);
            }
            else if (actions.Contains(PirateAdventureAction.FoundCrowbar))
            {
                AddText("You are in an almost totally submerged part of the pirate ship. There is a huge clam which has set up home here, under the water. It is invitingly closed ...");
                AddChoice("Examine clam", Buttons.A, ShipwreckReef30PirateShipOpenClamSuccess);
            }
            else
            {
                AddText("You are in an almost totally submerged part of the pirate ship. There is a huge clam which has set up home here, under the water. It is invitingly closed ...");
                AddChoice("Examine clam", Buttons.A, ShipwreckReef30PirateShipOpenClamFail);
            }
            AddChoice("Go west", Buttons.X, ShipwreckReef20PirateShip);
        }

        public void ShipwreckReef30PirateShipOpenClamSuccess(Object sender, EventArgs args)
        {
            // The pearl flag is added and the crowbar flag removed, so opening the clam uses up
            // the crowbar. When the room is redrawn it takes the emptied-clam branch.
            AddAction(PirateAdventureAction.FoundGiantPearl);
            RemoveAction(PirateAdventureAction.FoundCrowbar);

            AddText("You prise open the clam with the crowbar to reveal ... a giant pearl which glitters tantalizingly in the water! Unfortunately you broke the crowbar in the process.");
            AddChoice("Continue", Buttons.A, ShipwreckReef30PirateShip);
        }

        /// <summary>
        /// Changes no state. The clam stays closed until the player comes back with a crowbar.
        /// </summary>
        public void ShipwreckReef30PirateShipOpenClamFail(Object sender, EventArgs args)
        {
            AddText("No matter how hard you and your crew try, you can't seem to open the clam. If clams could laugh this clam would be a laughing clam right now ...");
            AddChoice("Continue", Buttons.A, ShipwreckReef30PirateShip);
        }

        /// <summary>
        /// Reached only when FoundGiantPearl is set. It adds nothing, so the pearl cannot be taken
        /// twice.
        /// </summary>
        public void ShipwreckReef30PirateShipOpenClam(Object sender, EventArgs args)
        {
            AddText("I think you have already violated this poor clam enough for one day!");
            AddChoice("Continue", Buttons.A, ShipwreckReef30PirateShip);
        }

        /// <summary>
        /// Crew quarters. Links to the galley east, the body search, and the lower deck south.
        /// </summary>
        public void ShipwreckReef01Warship(Object sender, EventArgs args)
        {
            AddText("You're in the crew quarters. There is debris and personal effects everywhere. You see a couple of skeletons, wearing navy uniform, in contorted positions on the floor. There are musket-holes in their clothing.");
            AddChoice("Go east to galley", Buttons.B, ShipwreckReef11Warship);
            AddChoice("Search bodies", Buttons.X, ShipwreckReef01WarshipSearchBodies);
            AddChoice("Go south", Buttons.A, ShipwreckReef02WarshipWarship);
        }

        public void ShipwreckReef01WarshipSearchBodies(Object sender, EventArgs args)
        {
            // The fort map is handed out only if it is not already held and neither the Port Crown
            // nor the Port Spice lost-map mission flag is set. This means one map serves both
            // ports' missions and cannot be picked up again after either is finished.
            if (!actions.Contains(PirateAdventureAction.FoundMapOfPortCrownFort) && !actions.Contains(PirateAdventureAction.PortCrownLostMapOfFortMissionCompleted) && !actions.Contains(PirateAdventureAction.PortSpiceLostMapOfFortMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundMapOfPortCrownFort);
                AddText("You look through the pockets of the unfortunate sailors to find a map of the fort at Port Crown.");
            }
            else
            {
                AddText("You look through the pockets of the unfortunate sailors to find ... nothing.");
            }
            
            AddChoice("Continue", Buttons.A, ShipwreckReef01Warship);
        }

        /// <summary>
        /// Each time the galley is shown, battleEnemy is set to ShipwreckReef1. This handler starts
        /// no fight; it only records which enemy applies here.
        /// </summary>
        public void ShipwreckReef11Warship(Object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.ShipwreckReef1;
            AddText("You're in the ship's galley. This part of the ship is partially flooded and lots of decomposing pieces of meat are seen floating around. Nice!");
            AddChoice("Go west to crew quarters", Buttons.X, ShipwreckReef01Warship);
            AddChoice("Examine room", Buttons.B, ShipwreckReef11WarshipExamineRoom);
            AddChoice("Go north to infirmary", Buttons.Y, ShipwreckReef10Warship);
        }

        /// <summary>
        /// Flavour text only; no flag is added, so the scimitar is never held as an item. Unlike
        /// most "Continue" choices in these scenes, this one is bound to Buttons.Y.
        /// </summary>
        public void ShipwreckReef11WarshipExamineRoom(Object sender, EventArgs args)
        {
            AddText("Fishing around in the water you are surprised to find an ornate scimitar, commonly used by the Eastern Trading Empire marines. What would one of these be doing on a Crown navy warship?");
            AddChoice("Continue", Buttons.Y, ShipwreckReef11Warship);
        }

        /// <summary>
        /// Sets battleEnemy to ShipwreckReef2 whenever the pirate ship's main deck is shown. This
        /// deck links the cabin, the lower deck and the south end of the deck.
        /// </summary>
        public void ShipwreckReef21PirateShip(Object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.ShipwreckReef2;
            AddText("You are on the main deck of the pirate ship. There are huge holes in the deck where the ship has broken up. The captain's cabin is nearby, as is a hatch into the lower decks of the derelict ship.");
            AddChoice("Go east towards captains cabin", Buttons.B, ShipwreckReef31PirateShip);
            AddChoice("Descend into lower deck", Buttons.Y, ShipwreckReef20PirateShip);
            AddChoice("Go south along deck", Buttons.A, ShipwreckReef22PirateShip);
        }

        /// <summary>
        /// Once the reef mirror piece is found, the chest and its choice disappear. Before that,
        /// the lockpick decides between the fail and success handlers, and the lockpick is not used
        /// up.
        /// </summary>
        public void ShipwreckReef31PirateShip(Object sender, EventArgs args)
        {
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceShipwreckReef))
            {
                AddText("You are in the captain's cabin. The place is a mess, though you can guess it probably looked much like this when it was occupied. Pirate ships are not like navy ships, they always look like the morning after a really good party!");
            }
            else
            {
                AddText("You are in the captain's cabin. There's a large chest here, and being a pirate you feel compelled to open it!");

                if (!actions.Contains(PirateAdventureAction.FoundLockpick))
                {
                    AddChoice("Open chest", Buttons.A, ShipwreckReef31PirateShipOpenChestFail);
                }
                else
                {
                    AddChoice("Open chest", Buttons.A, ShipwreckReef31PirateShipOpenChestSuccess);
                }
                
            }

            AddChoice("Leave cabin", Buttons.X, ShipwreckReef21PirateShip);
        }

        public void ShipwreckReef31PirateShipOpenChestSuccess(Object sender, EventArgs args)
        {
            // The flag is added before returning, so the redrawn cabin shows the looted
            // description with no chest choice. The sound plays on this one-time success only.
            AddAction(PirateAdventureAction.FoundMirrorPieceShipwreckReef);
            
            GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");
            AddText("You pick the lock of the chest and open it to reveal ... a fragment of the magical mirror!\n");
            AddChoice("Continue", Buttons.A, ShipwreckReef31PirateShip);
        }

        public void ShipwreckReef31PirateShipOpenChestFail(Object sender, EventArgs args)
        {
            AddText("Unfortunately you don't have any means of opening the chest.");
            AddChoice("Continue", Buttons.A, ShipwreckReef31PirateShip);
        }

        /// <summary>
        /// Lower-deck hub of the warship. It connects the crew quarters north, the armory south and
        /// the upper deck.
        /// </summary>
        public void ShipwreckReef02WarshipWarship(Object sender, EventArgs args)
        {
            AddText("You are in the main lower deck of a navy warship. The ship is less damaged down here than it is above deck. There's a hatch above leading up to sunlight.");
            AddChoice("Go to upper deck", Buttons.B, ShipwreckReef12Warship);
            AddChoice("Go north", Buttons.Y, ShipwreckReef01Warship);
            AddChoice("Go south", Buttons.A, ShipwreckReef03Warship);
        }

        /// <summary>
        /// Upper deck. Links down to the lower deck and along to the partially submerged deck where
        /// the warship is boarded.
        /// </summary>
        public void ShipwreckReef12Warship(Object sender, EventArgs args)
        {
            AddText("You're on the main deck of a wrecked navy warship. This part of the deck is higher up than the rest, and there are pieces of broken wood and fire scorch marks everywhere. There's an open hatch here, leading down ...");
            AddChoice("Descend to lower deck", Buttons.X, ShipwreckReef02WarshipWarship);
            AddChoice("Continue along main deck", Buttons.A, ShipwreckReef13Warship);
        }

        /// <summary>
        /// Where the pirate ship is boarded from the player's own ship. Like the warship and
        /// galleon boarding decks, it sets gameLocation to Max, while oceanMapLocation keeps the
        /// reef value set by ShipwreckReefStart.
        /// </summary>
        public void ShipwreckReef22PirateShip(Object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            AddText("You are on the main deck of a pirate ship. It looks like it's the one the man at port scumm talked about. The hull is in a bad way; it has broken up and nestles on the highest part of the reef.");
            AddChoice("Go along deck", Buttons.Y, ShipwreckReef21PirateShip);
            AddChoice("Return to your own ship", Buttons.A, ShipwreckReefStart);
        }

        /// <summary>
        /// Galleon main deck. Links east to the rigging deck and south to the boarding deck.
        /// </summary>
        public void ShipwreckReef32SpanishGalleon(Object sender, EventArgs args)
        {
            AddText("You are on the main of the galleon. There are a number of cannons still intact and pointing out to sea, but they are all covered in seaweed and no longer usable.");
            AddChoice("Go east along main deck", Buttons.B, ShipwreckReef42SpanishGalleon);
            AddChoice("Go south", Buttons.A, ShipwreckReef33SpanishGalleon);
        }

        /// <summary>
        /// Sets battleEnemy to ShipwreckReef3 whenever this deck is shown. From here the player can
        /// climb to the crow's nest.
        /// </summary>
        public void ShipwreckReef42SpanishGalleon(Object sender, EventArgs args)
        {
            battleEnemy = BattleEnemy.ShipwreckReef3;
            AddText("You are on the main deck of the Galleon. The main mast is still intact and there's rigging leading up to the crows nest.");
            AddChoice("Go west along main deck", Buttons.X, ShipwreckReef32SpanishGalleon);
            AddChoice("Climb rigging", Buttons.B, ShipwreckReef52SpanishGalleon);
        }

        /// <summary>
        /// The text is chosen before the flag is added, so the sighting of the pirate vessel
        /// appears only on the first visit. After that the flag is already set and the short
        /// description is used.
        /// </summary>
        public void ShipwreckReef52SpanishGalleon(Object sender, EventArgs args)
        {
            if (actions.Contains(PirateAdventureAction.ShipwreckReefCanExplorePirateShip))
            {
                AddText("You are in the crow's nest high above the ship. You have magnificent views of the area from here.");
            }
            else
            {
                AddText("You are in the crow's nest high above the ship. You have magnificent views of the area from here. You also notice a submerged pirate vessel, which you should be able to access from your own ship.");
                AddAction(PirateAdventureAction.ShipwreckReefCanExplorePirateShip);
            }

            AddChoice("Climb down rigging", Buttons.X, ShipwreckReef42SpanishGalleon);
        }

        /// <summary>
        /// Dead end that only leads back north. It changes no state.
        /// </summary>
        public void ShipwreckReef03Warship(Object sender, EventArgs args)
        {
            AddText("You are in the main armory of the ship. There are cannonballs strewn all over the floor like bowling bowls, but all the muskets and pistols seem to have been removed from their racks.");
            AddChoice("Go north", Buttons.Y, ShipwreckReef02WarshipWarship);
        }

        /// <summary>
        /// Where the warship is boarded. It sets gameLocation to Max and offers a return to
        /// ShipwreckReefStart, which resets the location fields.
        /// </summary>
        public void ShipwreckReef13Warship(Object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            AddText("You are on the partially submerged deck of what appears to be a large navy warship. This ship appears to have much battle damage; there are broken pieces of wood jutting out everywhere.");
            AddChoice("Head back to your own ship", Buttons.B, ShipwreckReefStart);
            AddChoice("Continue exploring navy ship", Buttons.Y, ShipwreckReef12Warship);
           
        }

        /// <summary>
        /// Where the galleon is boarded. It sets gameLocation to Max the same way and connects to
        /// the lower hold and the main deck.
        /// </summary>
        public void ShipwreckReef33SpanishGalleon(Object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.Max;
            AddText("You are on board a derelict ship looks like an old Spanish Galleon. Other than the damage to the hull caused by the reef it looks surprisingly intact. There are steps leading to the lower deck.");
            AddChoice("Return to your own ship", Buttons.X, ShipwreckReefStart);
            AddChoice("Go below decks", Buttons.B, ShipwreckReef43SpanishGalleon);
            AddChoice("Go along main deck", Buttons.Y, ShipwreckReef32SpanishGalleon);
        }

        /// <summary>
        /// Empty hold that leads east to the pot room and west back toward the boarding deck.
        /// </summary>
        public void ShipwreckReef43SpanishGalleon(Object sender, EventArgs args)
        {
            AddText("You are in what appears to be a cargo hold in the galleon. Unfortunately it looks as though someone has already been here and removed all the cargo. There are steps leading up onto the main deck.");
            AddChoice("Go west back towards your own ship", Buttons.X, ShipwreckReef33SpanishGalleon);
            AddChoice("Go to upper deck", Buttons.B, ShipwreckReef53SpanishGalleon);
        }

        /// <summary>
        /// Each pot choice is offered only while its flag is missing. The pots can be opened in any
        /// order, each only once. After all three are opened, only "Go west" is left.
        /// </summary>
        public void ShipwreckReef53SpanishGalleon(Object sender, EventArgs args)
        {
            AddText("You are in a cargo hold. There are lots of pots and other containers here. I wonder why these have been left?");
            AddChoice("Go west", Buttons.X, ShipwreckReef43SpanishGalleon);

            if (!actions.Contains(PirateAdventureAction.ShipwreckReefSpanishGalleonExaminedPots1))
            {
                AddChoice("Examine first set of pots", Buttons.B, ShipwreckReef53SpanishGalleonPot1);
            }

            if (!actions.Contains(PirateAdventureAction.ShipwreckReefSpanishGalleonExaminedPots2))
            {
                AddChoice("Examine second set of pots", Buttons.Y, ShipwreckReef53SpanishGalleonPot2);
            }

            if (!actions.Contains(PirateAdventureAction.ShipwreckReefSpanishGalleonExaminedPots3))
            {
                AddChoice("Examine third set of pots", Buttons.A, ShipwreckReef53SpanishGalleonPot3);
            }
        }

        /// <summary>
        /// The flag is added first, so when the room is redrawn this pot is no longer listed.
        /// Opening it lowers the Crew stat by one.
        /// </summary>
        public void ShipwreckReef53SpanishGalleonPot1(Object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.ShipwreckReefSpanishGalleonExaminedPots1);
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("You open the pot ... a sea snake flies out, killing one of your crew!");
            AddChoice("Continue", Buttons.A, ShipwreckReef53SpanishGalleon);
        }

        public void ShipwreckReef53SpanishGalleonPot2(Object sender, EventArgs args)
        {
            AddAction(PirateAdventureAction.ShipwreckReefSpanishGalleonExaminedPots2);
            // Adds a gold amount from GetRandomGoldReward, so the reward can differ between
            // playthroughs. The flag stops the pot from being opened a second time.
            UpdatePlayerStats(PlayerStatType.Gold, GetRandomGoldReward());
            AddText("You open the pot ... and find it full of gold!");
            AddChoice("Continue", Buttons.A, ShipwreckReef53SpanishGalleon);
        }

        public void ShipwreckReef53SpanishGalleonPot3(Object sender, EventArgs args)
        {
            // Same trap as the first pot: the flag hides the choice afterwards, and Crew drops by
            // one.
            AddAction(PirateAdventureAction.ShipwreckReefSpanishGalleonExaminedPots3);
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("You open the pot ... an electric eel flies out, killing one of your crew!");
            AddChoice("Continue", Buttons.A, ShipwreckReef53SpanishGalleon);
        }

        /// <summary>
        /// On the first visit it only adds PortSpiceVisitedBefore and shows an introduction.
        /// "Continue" re-enters this handler, which now takes the visited branch. That means the
        /// location and map fields are set on the second pass, not the first.
        /// </summary>
        public void PortSpiceStart(Object sender, EventArgs args)
        {
            UpdateBackground("harbor4");

            if (actions.Contains(PirateAdventureAction.PortSpiceVisitedBefore))
            {
                gameLocation = PirateAdventureLocation.PortSpice;
                oceanMapLocation = PirateAdventureLocation.PortSpice;
                map = PirateAdventureMap.PortSpice;

                AddText("You are at the docks at Port Spice. This place is heavily defended and many guards are seen patrolling the area. Merchants are unloading their cargo from the east, and loading their cargo from the west ...");
                AddChoice("Go west to harbor", Buttons.X, PortSpice13Harbour);
                AddChoice("Go north to town square", Buttons.Y, PortSpice22Square);
                AddChoice("Return to ship and set sail!", Buttons.A, OceanMap);
            }
            else
            {
                AddAction(PirateAdventureAction.PortSpiceVisitedBefore);
                AddText("You have arrived at Port Spice. This is an outpost for the eastern trading empire and is not governed by the crown. It is a civilized, religious, orderly port. You are going to feel very out of place ...");
                AddChoice("Continue", Buttons.A, PortSpiceStart);
            }
        }

        /// <summary>
        /// Leaving the nun's dialogue resets character to Max. While
        /// PortSpiceFreeNunMissionCompleted is missing, the nun is described and can be spoken to.
        /// After that the nunnery shows only the building.
        /// </summary>
        public void PortSpice00Nunnery(Object sender, EventArgs args)
        {
            UpdateBackground("forest_temple_3");
            character = PirateAdventureCharacter.Max;

            if (!actions.Contains(PirateAdventureAction.PortSpiceFreeNunMissionCompleted))
            {
                AddText("You are in front of a large building, which appears to be a nunnery. There's a nun sat on a bench in the gardens here. She doesn't look very happy.");
                AddChoice("Speak to nun", Buttons.A, PortSpice00NunnerySpeakToNun);
            }
            else
            {
                AddText("You are in front of a large building, which appears to be a nunnery.");
            }
            
            AddChoice("Go east", Buttons.B, PortSpice10Path);
        }

        /// <summary>
        /// The "Give chalice" choice appears only while FoundSilverChalice is held. Without it the
        /// player can only continue, and nothing changes.
        /// </summary>
        public void PortSpice00NunnerySpeakToNun(Object sender, EventArgs args)
        {
            UpdateBackground("forest_path_3");
            character = PirateAdventureCharacter.PortSpiceNunClothed;

            AddText("Being a nun is so boring! The only way I can leave the convent is by finding a silver chalice which was lost to us long ago. Can you help me?");

            if (actions.Contains(PirateAdventureAction.FoundSilverChalice))
            {
                AddChoice("Give chalice", Buttons.Y, PortSpice00NunneryGiveChalice);
            }

            AddChoice("Continue", Buttons.A, PortSpice00Nunnery);
        }

        public void PortSpice00NunneryGiveChalice(Object sender, EventArgs args)
        {
            UpdateBackground("forest_path_3");
            character = PirateAdventureCharacter.PortSpiceNunClothed;
            
            // Finishing the mission adds the completed flag and removes both the in-progress flag
            // and the chalice, so the chalice cannot be handed over again. The completed flag then
            // hides the nun at the nunnery and shows her at the waterfall instead.
            AddAction(PirateAdventureAction.PortSpiceFreeNunMissionCompleted);
            RemoveAction(PirateAdventureAction.PortSpiceFreeNunMissionInProgress);
            RemoveAction(PirateAdventureAction.FoundSilverChalice);

            AddText("Oh thank you sir! I will not forget this! Now I'm off to the waterfall to wash off all this chastity ...");
            AddChoice("Continue", Buttons.A, PortSpice00Nunnery);
        }

        /// <summary>
        /// Path linking the nunnery to the west with the hill to the east. It changes no state.
        /// </summary>
        public void PortSpice10Path(Object sender, EventArgs args)
        {
            UpdateBackground("forest_path_3");
            AddText("You are on a path in the hills above Port Spice. There's a building to the west. You need to head east to go back towards the town.");
            AddChoice("Go west", Buttons.X, PortSpice00Nunnery);
            AddChoice("Go east", Buttons.B, PortSpice20Hill);
        }

        /// <summary>
        /// Junction scene leading west along the path, east into the forest and south to the town
        /// wall.
        /// </summary>
        public void PortSpice20Hill(Object sender, EventArgs args)
        {
            UpdateBackground("forest_path_3");
            AddText("You are on a low hill overlooking Port Spice. There's a forest to the east and what looks like some kind of building to the west.");
            AddChoice("Go west along path", Buttons.X, PortSpice10Path);
            AddChoice("Go east into forest", Buttons.B, PortSpice30ForestGlade);
            AddChoice("Go south to town entrance", Buttons.A, PortSpice21Wall);
        }

        public void PortSpice30ForestGlade(Object sender, EventArgs args)
        {
            UpdateBackground("forest_clearing_2");
            AddText("You are in a forest glade. It's very cool here giving you a welcome break from the harsh rays of the sun. Shafts of light shine onto the leafy green undergrowth giving an atmosphere of peace and tranquility. Of course, this natural beauty is utterly wasted on the likes of you.");
            AddChoice("Go west", Buttons.X, PortSpice20Hill);
            AddChoice("Go east", Buttons.B, PortSpice40Waterfall);
        }

        /// <summary>
        /// Resets character to Max when arriving. The "Speak to ex-nun" choice appears only once
        /// the nun mission is completed, while the bath choice is always offered.
        /// </summary>
        public void PortSpice40Waterfall(Object sender, EventArgs args)
        {
            UpdateBackground("forest_waterfall_2");
            character = PirateAdventureCharacter.Max;

            if (actions.Contains(PirateAdventureAction.PortSpiceFreeNunMissionCompleted))
            {
                AddText("You have discovered a lovely waterfall in the middle of the forest. The nun you freed earlier is splashing around in the water, shouting blasphemies at the top of her voice!");
                AddChoice("Speak to ex-nun", Buttons.A, PortSpice40WaterfallSpeakToNun);
            }
            else
            {
                AddText("You have discovered a lovely waterfall in the middle of the forest. The water is so clear you can see the fish swimming playfully around in the cool water.");
            }
            
            AddChoice("Go west", Buttons.X, PortSpice30ForestGlade);
            AddChoice("Have a bath in the water", Buttons.B, PortSpice40WaterfallHaveABath);
        }

        /// <summary>
        /// Only changes the character shown. No flag is read or written, so this conversation can
        /// be repeated.
        /// </summary>
        public void PortSpice40WaterfallSpeakToNun(Object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortSpiceNunNaked;
            AddText("Why thank you again! You're very resourceful, aren't you? Such a shame you're as poor as a church mouse ...");
            AddChoice("Continue", Buttons.A, PortSpice40Waterfall);
        }

        /// <summary>
        /// Flavour only. It returns to the waterfall with no effect on stats or flags.
        /// </summary>
        public void PortSpice40WaterfallHaveABath(Object sender, EventArgs args)
        {
            AddText("You consider immersing yourself in the crystal clear water to clean yourself, but decide against it. You only have a bath on your birthday (whenever that is)");
            AddChoice("Continue", Buttons.A, PortSpice40Waterfall);
        }

        /// <summary>
        /// Army camp. "Speak to sentries" is offered until PortSpiceRecruitedSoldiers is set. This
        /// handler never sets that flag itself, and it always offers the examine and east choices.
        /// </summary>
        public void PortSpice11ArmyCamp(Object sender, EventArgs args)
        {
            UpdateBackground("army_camp");
            AddText("You are in a clearing. There's a large encampment of soldiers here. They look warily at you, their muskets ready ...");
            AddChoice("Examine camp", Buttons.X, PortSpice11ArmyCampExamine);

            if (!actions.Contains(PirateAdventureAction.PortSpiceRecruitedSoldiers))
            {
                AddChoice("Speak to sentries", Buttons.A, PortSpice11SpeakToSoldiers);
            }
                        
            AddChoice("Go east", Buttons.B, PortSpice21Wall);
        }
    }
}
