/*
 * Builds the Port Spice and Skull Island scenes of the pirate adventure. Each public handler is
 * called with (sender, EventArgs) when a choice is picked. It sets the background, character or
 * location state, adds narrative text, and registers the next choices with AddChoice, which ties a
 * label and a gamepad button to another handler, so the scenes link into a graph of screens.
 * Progress is kept in the shared actions collection: handlers test it with Contains to show or
 * hide choices, and AddAction/RemoveAction record items held and missions in progress or
 * completed. UpdatePlayerStats changes gold and crew. Quests connect across areas: the black
 * market unlock, the voodoo charms needed to land on Skull Island, the stakes, the tower key and
 * the vampire fang traded for a mirror piece.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using _Core;
namespace _Game
{
    //
    // Screen orientation: West = left, North = top
    //
    partial class PirateAdventureGameScreen : GameScreen
    {
        // A mirror can be repaired by stealing a mirror piece from various individuals on various maps
        #region Port Spice
        public void PortSpice11SpeakToSoldiers(object sender, EventArgs args)
        {
            // This offer only leads somewhere. Accepting goes to the recruit handler, and
            // declining returns straight to the army camp without changing any state.
            AddText("Whilst talking to a couple of the sentries they begin hinting that they'd like to join your crew. Looking at each other rather affectionately they tell you they don't mind the lack of women in the army. They say it's the lack of privacy they can't abide. This could be a trap ... what will you do?");
            AddChoice("Accept their offer", Buttons.X, PortSpice11SpeakRecruitSoldiersSuccess);
            AddChoice("Decline their offer", Buttons.B, PortSpice11ArmyCamp);
        }

        public void PortSpice11SpeakRecruitSoldiersSuccess(object sender, EventArgs args)
        {
            // Recruiting records PortSpiceRecruitedSoldiers and raises the Crew stat by 2. Nothing
            // here checks that flag, so calling this handler again would add two more crew.
            AddAction(PirateAdventureAction.PortSpiceRecruitedSoldiers);
            UpdatePlayerStats(PlayerStatType.Crew, 2);
            AddText("You tell them to go to your ship. They trot away hand in hand, happy as two peas in a pod.");
            AddChoice("Continue", Buttons.A, PortSpice11ArmyCamp);
        }

        public void PortSpice11ArmyCampExamine(object sender, EventArgs args)
        {
            UpdateBackground("army_camp");
            AddText("You speak to some of the soldiers. They tell you the Port has grown so fast the army is now stationed outside the walls until the town walls can be expanded. They are a professional looking lot, you get the feeling they could cut your men to ribbons if they wanted to.");
            AddChoice("Continue", Buttons.A, PortSpice11ArmyCamp);
        }

        public void PortSpice21Wall(object sender, EventArgs args)
        {
            // In most move choices the two digits in a scene name act as grid coordinates. The
            // first digit rises eastward and the second rises southward, matching the screen
            // orientation note above: 22 Square links west to 12, east to 32 and north to 21.
            UpdateBackground("town_gate");
            AddText("You are at the main land entrance to Port Spice. There is a large gate here and a stone wall protecting the town. It has many slits for archers to rain down death on anyone foolish enough to attack the town. A hill gently slopes up northwards.");
            AddChoice("Go west", Buttons.X, PortSpice11ArmyCamp);
            AddChoice("Go north up hill", Buttons.Y, PortSpice20Hill);
            AddChoice("Go east into forest", Buttons.A, PortSpice22Square);
        }

        public void PortSpice31Houses1(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_2");
            AddText("You are in the housing area of the town. The houses are all small but well kept, and even the street is clean. It makes a nice change to be able to walk down a street and not have to dodge puddles of urine.");
            AddChoice("Go east to houses", Buttons.B, PortSpice41Houses2);
            AddChoice("Speak to locals", Buttons.Y, PortSpice31Houses1SpeakToPeople);
            AddChoice("Go south to market", Buttons.A, PortSpice32Market1);
        }
        public void PortSpice31Houses1SpeakToPeople(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_2");
            AddText("The local people are complaining about the tax of the Crown authorities. If only the Eastern Trading Empire would send a battle fleet to persuade the Crown Navy to see sense ...");
            AddChoice("Continue", Buttons.A, PortSpice31Houses1);
        }

        public void PortSpice41Houses2(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_2");
            // The shadowy figure stays until the map mission is completed. After that the
            // poorer-housing screen offers only the way west.
            if (!actions.Contains(PirateAdventureAction.PortSpiceLostMapOfFortMissionCompleted))
            {
                AddText("You are at the part of the town which has the poorer housing. They are still nicer than anything you would find in Port Scumm. There is a shadowy figure here, silently observing you ...");
                AddChoice("Speak to shadowy figure", Buttons.A, PortSpice41Houses2SpeakToShadowyFigure);
            }
            else
            {
                AddText("You are at the part of the town which has the poorer housing. They are still nicer than anything you would find in Port Scumm.");
            }
            AddChoice("Go west", Buttons.X, PortSpice31Houses1);
        }

        public void PortSpice41Houses2SpeakToShadowyFigure(object sender, EventArgs args)
        {
            // Talking to the figure is enough to mark the map mission as in progress, whether or
            // not the player already holds the map.
            AddAction(PirateAdventureAction.PortSpiceLostMapOfFortMissionInProgress);
            AddText("The man tells you he is a spy for the Eastern Trading Empire. If you can find him a map of fort Crown he will pay you double whatever the fort authorities are willing to pay.");
            // The hand-over choice appears only while FoundMapOfPortCrownFort is held. The map is
            // picked up elsewhere and consumed by the give-map handler.
            if (actions.Contains(PirateAdventureAction.FoundMapOfPortCrownFort))
            {
                AddChoice("Give map", Buttons.Y, PortSpice41Houses2SpeakToShadowyFigureGiveMap);
            }
            AddChoice("Continue", Buttons.A, PortSpice41Houses2);
        }

        public void PortSpice41Houses2SpeakToShadowyFigureGiveMap(object sender, EventArgs args)
        {
            const int mapOfFortReward = 50;
            AddText("You have found it. my masters will make good use for this, pirate! Take your blood money of " + mapOfFortReward + " gold!");
            // Completing the mission adds the Completed flag and then removes both the InProgress
            // flag and the map itself. Because of this, PortSpice41Houses2 hides the figure from
            // now on and the map cannot be handed in twice.
            AddAction(PirateAdventureAction.PortSpiceLostMapOfFortMissionCompleted);
            RemoveAction(PirateAdventureAction.PortSpiceLostMapOfFortMissionInProgress);
            RemoveAction(PirateAdventureAction.FoundMapOfPortCrownFort);
            // The gold added here is the literal 100 passed to UpdatePlayerStats. The
            // mapOfFortReward constant is used only in the text above.
            UpdatePlayerStats(PlayerStatType.Gold, 100);
            AddChoice("Continue", Buttons.A, PortSpice41Houses2);
        }

        public void PortSpice12Tavern(object sender, EventArgs args)
        {
            UpdateBackground("tavern2");
            AddText("You are in the tavern at Port Spice, which is unlike any other tavern you've been to. Many people are smoking hookah pipes, causing a thick colored smoke to permeate the room. There's a musician playing a stringed instrument, which is quite pleasant to listen to.");
            AddChoice("Play blackjack", Buttons.Y, PortSpice12TavernPlayBlackJack);
            AddChoice("Start singing", Buttons.X, PortSpice12TavernSing);
            AddChoice("Go east to town square", Buttons.B, PortSpice22Square);
            AddChoice("Speak to patrons", Buttons.A, PortSpice12TavernSpeakToPatrons);
        }

        public void PortSpice12TavernPlayBlackJack(object sender, EventArgs args)
        {
            // Both location fields are set to the tavern before the blackjack screen is pushed.
            // The new screen gets this instance and the PortSpiceTavern state, so it can work with
            // this screen's state when play ends.
            gameLocation = PirateAdventureLocation.PortSpiceTavern;
            oceanMapLocation = PirateAdventureLocation.PortSpiceTavern;
            GameBase.ptr.AddScreen(new PirateAdventureGameScreenBlackjack(this, false, PirateAdventureGameScreenBlackjackState.PortSpiceTavern));
        }
        public void PortSpice12TavernSing(object sender, EventArgs args)
        {
            AddText("After clearing your throat for dramatic effect you start singing along with the music. A few seconds later the musician stops playing, and everyone looks at you as though you are some kind of fool. Which of course you are.");
            AddChoice("Continue", Buttons.A, PortSpice12Tavern);
        }
        public void PortSpice12TavernSpeakToPatrons(object sender, EventArgs args)
        {
            // Speaking to the patrons is the only step shown that adds
            // PortSpiceUnlockedBlackMarket. PortSpice32Market1 needs that flag before it offers
            // the black market choice. The flag is added on every visit.
            AddAction(PirateAdventureAction.PortSpiceUnlockedBlackMarket);
            AddText("Although you feel about as relaxed as a long-tailed cat in a room full of rocking chairs, some people do end up talking to you. You let it be know that you are hunting down pieces of a fabled mirror. They tell you about a black market which can be accessed from the market at the east edge of town.");
            AddChoice("Continue", Buttons.A, PortSpice12Tavern);
        }
        public void PortSpice22Square(object sender, EventArgs args)
        {
            UpdateBackground("house_outside_2");
            // gameLocation is set to the enum's Max member here and in PortSpice13Harbour. Because
            // the tavern's only exit leads here, the PortSpiceTavern value set before blackjack is
            // replaced once the player leaves the tavern.
            gameLocation = PirateAdventureLocation.Max;
            AddText("You are in the main town square of Port Spice. It is less busy than the town square at Port Crown, and far better smelling than the town square at Port Scumm.");
            AddChoice("Go west to tavern", Buttons.X, PortSpice12Tavern);
            AddChoice("Go east to market", Buttons.B, PortSpice32Market1);
            AddChoice("Go north to town entrance", Buttons.Y, PortSpice21Wall);
            AddChoice("Go south to docks", Buttons.A, PortSpiceStart);
        }

        public void PortSpice32Market1(object sender, EventArgs args)
        {
            UpdateBackground("arab_market_3");
            AddText("You are in the bustling market of Port Spice which is full if stalls selling their wares. The air is rich with the aroma of spices and perfume.");
            AddChoice("Go west to town square", Buttons.X, PortSpice22Square);
            // The black market stays hidden until the tavern patrons have been spoken to. Until
            // then the market shows only three choices.
            if (actions.Contains(PirateAdventureAction.PortSpiceUnlockedBlackMarket))
            {
                AddChoice("Go to black market", Buttons.B, PortSpice42Market2BlackMarket);
            }
            AddChoice("Go north to houses", Buttons.Y, PortSpice31Houses1);
            AddChoice("Look at stalls", Buttons.A, PortSpice32Market1Stalls);
        }
        public void PortSpice32Market1Stalls(object sender, EventArgs args)
        {
            UpdateBackground("arab_market_3");
            // When all three stall items are held, only the browse text and Continue are shown.
            // Otherwise each item that is not yet held is offered separately.
            if (actions.Contains(PirateAdventureAction.FoundBottleOfWine) && actions.Contains(PirateAdventureAction.FoundPerfume) && actions.Contains(PirateAdventureAction.FoundWomansHat))
            {
                AddText("You browse the stalls for a while, but unfortunately there's nothing on sale here that interests you ...");
            }
            else
            {
                AddText("You browse the stalls with interest, finding a few items that take your fancy.");
                const int goodsCost = 50;
                // Each item is tested alone against the single 50-gold price, not against the
                // total for all three. If PlayerCanAffordGold(50) passes, all unowned items are
                // offered together. After one purchase, Continue rebuilds this screen, and the
                // offers are checked again against the lower balance.
                if (!actions.Contains(PirateAdventureAction.FoundBottleOfWine) && PlayerCanAffordGold(goodsCost))
                {
                    AddChoice("Buy bottle of wine for " + goodsCost + " gold", Buttons.X, PortSpice32Market1StallsBuyWine);
                }
                if (!actions.Contains(PirateAdventureAction.FoundPerfume) && PlayerCanAffordGold(goodsCost))
                {
                    AddChoice("Buy perfume for " + goodsCost + " gold", Buttons.Y, PortSpice32Market1StallsBuyPerfume);
                }
                if (!actions.Contains(PirateAdventureAction.FoundWomansHat) && PlayerCanAffordGold(goodsCost))
                {
                    AddChoice("Buy woman's hat for " + goodsCost + " gold", Buttons.B, PortSpice32Market1StallsBuyWomansHat);
                }
            }
            AddChoice("Continue", Buttons.A, PortSpice32Market1);
        }

        public void PortSpice32Market1StallsBuyWine(object sender, EventArgs args)
        {
            AddText("You hand over the gold and get a fine looking bottle of wine. You're more of a rum man yourself; it's the cheapest way to get drunk!");
            AddAction(PirateAdventureAction.FoundBottleOfWine);
            // The literal -50 must match goodsCost in PortSpice32Market1Stalls, because that
            // constant is what the offer screen shows and checks. The same holds for the perfume
            // and hat handlers below.
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            AddChoice("Continue", Buttons.A, PortSpice32Market1Stalls);
        }

        public void PortSpice32Market1StallsBuyPerfume(object sender, EventArgs args)
        {
            AddText("You buy the bottle of perfume. It smells lovely, but all you can think about is how much alcohol may be in the bottle.");
            // Adding the Found flag before Continue returns to the stalls is what removes the
            // perfume from the offers on the rebuilt screen.
            AddAction(PirateAdventureAction.FoundPerfume);
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            AddChoice("Continue", Buttons.A, PortSpice32Market1Stalls);
        }

        public void PortSpice32Market1StallsBuyWomansHat(object sender, EventArgs args)
        {
            AddText("You hand over good money for a hat that frankly looks ridiculous.");
            AddAction(PirateAdventureAction.FoundWomansHat);
            UpdatePlayerStats(PlayerStatType.Gold, -50);
            AddChoice("Continue", Buttons.A, PortSpice32Market1Stalls);
        }

        public void PortSpice42Market2BlackMarket(object sender, EventArgs args)
        {
            UpdateBackground("arab_market_2");
            // The character is reset to the enum's Max member on entry. The dressmaker and
            // alchemist handlers set it to a specific character, and returning here replaces that
            // value.
            character = PirateAdventureCharacter.Max;
            AddText("You are in the black market. This place is tolerated by the Port Spice authorities due to the extra money it brings to the town. You couldn't imagine the Port Crown authorities being so pragmatic!");
            AddChoice("Go west to regular market", Buttons.X, PortSpice32Market1);
            // The dressmaker is listed only while the dress is not held and the Isle of the
            // Amazonians entry mission is not completed. Buying the dress is enough to remove this
            // choice.
            if (!actions.Contains(PirateAdventureAction.FoundDressOfManyColours) && !actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionCompleted))
            {
                AddChoice("Speak to dressmaker", Buttons.A, PortSpice42Market2BlackSpeakToDressMaker);
            }
            // Once the charms have been made, the herbalist is no longer listed. There is no
            // second purchase.
            if (!actions.Contains(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionCompleted))
            {
                AddChoice("Speak to herbalist", Buttons.B, PortSpice42Market2BlackSpeakToHerbalist);
            }
            // The alchemist disappears after the fang trade completes the mission.
            if (!actions.Contains(PirateAdventureAction.PortSpiceFindVampireFangMissionCompleted))
            {
                AddChoice("Speak to alchemist", Buttons.Y, PortSpice42Market2BlackSpeakToAlchemist);
            }
        }
        public void PortSpice42Market2BlackSpeakToAlchemist(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortSpiceAlchemistGirl;
            // Talking to the alchemist marks the fang mission as in progress on every visit, even
            // when the fang is already held.
            AddAction(PirateAdventureAction.PortSpiceFindVampireFangMissionInProgress);
            AddText("Greetings, fair traveler. People in the tavern tell me you are searching for a mirror piece. As it happens I am in possession of one! You can have it in return for a vampire fang.");
            // The hand-over choice appears only while FoundVampireFang is held. That flag is added
            // in SkullIsland30SecondFloorExamineCoffins.
            if (actions.Contains(PirateAdventureAction.FoundVampireFang))
            {
                AddChoice("Give stone head", Buttons.Y, PortSpice42Market2BlackMarketGiveStoneHead);
            }
            AddChoice("Offer threat", Buttons.B, PortSpice42Market2BlackSpeakToAlchemistOfferThreat);
            AddChoice("Offer money", Buttons.X, PortSpice42Market2BlackSpeakToAlchemistOfferMoney);
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackMarket);
        }
        public void PortSpice42Market2BlackSpeakToAlchemistOfferThreat(object sender, EventArgs args)
        {
            AddText("You can put your sword away, little man. We are a close knit community here in Port Spice. Harm me in any way and you will be cut down where you stand by my friends!");
            // The threat and money replies change no state. Both return to the alchemist, who
            // re-adds the choices.
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackSpeakToAlchemist);
        }
        public void PortSpice42Market2BlackSpeakToAlchemistOfferMoney(object sender, EventArgs args)
        {
            AddText("Money will not do, I'm afraid. I need a vampire fang for a \"project\" I am working on. Provide me with one and I will give you your mirror.");
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackSpeakToAlchemist);
        }

        public void PortSpice42Market2BlackMarketGiveStoneHead(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.PortSpiceAlchemistGirl;
            AddText("That's wonderful, I cannot believe you managed to get it! As promised, here is a piece of the magical mirror in return. If you ever come into money, do look me up again ...");
            // The mirror piece reward is recorded as FoundMirrorPiecePortSpice alongside the
            // Completed flag. The fang and the InProgress flag are then removed, so the alchemist
            // and the hand-over choice stay hidden afterwards.
            AddAction(PirateAdventureAction.PortSpiceFindVampireFangMissionCompleted);
            AddAction(PirateAdventureAction.FoundMirrorPiecePortSpice);
            GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");
            
            RemoveAction(PirateAdventureAction.FoundVampireFang);
            RemoveAction(PirateAdventureAction.PortSpiceFindVampireFangMissionInProgress);
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackMarket);
        }


        public void PortSpice42Market2BlackSpeakToHerbalist(object sender, EventArgs args)
        {
            // The charms need both 100 gold and exactly 4 mortis flowers, counted by
            // NumMortisFlowers. With 3 flowers, or 4 flowers and too little gold, only Continue is
            // shown.
            const int voodooCharmsCost = 100;
            AddText("The herbalist says he will sell you a set of voodoo charms for the cost of " + voodooCharmsCost + " gold. You will also need to supply him with 4 mortis flowers, commonly found on \"Monster Island\".");
            if (PlayerCanAffordGold(voodooCharmsCost) && 4 == NumMortisFlowers())
            {
                AddChoice("Buy voodoo charms", Buttons.Y, PortSpice42Market2BlackSpeakToHerbalistBuyVoodooCharms);
            }
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackMarket);
        }

        public void PortSpice42Market2BlackSpeakToHerbalistBuyVoodooCharms(object sender, EventArgs args)
        {
            // This cost must stay equal to voodooCharmsCost in
            // PortSpice42Market2BlackSpeakToHerbalist, because that is the value the offer screen
            // checked. Only the offer screen checks affordability.
            const int voodooCharmsCost = 100;
            // Completing the herbalist mission also grants FoundVoodooCharms, which
            // SkullIslandStart needs before the crew will land.
            AddAction(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionCompleted);
            AddAction(PirateAdventureAction.FoundVoodooCharms);
            // All four flower flags are removed by name. After this, NumMortisFlowers no longer
            // counts them, as far as it relies on these flags.
            RemoveAction(PirateAdventureAction.FoundMortisFlower1);
            RemoveAction(PirateAdventureAction.FoundMortisFlower2);
            RemoveAction(PirateAdventureAction.FoundMortisFlower3);
            RemoveAction(PirateAdventureAction.FoundMortisFlower4);
            UpdatePlayerStats(PlayerStatType.Gold, -voodooCharmsCost);

            AddText("You pay the herbalist and give him the flowers. A few hours later you return to pick up the charms. They are useful for warding off evil spirits. Your crew seem a lot happier now, the lily-livered cowards!");
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackMarket);
        }

        public void PortSpice42Market2BlackSpeakToDressMaker(object sender, EventArgs args)
        {
            const int dressCost = 100;
            character = PirateAdventureCharacter.PortSpiceGayMerchant;
            AddText("Why hello there, big boy! Interested in buying a unisex dress? You can look fabulous for only " + dressCost + " gold!");
            // The dress is offered only if the player can afford 100 gold. Otherwise the
            // dressmaker just talks and Continue leads back.
            if (PlayerCanAffordGold(dressCost))
            {
                AddChoice("Buy dress", Buttons.Y, PortSpice42Market2BlackSpeakToDressMakerBuyDress);
            }
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackMarket);
        }
        public void PortSpice42Market2BlackSpeakToDressMakerBuyDress(object sender, EventArgs args)
        {
            // This cost is repeated from PortSpice42Market2BlackSpeakToDressMaker and has to match
            // it, since no affordability check happens here.
            const int dressCost = 100;
            character = PirateAdventureCharacter.PortSpiceGayMerchant;
            // Holding the dress hides the dressmaker in the black market from now on.
            AddAction(PirateAdventureAction.FoundDressOfManyColours);
            UpdatePlayerStats(PlayerStatType.Gold, -dressCost);
            AddText("Mmm ... Good taste as well as good looks! You will simply ROCK this dress, girlfriend!");
            AddChoice("Continue", Buttons.A, PortSpice42Market2BlackMarket);
        }

        public void PortSpice13Harbour(object sender, EventArgs args)
        {
            // As in the town square, gameLocation is set to the Max member here rather than to a
            // Port Spice value.
            gameLocation = PirateAdventureLocation.Max;
            UpdateBackground("harbor4");
            AddText("You are at the western part of the harbor. There is a huge trebuchet here, used to fight off any enemy vessels that may threaten the port. It looks more than a match for any crown navy warship, these guys mean business!");
            AddChoice("Go east to docks", Buttons.B, PortSpiceStart);
        }
        #endregion
        #region Skull Island
        public void SkullIslandStart(object sender, EventArgs args)
        {
            // The character, locations and map are all set before any branch. That means the Skull
            // Island values stay in place even when the crew refuses to land and the player is
            // sent back to the ocean map.
            character = PirateAdventureCharacter.Max;
            gameLocation = PirateAdventureLocation.SkullIsland;
            oceanMapLocation = PirateAdventureLocation.SkullIsland;
            map = PirateAdventureMap.SkullIsland;

            // Without the voodoo charms from the Port Spice herbalist, the island cannot be landed
            // on. The early return keeps the beach choices from being added.
            if (!actions.Contains(PirateAdventureAction.FoundVoodooCharms))
            {               
                UpdateBackground("ship_ocean_4");
                AddText("As the ship nears Skull island your crew start to become afraid and restless. They say they refuse to land on the island until they are given voodoo charms to protect them against evil spirits. With much irritation you are forced to turn the ship around ...");
                AddChoice("Continue", Buttons.A, OceanMap);
                return;
            }

            // The first arrival with charms records SkullIslandVisitedBefore and shows an approach
            // scene. Its Continue calls this handler again, which then skips both branches and
            // builds the beach.
            if (!actions.Contains(PirateAdventureAction.SkullIslandVisitedBefore))
            {
                AddAction(PirateAdventureAction.SkullIslandVisitedBefore);
                UpdateBackground("ship_ocean_4");
                AddText("As your ship nears Skull Island the men seem much calmer now they are wearing their voodoo charms. The island ahead is shrouded in thick fog and visibility is low. It starts raining as you approach the shore ...");
                AddChoice("Continue", Buttons.A, SkullIslandStart);
                return;
            }

            UpdateBackground("beach_night_1");
            AddText("You are on the beach at skull island. The island is shrouded in fog and the rain is coming down in sheets. In the distance you can just make out the silhouette of a black tower ...");
            // The beach is the island's hub, with exits back to the ocean map and west and east
            // along the shore.
            AddChoice("Return to ship and set sail!", Buttons.A, OceanMap);
            AddChoice("Go west along beach", Buttons.X, SkullIsland14Beach);
            AddChoice("Go east along beach", Buttons.B, SkullIsland34Beach);
        }

        public void SkullIsland10SecondFloor(object sender, EventArgs args)
        {
            UpdateBackground("tower_inside_2");
            AddText("You are in the west wing of the tower. There are some tables and chairs here, and a mantelpiece.");
            AddChoice("Go east", Buttons.B, SkullIsland20SecondFloor);
        }
        public void SkullIsland20SecondFloor(object sender, EventArgs args)
        {
            UpdateBackground("tower_inside_2");
            AddText("You are on the second floor of the tower. There are doors to the west and east, and steps leading down to the first floor.");
            AddChoice("Go west", Buttons.X, SkullIsland10SecondFloor);
            // Both branches use the same label and button, but without FoundStakes the choice
            // leads to the locked-coffins scene instead of the cleared east wing.
            if (actions.Contains(PirateAdventureAction.FoundStakes))
            {
                AddChoice("Go east", Buttons.B, SkullIsland30SecondFloor);
            }
            else
            {
                AddChoice("Go east", Buttons.B, SkullIsland30SecondFloorFail);
            }
            AddChoice("Go downstairs", Buttons.A, SkullIsland21TowerFirstFloor);
        }

        public void SkullIsland30SecondFloorFail(object sender, EventArgs args)
        {
            UpdateBackground("tower_inside_2");
            // The failure scene changes no state and only returns to the second floor, so the
            // player can come back once the stakes are held.
            AddText("You head into the east wing of the tower to find a room full of locked coffins. You will first need to find the right weapons if you are planning to fight these vampires!");
            AddChoice("Continue", Buttons.A, SkullIsland20SecondFloor);
        }

        public void SkullIsland30SecondFloor(object sender, EventArgs args)
        {
            // The battle enemy is set to the three-vampire encounter each time the cleared east
            // wing is entered.
            battleEnemy = BattleEnemy.SkullIsland3Vampires;
            UpdateBackground("tower_inside_2");
            AddText("You're in the east wing of the tower. There are lots of open coffins here, and on the floor are bodies of vampires with stakes through their hearts.");
            AddChoice("Go west", Buttons.X, SkullIsland20SecondFloor);
            AddChoice("Examine coffins", Buttons.B, SkullIsland30SecondFloorExamineCoffins);         
        }

        public void SkullIsland30SecondFloorExamineCoffins(object sender, EventArgs args)
        {
            // The fang is given once. While FoundVampireFang is held, searching again only shows
            // the empty-coffins text.
            if (actions.Contains(PirateAdventureAction.FoundVampireFang))
            {
                AddText("You search the coffins, all now empty, but find nothing of interest.");
            }
            else
            {
                AddAction(PirateAdventureAction.FoundVampireFang);
                AddText("You search the coffins and find nothing inside them. However during the battle one of the vampires lost one of his fangs. You pick it up.");
            }
            AddChoice("Continue", Buttons.A, SkullIsland30SecondFloor);
        }

        public void SkullIsland01Monastery(object sender, EventArgs args)
        {
            UpdateBackground("monastary_2");
            AddText("You are at an abandoned monastery which looks as though it hasn't been occupied for many years. The place is partly demolished and overgrown, and there's a disheveled graveyard nearby.");
            AddChoice("Search building", Buttons.Y, SkullIsland01MonasterySearch);
            AddChoice("Search graveyard", Buttons.X, SkullIsland01MonasterySearchGraveyard);
            AddChoice("Go south", Buttons.A, SkullIsland02Woodland);
        }
        public void SkullIsland01MonasterySearchGraveyard(object sender, EventArgs args)
        {
            UpdateBackground("monastary_2");
            // The chalice is given only while the nun mission is incomplete and the chalice is not
            // already held. In every other case only the age of the graves is described.
            if (!actions.Contains(PirateAdventureAction.PortSpiceFreeNunMissionCompleted) && !actions.Contains(PirateAdventureAction.FoundSilverChalice))
            {
                AddText("The graves are all dated from hundreds of years ago. One of the graves reads \"For my forbidden love\" and looking closer you see something glinting beneath the surface of the soil. No respecter of the dead, you rummage around to find a silver chalice!");
                AddAction(PirateAdventureAction.FoundSilverChalice);
            }
            else
            {
                AddText("The graves are all dated from hundreds of years ago.");
            }
            AddChoice("Continue", Buttons.A, SkullIsland01Monastery);
        }
        public void SkullIsland01MonasterySearch(object sender, EventArgs args)
        {
            // The stakes are found only if neither the stakes nor the vampire fang is held. Once
            // the fang has been taken from the east wing, searching finds nothing more.
            if (actions.Contains(PirateAdventureAction.FoundStakes) || actions.Contains(PirateAdventureAction.FoundVampireFang))
            {
                AddText("You search the monastery but find nothing of interest.");
            }
            else
            {
                AddAction(PirateAdventureAction.FoundStakes);
                AddText("You search the monastery and find a box of what appears to be wooden stakes buried in the ground near the entrance. What were the monks expecting here?");
            }
            AddChoice("Continue", Buttons.A, SkullIsland01Monastery);
        }

        public void SkullIsland21TowerFirstFloor(object sender, EventArgs args)
        {
            UpdateBackground("tower_inside_1");
            // Entering the first floor uses up the tower key and records SkullIslandEnteredTower.
            // The hut search checks that flag so the key cannot be found again. This runs on every
            // entry, including coming down the stairs.
            RemoveAction(PirateAdventureAction.FoundSkullIslandTowerKey);
            AddAction(PirateAdventureAction.SkullIslandEnteredTower);
            AddText("You are on the first floor of the mysterious tower. There are steps leading up.");
            AddChoice("Go up stairs", Buttons.Y, SkullIsland20SecondFloor);
            AddChoice("Exit tower", Buttons.A, SkullIsland22TowerEntrance);
        }

        public void SkullIsland41Woodland(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            UpdateBackground("forest1");
            // The girl appears only until the kiss is accepted. After that the same spot offers a
            // hut search, which is the only way shown to get the tower key.
            if (!actions.Contains(PirateAdventureAction.SkullIslandVampireKiss))
            {
                AddText("You are in a dense wood. There's a small hut here with a small fire burning in front of it. Standing by the hut is a girl wearing strange clothes. She's observing you with a keen interest ...");
                AddChoice("Speak to girl", Buttons.Y, SkullIsland41WoodlandSpeakToVampire);
            }
            else
            {
                AddText("You are in a dense wood. There's a small hut here with a small fire burning in front of it.");
                AddChoice("Search hut", Buttons.Y, SkullIsland41WoodlandSearchHut);
            }
            
            AddChoice("Go south", Buttons.A, SkullIsland42Woodland);
        }
        public void SkullIsland41WoodlandSearchHut(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            UpdateBackground("forest1");
            // The key is given only if it is not held and the tower has not been entered. After
            // the first floor removes the key, the EnteredTower flag keeps this search from
            // handing out another.
            if (actions.Contains(PirateAdventureAction.FoundSkullIslandTowerKey) || actions.Contains(PirateAdventureAction.SkullIslandEnteredTower))
            {
                AddText("You search the hut but can find nothing of interest. Just a broom and a pumpkin.");
            }
            else
            {
                AddAction(PirateAdventureAction.FoundSkullIslandTowerKey);
                AddText("You search the hut and find a strange black key ...");
            }
            AddChoice("Continue", Buttons.A, SkullIsland41Woodland);
        }

        public void SkullIsland41WoodlandSpeakToVampire(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.SkullIslandVampireGirl;
            AddText("My friends in the tower have banished me. If you let me kiss one of your crew I will leave you the means to enter the tower and teach them a lesson! What do you say ... ?");
            AddChoice("Decline offer", Buttons.X, SkullIsland41WoodlandSpeakToVampireKissDecline);
            AddChoice("Accept offer", Buttons.B, SkullIsland41WoodlandSpeakToVampireKissAccept);
        }
        public void SkullIsland41WoodlandSpeakToVampireKissAccept(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            // Accepting costs one crew member through the Crew stat and plays the scream sound. It
            // also records SkullIslandVampireKiss, which switches the woodland scene from the girl
            // to the searchable hut.
            AddAction(PirateAdventureAction.SkullIslandVampireKiss);
            UpdatePlayerStats(PlayerStatType.Crew, -1);
            GameBase.ptr.AudioManager.PlaySound(maleScreamSound);
            AddText("The strange woman selects a member of your crew and is soon in an embrace. After a while she releases him and he falls down dead, drained of blood! She then quickly disappears into the dark wood, leaving behind only the echo of laughter ...");
            AddChoice("Continue", Buttons.A, SkullIsland41Woodland);
        }
        #endregion
    }

}
