/*
 * Builds the rooms of Cannibal Island and Port Scumm for a choice-driven pirate adventure. Each
 * public method is an event handler with the same signature as the handlers it registers. A
 * handler sets the background and text, may change shared state, and adds choices through
 * AddChoice, each of which calls another handler from this file or from elsewhere in the class.
 * Progress lives in the shared actions collection, which AddAction, RemoveAction and Contains use
 * to turn paths on and off, together with gold and crew stats and the gameLocation, character and
 * battleEnemy fields. Some paths cross areas: the lockpick bought in the eastern market is what
 * opens the fort chest on Cannibal Island.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    #region PirateAdventureGameScreen
    partial class PirateAdventureGameScreen : GameScreen
    {
        #region CannibalIsland
        #region Cannibal Island Temple Stage 2 Examine Pull Lever Level 1
        /// <summary>
        /// Player pulled lever level 1
        /// </summary>
        public void CannibalIslandTemple2ExaminePullLevel1(object sender, EventArgs args)
        {
            // Recording the pull before the text is shown lets CannibalIslandTemple2Examine, the
            // handler that Continue returns to, see that this lever has already been used.
            AddAction(PirateAdventureAction.CannibalIslandLever1Pulled);
            // Each trapped lever costs exactly one crew member, passed as a delta of -1 rather
            // than as a new total.
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("You pull the wooden lever and a poison dart shoots out of the hole in front of you, killing one of your crew!");
            AddChoice("Continue", Buttons.A, CannibalIslandTemple2Examine);
        }
        #endregion

        #region Cannibal Island Temple Stage 2 Examine Pull Lever Level 2
        /// <summary>
        /// Player pulled lever level 2
        /// </summary>
        public void CannibalIslandTemple2ExaminePullLevel2(object sender, EventArgs args)
        {
            // Lever 2 has the same trap outcome as lever 1; the only difference is the action
            // recorded, so the examine screen can track each lever separately.
            AddAction(PirateAdventureAction.CannibalIslandLever2Pulled);
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("You pull the wooden lever and a poison dart shoots out of the hole in front of you, killing one of your crew!");
            AddChoice("Continue", Buttons.A, CannibalIslandTemple2Examine);
        }
        #endregion

        #region Cannibal Island Temple Stage 2 Examine Pull Lever Level 3
        /// <summary>
        /// Player pulled lever level 3
        /// </summary>
        public void CannibalIslandTemple2ExaminePullLevel3(object sender, EventArgs args)
        {
            // Lever 3 is the rewarding one: it records its own action and grants gold instead of
            // costing crew, and no scream sound is played.
            AddAction(PirateAdventureAction.CannibalIslandLever3Pulled);
            // The amount comes from GetRandomGoldReward, so it can differ from one playthrough to
            // the next; it is added as a positive delta.
            UpdatePlayerStats(PlayerStatType.Gold, GetRandomGoldReward());
            AddText("You pull the wooden lever and hear a click from somewhere in the wall. After some searching you find that one of the blocks can be removed, revealing a hoard of gold!");
            AddChoice("Continue", Buttons.A, CannibalIslandTemple2Examine);
        }
        #endregion

        #region Cannibal Island Quicksand Stage 4
        /// <summary>
        /// Player in Cannibal Island Quicksand Stage 4
        /// </summary>
        public void CannibalIslandQuicksand4(object sender, EventArgs args)
        {
            // Quicksand 4 links the swamp chain to the mountain; going north enters the mountain
            // path and going south continues to Quicksand 5.
            UpdateBackground("swamp1");
            AddText("You're in an area of dangerous quicksand.");
            AddChoice("Go north towards mountain", Buttons.Y, CannibalIslandMountain1);
            AddChoice("Go south towards quicksand", Buttons.A, CannibalIslandQuicksand5);
        }
        #endregion

        #region Cannibal Island Mountain 1
        /// <summary>
        /// Player in Cannibal Island Mountain 1
        /// </summary>
        public void CannibalIslandMountain1(object sender, EventArgs args)
        {
            // Only Mountain 1 assigns battleEnemy among the Cannibal Island rooms here; the field
            // is set on every visit, so it keeps this value until another handler changes it.
            battleEnemy = BattleEnemy.CannibalIslandCannibals2;
            UpdateBackground("forest_path_2");
            AddText("You are the base of a winding mountain path. The ground turns to quicksand to the south of here. There are numerous dead cannibals lying on the ground.");
            AddChoice("Go north towards mountain trail", Buttons.Y, CannibalIslandMountain2);
            AddChoice("Go south towards quicksand", Buttons.A, CannibalIslandQuicksand4);
        }
        #endregion

        #region Cannibal Island Mountain 2
        /// <summary>
        /// Player in Cannibal Island Mountain 2
        /// </summary>
        public void CannibalIslandMountain2(object sender, EventArgs args)
        {
            // Mountain 2 and 3 are plain links in a north–south chain from Mountain 1 to Mountain
            // 4, with no state changes.
            UpdateBackground("forest_path_2");
            AddText("You are on a steep mountain path.");
            AddChoice("Go north towards top of mountain", Buttons.Y, CannibalIslandMountain3);
            AddChoice("Go south down mountain trail", Buttons.A, CannibalIslandMountain1);
        }
        #endregion

        #region Cannibal Island Mountain 3
        /// <summary>
        /// Player in Cannibal Island Mountain 3
        /// </summary>
        public void CannibalIslandMountain3(object sender, EventArgs args)
        {
            UpdateBackground("forest_path_2");
            AddText("You are on a steep path that leads the way to the top of the mountain.");
            AddChoice("Go north towards top of mountain", Buttons.Y, CannibalIslandMountain4);
            AddChoice("Go south down mountain trail", Buttons.A, CannibalIslandMountain2);
        }
        #endregion

        #region Cannibal Island Mountain 4
        /// <summary>
        /// Player in Cannibal Island Mountain 4
        /// </summary>
        public void CannibalIslandMountain4(object sender, EventArgs args)
        {
            // At the top of the mountain the route turns west to the fort; this is the only way
            // into CannibalIslandFort shown in this file.
            UpdateBackground("forest_path_2");
            AddText("You are at the top of the mountain. From here you have commanding views of Cannibal Island. There seems to be some kind of derelict building to the west.");
            AddChoice("Go west towards building", Buttons.X, CannibalIslandFort);
            AddChoice("Go south down mountain trail", Buttons.A, CannibalIslandMountain3);
        }
        #endregion

        #region Cannibal Island Fort
        /// <summary>
        /// Player in Cannibal Island Fort
        /// </summary>
        public void CannibalIslandFort(object sender, EventArgs args)
        {
            // The fort's text and choices depend on two flags: FoundDivingSuit decides whether the
            // chest is still there, and FoundLockpick decides whether opening it succeeds.
            UpdateBackground("cannon");
            // Once the diving suit has been found, the chest and its choice disappear, so the
            // chest can be opened at most once.
            if (!actions.Contains(PirateAdventureAction.FoundDivingSuit))
            {
                AddText("You are what appears to be an abandoned fort. It's very different to the other structures you have encountered on the island so far, and there are some old cannons lying around. There's a closed chest here.");
                // Both branches show the same "Open chest" label on the same button, so the player
                // cannot tell beforehand whether it will open; the lockpick comes from
                // PortScummMarket2SpeakToManBuyLockpick.
                if (actions.Contains(PirateAdventureAction.FoundLockpick))
                {
                    AddChoice("Open chest", Buttons.X, CannibalIslandFortOpenChestSuccess);
                }
                else
                {
                    AddChoice("Open chest", Buttons.X, CannibalIslandFortOpenChestFail);
                }
            }
            else
            {
                // This text differs from the chest version only in dropping the chest sentence,
                // which matches the chest having been emptied.
                AddText("You are what appears to be an abandoned fort. It's very different to the other structures you have encountered on the island so far, and there are some old cannons lying around");
            }
            // These three choices are added in both branches, so the fort can always be examined
            // and left whatever the chest state.
            AddChoice("Examine cannons", Buttons.Y, CannibalIslandFortExamineCannons);
            AddChoice("Examine fort", Buttons.A, CannibalIslandFortExamineFort);
            AddChoice("Go east towards mountain trail", Buttons.B, CannibalIslandMountain4);
        }
        #endregion

        #region Cannibal Island Fort Examine Cannons
        /// <summary>
        /// Player examining Cannibal Island Fort Cannons
        /// </summary>
        public void CannibalIslandFortExamineCannons(object sender, EventArgs args)
        {
            AddText("You notice from the scorch marks that the cannons look as though they have been fired many times ... though quite some time ago.");
            // Putting your head in the cannon leads to a flavour-only room; neither cannon handler
            // changes any state.
            AddChoice("Put head inside cannon", Buttons.Y, CannibalIslandFortExamineInsideCannons);
            AddChoice("Continue", Buttons.A, CannibalIslandFort);
        }
        #endregion

        #region Cannibal Island Fort Examine Inside Cannons
        /// <summary>
        /// Player examining Cannibal Island Fort Inside Cannons
        /// </summary>
        public void CannibalIslandFortExamineInsideCannons(object sender, EventArgs args)
        {
            AddText("You put your head inside the cannon to find ... nothing. In all honesty, it's a miracle you've survived this long ...");
            AddChoice("Continue", Buttons.A, CannibalIslandFort);
        }
        #endregion

        #region Cannibal Island Fort Examine Fort
        /// <summary>
        /// Player examining Cannibal Island Fort Fort
        /// </summary>
        public void CannibalIslandFortExamineFort(object sender, EventArgs args)
        {
            // The helmet is granted only when neither flag is present: it is not granted a second
            // time, and it is never granted once the Amazonians mission is marked complete, even
            // if the helmet flag has since been removed.
            if(!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionCompleted) && !actions.Contains(PirateAdventureAction.FoundConquistadorsHelmet))
            {
                // Adding FoundConquistadorsHelmet first makes every later visit fall through to
                // the "nothing of interest" text.
                AddAction(PirateAdventureAction.FoundConquistadorsHelmet);
                AddText("You search the fort to find an old conquistador's helmet. The fort must have originally been occupied by Spanish soldiers!");
            }
            else
            {
                AddText("There's nothing of interest in the Spanish fort other than some old bowls used for tapas, a matadors cape and a few other Spanish cliches.");
            }
            AddChoice("Continue", Buttons.A, CannibalIslandFort);
        }
        #endregion

        #region Cannibal Island Fort Open Chest Success
        /// <summary>
        /// Player open chest success
        /// </summary>
        public void CannibalIslandFortOpenChestSuccess(object sender, EventArgs args)
        {
            // Setting FoundDivingSuit is what removes the chest from CannibalIslandFort when
            // Continue returns there.
            AddAction(PirateAdventureAction.FoundDivingSuit);
            AddText("You open the chest to find what looks like rubber sheets. On close inspection you realise it's some kind of diving suit. How odd!");
            AddChoice("Continue", Buttons.A, CannibalIslandFort);
        }
        #endregion

        #region Cannibal Island Fort Open Chest Fail
        /// <summary>
        /// Player open chest failed
        /// </summary>
        public void CannibalIslandFortOpenChestFail(object sender, EventArgs args)
        {
            // The failed attempt records nothing, so the player can retry as often as they like;
            // it succeeds once FoundLockpick is present.
            AddText("You can't seem to get the chest open, it's securely locked ...");
            AddChoice("Continue", Buttons.A, CannibalIslandFort);
        }
        #endregion
        #endregion

        #region PortScumm
        #region Port Scumm Start
        /// <summary>
        /// Player in Port Scumm start
        /// </summary>
        public void PortScummStart(object sender, EventArgs args)
        {
            // Arriving at the dock sets three fields together: the current location, the location
            // used by the ocean map, and the active map, so that Set Sail starts from Port Scumm.
            gameLocation = PirateAdventureLocation.PortScumm;
            oceanMapLocation = PirateAdventureLocation.PortScumm;
            map = PirateAdventureMap.PortScumm;
            UpdateBackground("harbor5");
            AddText("You are moored at the dock in Port Scumm. The harbor water is dark and filthy, as are most of the port's inhabitants. You feel right at home.");
            AddChoice("Go west to harbor", Buttons.B, PortScummHarbour);
            AddChoice("Go north to town square", Buttons.Y, PortScummTownSquare);
            // OceanMap is the only way out of Port Scumm shown here; every other choice in this
            // area leads to another Port Scumm room.
            AddChoice("Set Sail", Buttons.A, OceanMap);
        }
        #endregion

        #region Port Scumm Harbour
        /// <summary>
        /// Player in Port Scumm Harbour
        /// </summary>
        public void PortScummHarbour(object sender, EventArgs args)
        {
            UpdateBackground("harbor5");
            // Leaving the dock moves gameLocation to the Max member, while oceanMapLocation and
            // map keep the values set at the dock.
            gameLocation = PirateAdventureLocation.Max;
            AddText("You are in the harbor at Port Scumm. There are lots of sailors unloading cargo onto the dockside. Most of the cargo looks illegal.");
            AddChoice("Go west", Buttons.X, PortScummStart);
            // The alleyway meeting appears only while the mugging mission set up in the second
            // tavern is in progress; once PortScummHarbourMugged clears that flag, the choice does
            // not return.
            if (actions.Contains(PirateAdventureAction.PortScummMuggedMissionInProgress))
            {
                AddChoice("Go to alleyway to meet a man", Buttons.A, PortScummHarbourMugged);
            }
        }
        #endregion

        #region Port Scumm Harbour Mugged
        /// <summary>
        /// Player mugged in Port Scumm Harbour
        /// </summary>
        public void PortScummHarbourMugged(object sender, EventArgs args)
        {
            // Removing the in-progress flag hides the alleyway choice, and adding the completed
            // flag stops PortScummTavern2 from offering the mission again, so the mugging can
            // happen only once.
            RemoveAction(PirateAdventureAction.PortScummMuggedMissionInProgress);
            AddAction(PirateAdventureAction.PortScummMuggedMissionCompleted);
            // The loss is a fixed 50 gold, applied as a negative delta through the same call the
            // shops use.
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            AddText("You head down the alleyway as requested. Suddenly there's a knock to your head ... you wake up a while later in the street with gold missing from your purse. You must have been stupid to trust the word of a stranger in a place like Port Scumm!");
            AddChoice("Continue", Buttons.A, PortScummHarbour);
        }
        #endregion

        #region Port Scumm Town Square
        /// <summary>
        /// Player in Port Scumm Town Square
        /// </summary>
        public void PortScummTownSquare(object sender, EventArgs args)
        {
            // The town square is the hub joining the dock, shops, first tavern and market; like
            // the harbour, it moves gameLocation off PortScumm.
            gameLocation = PirateAdventureLocation.Max;
            UpdateBackground("house_outside_1");
            AddText("You are in the town square. The place is full of merchants and sailors going about their dubious business. It smells like a farmyard.");
            AddChoice("Go west to shops", Buttons.X, PortScummShops);
            AddChoice("Go east to tavern", Buttons.B, PortScummTavern1);
            AddChoice("Go north to market", Buttons.Y, PortScummMarket1);
            AddChoice("Go south to harbor", Buttons.A, PortScummStart);
        }
        #endregion

        #region Port Scumm Tavern 1
        /// <summary>
        /// Player in Port Scumm Tavern 1
        /// </summary>
        public void PortScummTavern1(object sender, EventArgs args)
        {
            // Resetting character to Max on entry clears the burglar set by the burglar dialogue
            // handlers when the player returns here.
            character = PirateAdventureCharacter.Max;
            UpdateBackground("tavern3");
            AddText("You are in the local tavern. There are many rough looking men in here, all drunk or trying their best to get that way.");
            AddChoice("Leave for town square", Buttons.X, PortScummTownSquare);
            AddChoice("Speak to man on his own", Buttons.B, PortScummTavern1SpeakToManOnHisOwn);
            // The man at the bar appears only after the governor's mansion visit has been
            // recorded, so the burglar's offer cannot be reached before then.
            if(actions.Contains(PirateAdventureAction.PortScummVisitedGovernorsMansion))
            {
                AddChoice("Speak to man at bar", Buttons.Y, PortScummTavern1SpeakToBurglar);
            }
            AddChoice("Speak to old sea captain", Buttons.A, PortScummTavern1SpeakToOldCaptain);
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Old Captain
        /// <summary>
        /// Player speaks to Old Captain in Port Scumm Tavern 1
        /// </summary>
        public void PortScummTavern1SpeakToOldCaptain(object sender, EventArgs args)
        {
            // The old captain is flavour only; he sets no actions and always returns to the
            // tavern.
            character = PirateAdventureCharacter.Max;
            UpdateBackground("tavern3");
            AddText("The captain tells you he is no fan of the Crown authorities, but at least you know where you stand with them. The Eastern Trading Empire on the other hand ...");
            AddChoice("Continue", Buttons.A, PortScummTavern1);
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Burglar
        /// <summary>
        /// Player speaks to Burglar in Port Scumm Tavern 1
        /// </summary>
        public void PortScummTavern1SpeakToBurglar(object sender, EventArgs args)
        {
            // Setting character before the text is shown identifies who is speaking for this
            // dialogue and for the decline and accept screens that follow.
            character = PirateAdventureCharacter.PortScummBurglar;
            // The branches are checked in order, so being arrested takes priority over having sold
            // the plans: a player who did both sees the arrested line.
            if (actions.Contains(PirateAdventureAction.PortScummArrestedAtGovernorsMansion))
            {
                AddText("So you they arrested you at the mansion? You got your gold, didn't you? Why should I care anymore?");
                // In the arrested branch Continue is bound to B rather than A, unlike the other
                // branches of this dialogue.
                AddChoice("Continue", Buttons.B, PortScummTavern1);
            }
            else if (actions.Contains(PirateAdventureAction.PortScummGaveBurglarInformationAboutGovernorsMansion))
            {
                AddText("Much obliged! I can't wait to use this map to examine the \"architecture\" of the building, hehe");
                AddChoice("Continue", Buttons.A, PortScummTavern1);
            }
            else
            {
                // The price is the literal 50 joined into the text; the accept handler pays the
                // same 50 separately, so the two numbers must be changed together.
                AddText("I hear you recently visited the mansion in Port Crown. I am interested in architecture, and would love to know the plans. How about sharing them for " + 50 + " gold?");
                AddChoice("Decline his offer", Buttons.X, PortScummTavern1SpeakToBurglarDeclineMission);
                AddChoice("Accept his offer", Buttons.B, PortScummTavern1SpeakToBurglarAcceptMission);
            }
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Burglar Decline Mission
        /// <summary>
        /// Player speaks to Burglar in Port Scumm Tavern 1, declines mission
        /// </summary>
        public void PortScummTavern1SpeakToBurglarDeclineMission(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortScummBurglar;
            // Declining records nothing, so the same offer is shown again the next time the player
            // speaks to him.
            AddText("You don't believe that I'm an architect? I don't believe you're a pirate, either! So there!");
            AddChoice("Continue", Buttons.A, PortScummTavern1);
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Burglar Accept Mission
        /// <summary>
        /// Player speaks to Burglar in Port Scumm Tavern 1, accepts mission
        /// </summary>
        public void PortScummTavern1SpeakToBurglarAcceptMission(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortScummBurglar;
            // Recording the sale first moves later conversations into the "much obliged" branch,
            // so the 50 gold can be collected only once.
            AddAction(PirateAdventureAction.PortScummGaveBurglarInformationAboutGovernorsMansion);
            // A positive delta: the player is paid 50 gold, the reverse of the shop purchases.
            UpdatePlayerStats(PlayerStatType.Gold, 50);
            AddText("This sure is an interesting map ... particularly these building entry points. I do enjoy being an architect!");
            AddChoice("Continue", Buttons.A, PortScummTavern1);
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Man On His Own
        /// <summary>
        /// Player speaks to man on his own in Port Scumm Tavern 1
        /// </summary>
        public void PortScummTavern1SpeakToManOnHisOwn(object sender, EventArgs args)
        {
            // The wine quest has three stages: completed (the man is too drunk to talk), first
            // contact (the long text and the in-progress flag), and later visits (the shorter
            // reminder).
            if (actions.Contains(PirateAdventureAction.PortScummBottleOfWineMissionCompleted))
            {
                AddText("The man is too drunk on wine to notice you.");
            }
            else
            {
                // The in-progress flag is added only on first contact, so the long hint about
                // finding wine elsewhere is shown once and later visits get the short line.
                if (!actions.Contains(PirateAdventureAction.PortScummBottleOfWineMissionInProgress))
                {
                    AddAction(PirateAdventureAction.PortScummBottleOfWineMissionInProgress);
                    AddText("From what you can understand, the man is lamenting the loss of his ship which was grounded on a reef. He says he will give you the last known location of the ship in return for a fine bottle of wine. But you doubt you can buy anything \"fine\" in Port Scumm. Maybe somewhere else?");
                }
                else
                {
                    AddText("From what you can understand, the man is lamenting the loss of his ship which was grounded on a reef. He says he will give you a location in return for a fine bottle of wine.");
                }
                // The wine and champagne choices are independent and use different buttons, so a
                // player holding both sees both offers at once.
                if (actions.Contains(PirateAdventureAction.FoundBottleOfWine))
                {
                    AddChoice("Give him bottle of wine", Buttons.Y, PortScummTavern1SpeakToManOnHisOwnGiveBottleOfWine);
                }
                if (actions.Contains(PirateAdventureAction.FoundBottleOfChampagne))
                {
                    AddChoice("Give him bottle of champagne", Buttons.B, PortScummTavern1SpeakToManOnHisOwnGiveBottleOfChampagne);
                }
            }
            // Always have continue option
            AddChoice("Continue", Buttons.A, PortScummTavern1);
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Man On His Own Give Bottle Of Wine
        /// <summary>
        /// Player speaks to man on his own in Port Scumm Tavern 1, giving him a bottle of wine
        /// </summary>
        public void PortScummTavern1SpeakToManOnHisOwnGiveBottleOfWine(object sender, EventArgs args)
        {
            // Consuming the wine removes FoundBottleOfWine, so the give choice disappears;
            // discovering the reef is the quest's reward for the ocean map.
            RemoveAction(PirateAdventureAction.FoundBottleOfWine);
            AddAction(PirateAdventureAction.ShipwreckReefDiscovered);
            // Adding completed before removing in-progress means both flags are briefly present,
            // and afterwards only completed remains, which sends later talks to the "too drunk"
            // line.
            AddAction(PirateAdventureAction.PortScummBottleOfWineMissionCompleted);
            RemoveAction(PirateAdventureAction.PortScummBottleOfWineMissionInProgress);
            AddText("After thanking you for the wine the man gives you a set of directions to his ship, which you note down carefully. Maybe you should head out to sea to see if you can find it?");
            AddChoice("Continue", Buttons.A, PortScummTavern1);
        }
        #endregion

        #region Port Scumm Tavern 1 Speak To Man On His Own Give Bottle Of Champagne
        /// <summary>
        /// Player speaks to man on his own in Port Scumm Tavern 1, giving him a bottle of champagne
        /// </summary>
        public void PortScummTavern1SpeakToManOnHisOwnGiveBottleOfChampagne(object sender, EventArgs args)
        {
            // The champagne is refused and nothing changes, including FoundBottleOfChampagne, so
            // the offer appears again.
            AddText("The man sends a hard stare in your direction. He detests the French and will not accept champagne!");
            // Unlike most Continue choices, this one returns to the conversation rather than to
            // the tavern, so the player can offer the wine straight away.
            AddChoice("Continue", Buttons.A, PortScummTavern1SpeakToManOnHisOwn);
        }
        #endregion

        #region Port Scumm Shops
        /// <summary>
        /// Player in Port Scumm Shops
        /// </summary>
        public void PortScummShops(object sender, EventArgs args)
        {
            // The shops street links the town square, the store, the bandit forest and the lookout
            // tower.
            UpdateBackground("house_outside_1");
            AddText("You are in front of a row of shops, the kind of shops you would never expect to have seen in Port Crown. They are all selling illegal wares.");
            AddChoice("Enter shop", Buttons.Y, PortScummShopsEnter);
            AddChoice("Go east to town square", Buttons.B, PortScummTownSquare);
            AddChoice("Go west to forest", Buttons.X, PortScummForest);
            AddChoice("Go south to lookout tower", Buttons.A, PortScummLookoutTower);
        }
        #endregion

        #region Port Scumm Forest
        /// <summary>
        /// Player in Port Scumm Forest
        /// </summary>
        public void PortScummForest(object sender, EventArgs args)
        {
            UpdateBackground("forest4");
            // As with Mountain 1, battleEnemy is set on each forest visit, even though the text
            // describes bandits already defeated.
            battleEnemy = BattleEnemy.PortScummBandits;
            AddText("You are in a forest clearing. There are slain bodies of bandits here, on the floor where you defeated them earlier.");
            AddChoice("Go east to shops", Buttons.B, PortScummShops);
            AddChoice("Search bodies", Buttons.A, PortScummForestSearchBandits);
        }
        #endregion

        #region Port Scumm Forest Search Bandits
        /// <summary>
        /// Player searches bandit bodies in Port Scumm Forest
        /// </summary>
        public void PortScummForestSearchBandits(object sender, EventArgs args)
        {
            // The note is given only on the first search; FoundNoteForPirateBay both marks it as
            // found and switches later searches to the empty result.
            if (actions.Contains(PirateAdventureAction.FoundNoteForPirateBay))
            {
                AddText("You find nothing in the bodies of the men other than bits of fluff.");
            }
            else
            {
                AddAction(PirateAdventureAction.FoundNoteForPirateBay);
                AddText("You rifle through the pockets of the dead bandits and find a strange note. You don't understand the handwriting as it's written in reverse ...");
            }
            AddChoice("Continue", Buttons.A, PortScummForest);
        }
        #endregion

        #region Port Scumm Shops Enter
        /// <summary>
        /// Player enters shop in Port Scumm
        /// </summary>
        public void PortScummShopsEnter(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_1");
            // The store counts as sold out only when all three tools are owned; otherwise it shows
            // the sales pitch, even if no item can be shown.
            if (actions.Contains(PirateAdventureAction.FoundSpade) && actions.Contains(PirateAdventureAction.FoundCrowbar) && actions.Contains(PirateAdventureAction.FoundAxe))
            {
                AddText("The shop keeper looks at you with his one good eye and says \"I don't have any more stock in at the moment. You've cleaned me out, you lovely man, you!\"");
            }
            else
            {
                AddText("The shop keeper looks at you with his one good eye and asks \"Want to buy some quality goods? Let's see the hue of your gold ...\"");
                // Each item needs both "not owned" and PlayerCanAffordGold(50), checked
                // separately. With 120 gold and no tools all three appear; buying the spade leaves
                // 70, and back here the crowbar and axe are offered again if
                // PlayerCanAffordGold(50) holds for 70.
                if (!actions.Contains(PirateAdventureAction.FoundSpade) && PlayerCanAffordGold(50))
                {
                    AddChoice("Buy spade for " + 50 + " gold", Buttons.X, PortScummShopsBuySpade);
                }
                if (!actions.Contains(PirateAdventureAction.FoundCrowbar) && PlayerCanAffordGold(50))
                {
                    AddChoice("Buy crowbar for " + 50 + " gold", Buttons.B, PortScummShopsBuyCrowbar);
                }
                if (!actions.Contains(PirateAdventureAction.FoundAxe) && PlayerCanAffordGold(50))
                {
                    AddChoice("Buy ax for " + 50 + " gold", Buttons.Y, PortScummShopsBuyAxe);
                }
            }
            // The leave choice is added whatever the stock, so the player can always get out even
            // when nothing can be bought.
            AddChoice("Leave shop", Buttons.A, PortScummShops);
        }
        #endregion

        #region Port Scumm Shops Buy Spade
        /// <summary>
        /// Player buys spade in Port Scumm
        /// </summary>
        public void PortScummShopsBuySpade(object sender, EventArgs args)
        {
            AddText("You buy the spade. What a fine spade it is!");
            // The buy handlers do not check gold themselves; they depend on PortScummShopsEnter
            // having shown the choice only when PlayerCanAffordGold(50) held.
            AddAction(PirateAdventureAction.FoundSpade);
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            // Returning to the store rather than the street re-runs the checks, so the item just
            // bought disappears and the others are judged against the reduced gold.
            AddChoice("Continue", Buttons.A, PortScummShopsEnter);
        }
        #endregion

        #region Port Scumm Shops Buy Crowbar
        /// <summary>
        /// Player buys crowbar in Port Scumm
        /// </summary>
        public void PortScummShopsBuyCrowbar(object sender, EventArgs args)
        {
            AddText("You buy the crowbar. What a fine crowbar it is!");
            // The crowbar follows the spade's pattern: mark it owned, subtract 50, and return to
            // the store to redraw the remaining stock.
            AddAction(PirateAdventureAction.FoundCrowbar);
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            AddChoice("Continue", Buttons.A, PortScummShopsEnter);
        }
        #endregion

        #region Port Scumm Shops Buy Ax
        /// <summary>
        /// Player buys ax in Port Scumm
        /// </summary>
        public void PortScummShopsBuyAxe(object sender, EventArgs args)
        {
            AddText("You buy the ax. What a fine ax it is!");
            // The ax also costs 50; owning all three tools sends the store into its sold-out text.
            AddAction(PirateAdventureAction.FoundAxe);
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            AddChoice("Continue", Buttons.A, PortScummShopsEnter);
        }
        #endregion

        #region Port Scumm Lookout Tower
        /// <summary>
        /// Player in Port Scumm Lookout Tower
        /// </summary>
        public void PortScummLookoutTower(object sender, EventArgs args)
        {
            UpdateBackground("fort3");
            // The lookout tower is a dead end with a single exit north to the shops.
            AddText("You are standing by the lookout tower. There are a couple of men at the top of the tower. However one of them is snoring and the other is picking his pocket. You can imagine this wouldn't be a difficult port to sneak up on from the sea.");
            AddChoice("Go north to shops", Buttons.Y, PortScummShops);
        }
        #endregion

        #region Port Scumm Market 1
        /// <summary>
        /// Player in Port Scumm Market 1
        /// </summary>
        public void PortScummMarket1(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_1");
            AddText("You are at the western market.");
            // The western market links the second tavern, the eastern market and the town square.
            AddChoice("Go west to tavern", Buttons.X, PortScummTavern2);
            AddChoice("Go east to market", Buttons.B, PortScummMarket2);
            AddChoice("Go south to town square", Buttons.A, PortScummTownSquare);
        }
        #endregion

        #region Port Scumm Market 2
        /// <summary>
        /// Player in Port Scumm Market 2
        /// </summary>
        public void PortScummMarket2(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_1");
            AddText("You are at the eastern market. There's a man here who looks even shadier that the usual inhabitants of this port, and that's really saying something.");
            AddChoice("Go to western market", Buttons.X, PortScummMarket1);
            AddChoice("Speak to man", Buttons.A, PortScummMarket2SpeakToMan);
        }
        #endregion

        #region Port Scumm Market 2 Speak To Man
        /// <summary>
        /// Player speaks to man in Port Scumm Market 2
        /// </summary>
        public void PortScummMarket2SpeakToMan(object sender, EventArgs args)
        {
            // The same disdainful text covers two cases: the lockpick is already owned, or the
            // player cannot pay 50, so a player without enough gold is not told why.
            if (!actions.Contains(PirateAdventureAction.FoundLockpick) && PlayerCanAffordGold(50))
            {
                AddText("The man says \"You look like someone who would be interested in buying a lockpick for only " + 50 + " gold. Am I right?\"");
                AddChoice("Buy lockpick", Buttons.Y, PortScummMarket2SpeakToManBuyLockpick);
            }
            else
            {
                AddText("The man looks at you with disdain, clears his nose then turns away to look at something else.");
            }
            AddChoice("Continue", Buttons.A, PortScummMarket2);
        }
        #endregion

        #region Port Scumm Market 2 Speak To Man Buy Lockpick
        /// <summary>
        /// Player buys lockpick from man in Port Scumm Market 2
        /// </summary>
        public void PortScummMarket2SpeakToManBuyLockpick(object sender, EventArgs args)
        {
            AddText("The man hands over a strange looking lockpick in return for your coins. \"This will unlock pretty much anything ... in case you forget your keys, of course!\"");
            // Adding FoundLockpick is what makes the fort chest open on Cannibal Island.
            AddAction(PirateAdventureAction.FoundLockpick);
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            // Continue returns to the seller, and because FoundLockpick is now set, he shows the
            // disdain text instead of repeating the offer.
            AddChoice("Continue", Buttons.A, PortScummMarket2SpeakToMan);
        }
        #endregion

        #region Port Scumm Tavern 2
        /// <summary>
        /// Player in Port Scumm Tavern 2
        /// </summary>
        public void PortScummTavern2(object sender, EventArgs args)
        {
            UpdateBackground("tavern1");
            AddText("You are in the tavern. There are lots of unsavory characters here.");
            AddChoice("Go west to gambling den", Buttons.X, PortScummGamblingDen);
            AddChoice("Go east to market", Buttons.B, PortScummMarket1);
            // The bar offer appears only before the mugging mission has started; once it is in
            // progress or completed the man is no longer offered.
            if (!actions.Contains(PirateAdventureAction.PortScummMuggedMissionInProgress) && !actions.Contains(PirateAdventureAction.PortScummMuggedMissionCompleted))
            {
                AddChoice("Speak to man at bar", Buttons.A, PortScummTavern2SpeakToManAtBar);
            }
        }
        #endregion

        #region Port Scumm Tavern 2 Speak To Man At Bar
        /// <summary>
        /// Player speaks to man at bar in Port Scumm Tavern 2
        /// </summary>
        public void PortScummTavern2SpeakToManAtBar(object sender, EventArgs args)
        {
            AddText("During conversation with a shifty looking man at the bar, he tells you of a guaranteed way to make lots of money. All you have to do is go to an alleyway near the harbor to discuss it with his friend.");
            // Accept is bound to B and decline to X; neither handler uses A.
            AddChoice("Accept offer", Buttons.B, PortScummTavern2SpeakToManAtBarAcceptMission);
            AddChoice("Decline offer", Buttons.X, PortScummTavern2SpeakToManAtBarDeclineMission);
        }
        #endregion

        #region Port Scumm Tavern 2 Speak To Man At Bar Accept Mission
        /// <summary>
        /// Player accept mission from man at bar in Port Scumm Tavern 2
        /// </summary>
        public void PortScummTavern2SpeakToManAtBarAcceptMission(object sender, EventArgs args)
        {
            // This flag turns on the alleyway choice in PortScummHarbour and hides this offer in
            // PortScummTavern2.
            AddAction(PirateAdventureAction.PortScummMuggedMissionInProgress);
            AddText("You agree to meet up with this man's friend at the harbor. It sounds like you are going to be rich at last!");
            AddChoice("Continue", Buttons.A, PortScummTavern2);
        }
        #endregion

        #region Port Scumm Tavern 2 Speak To Man At Bar Decline Mission
        /// <summary>
        /// Player decline mission from man at bar in Port Scumm Tavern 2
        /// </summary>
        public void PortScummTavern2SpeakToManAtBarDeclineMission(object sender, EventArgs args)
        {
            // Declining records nothing, so the bar offer stays available for another visit.
            AddText("Something doesn't seem quite right about this offer. If something seems too good to be true, it probably is ...");
            AddChoice("Continue", Buttons.A, PortScummTavern2);
        }
        #endregion

        #region Port Scumm Gambling Den
        /// <summary>
        /// Player in Port Scumm Gambling Den
        /// </summary>
        public void PortScummGamblingDen(object sender, EventArgs args)
        {
            UpdateBackground("tavern3");
            // Entering the den clears gameLocation to Max; only choosing blackjack sets it to the
            // den.
            gameLocation = PirateAdventureLocation.Max;
            AddText("You are in the gambling den. The smell of the people gambling is joined by the smell of lots of filthy animals, making it an affront to the nostrils.");
            AddChoice("Go east to tavern", Buttons.B, PortScummTavern2);
            AddChoice("Play blackjack", Buttons.A, PortScummGamblingDenPlayBlackJack);
        }
        #endregion

        #region Port Scumm Gambling Den Play BlackJack
        /// <summary>
        /// Player plays blackjack in Port Scumm Gambling Den
        /// </summary>
        public void PortScummGamblingDenPlayBlackJack(object sender, EventArgs args)
        {
            // The location is set before the blackjack screen is created, so it is already in
            // place when that screen, which receives this screen as an argument, is built.
            gameLocation = PirateAdventureLocation.PortScummGamblingDen;
            // This handler adds no text or choices; control passes to the new screen pushed onto
            // GameBase.ptr.
            GameBase.ptr.AddScreen(new PirateAdventureGameScreenBlackjack(this, true, 1));
        }
        #endregion
        #endregion
    }
    #endregion
}
