/*
 * Runs the text-adventure screens for the Amazonian city and for the first part of the castaway
 * island. Each public handler is one screen. It sets the speaking portrait in `character`,
 * sometimes swaps the background, writes the scene text, and binds controller buttons to the next
 * handler through `AddChoice`. Play moves on only when the player presses one of those buttons,
 * which calls the bound handler with the same sender/EventArgs signature. All progress lives in
 * the shared `actions` set: handlers test it with `Contains` to pick text and choices, and change
 * it with `AddAction` and `RemoveAction` when a quest step or item changes hands. The order in
 * which the player reaches the dial door, the Amazonians' errands and the two dig sites therefore
 * decides what each screen shows.
 */
#region

using System;
using _Core;
using Microsoft.Xna.Framework.Input;

#endregion

namespace _Game
{
    internal partial class PirateAdventureGameScreen : GameScreen
    {
        /// <summary>
        /// Amazon3's errand stays dormant until the dial door has been tried once. Without
        /// IsleOfTheAmazoniansDialsMissionInProgress she only hints. With it, she records her
        /// request and, if the snakeskin bag is held, offers the hand-over on Y. Solving the dials
        /// removes that flag, so she falls back to the hint line afterwards.
        /// </summary>
        public void IsleOfTheAmazoniansForumSpeakToGirl(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon3;

            if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress))
            {
                AddText(
                    "I have a debate coming up soon ... if only I could organize my notes ...");
            }
            else
            {
                // Added every time this branch is shown; the success handler is what removes it.
                AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon3MissionInProgress);
                AddText(
                    "I am a keen debater in this forum, but I only wish I had a fashionable bag in which to carry all my notes. Can you get me one? I will make it worth your while ...");
                // The give choice depends on the bag flag, so from this screen the success handler
                // can only be reached while the bag is held.
                if (actions.Contains(PirateAdventureAction.FoundSnakeskinBag))
                {
                    AddChoice("Give her bag", Buttons.Y, IsleOfTheAmazoniansForumSpeakToGirlSuccess);
                }
            }

            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansForum);
        }

        /// <summary>
        /// Completes Amazon3's errand. The Completed flag is what the summit dial check reads, and
        /// the combination flag records the reward. Removing the in-progress flag and the bag flag
        /// hands the item over, so the give choice does not come back on later visits.
        /// </summary>
        public void IsleOfTheAmazoniansForumSpeakToGirlSuccess(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon3;
            AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon3MissionCompleted);
            AddAction(PirateAdventureAction.FoundAmazonIslandCombination3);
            RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon3MissionInProgress);
            RemoveAction(PirateAdventureAction.FoundSnakeskinBag);
            GameBase.ptr.AudioManager.PlaySound(sighFemaleSound);
            AddText(
                "Brilliant, just what I need for all my sessions in the forum. Here, take this safe combination piece as a reward. You are very generous, for a man. Do look me up if you ever become rich!");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansForum);
        }

        /// <summary>
        /// Sets the temple background. The steps and summit screens keep it because they never call
        /// UpdateBackground themselves.
        /// </summary>
        public void IsleOfTheAmazoniansTempleEntrance(object sender, EventArgs args)
        {
            UpdateBackground("amazon_temple");
            character = PirateAdventureCharacter.Max;
            AddText(
                "You are at the entrance to the main temple. The temple has hundreds of wide steps which lead all the way up to the summit. The polished white marble of the temple glistens in the sun.");
            AddChoice("Climb temple steps", Buttons.Y, IsleOfTheAmazoniansTempleSteps);
            AddChoice("South to temple square", Buttons.A, IsleOfTheAmazoniansTempleSquare);
        }

        /// <summary>
        /// A connector between the entrance and the summit; it changes no flags.
        /// </summary>
        public void IsleOfTheAmazoniansTempleSteps(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "You are on the steps of the temple. Steps stretch above you to the summit and below you to the temple entrance.");
            AddChoice("Ascend to temple summit", Buttons.Y, IsleOfTheAmazoniansTempleSummit);
            AddChoice("Go south to temple entrance", Buttons.A, IsleOfTheAmazoniansTempleEntrance);
        }

        public void IsleOfTheAmazoniansTempleSummit(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            // Once the mirror piece flag is set, the door is described as open and the Examine
            // dials choice is withheld. Through this screen, the combination can therefore be
            // tried only until it succeeds.
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceIsleOfTheAmazonians))
            {
                AddText(
                    "You are at the temple summit, with commanding views of the city of Amazonia. There's a statue here, the base of which has an open door in it.");
            }
            else
            {
                AddText(
                    "You are at the temple summit, with commanding views of the city of Amazonia. There's a statue here, the base of which has a door with dials set into it.");
                AddChoice(
                    "Examine dials", Buttons.X, IsleOfTheAmazoniansTempleSummitExamineDials);
            }
            // The statue and the way down are offered in both branches, on B and A, so they never
            // clash with the X used by the dials choice.
            AddChoice("Examine statue", Buttons.B, IsleOfTheAmazoniansTempleSummitExamineStatue);
            AddChoice("Descend temple steps", Buttons.A, IsleOfTheAmazoniansTempleSteps);
        }

        /// <summary>
        /// The first of two flavour screens about the statue. Neither one touches the flags, and
        /// both lead back to the summit.
        /// </summary>
        public void IsleOfTheAmazoniansTempleSummitExamineStatue(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "The inscription at the foot of the statue says \"Perfect Man\". The figure is of a man who looks as though he is involved in housework. The figure is naked, which makes you feel even more inadequate.");
            AddChoice(
                "Look closer", Buttons.Y, IsleOfTheAmazoniansTempleSummitExamineStatue2);
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansTempleSummit);
        }

        /// <summary>
        /// The second statue screen is reached only through Look closer. It returns straight to the
        /// summit rather than to the first statue screen.
        /// </summary>
        public void IsleOfTheAmazoniansTempleSummitExamineStatue2(
            object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "You begin to realize why there are no men living on this island. When it comes to men, the Amazonians have set their sights impossibly high!");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansTempleSummit);
        }

        /// <summary>
        /// Reached only from the summit while the mirror piece is missing; it just routes to the
        /// combination attempt or back.
        /// </summary>
        public void IsleOfTheAmazoniansTempleSummitExamineDials(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "The dials in the statue look like a combination of some kind. Perhaps they open the door to reveal a treasure?");
            AddChoice(
                "Try combination", Buttons.Y,
                IsleOfTheAmazoniansTempleSummitExamineDialsTryCombination);
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansTempleSummit);
        }

        public void IsleOfTheAmazoniansTempleSummitExamineDialsTryCombination(
            object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            // The door opens only when all five Amazon*MissionCompleted flags are present. The
            // FoundAmazonIslandCombination flags the girls hand out are not checked here. For
            // example, with missions 3 and 4 complete but mission 1 not, the else branch runs.
            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionCompleted) &&
                actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon2MissionCompleted) &&
                actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon3MissionCompleted) &&
                actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionCompleted) &&
                actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon5MissionCompleted))
            {
                // Success moves the dials quest from in progress to completed and grants the
                // mirror piece. The mirror piece makes the summit show the open door and drop the
                // dials choice.
                AddAction(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionCompleted);
                RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress);
                AddAction(PirateAdventureAction.FoundMirrorPieceIsleOfTheAmazonians);
                AddText(
                    "Using the five numbers you got from the girls, you turn the dials carefully. There's a satisfying click and the door flips open to reveal a piece of the magical mirror!");
                GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");
            }
            else
            {
                // A failed try is what starts the quest: this flag makes the Amazonians offer
                // their errands instead of their idle lines. It is added again on every failed
                // try.
                AddAction(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress);
                AddText(
                    "There are five dials in the door, so you will need five combination numbers to open it. Maybe if you speak to any Amazonians you find they might divulge the combination ...");
            }
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansTempleSummit);
        }

        /// <summary>
        /// The crossroads of the guards compound, with one exit per face button: X west, B east, Y
        /// north and A south.
        /// </summary>
        public void IsleOfTheAmazoniansLivingArea(object sender, EventArgs args)
        {
            UpdateBackground("amazon_living_area_2");
            character = PirateAdventureCharacter.Max;
            AddText(
                "You are in the main living area in the guards compound. The women here are regarding you with a curious mixture of interest and indignance. Doors lead off in all directions.");
            AddChoice("West to temple square", Buttons.X, IsleOfTheAmazoniansTempleSquare);
            AddChoice(
                "East to first sleeping quarters", Buttons.B,
                IsleOfTheAmazoniansSleepingQuarters1);
            AddChoice("North to dressing rooms", Buttons.Y, IsleOfTheAmazoniansDressingRooms);
            AddChoice("South to dining room", Buttons.A, IsleOfTheAmazoniansDiningRoom);
        }

        /// <summary>
        /// Unlike the compound's other rooms, A opens the candlesticks text here rather than an
        /// exit. Y north is the only way out.
        /// </summary>
        public void IsleOfTheAmazoniansDiningRoom(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            UpdateBackground("amazon_dining_room");
            AddText(
                "You're in the main dining area in the guards compound. A very long table dominates the room which is set with expensive-looking candlesticks and bowls of food. There's nobody here.");
            AddChoice(
                "Order food", Buttons.X, IsleOfTheAmazoniansDiningRoomOrderFood);
            AddChoice(
                "Examine food", Buttons.B, IsleOfTheAmazoniansDiningRoomExamineFood);
            AddChoice("Go north to living area", Buttons.Y, IsleOfTheAmazoniansLivingArea);
            AddChoice(
                "Examine candlesticks", Buttons.A,
                IsleOfTheAmazoniansDiningRoomExamineCandlesticks);
        }

        /// <summary>
        /// This handler and the two examine handlers below change no flags. Each one offers only
        /// Continue on A, which returns to the dining room.
        /// </summary>
        public void IsleOfTheAmazoniansDiningRoomOrderFood(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "You take a seat before ringing a little bell. An amazonian in waitress uniform appears. She gives you a disgusted look before leaving. In Amazonia it is the height of rudeness for men to expect to be served by a woman!");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansDiningRoom);
        }

        /// <summary>
        /// Flavour text only; the dining room's other choices are reachable again through Continue.
        /// </summary>
        public void IsleOfTheAmazoniansDiningRoomExamineFood(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "The bowls are filled with all kinds of fruit; apples, pears, bananas and the like. There are goblets and vases but they contain nothing but drinking fresh water. How disgustingly healthy!");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansDiningRoom);
        }

        /// <summary>
        /// Flavour text only; nothing is added to the inventory flags, whatever the text suggests.
        /// </summary>
        public void IsleOfTheAmazoniansDiningRoomExamineCandlesticks(
            object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "The candlesticks are heavy and made of solid silver. They are made to hold a single candle each. Naturally the first thought in your head is how you would steal it. Unfortunately shoving it down the front of your trousers will fool nobody.");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansDiningRoom);
        }

        /// <summary>
        /// Amazon4 is present only until her mission is completed. After that the room keeps its
        /// wardrobe and exits but drops Speak to girl, so the Y button is left unused.
        /// </summary>
        public void IsleOfTheAmazoniansDressingRooms(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            UpdateBackground("amazon_living_area_2");
            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionCompleted))
            {
                AddText(
                    "You are in the dressing room. There are huge wardrobes here, all full of different kinds of clothes.");
            }
            else
            {
                AddText(
                    "You are in the dressing room. There are huge wardrobes here, all full of different kinds of clothes. There's a girl here.");
                AddChoice(
                    "Speak to girl", Buttons.Y,
                    IsleOfTheAmazoniansDressingRoomsSpeakToGirl);
            }
            AddChoice(
                "Examine wardrobes", Buttons.X, IsleOfTheAmazoniansDressingRoomsExamineWardrobe);
            AddChoice("East to bathing area", Buttons.B, IsleOfTheAmazoniansBathingArea);
            AddChoice("South to living area", Buttons.A, IsleOfTheAmazoniansLivingArea);
        }

        /// <summary>
        /// The same gating as Amazon3 in the forum, with the gold bracelet as the wanted item. The
        /// idle line shows whenever the dials quest is not in progress, which includes the time
        /// after it is completed.
        /// </summary>
        public void IsleOfTheAmazoniansDressingRoomsSpeakToGirl(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon4;

            if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress))
            {
                AddText(
                    "Lovely golden sparkling things ... I can think of nothing else ...");
            }
            else
            {
                // Re-added on every visit while the dials quest is in progress; the success
                // handler below removes it.
                AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionInProgress);
                AddText(
                    "I'm so sad ... clothes are one thing but what I really want is a gold bracelet. Can you get one for me?");
                // The hand-over is offered only while FoundGoldenBracelet is set.
                if (actions.Contains(PirateAdventureAction.FoundGoldenBracelet))
                {
                    AddChoice(
                        "Give her bracelet", Buttons.Y,
                        IsleOfTheAmazoniansDressingRoomsSpeakToGirlSuccess);
                }
            }

            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansDressingRooms);
        }

        /// <summary>
        /// Marks Amazon4 as complete for the summit check and grants the fourth combination flag.
        /// Dropping the bracelet flag and the in-progress flag means a return to the dressing room
        /// shows the room without the girl.
        /// </summary>
        public void IsleOfTheAmazoniansDressingRoomsSpeakToGirlSuccess(
            object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon4;
            AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionCompleted);
            AddAction(PirateAdventureAction.FoundAmazonIslandCombination4);
            RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionInProgress);
            RemoveAction(PirateAdventureAction.FoundGoldenBracelet);
            GameBase.ptr.AudioManager.PlaySound(sighFemaleSound);
            AddText(
                "This golden bracelet is just lovely, I am so grateful! Please take the fourth combination to the temple safe as a reward ...");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansDressingRooms);
        }

        /// <summary>
        /// Flavour only; no flags change, and A returns to the dressing room.
        /// </summary>
        public void IsleOfTheAmazoniansDressingRoomsExamineWardrobe(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            AddText(
                "With some degree of guilty pleasure you begin rifling through the wardrobe. Although the Amazonians wear fine clothes, none of the actual garments seem to be very big.");
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansDressingRooms);
        }

        /// <summary>
        /// Links the living area, the bathing area and the second sleeping quarters. It shares its
        /// background with the second room.
        /// </summary>
        public void IsleOfTheAmazoniansSleepingQuarters1(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            UpdateBackground("amazon_bedrooms_1");
            AddText(
                "You are in the sleeping quarters. There are no beds here, just lots of pillows laid round on a large and thick rug. Your imagination begins running wild ...");
            AddChoice("West to living area", Buttons.X, IsleOfTheAmazoniansLivingArea);
            AddChoice(
                "Go north to bathing area", Buttons.Y, IsleOfTheAmazoniansBathingArea);
            AddChoice(
                "Go south to sleeping quarters", Buttons.A,
                IsleOfTheAmazoniansSleepingQuarters2);
        }

        /// <summary>
        /// A dead end apart from the way back north; it reuses the first room's background.
        /// </summary>
        public void IsleOfTheAmazoniansSleepingQuarters2(object sender, EventArgs args)
        {
            character = PirateAdventureCharacter.Max;
            UpdateBackground("amazon_bedrooms_1");
            AddText(
                "You are in the sleeping quarters. The place is empty as it's daytime. You are almost tempted to hide until nightfall just to see what happens ...");
            AddChoice(
                "North to first sleeping quarters", Buttons.Y,
                IsleOfTheAmazoniansSleepingQuarters1);
        }

        /// <summary>
        /// `character` is not assigned here, so the portrait stays whatever the previous screen
        /// set.
        /// </summary>
        public void IsleOfTheAmazoniansBathingArea(object sender, EventArgs args)
        {
            UpdateBackground("amazon_baths_3");
            AddText(
                "You are in the bathing area. Unfortunately a couple of soldiers are guarding the entrance. It's a shame, as you can't remember the last time you had a bath.");
            AddChoice("West to dressing rooms", Buttons.X, IsleOfTheAmazoniansDressingRooms);
            AddChoice(
                "South to first sleeping quarters", Buttons.A,
                IsleOfTheAmazoniansSleepingQuarters1);
            // The girl is offered until the Port Crown sailor quest is complete. After that only
            // the two exits remain, and Y is left unused.
            if (!actions.Contains(PirateAdventureAction.PortCrownLovesickSailorMissionCompleted))
            {
                AddChoice(
                    "Speak to lovesick girl", Buttons.Y,
                    IsleOfTheAmazoniansBathingAreaSpeakToLovesickGirl);
            }
        }

        public void IsleOfTheAmazoniansBathingAreaSpeakToLovesickGirl(
            object sender, EventArgs args)
        {
            // The hand-over branch depends only on the sailor quest being in progress;
            // FoundPendantLockOfHair is removed but not tested. It completes that quest and pays a
            // fixed 50 gold. The Completed flag then hides this choice in
            // IsleOfTheAmazoniansBathingArea.
            if (actions.Contains(PirateAdventureAction.PortCrownLovesickSailorMissionInProgress))
            {
                RemoveAction(PirateAdventureAction.PortCrownLovesickSailorMissionInProgress);
                AddAction(PirateAdventureAction.PortCrownLovesickSailorMissionCompleted);
                RemoveAction(PirateAdventureAction.FoundPendantLockOfHair);
                UpdatePlayerStats(PlayerStatType.Gold, 50);
                AddText(
                    "You give the pendant from the sailor in Port Crown to the girl and her eyes light up. She tells you she recognizes his hair in the pendant. She thanks you profusely, giving you some gold for your effort. Ahh shucks ... you are such a matchmaker!");
            }
            else
            {
                AddText(
                    "The poor girl is distraught. Her sweetheart is a sailor in the crown navy and she hasn't seen or heard from him in weeks. If only there was some message from him ...");
            }
            AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansBathingArea);
        }

        /// <summary>
        /// The landing screen for the island. It records the island as both the current game
        /// location and the ocean map position and switches `map` before the player walks inland. A
        /// leaves the island through OceanMap.
        /// </summary>
        public void CastawayIslandStart(object sender, EventArgs args)
        {
            gameLocation = PirateAdventureLocation.CastawayIsland;
            oceanMapLocation = PirateAdventureLocation.CastawayIsland;
            map = PirateAdventureMap.CastawayIsland;
            UpdateBackground("harbor6");
            AddText("You are on the beach of a desert island. Your ship lies anchored in the bay.");
            AddChoice(
                "Go north into island", Buttons.Y, CastawayIsland37Desert);
            AddChoice("Return to ship and set sail!", Buttons.A, OceanMap);
        }

        /// <summary>
        /// Island screens are named by a two-digit grid cell: east and west change the first digit,
        /// and north and south change the second. For example, CastawayIsland30Beach goes east to
        /// 40 and south to 31.
        /// </summary>
        public void CastawayIsland30Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go east along beach", Buttons.B, CastawayIsland40Beach);
            AddChoice("Go south into desert", Buttons.A, CastawayIsland31Desert);
        }

        /// <summary>
        /// The choices follow the layout used across the island's cells: X west, B east, Y north, A
        /// south. A cell lists only the directions that have a neighbouring screen.
        /// </summary>
        public void CastawayIsland40Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go west along beach", Buttons.X, CastawayIsland30Beach);
            AddChoice("Go east along beach", Buttons.B, CastawayIsland50Beach);
            AddChoice(
                "Go south into desert", Buttons.A, CastawayIsland41Desert);
        }

        /// <summary>
        /// Cell 50 has no west-to-east continuation and no northern exit; going south stays on the
        /// beach at 51.
        /// </summary>
        public void CastawayIsland50Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go west along beach", Buttons.X, CastawayIsland40Beach);
            AddChoice(
                "Go south along beach", Buttons.A, CastawayIsland51Beach);
        }

        /// <summary>
        /// Cell 21 has no west or north exit. Its east and south exits both lead into the desert.
        /// </summary>
        public void CastawayIsland21Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go east into desert", Buttons.B, CastawayIsland31Desert);
            AddChoice(
                "Go south into desert", Buttons.A, CastawayIsland22Desert);
        }

        /// <summary>
        /// Cell 31 is a full crossroads: two of its exits reach the beach and two stay in the
        /// dunes.
        /// </summary>
        public void CastawayIsland31Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west to beach", Buttons.X, CastawayIsland21Beach);
            AddChoice("Go east", Buttons.B, CastawayIsland41Desert);
            AddChoice("Go north to beach", Buttons.Y, CastawayIsland30Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland32Desert);
        }

        /// <summary>
        /// Cell 41 has no south exit, so its A button is left unbound.
        /// </summary>
        public void CastawayIsland41Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west", Buttons.X, CastawayIsland31Desert);
            AddChoice("Go east to beach", Buttons.B, CastawayIsland51Beach);
            AddChoice(
                "Go north to beach", Buttons.Y, CastawayIsland40Beach);
        }

        /// <summary>
        /// Cell 51 is a beach strip that runs north to south, with the desert to its west.
        /// </summary>
        public void CastawayIsland51Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go west into desert", Buttons.X, CastawayIsland41Desert);
            UpdateBackground("beach1");
            AddChoice(
                "Go north along beach", Buttons.Y, CastawayIsland50Beach);
            AddChoice(
                "Go south along beach", Buttons.A, CastawayIsland52Beach);
        }

        /// <summary>
        /// Cell 12 mirrors cell 21 one step further south-west.
        /// </summary>
        public void CastawayIsland12Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go east into desert", Buttons.B, CastawayIsland22Desert);
            AddChoice(
                "Go south into desert", Buttons.A, CastawayIsland13Desert);
        }

        /// <summary>
        /// Cell 22 has no south exit, so only three choices are offered.
        /// </summary>
        public void CastawayIsland22Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west to beach", Buttons.X, CastawayIsland12Beach);
            AddChoice("Go east", Buttons.B, CastawayIsland32Desert);
            AddChoice("Go north to beach", Buttons.Y, CastawayIsland21Beach);
        }

        /// <summary>
        /// From 32, going east leads into the treasure cell 42.
        /// </summary>
        public void CastawayIsland32Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west", Buttons.X, CastawayIsland22Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland42Treasure);
            AddChoice("Go north", Buttons.Y, CastawayIsland31Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland33Desert);
        }

        public void CastawayIsland42Treasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            // Once CastawayIslandDugForTreasture1 is set, the cell shows a hole and never offers
            // digging again. Before that, digging also needs FoundSpade. Y is free for the dig
            // choice because this cell has no north exit.
            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture1))
            {
                AddText("You are in the dunes of a desert island.");
                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    AddChoice(
                        "Dig for treasure", Buttons.Y,
                        CastawayIsland42TreasureDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }
            AddChoice("Go west", Buttons.X, CastawayIsland32Desert);
            AddChoice("Go east to beach", Buttons.B, CastawayIsland52Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland43Desert);
        }

        /// <summary>
        /// The flags, the sound and the gold are all applied before Continue. Continue returns to
        /// the cell, which then shows the hole.
        /// </summary>
        public void CastawayIsland42TreasureDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText(
                "After digging for a while you hit something solid. You unearth a large treasure chest. Inside you found a piece of the magical mirror and a hoard of gold. Well done, this is what pirates do!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture1);
            AddAction(PirateAdventureAction.FoundMirrorPieceCastawayIsland);
            GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");
            // This dig uses up the spade, so the dig choice at cell 23 is hidden until FoundSpade
            // is added again.
            RemoveAction(PirateAdventureAction.FoundSpade);
            // Pays twice GetRandomGoldReward; for example, a roll of 30 adds 60 gold.
            UpdatePlayerStats(PlayerStatType.Gold, 2 * GetRandomGoldReward());
            AddChoice("Continue", Buttons.A, CastawayIsland42Treasure);
        }

        /// <summary>
        /// Cell 52's west exit is the other way into the treasure cell.
        /// </summary>
        public void CastawayIsland52Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go west into desert", Buttons.X, CastawayIsland42Treasure);
            AddChoice(
                "Go north along beach", Buttons.Y, CastawayIsland51Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland53Desert);
        }

        /// <summary>
        /// Cell 03 has no west or north exit.
        /// </summary>
        public void CastawayIsland03Beach(object sender, EventArgs args)
        {
            UpdateBackground("beach1");
            AddText("You are on the beach of a desert island");
            AddChoice("Go east", Buttons.B, CastawayIsland13Desert);
            AddChoice(
                "Go south along beach", Buttons.A, CastawayIsland04Beach);
        }

        /// <summary>
        /// Cell 13 is a full crossroads linking the western beaches with the middle of the dunes.
        /// </summary>
        public void CastawayIsland13Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west to beach", Buttons.X, CastawayIsland03Beach);
            AddChoice("Go east", Buttons.B, CastawayIsland23Desert);
            AddChoice("Go north to beach", Buttons.Y, CastawayIsland12Beach);
            AddChoice("Go south", Buttons.A, CastawayIsland14Desert);
        }

        public void CastawayIsland23Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            // The second dig site. Its dig choice takes A because this cell has no south exit.
            // Like cell 42, it needs FoundSpade and is suppressed once its own dug flag is set.
            if (!actions.Contains(PirateAdventureAction.CastawayIslandDugForTreasture2))
            {
                AddText("You are in the dunes of a desert island.");
                if (actions.Contains(PirateAdventureAction.FoundSpade))
                {
                    AddChoice(
                        "Dig for treasure", Buttons.A,
                        CastawayIsland23DesertDigForTreasure);
                }
            }
            else
            {
                AddText("You are in the dunes of a desert island. There is a hole in the ground here.");
            }
            AddChoice("Go west", Buttons.X, CastawayIsland13Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland33Desert);
        }

        /// <summary>
        /// The decoy dig: it finds nothing but still sets its dug flag and removes FoundSpade.
        /// Digging here first therefore hides the dig choice at cell 42 until FoundSpade is added
        /// again.
        /// </summary>
        public void CastawayIsland23DesertDigForTreasure(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText(
                "You dig for a while but find nothing. The sand is so thick you have broken your spade. What rotten luck!");
            AddAction(PirateAdventureAction.CastawayIslandDugForTreasture2);
            RemoveAction(PirateAdventureAction.FoundSpade);
            AddChoice("Continue", Buttons.A, CastawayIsland23Desert);
        }

        /// <summary>
        /// Cell 33 links both dig sites indirectly: 23 lies to the west and 43 to the east.
        /// </summary>
        public void CastawayIsland33Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west", Buttons.X, CastawayIsland23Desert);
            AddChoice("Go east", Buttons.B, CastawayIsland43Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland32Desert);
            AddChoice("Go south", Buttons.A, CastawayIsland34Desert);
        }

        /// <summary>
        /// Cell 43 has no east exit; north leads back into the treasure cell 42.
        /// </summary>
        public void CastawayIsland43Desert(object sender, EventArgs args)
        {
            UpdateBackground("sand_dunes_3");
            AddText("You are in the dunes of a desert island.");
            AddChoice("Go west", Buttons.X, CastawayIsland33Desert);
            AddChoice("Go north", Buttons.Y, CastawayIsland42Treasure);
            AddChoice("Go south", Buttons.A, CastawayIsland44Desert);
        }
    }
}
