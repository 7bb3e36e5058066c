/*
 * Builds the Port Crown fort, town, hill path, forest and mansion-gate scenes as one node graph,
 * with each public method being one node. A node may set the background and the current character,
 * appends narration with AddText, and offers choices with AddChoice; each choice names the handler
 * that runs when its button is pressed, so control moves from node to node. Quest progress is kept
 * as flags in the shared actions collection, which nodes check to pick text and choices and change
 * with AddAction and RemoveAction. Gold and crew change through UpdatePlayerStats. Other shared
 * fields are battleEnemy, previousRandomChoice (used by both the comedian and the fortune teller)
 * and exitGame.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using _Core;

namespace _Game
{
    internal partial class PirateAdventureGameScreen : GameScreen
    {

        





        /// <summary>
        /// The flags are checked from the most advanced stage down, so a completed mission wins
        /// even if the in-progress flag is still set. Every branch ends with the same Continue
        /// choice back to the tavern.
        /// </summary>
        public void PortCrownTavernSpeakToLovesickSailor(object sender, EventArgs args)
        {
            // Once the mission is completed, the sailor only says thanks.
            if (actions.Contains(PirateAdventureAction.PortCrownLovesickSailorMissionCompleted))
            {
                AddText("The lovesick sailor thanks you for reuniting him with his lovely Amazonian sweetheart. It's touching ... and a little pathetic.");
            }
            else if (actions.Contains(PirateAdventureAction.PortCrownLovesickSailorMissionInProgress))
            {
                // The mission is already running, so this visit only shows a reminder and grants
                // nothing.
                AddText("The lovesick sailor asks how you are getting on with returning his pendant to his sweetheart. He seems heartbroken to be apart from his love. It's touching ... and a little pathetic.");
            }
            else
            {
                // On the first talk the mission starts and the pendant is handed over at the same
                // time. Later visits then fall into the branches above, so the pendant is granted
                // only once.
                AddAction(PirateAdventureAction.PortCrownLovesickSailorMissionInProgress);
                AddAction(PirateAdventureAction.FoundPendantLockOfHair);

                AddText("The lovesick sailor tells you that he is heartbroken. His sweetheart is on the Isle of Amazonia and he is forbidden to travel there. He asks if you can deliver a pendant to her. He will make it worth your while if you can manage this.");
            }
            
            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownTavern));
        }

        /// <summary>
        /// Whether the offer can be taken depends only on the first entry of playerStats, which
        /// must be strictly greater than 50. At exactly 50 the player gets the price line and can
        /// only continue.
        /// </summary>
        public void PortCrownWestTownSpeakToTavernWench(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownWench;

            // This is the only branch that leads to the accept handler, so the 50 deducted there
            // is reached only after this check passes.
            if (playerStats[0] > 50)
            {
                AddText("Why, hello there sailor boy. You seem to be a little rough around the edges. How about coming round to my place to see if I can ... smooth you out?");

                AddChoice("No thanks", Buttons.X, new EventHandler(PortCrownWestTownSpeakToTavernWenchDeclineOffer));
                AddChoice("Lead the way!", Buttons.B, new EventHandler(PortCrownWestTownSpeakToTavernWenchAcceptOffer));
            }
            else
            {
                // This is the same figure the accept handler deducts, but it is a separate local.
                // Changing one does not change the other.
                int priceForWench = 50;

                AddText("Why, hello there sailor boy. You seem to be a little rough around the edges. For " + (priceForWench).ToString() + " gold I might be able to smooth you out ...");

                AddChoice("Continue", Buttons.A, new EventHandler(PortCrownWestTown));
            }
        }

        /// <summary>
        /// Sets PortCrownVisitedWench, which makes PortCrownWestTown stop offering the wench
        /// choice, so this scene can play at most once.
        /// </summary>
        public void PortCrownWestTownSpeakToTavernWenchAcceptOffer(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;

            AddAction(PirateAdventureAction.PortCrownVisitedWench);

            int priceForWench = 50;
            // The deduction is negative, so the gold stat drops by 50. For example, 80 becomes 30.
            UpdatePlayerStats(PlayerStatType.Gold, -priceForWench);

            GameBase.ptr.AudioManager.PlaySound(laughFemaleSound);

            AddText("Eager as a pup, you are led from the main street and down a maze of alleyways. The young woman leads you into a house, puts her arms around your waist and asks you to close your eyes ready for a surprise. There's a knock to your head. You wake up in the street hours later, with gold missing from your purse ...");

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownWestTown));
        }
        /// <summary>
        /// Declining sets no flag, so the woman is still offered the next time the player is in the
        /// west town.
        /// </summary>
        public void PortCrownWestTownSpeakToTavernWenchDeclineOffer(object sender, EventArgs args)
        {
            AddText("Ok, suit yourself. But you know what? You don't know what you're missing ...");

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownWestTown));
        }

        /// <summary>
        /// This is the fort's outer end. West returns to the town square and east goes inside.
        /// </summary>
        public void PortCrownFortEntrance(object sender, EventArgs args)
        {
            UpdateBackground("fort1");

            AddText("You are at the entrance to the main fort. There are soldiers guarding the entrance, resplendent in their red uniforms.");

            AddChoice("Go west to town square", Buttons.X, new EventHandler(PortCrownTownSquare));
            AddChoice("Go east into fort", Buttons.B, new EventHandler(PortCrownFort));
        }

        /// <summary>
        /// Resets the character to Max, so the officer set by the talk node does not carry over
        /// once the player is back at this location.
        /// </summary>
        public void PortCrownFort(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;

            UpdateBackground("fort1");

            AddText("You are inside the fort. The high stone walls are set with cannons pointing out to sea. The fort is the reason that Port Crown has never been attacked. There's an officer here, who is drilling his troops.");

            AddChoice("Go west to fort entrance", Buttons.X, new EventHandler(PortCrownFortEntrance));
            AddChoice("Go east to courtyard", Buttons.B, new EventHandler(PortCrownFortCourtyard));
            AddChoice("Speak to officer", Buttons.Y, new EventHandler(PortCrownFortSpeakToOfficer));
            AddChoice("Speak to soldiers", Buttons.A, new EventHandler(PortCrownFortSpeakToTroops));
        }

        /// <summary>
        /// Purely descriptive. It changes no state and returns to the fort interior.
        /// </summary>
        public void PortCrownFortSpeakToTroops(object sender, EventArgs args)
        {
            UpdateBackground("fort1");

            AddText("The soldiers grumble as they are marched up and down the length of the fort. They look worn out, and it seems as though they are being ordered to do this for no other reason than to keep the officer from getting bored. Ah, a life in the army ...");
            
            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownFort));
        }

        /// <summary>
        /// The officer's lost-map quest has three stages, checked from completed down. On the first
        /// talk the mission only starts; the map cannot be handed in during that same visit even if
        /// it is already held.
        /// </summary>
        public void PortCrownFortSpeakToOfficer(object sender, EventArgs args)
        {
            UpdateBackground("fort1");

            character = PirateAdventureCharacter.PortCrownOfficer;

            if (actions.Contains(PirateAdventureAction.PortCrownLostMapOfFortMissionCompleted))
            {
                AddText("Thanks again for returning the map of the fort. I am indebted to you!");
            }
            else if (actions.Contains(PirateAdventureAction.PortCrownLostMapOfFortMissionInProgress))
            {
                AddText("Please, if you find the map of the fort on the travels I will reward you handsomely!");
                
                // The hand-in choice appears only while the mission is in progress and the map
                // flag is held. Both are needed: the map alone does nothing before the officer has
                // asked for it.
                if (actions.Contains(PirateAdventureAction.FoundMapOfPortCrownFort))
                {
                    AddChoice("Give map to officer", Buttons.Y, new EventHandler(PortCrownFortSpeakToOfficerGiveMap));
                }
            }
            else
            {
                AddAction(PirateAdventureAction.PortCrownLostMapOfFortMissionInProgress);

                AddText("A ship I was commanding was sunk and I lost a valuable map of this fort. If you can return it I will reward you with a handsome reward! If this map fell into the wrong hands ...");
            }

            // Every stage adds this Continue choice. In the hand-in case the player therefore sees
            // both Give map and Continue.
            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownFort));
        }

        /// <summary>
        /// Closes the quest: marks it completed, clears the in-progress and map flags, and pays 50
        /// gold. Continue goes back to the officer node, which now reaches the completed branch, so
        /// the reward cannot be claimed twice.
        /// </summary>
        public void PortCrownFortSpeakToOfficerGiveMap(object sender, EventArgs args)
        {
            // The 50 in this message and the 50 paid below are separate literals, so they must be
            // kept equal by hand.
            AddText("You have found it, the Crown Navy thanks you for keeping this fort safe! Here is your reward of " + 50.ToString() + " gold!");

            AddAction(PirateAdventureAction.PortCrownLostMapOfFortMissionCompleted);

            // Both flags are removed, so the hand-in condition in PortCrownFortSpeakToOfficer can
            // no longer be true after this.
            RemoveAction(PirateAdventureAction.PortCrownLostMapOfFortMissionInProgress);
            RemoveAction(PirateAdventureAction.FoundMapOfPortCrownFort);

            UpdatePlayerStats(PlayerStatType.Gold, 50);

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownFortSpeakToOfficer));
        }
        
        /// <summary>
        /// The courtyard is the hub for the inner fort. West goes to the fort interior, north to
        /// the tower and the A choice to the jail entrance.
        /// </summary>
        public void PortCrownFortCourtyard(object sender, EventArgs args)
        {
            UpdateBackground("fort1");

            AddText("You are in the fort courtyard. There are soldiers marching up and down, practicing their drill as an officer bellows out orders. There are steps leading north to a high tower which commands views of Port Crown bay.");

            AddChoice("Go west towards fort entrance", Buttons.X, new EventHandler(PortCrownFort));
            AddChoice("Go north to fort tower", Buttons.Y, new EventHandler(PortCrownFortTower));
            AddChoice("Go towards fort jail", Buttons.A, new EventHandler(PortCrownFortSecurity));
        }

        /// <summary>
        /// Uses its own fort4 background. Going back down to the courtyard restores fort1, because
        /// PortCrownFortCourtyard sets it again.
        /// </summary>
        public void PortCrownFortTower(object sender, EventArgs args)
        {
            UpdateBackground("fort4");

            AddText("You are in the fort tower, which gives you a magnificent view of the harbor and town beyond. Looking to the south you can glimpse the governor's mansion on top of a hill. To the north is the azure Caribbean ocean stretching off to the horizon.");
            AddChoice("Speak to lookout", Buttons.X, new EventHandler(PortCrownFortTowerSpeakToLookout));
            AddChoice("Go down to courtyard", Buttons.A, new EventHandler(PortCrownFortCourtyard));
        }

        /// <summary>
        /// Flavour dialogue only. It does not change the background or any flag.
        /// </summary>
        public void PortCrownFortTowerSpeakToLookout(object sender, EventArgs args)
        {
            AddText("The lookout tells you he sees more ships from the Eastern Trading Empire every month. He is awaiting the day they start sending warships as well as trade vessels ...");
            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownFortTower));
        }
        
        /// <summary>
        /// The jail entrance sits between the courtyard and the cells. The cells can only be
        /// reached through here.
        /// </summary>
        public void PortCrownFortSecurity(object sender, EventArgs args)
        {
            UpdateBackground("fort1");

            AddText("You are at the entrance to the fort jail. Two soldiers stand guard in front of the entrance, muskets at the ready.");

            AddChoice("go north to courtyard", Buttons.Y, new EventHandler(PortCrownFortCourtyard));
            AddChoice("Go to cells", Buttons.A, new EventHandler(PortCrownFortJail));
        }

        /// <summary>
        /// The cells are a dead end with one exit, back north to the jail entrance.
        /// </summary>
        public void PortCrownFortJail(object sender, EventArgs args)
        {
            UpdateBackground("jail_cell");

            character = PirateAdventureCharacter.Max;

            AddText("You are in the jail at Port Crown. There are many cells here, some of them occupied. Of course you were here very recently, it was going to be the last place you ever saw in your life. You shudder at the thought!");

            AddChoice("Go north", Buttons.Y, new EventHandler(PortCrownFortSecurity));
        }

        /// <summary>
        /// Town hub that links the west and east housing, the town square to the north and the town
        /// gate to the south.
        /// </summary>
        public void PortCrownCrossroads(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_1");

            AddText("You are at a crossroads in Port Crown. Various merchants and soldiers are standing around discussing affairs of the day.");

            AddChoice("Go west to housing", Buttons.X, new EventHandler(PortCrownWestTown));
            AddChoice("Go east to housing", Buttons.B, new EventHandler(PortCrownEastTown));
            AddChoice("Go north to town square", Buttons.Y, new EventHandler(PortCrownTownSquare));
            AddChoice("Go south to entrance to Port Crown", Buttons.A, new EventHandler(PortCrownGate));
        }

        /// <summary>
        /// Picks one of 21 jokes at random and offers to repeat the node. Each repeat draws again,
        /// so Tell me more keeps producing a different joke than the previous draw.
        /// </summary>
        public void PortCrownWestTownSpeakToComedian(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownJoker;

            // Choose a random joke, but don't choose the same joke twice in a row
            int chosenJoke = -1;

            // Draws again until the value differs from previousRandomChoice. The loop can only end
            // when GetInt yields some value other than the stored one.
            do
            {
                chosenJoke = GameBase.ptr.Rand.GetInt(21);
            }
            while (chosenJoke == previousRandomChoice);

            // previousRandomChoice is shared with the fortune teller. After joke 5, for example,
            // the next fortune cannot be number 5 either.
            previousRandomChoice = chosenJoke;

            // Cases 0 to 19 are listed explicitly, and any other value from GetInt falls to the
            // default joke.
            switch (chosenJoke)
            {
                case 0: AddText("What's a pirate's favorite socks? Arrrrgyle."); break;
                case 1: AddText("What's a pirate's favorite basketball move? Jump hook."); break;
                case 2: AddText("How do pirates make their money? By hook or by crook."); break;
                case 3: AddText("Why do pirates make excellent fishermen? They know how to hook the big ones."); break;
                case 4: AddText("Where do pirates find their birds? Parrots Without Partners."); break;
                case 5: AddText("Why couldn't the young pirate see the R-rated movie? There was no parrot-al guidance."); break;
                case 6: AddText("Why should pirates work for FedEx? They have the fastest ships in the shipping business."); break;
                case 7: AddText("What's it called when a pirate's sloop runs aground? It's ship out of luck."); break;
                case 8: AddText("Why don't pirates use a safe deposit box? They put their valuables in Davy Jones' Locker."); break;
                case 9: AddText("How could the pirate acquire the ship so cheaply? Because it was on sail."); break;
                case 10: AddText("Why did the pirate not learn how to bowl? He had a severe hook."); break;
                case 11: AddText("Why couldn't the pirate stop thinking about sailing? He had ship for brains."); break;
                case 12: AddText("What has 12 arms, 12 legs and 12 eyes? A dozen pirates."); break;
                case 13: AddText("What are the only notes a pirate can sing? High C's (seas)"); break;
                case 14: AddText("What shivers at the bottom of the sea? a nervous wreck"); break;
                case 15: AddText("Why don't pirates take a bath before they walk the plank? They'll just wash up on shore later"); break;
                case 16: AddText("What's the smelliest part of a pirate ship? The poop deck"); break;
                case 17: AddText("Why does it take pirates so long to learn the alphabet? Because they can spend years at C"); break;
                case 18: AddText("How did the pirate stop smoking? He used the patch"); break;
                case 19: AddText("What's a horny pirate's worst nightmare? A sunken chest with no booty "); break;
                default: AddText("What was the pirate's name who had no legs or arms and fell overboard? Captain Bob"); break;
            }

            AddChoice("That's all, thanks", Buttons.B, new EventHandler(PortCrownWestTown));
            AddChoice("Tell me more", Buttons.X, new EventHandler(PortCrownWestTownSpeakToComedian));
        }

        /// <summary>
        /// The soldier offer appears only while the player has a ship and has not yet recruited
        /// them. After recruiting, this node shows the shorter description instead.
        /// </summary>
        public void PortCrownWestTown(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_1");

            character = PirateAdventureCharacter.Max;

            // HaveAShip() is checked first, so the soldiers stay hidden until a ship is owned,
            // however many times the player visits.
            if (HaveAShip() && !actions.Contains(PirateAdventureAction.PortCrownRecruitedSoldiers))
            {
                AddText("You are at the western part of Port Crown, which has lots of run down housing. There are a group of soldiers here who seem quite interested in you for some reason.");

                AddChoice("Speak to soldiers", Buttons.A, new EventHandler(PortCrownWestTownSpeakToSoldiers));
            }
            else
            {
                AddText("You are at the western part of Port Crown, which has lots of run down housing.");
            }

            AddChoice("Speak to comedian", Buttons.X, new EventHandler(PortCrownWestTownSpeakToComedian));

            // The woman is offered until the accept handler sets PortCrownVisitedWench. Declining
            // keeps her available.
            if (!actions.Contains(PirateAdventureAction.PortCrownVisitedWench))
            {
                AddChoice("Speak to comely woman", Buttons.Y, new EventHandler(PortCrownWestTownSpeakToTavernWench));
            }

            AddChoice("Go east to crossroads", Buttons.B, new EventHandler(PortCrownCrossroads));
        }

        /// <summary>
        /// Accepting goes to PortSpice11SpeakRecruitSoldiers and declining goes back to the west
        /// town with no state change.
        /// </summary>
        public void PortCrownWestTownSpeakToSoldiers(object sender, EventArgs args)
        {
            AddText("The soldiers tell you they are tired of army life. All the drills, marching, taking orders, etc. They long for a life of romance and adventure on the ocean waves. In short ... they want to become deserters and join your crew.");

            AddChoice("Accept their offer", Buttons.X, new EventHandler(PortSpice11SpeakRecruitSoldiers));
            AddChoice("Decline their offer", Buttons.B, new EventHandler(PortCrownWestTown));
        }

        /// <summary>
        /// Sets PortCrownRecruitedSoldiers first, so the offer in PortCrownWestTown disappears on
        /// return, and adds 5 to the Crew stat once.
        /// </summary>
        public void PortSpice11SpeakRecruitSoldiers(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_1");

            AddAction(PirateAdventureAction.PortCrownRecruitedSoldiers);

            int soldierCrew = 5;

            // Crew rises by soldierCrew. For example, 10 crew becomes 15.
            UpdatePlayerStats(PlayerStatType.Crew, soldierCrew);

            AddText("The soldiers look at each other then throw their red army jackets down into the mud. After vigorously thanking you they are last seen heading towards the harbor ...");

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownWestTown));
        }

        /// <summary>
        /// The town's east half is where the shop and the fortune teller are reached. Location
        /// nodes reset the character to Max here.
        /// </summary>
        public void PortCrownEastTown(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;

            UpdateBackground("house_outside_1");

            AddText("You are at the eastern half of Port Crown. There is a lot of housing here, a general store and a stall with a fortune teller.");

            AddChoice("Enter store", Buttons.A, new EventHandler(PortCrownEastTownShop));
            AddChoice("Go west to crossroads", Buttons.X, new EventHandler(PortCrownCrossroads));
            AddChoice("Speak to fortune teller", Buttons.Y, new EventHandler(PortCrownEastTownSpeakToFortuneTeller));
        }

        /// <summary>
        /// Works like the comedian node but with 19 fortunes. It shares previousRandomChoice with
        /// the comedian, so a fortune also differs from the last joke drawn.
        /// </summary>
        public void PortCrownEastTownSpeakToFortuneTeller(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownFortuneTeller;

            // Choose a random fortune, but don't choose the same fortune twice in a row
            int chosenJoke = -1;

            do
            {
                // The loop repeats until the value differs from the last stored choice. Cases 0 to
                // 17 are listed in the switch, and any other value gets the default fortune.
                chosenJoke = GameBase.ptr.Rand.GetInt(19);
            }
            while (chosenJoke == previousRandomChoice);

            previousRandomChoice = chosenJoke;

            switch (chosenJoke)
            {
                case 0: AddText("I see a life of great riches ... oh hang on, I'm thinking of someone else ..."); break;
                case 1: AddText("You will go on a long journey ... and hopefully for us you won't come back ..."); break;
                case 2: AddText("You are extremely attractive to females ... female baboons, that is ..."); break;
                case 3: AddText("You are a man of many talents ... none of which are legal ..."); break;
                case 4: AddText("There is no beginning to your talents ..."); break;
                case 5: AddText("I see a future involve a naked nun ... you sick pervert ..."); break;
                case 6: AddText("You are a fierce warrior ... oh hold on, I meant worrier ..."); break;
                case 7: AddText("The governess ... she really can't be trusted ..."); break;
                case 8: AddText("I see you crossing paths with a hairy blond man ..."); break;
                case 9: AddText("A vampire will take a shine to you ... don't let her get too close ..."); break;
                case 10: AddText("I see you walking around a desert island digging for something ..."); break;
                case 11: AddText("I see many battles ... some won and some lost ... remember to save your game ..."); break;
                case 12: AddText("I see many great games for you to buy from Saltspray Studios ..."); break;
                case 13: AddText("Your future is clouded ... as is your mind ..."); break;
                case 14: AddText("I see no future for you in relation to personal hygiene ..."); break;
                case 15: AddText("Those trousers will never come back into fashion ... I predict you should throw them away ..."); break;
                case 16: AddText("The parrot sometimes speaks some sense ... you should listen ..."); break;
                case 17: AddText("There is a lonely ship drifting the oceans of the world ... it contains a treasure ..."); break;
                default: AddText("I predict you will make a great decision in buying this game ..."); break;
            }

            AddChoice("That's all, thanks", Buttons.B, new EventHandler(PortCrownEastTown));
            AddChoice("Tell me more", Buttons.X, new EventHandler(PortCrownEastTownSpeakToFortuneTeller));
        }

        /// <summary>
        /// The shop lists only what can be bought now. Each purchase returns here, and the list is
        /// rebuilt from the new flags and gold.
        /// </summary>
        public void PortCrownEastTownShop(object sender, EventArgs args)
        {
            AddText("You are standing in a general store, under close scrutiny by the suspicious owner.");

            // The lantern needs two things: it is not already held, and PlayerCanAffordGold(50)
            // passes. With too little gold the choice is hidden rather than refused.
            if (!actions.Contains(PirateAdventureAction.FoundLantern) && PlayerCanAffordGold(50))
            {
                AddChoice("Buy lantern", Buttons.X, new EventHandler(PortCrownEastTownShopBuyLantern));
            }

            // The barrel is hidden if one is held or if the boulder has already been destroyed, so
            // a used barrel is not sold again after the boulder is gone. It also needs 100 gold.
            if (!(actions.Contains(PirateAdventureAction.MonsterIslandDestroyedBoulder) || actions.Contains(PirateAdventureAction.FoundGunpowderBarrel)) && PlayerCanAffordGold(100))
            {
                AddChoice("Buy gunpowder barrel for " + (100).ToString() + " gold", Buttons.B, new EventHandler(PortCrownEastTownShopBuyGunpowderBarrel));
            }

            AddChoice("Leave shop", Buttons.A, new EventHandler(PortCrownEastTown));
        }

        /// <summary>
        /// Sets FoundGunpowderBarrel and deducts 100. Back in the shop, the barrel choice is then
        /// hidden by the first condition.
        /// </summary>
        public void PortCrownEastTownShopBuyGunpowderBarrel(object sender, EventArgs args)
        {
            AddText("The store owner thanks you for your custom. You are now the proud owner of a barrel of gunpowder.");

            AddAction(PirateAdventureAction.FoundGunpowderBarrel);

            // This deduction must match the 100 in the shop's affordability check and label. Those
            // are separate literals.
            UpdatePlayerStats(PlayerStatType.Gold, -100);

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownEastTownShop));
        }

        /// <summary>
        /// Sets FoundLantern and deducts 50, which matches the PlayerCanAffordGold(50) check that
        /// offered it.
        /// </summary>
        public void PortCrownEastTownShopBuyLantern(object sender, EventArgs args)
        {
            AddText("The store owner thanks you for your custom. You are now the proud owner of a robust lantern. How illuminating!");

            AddAction(PirateAdventureAction.FoundLantern);

            UpdatePlayerStats(PlayerStatType.Gold, -50);

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownEastTownShop));
            
        }

        /// <summary>
        /// The gate joins the town to the hill path. South leads up to the mansion and the forest.
        /// </summary>
        public void PortCrownGate(object sender, EventArgs args)
        {
            UpdateBackground("port_crown_town_gate");

            AddText("You are standing at the entrance to Port Crown. There is a large gate here guarded by soldiers, which is currently open to allow traders to pass through freely. To the south a slope gently rises towards the governor's mansion at the top of a hill.");

            AddChoice("Go north to crossroads", Buttons.Y, new EventHandler(PortCrownCrossroads));
            AddChoice("Go south along hill path", Buttons.A, new EventHandler(PortCrownHillPath1));
        }

        /// <summary>
        /// First leg of the hill path. It only links the gate and the second leg.
        /// </summary>
        public void PortCrownHillPath1(object sender, EventArgs args)
        {
            UpdateBackground("forest_path_1");

            AddText("You are on a path leading up to the governor's mansion. To the north is the entrance to Port Crown.");

            AddChoice("Go north to Port Crown", Buttons.Y, new EventHandler(PortCrownGate));
            AddChoice("Go south up the hill", Buttons.A, new EventHandler(PortCrownHillPath2));
        }

        /// <summary>
        /// The south choice has the same label in both branches but leads to different handlers.
        /// The Blondbeard ambush runs in place of the hilltop only when every mirror piece is held
        /// and he has not been met yet.
        /// </summary>
        public void PortCrownHillPath2(object sender, EventArgs args)
        {
            UpdateBackground("forest_path_1");

            AddText("You are on a path leading up to the governor's mansion.");

            AddChoice("Go north towards Port Crown", Buttons.Y, new EventHandler(PortCrownHillPath1));

            // The ambush sets PortCrownMetBlondbeard, so after the first encounter this test fails
            // and south always leads to the ordinary hilltop.
            if (AllMirrorPiecesFound() && !actions.Contains(PirateAdventureAction.PortCrownMetBlondbeard))
            {
                AddChoice("Go south up the hill", Buttons.A, new EventHandler(PortCrownHillPath3Blondbeard1));
            }
            else
            {
                AddChoice("Go south up the hill", Buttons.A, new EventHandler(PortCrownHillPath3));
            }
        }

        /// <summary>
        /// Hilltop hub to the forest, the mansion and back down. After the Blondbeard encounter, as
        /// long as all mirror pieces are still held, it selects him as the battle enemy. Otherwise
        /// battleEnemy keeps whatever value it had.
        /// </summary>
        public void PortCrownHillPath3(object sender, EventArgs args)
        {
            UpdateBackground("forest_path_1");

            character = PirateAdventureCharacter.Max;

            // This condition is true both when the player picked Fight Blondbeard and on any later
            // visit while the pieces are held, because the met flag stays set.
            if (AllMirrorPiecesFound() && actions.Contains(PirateAdventureAction.PortCrownMetBlondbeard))
            {
                battleEnemy = BattleEnemy.PortCrownBlondbeard;
            }

            AddText("You are the top of the hill. Port Crown lies to the north down the path. The imposing and large governor's mansion is waiting for you to the east. There's a large forest to the west.");

            AddChoice("Go west to forest", Buttons.X, new EventHandler(PortCrownForest1));
            AddChoice("Go east towards mansion", Buttons.B, new EventHandler(PortCrownMansionSecurity));
            AddChoice("Go north towards Port Crown", Buttons.Y, new EventHandler(PortCrownHillPath2));
        }

        /// <summary>
        /// Marks Blondbeard as met before any choice is made. Even if the player hands the pieces
        /// over, PortCrownHillPath2 will not route into this encounter again.
        /// </summary>
        public void PortCrownHillPath3Blondbeard1(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownBlondeBeard;

            AddAction(PirateAdventureAction.PortCrownMetBlondbeard);

            AddText("I've waited in the forest a long time for you to collect the mirror pieces for me! It was fun watching you do all that work!");

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownHillPath3Blondbeard2));
        }

        /// <summary>
        /// The player decides here. Handing over the pieces ends the game, and fighting goes to the
        /// hilltop node, which sets battleEnemy to Blondbeard.
        /// </summary>
        public void PortCrownHillPath3Blondbeard2(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownBlondeBeard;

            AddText("Now be a good boy and hand over your booty to old Blondbeard, if you know what's good for you!");

            AddChoice("Give mirror pieces", Buttons.X, new EventHandler(PortCrownHillPath3BlondbeardFail));
            AddChoice("Fight Blondbeard", Buttons.B, new EventHandler(PortCrownHillPath3));
        }

        /// <summary>
        /// A losing ending. It pushes a scrolling-text screen with the story and sets exitGame. It
        /// adds no choice, so the player cannot go on from this node.
        /// </summary>
        public void PortCrownHillPath3BlondbeardFail(object sender, EventArgs args)
        {
            const string fileName = "scrolling_screen";

            string storyText = "You hand over all the magical mirror pieces to Blondbeard who then heads off towards the mansion to claim his prize from the Governess. Your men stare at you in disbelief for giving away your hard-earned spoils so cheaply, particularly to a pirate with a sissy name. I hope for your sake you have a recent savegame ...";

            // The screen is added before exitGame is set, so the ending text is queued when this
            // scene is flagged to close.
            GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(storyText, fileName));

            exitGame = true;
        }

        /// <summary>
        /// Forest hub. North and south lead into short side paths, west leads on towards the
        /// bandits, and east leaves the forest to the hilltop.
        /// </summary>
        public void PortCrownForest1(object sender, EventArgs args)
        {
            UpdateBackground("forest4");

            AddText("You are in a dense forest. There's a path leading out of the forest to the east.");

            AddChoice("Go west into forest", Buttons.X, new EventHandler(PortCrownForest4));
            AddChoice("Go east out of forest", Buttons.B, new EventHandler(PortCrownHillPath3));
            AddChoice("Go north into forest", Buttons.Y, new EventHandler(PortCrownForest5));
            AddChoice("Go south into forest", Buttons.A, new EventHandler(PortCrownForest2));
        }

        /// <summary>
        /// A dead end with only one way out, back south to the hub.
        /// </summary>
        public void PortCrownForest5(object sender, EventArgs args)
        {
            UpdateBackground("forest4");

            AddText("You are in a dense forest.");

            AddChoice("Go south into forest", Buttons.A, new EventHandler(PortCrownForest1));
        }

        /// <summary>
        /// Links the hub to the graffiti clearing to the south.
        /// </summary>
        public void PortCrownForest2(object sender, EventArgs args)
        {
            UpdateBackground("forest4");

            AddText("You are in a dense forest.");

            AddChoice("Go north into forest", Buttons.Y, new EventHandler(PortCrownForest1));
            AddChoice("Go south into forest", Buttons.A, new EventHandler(PortCrownForest3));
        }

        /// <summary>
        /// Also a dead end. Its only exits are back north and the graffiti text.
        /// </summary>
        public void PortCrownForest3(object sender, EventArgs args)
        {
            UpdateBackground("forest4");

            AddText("You are in a dense forest. There's some graffiti carved into one of the trees.");

            AddChoice("Go north into forest", Buttons.Y, new EventHandler(PortCrownForest2));
            AddChoice("Examine graffiti", Buttons.A, new EventHandler(PortCrownForest3ExamineGraffiti));
        }

        /// <summary>
        /// Shows the carved text and returns to the same clearing. It changes no state.
        /// </summary>
        public void PortCrownForest3ExamineGraffiti(object sender, EventArgs args)
        {
            AddText("The graffiti reads : \"Blondbeard was here\".");

            AddChoice("Continue", Buttons.Y, new EventHandler(PortCrownForest3));
        }

        /// <summary>
        /// Leads to the bandits' clearing to the north, or back east to the hub.
        /// </summary>
        public void PortCrownForest4(object sender, EventArgs args)
        {
            UpdateBackground("forest4");

            AddText("You are in a dense forest.");

            AddChoice("Go east into forest", Buttons.B, new EventHandler(PortCrownForest1));
            AddChoice("Go north into forest", Buttons.Y, new EventHandler(PortCrownBandits));
        }

        /// <summary>
        /// Returns true when the battles entry for this enemy has strength exactly 0. It indexes
        /// battles by the enum's integer value, so battles needs an entry at every index an enemy
        /// type can map to.
        /// </summary>
        bool EnemyDefeated(BattleEnemy type)
        {
            return (0 == battles[(int)type].strength);
        }

        /// <summary>
        /// Sets battleEnemy to the bandits on every visit, including when it is reached back from
        /// the search node.
        /// </summary>
        public void PortCrownBandits(object sender, EventArgs args)
        {
            UpdateBackground("forest4");

            battleEnemy = BattleEnemy.PortCrownBandits;

            AddText("You are in a dense forest. There are bodies of slain bandits lying around.");

            AddChoice("Search bodies", Buttons.Y, new EventHandler(PortCrownBanditsExamineBodies));
            AddChoice("Go south into forest", Buttons.A, new EventHandler(PortCrownForest4));
        }

        /// <summary>
        /// The watch is given only once. It is withheld while it is held and after the watch
        /// mission is completed, so it cannot be picked up again even after it has been handed in.
        /// </summary>
        public void PortCrownBanditsExamineBodies(object sender, EventArgs args)
        {
            if (!actions.Contains(PirateAdventureAction.FoundPocketWatch) && !actions.Contains(PirateAdventureAction.PortCrownPocketWatchMissionCompleted))
            {
                AddAction(PirateAdventureAction.FoundPocketWatch);

                AddText("You search the bodies of the defeated men and find a pocket watch. Naturally you take it. It doesn't look like the owner needs to know the time anymore.");
            }
            else
            {
                AddText("You search the bodies of the fallen men again. Nothing turns up, other than your nose at the smell ...");
            }

            AddChoice("Continue", Buttons.A, new EventHandler(PortCrownBandits));
        }

        /// <summary>
        /// Chooses one of three targets for the single Enter mansion choice. The order matters:
        /// until the password flag is set, the password prompt always wins, even over the arrest
        /// case.
        /// </summary>
        public void PortCrownMansionSecurity(object sender, EventArgs args)
        {
            UpdateBackground("mansion_outside_1");

            character = PirateAdventureCharacter.Max;

            AddText("You are at the entrance to the mansion residence of the governor of Port Crown. There are soldiers standing guard on either side of the front door, and they look as though they mean business.");

            AddChoice("Go west towards hill path", Buttons.X, new EventHandler(PortCrownHillPath3));

            // The password step comes first. Only after PortCrownGivenMansionPassword is set can
            // the arrest or normal entry be reached.
            if (!actions.Contains(PirateAdventureAction.PortCrownGivenMansionPassword))
            {
                AddChoice("Enter mansion", Buttons.B, new EventHandler(PortCrownMansionSecurityGivePassword));
            }
            else if (actions.Contains(PirateAdventureAction.PortScummGaveBurglarInformationAboutGovernorsMansion) && !actions.Contains(PirateAdventureAction.PortScummArrestedAtGovernorsMansion))
            {
                AddChoice("Enter mansion", Buttons.B, new EventHandler(PortCrownHillMansion1Arrested));
            }
            else
            {
                AddChoice("Enter mansion", Buttons.B, new EventHandler(PortCrownHillMansion1));
            }
        }

        /// <summary>
        /// Only the A choice, Mission certain death, goes to the success handler. The other two
        /// both lead to the fail handler.
        /// </summary>
        public void PortCrownMansionSecurityGivePassword(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortCrownSoldier;

            AddText("Wait! First give me the password, you salty sea-dog!");

            AddChoice("Mission fame and riches", Buttons.X, new EventHandler(PortCrownMansionSecurityGivePasswordFail));
            AddChoice("Mission endless women", Buttons.B, new EventHandler(PortCrownMansionSecurityGivePasswordFail));
            AddChoice("Mission certain death", Buttons.A, new EventHandler(PortCrownMansionSecurityGivePasswordSuccess));
        }
    }
}
