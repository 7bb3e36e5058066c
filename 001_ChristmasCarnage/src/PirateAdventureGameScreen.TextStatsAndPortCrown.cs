/*
 * Runs a text adventure on one screen. Each location or conversation handler sets the background
 * and location fields, shows one paragraph on parchment through AddText, then offers up to four
 * button choices through AddChoice, and each choice's click handler is another location method.
 * The story is therefore a graph of handlers that call each other. Gold, crew and booty are kept
 * in the shared playerStats array and changed through UpdatePlayerStats, while quest progress is
 * kept in the actions collection. The ocean, shipyard and blackjack handlers push separate screens
 * that receive this instance.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    //================================================================================
    // Pirate Adventure Game Screen
    //================================================================================
    internal partial class PirateAdventureGameScreen : GameScreen
    {
        #region Text Functions

        //================================================================================
        // AddText
        //================================================================================
        private void AddText(string text)
        {
            // Clearing both managers first makes each call replace the whole screen. That is why
            // handlers add their choices only after their text: any choice added earlier would be
            // removed here.
            RemoveText();
            RemoveChoices();

            // A character equal to PirateAdventureCharacter.Max is treated as narration, and any
            // other value is treated as dialogue and wrapped in quotes.
            bool NotAdventurer = (PirateAdventureCharacter.Max != character);

            if (NotAdventurer)
              text = "\"" + text + "\"";


            // Dialogue wraps at 40 characters and narration at 55. Both this width and the quoting
            // read character, so a handler that changes character must do so before it calls
            // AddText.
            int WidthOfText = 40;
            if (PirateAdventureCharacter.Max == character)
            {
                WidthOfText = 55;
            }

            text = StringHelper.Wrap(text, WidthOfText);


            // Dialogue is placed 100 pixels left of the centre and narration at the centre, both
            // at a y of 300.
            Vector2 position = new Vector2(NotAdventurer ? Resolution.WidthHalf - 100 : Resolution.WidthHalf, 300.0f);

            SpriteFont spriteFont = GameBase.ptr.FontManager.Get(FontType.Default_36);
            // The wrapped text is measured so the parchment can be cut to fit. For example, text
            // measuring 400 by 120 gets a 430 by 150 region from the top-left of the 1280 by 720
            // parchment, leaving 15 pixels of margin on each side.
            Vector2 stringSize = spriteFont.MeasureString(text);

            Texture2D source = GameBase.ptr.TextureManager.Get("textures/backgrounds/parchment", Temp.Point(1280, 720), Color.White);
            Texture2D textTexture = TextureHelper.CopyFrom(source, Temp.Rectangle(0, 0, (int)stringSize.X + 30, (int)stringSize.Y + 30));

            Entity entity = EntityFactory.CreateSprite("text_background", position);
            // Half the texture size is passed as the origin, which centres the parchment on
            // position to match the centre-aligned text created below.
            entity.Add(new Texture2DComponent(entity, textTexture, Temp.Vector2(textTexture.Width / 2, textTexture.Height / 2))); 
            // The background starts at zero alpha and fades only to 0.75, so it stays slightly
            // see-through, while the text fades in over the same duration of 50.
            entity.Alpha = 0;
            entity.Fade(50, 0.75f, InterpolateComponentOnFinish.Finish);
            entityManagerText.Add(entity);


            entity = EntityFactory.CreateText("text", FontType.Default_36, position, text,
                Color.Black, Vector2.Zero, TextProperties.CentreAligned);
            entity.FadeIn(50);
            entityManagerText.Add(entity);
        }

        /// <summary>
        /// Click handler attached by the sound overload of AddChoice. args is expected to be the
        /// EventArgs&lt;string&gt; built there, and its Val is the sound name. While any sound is
        /// playing, the PlaySound call is skipped.
        /// </summary>
        public void PlayASound(object sender, EventArgs args)
        {

            if (!GameBase.ptr.AudioManager.IsPlayingAnySound())
            {
              EventArgs<string> eventArgs = ((EventArgs<string>)args);

              GameBase.ptr.AudioManager.PlaySound(eventArgs.Val);
            }

        }
        //================================================================================
        // AddChoice
        //================================================================================
        private Entity AddChoice(string text, Buttons button, EventHandler eventHandler, string sound)
        {
            // Builds the plain choice first, then adds a second OnClick handler. A click therefore
            // runs both the story handler and PlayASound, with the sound name carried in the event
            // arguments.
            Entity entity = AddChoice(text, button, eventHandler);
            EventArgs<string> eventArgs = new EventArgs<string>(sound);

            entity.AddEvent(Event.OnClick, new EventHandler(PlayASound), (EventArgs)eventArgs);


            return entity;
        }
        /// <summary>
        /// Puts one choice in a fixed slot chosen by the controller button and binds the matching
        /// arrow key, so two choices on the same button share one spot. The button entity is
        /// returned so callers can attach more events.
        /// </summary>
        private Entity AddChoice(string text, Buttons button, EventHandler eventHandler)
        {
            // A button not handled by the switch keeps Keys.A and a zero position.
            Keys key = Keys.A;
            // height is the bottom row, 50 pixels above the safe area's lower edge. For example, a
            // height of 720 with a y offset of 30 gives 640: A sits at 640, X and B one row up at
            // 590, and Y two rows up at 540.
            int height = Resolution.Height - (Resolution.SafeAreaYOffset + 50);

            Vector2 position = Vector2.Zero;

            switch (button)
            {
                case Buttons.A:
                    key = Keys.Down;
                    position.X = Resolution.WidthHalf - 100;
                    position.Y = height;
                    break;
                case Buttons.Y:
                    key = Keys.Up;
                    position.X = Resolution.WidthHalf - 100;
                    position.Y = (height - 50) - 50;
                    break;
                case Buttons.X:
                    key = Keys.Left;
                    // X is placed from the left safe edge plus backgroundFadeTime, while B is
                    // anchored 375 pixels in from the right safe edge.
                    position.X = Resolution.SafeAreaXOffset + backgroundFadeTime;
                    position.Y = height -  50;
                    break;
                case Buttons.B:
                    key = Keys.Right;
                    position.X = (Resolution.Width - Resolution.SafeAreaXOffset) - 375;
                    position.Y = height - 50;
                    break;
            }


            // The leading spaces become part of the label and are measured below, so the parchment
            // is widened to cover that blank run before the words.
            text = "       " + text;

            // The parchment and the button share this origin. The parchment is also shifted 3
            // pixels left and 5 pixels up, so its 10 pixels of padding surround the label.
            Vector2 origin = new Vector2(0, -3);

            SpriteFont spriteFont = GameBase.ptr.FontManager.Get(FontType.Default_30);
            Vector2 stringSize = spriteFont.MeasureString(text);

            Texture2D source = GameBase.ptr.TextureManager.Get("textures/backgrounds/parchment", Temp.Point(1280, 720), Color.White);
            Texture2D textTexture = TextureHelper.CopyFrom(source, Temp.Rectangle(0, 0, (int)stringSize.X + 10, (int)stringSize.Y + 10));

            Entity entityTextBackground = EntityFactory.CreateSprite("text_background", Temp.Vector2(position.X - 3, position.Y - 5));
            entityTextBackground.Add(new Texture2DComponent(entityTextBackground, textTexture, origin));
            entityTextBackground.Alpha = 0;
            entityTextBackground.Fade(50, 0.75f, InterpolateComponentOnFinish.Finish);
            entityManagerChoices.Add(entityTextBackground);

            Entity entity = EntityFactory.CreateUIButton("Choice", spriteSheetDefault, UIHelper.ButtonToTextureName(button), position, text, button, key, eventHandler, true, Color.Black, FontType.Default_30, origin);
            // The button starts hidden and fades in over 50, the same duration as its parchment,
            // so the whole choice appears together.
            entity.UiState = UiState.Hidden;
            entity.FadeIn(50);
            entityManagerChoices.Add(entity);

            return entity;
        }

        
        #endregion

        /// <summary>
        /// Returns true when current gold is at least val, so an exact match counts as affordable.
        /// </summary>
        private bool PlayerCanAffordGold(int val)
        {
            return playerStats[(int)PlayerStatType.Gold] >= val;
        }

        /// <summary>
        /// A ShipType stat equal to PirateAdventureShipType.Max marks having no ship, and any other
        /// value counts as owning one. PortCrownStart tests the same condition inline.
        /// </summary>
        public bool HaveAShip()
        {
            return !(playerStats[(int)PlayerStatType.ShipType] == (int)PirateAdventureShipType.Max);
        }

        /// <summary>
        /// Adds a change to one stat, then applies floors to gold, crew and booty on every call,
        /// whichever stat changed: gold is raised to 50, and crew and booty to 0. For example, 70
        /// gold with a change of -40 gives 30, which is then raised to 50.
        /// </summary>
        public void UpdatePlayerStats(PlayerStatType type, int change)
        {

            // The coin sound plays only for a positive change to gold, and it plays before the
            // change is applied.
            if ((change > 0) && (type == PlayerStatType.Gold))
            {
                GameBase.ptr.AudioManager.PlaySound(increaseGoldSound);
            }

            playerStats[(int)type] += change;

            if (playerStats[(int)PlayerStatType.Gold] < 50)
            {
                playerStats[(int)PlayerStatType.Gold] = 50;
            }

            if (playerStats[(int)PlayerStatType.Crew] < 0)
            {
                playerStats[(int)PlayerStatType.Crew] = 0;
            }

            if (playerStats[(int)PlayerStatType.Booty] < 0)
            {
                playerStats[(int)PlayerStatType.Booty] = 0;
            }

            // The gold and crew labels are refreshed after each change; booty has no label here.
            UpdateResourceEntities();
        }

        /// <summary>
        /// Rewrites the gold and crew text entities from playerStats. Handlers also call this when
        /// entered, so the labels catch up with changes made on other screens.
        /// </summary>
        public void UpdateResourceEntities()
        {
            entityGold.SetText("Your gold : " + playerStats[(int)PlayerStatType.Gold].ToString());
            entityCrew.SetText("Your crew : " + playerStats[(int)PlayerStatType.Crew].ToString());


        }
        /// <summary>
        /// Counts which of the four Mortis flower actions are recorded, giving a value from 0 to 4.
        /// </summary>
        private int NumMortisFlowers()
        {
            int num = 0;
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower1))
            {
                num++;
            }
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower2))
            {
                num++;
            }
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower3))
            {
                num++;
            }
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower4))
            {
                num++;
            }
            return num;
        }
        /// <summary>
        /// Returns true only when all seven mirror-piece actions are recorded; a single missing
        /// piece makes it false.
        /// </summary>
        private bool AllMirrorPiecesFound()
        {
            return actions.Contains(PirateAdventureAction.FoundMirrorPieceCannibalIsland) && actions.Contains(PirateAdventureAction.FoundMirrorPieceCastawayIsland) && actions.Contains(PirateAdventureAction.FoundMirrorPieceGhostShip) && actions.Contains(PirateAdventureAction.FoundMirrorPieceIsleOfTheAmazonians) && actions.Contains(PirateAdventureAction.FoundMirrorPieceMonsterIsland) && actions.Contains(PirateAdventureAction.FoundMirrorPiecePortSpice) && actions.Contains(PirateAdventureAction.FoundMirrorPieceShipwreckReef);
        }
        /// <summary>
        /// Pushes the ocean screen with this instance, then sets gameLocation to Max, so no named
        /// location is current while the player is at sea.
        /// </summary>
        public void OceanMap(object sender, EventArgs args)
        {
            GameBase.ptr.AddScreen(new PirateAdventureGameScreenOcean(this));
            this.gameLocation = PirateAdventureLocation.Max;
        }

        #region Port Moss Easylay

        /// <summary>
        /// Entry point for the port. Besides the background, it sets gameLocation, oceanMapLocation
        /// and map together.
        /// </summary>
        public void PortMossEasyLayStart(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor3");
            this.gameLocation = PirateAdventureLocation.PortMossEasyLay;
            this.oceanMapLocation = PirateAdventureLocation.PortMossEasyLay;
            this.map = PirateAdventureMap.PortMossEasyLay;
            this.AddText("You are at the entrance to Moss Easylay. This place is so rough it makes Port Scumm look like a tea set in the Port Crown governor's mansion. It truly is a hive of scum and villainy ...");
            this.AddChoice("Head into Moss Easylay tavern", Buttons.Y, new EventHandler(this.PortMossEasyLayBar1));
            this.AddChoice("Set sail", Buttons.A, new EventHandler(this.OceanMap));
        }
        public void PortMossEasyLayBar1(object sender, EventArgs args)
        {
            // Entering the tavern sets gameLocation back to Max, so the port entrance is no longer
            // the current location.
            this.gameLocation = PirateAdventureLocation.Max;
            this.AddText("You are at the bar. There are all manner of weird looking patrons here. One of the customers seems to have a head shaped like a hammer.");
            this.AddChoice("Go west", Buttons.X, new EventHandler(this.PortMossEasyLayTables2));
            this.AddChoice("Go east", Buttons.B, new EventHandler(this.PortMossEasyLayTables1));
            this.AddChoice("Go north to the second bar", Buttons.Y, new EventHandler(this.PortMossEasyLayBar2));
            this.AddChoice("Leave Moss Easylay tavern", Buttons.A, new EventHandler(this.PortMossEasyLayStart));
        }
        public void PortMossEasyLayBar2(object sender, EventArgs args)
        {
            this.AddText("You are at the end of the bar. The bartender is furiously trying to keep up with the demands of the customers.");
            this.AddChoice("Go south to the first bar", Buttons.A, new EventHandler(this.PortMossEasyLayBar1));
        }
        public void PortMossEasyLayHan(object sender, EventArgs args)
        {
            this.AddText("you are in a secluded part of the tavern. There's a suave-looking man here with a large hairy dog. He's talking to someone who is looking a little green around the gills and who seems very agitated.");
            this.AddChoice("Listen to conversation", Buttons.Y, new EventHandler(this.PortMossEasyLayHanListenToConversation));
            this.AddChoice("Go south", Buttons.A, new EventHandler(this.PortMossEasyLayTables1));
        }
        /// <summary>
        /// Shows one of several overheard lines. The loop rerolls until the number differs from
        /// previousRandomChoice, so the same line never appears twice in a row; any value not
        /// matched by cases 0 to 4 shows the default line.
        /// </summary>
        public void PortMossEasyLayHanListenToConversation(object sender, EventArgs args)
        {
            int num;
            
            do
            {
                num = GameBase.ptr.Rand.GetInt(6);
            }
            while (num == this.previousRandomChoice);

            // previousRandomChoice is shared by every random-dialogue handler. The last number
            // drawn in one conversation therefore also blocks that number on the next roll in
            // another conversation.
            this.previousRandomChoice = num;

            switch (num)
            {
                case 0:
                    this.AddText("The man in the waistcoat keeps moving his hand to his thigh ... there's a gun strapped to it.");
                    break;
                case 1:
                    this.AddText("The hairy dog keeps on making unintelligible grunting noises.");
                    break;
                case 2:
                    this.AddText("One of the men is talking about dropping cargo shipments. Are they merchants?");
                    break;
                case 3:
                    this.AddText("They keep on making references to imperials. Are they talking about the crown navy?");
                    break;
                case 4:
                    this.AddText("One of the men looks very agitated. He comes across as being very greedy ...");
                    break;
                default:
                    this.AddText("One of the men keeps talking about jabba-ing the other one.");
                    break;
            }
            // "Keep on listening" re-enters this handler for a fresh roll, and Continue goes back
            // to the corner table.
            this.AddChoice("Keep on listening", Buttons.Y, new EventHandler(this.PortMossEasyLayHanListenToConversation));
            this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortMossEasyLayHan));
        }
        public void PortMossEasyLayTables1(object sender, EventArgs args)
        {
            this.AddText("You are in the main seating area of the tavern. The place is packed full of people in various states of drunken-ness.");
            this.AddChoice("Go west to the bar", Buttons.X, new EventHandler(this.PortMossEasyLayBar1));
            this.AddChoice("Go east to a corner table", Buttons.Y, new EventHandler(this.PortMossEasyLayHan));
            this.AddChoice("Speak to people", Buttons.A, new EventHandler(this.PortMossEasyLayTables1SpeakToPeople));
        }
        /// <summary>
        /// Uses the same reroll loop as the corner-table conversation and shares
        /// previousRandomChoice with it.
        /// </summary>
        public void PortMossEasyLayTables1SpeakToPeople(object sender, EventArgs args)
        {
            int num;
            
            do
            {
                num = GameBase.ptr.Rand.GetInt(6);
            }
            while (num == this.previousRandomChoice);

            this.previousRandomChoice = num;
            switch (num)
            {
                case 0:
                    this.AddText("The man tells you that the city of Alderban is nice around this time of year ...");
                    break;
                case 1:
                    this.AddText("The tavern customer wakes up just long enough to let out a huge burp before falling back to sleep.");
                    break;
                case 2:
                    this.AddText("The patron tells you he hasn't been able to sit down since visiting the Isle of Amazonia.");
                    break;
                case 3:
                    this.AddText("You try speaking to the man at the table, but he seems to be speaking back to front for some reason. He is short and green.");
                    break;
                case 4:
                    this.AddText("There's a man here with a black cape and a black bucket on his head. He insists that he is your father.");
                    break;
                default:
                    this.AddText("The man tells you that there are rumored to be many riches on monster island, and that the island is protected by a giant Kraken.");
                    break;
            }
            // "Speak to someone else" rerolls by re-entering this handler, and Continue leads to
            // the corner-table handler.
            this.AddChoice("Speak to someone else", Buttons.Y, new EventHandler(this.PortMossEasyLayTables1SpeakToPeople));
            this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortMossEasyLayHan));
        }
        /// <summary>
        /// Links the games room, the bar and the band. The games room and the band each lead back
        /// only to this handler.
        /// </summary>
        public void PortMossEasyLayTables2(object sender, EventArgs args)
        {
            this.AddText("You are in an area of the tavern occupied by various tables. Some of the customers are asleep underneath the tables.");
            this.AddChoice("Go west to the games room", Buttons.X, new EventHandler(this.PortMossEasyLayGames));
            this.AddChoice("Go east to the bar", Buttons.B, new EventHandler(this.PortMossEasyLayBar1));
            this.AddChoice("Go north to the band", Buttons.Y, new EventHandler(this.PortMossEasyLayBand));
        }
        public void PortMossEasyLayBand(object sender, EventArgs args)
        {
            this.AddText("You are at the end of the tavern where a group of people are playing music. They all seem to have large heads and are making a pleasant sound with their wind instruments.");
            this.AddChoice("Go south to the table area", Buttons.A, new EventHandler(this.PortMossEasyLayTables2));
        }
        public void PortMossEasyLayGames(object sender, EventArgs args)
        {
            this.AddText("You are in an area with lots of gaming tables. There is a gold person playing a hairy person at something that looks like chess. The gold person is letting the hairy person win ...");
            this.AddChoice("Go east to the table area", Buttons.B, new EventHandler(this.PortMossEasyLayTables2));
        }


        #endregion

        #region Port Crown

        /// <summary>
        /// Central harbor of Port Crown. Like the Moss Easylay entry, it sets gameLocation,
        /// oceanMapLocation and map together.
        /// </summary>
        public void PortCrownStart(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor7");
            this.gameLocation = PirateAdventureLocation.PortCrownStart;
            this.oceanMapLocation = PirateAdventureLocation.PortCrownStart;
            this.map = PirateAdventureMap.PortCrown;
            // Uses the same Max marker as HaveAShip. Without a ship, the sailing choice leads to
            // OceanMapFailNoShip instead of the ocean.
            if (PirateAdventureShipType.Max != (PirateAdventureShipType)this.playerStats[(int)PlayerStatType.ShipType])
            {
                this.AddText("You are in Port Crown harbor. Various ships are lining the harbor. Your ship, the \"Queen Anne's revenge\", is moored here.");
                // A crew value of exactly 1 sends Set sail to the no-crew message; every other
                // crew value opens the ocean map.
                if (1 == this.playerStats[(int)PlayerStatType.Crew])
                {
                    this.AddChoice("Set sail", Buttons.Y, new EventHandler(this.OceanMapFailNoCrew));
                }
                else
                {
                    this.AddChoice("Set sail", Buttons.Y, new EventHandler(this.OceanMap));
                }
            }
            else
            {
                this.AddText("You are in Port Crown harbor. Various ships are lining the harbor.");
                this.AddChoice("Head out to sea", Buttons.Y, new EventHandler(this.OceanMapFailNoShip));
            }
            // The west, east and south exits follow the sailing choice in both branches, so the
            // harbor always shows four choices.
            this.AddChoice("West harbor", Buttons.X, new EventHandler(this.PortCrownHarbourW));
            this.AddChoice("East harbor", Buttons.B, new EventHandler(this.PortCrownHarbourE));
            this.AddChoice("Go south to Town square", Buttons.A, new EventHandler(this.PortCrownTownSquare));
        }
        /// <summary>
        /// Both failure messages return to PortCrownStart, which checks ship and crew again each
        /// time it runs.
        /// </summary>
        public void OceanMapFailNoShip(object sender, EventArgs args)
        {
            this.AddText("Unless you are planning to swim your way across the oceans of the world you should really consider buying a ship and crew.");
            this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortCrownStart));
        }
        public void OceanMapFailNoCrew(object sender, EventArgs args)
        {
            this.AddText("Unfortunately your ship is without a crew. You are quite arrogant in your opinion of yourself as a sailor to think you don't need one! You had best head off to the shipyard");
            this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortCrownStart));
        }
        /// <summary>
        /// Refreshes the resource labels when entered, so gold and crew changed on the shipyard
        /// screen are shown on return.
        /// </summary>
        public void PortCrownShipyard(object sender, EventArgs args)
        {
            this.UpdateResourceEntities();
            this.gameLocation = PirateAdventureLocation.PortCrownShipyard;
            this.AddText("You are in the main shipyard at Port Crown. If you want to buy or repair a ship, you have come to the right place!");
            this.AddChoice("Shipyard office",Buttons.X, new EventHandler(this.PortCrownShipyardScreen));
            this.AddChoice("Go east to harbor",Buttons.B, new EventHandler(this.PortCrownHarbourW));
        }
        /// <summary>
        /// Pushes the shipyard screen with this instance and keeps gameLocation on the shipyard.
        /// </summary>
        public void PortCrownShipyardScreen(object sender, EventArgs args)
        {
            GameBase.ptr.AddScreen(new PirateAdventureGameScreenShipyard(this));
            this.gameLocation = PirateAdventureLocation.PortCrownShipyard;
        }
        public void PortCrownHarbourW(object sender, EventArgs args)
        {
            // The western harbor is not a named location, so gameLocation is set to Max.
            this.gameLocation = PirateAdventureLocation.Max;
            this.UpdateBackground("harbor7");
            this.UpdateResourceEntities();
            this.AddText("You are in the western part of the harbor. A number of naval warships are moored here. They are all of the latest design and boast numerous cannon. You wouldn't like to go up against these at sea ...");
            this.AddChoice("Go west to shipyard", Buttons.X, new EventHandler(this.PortCrownShipyard));
            this.AddChoice("Go east to central harbor", Buttons.B, new EventHandler(this.PortCrownStart));
            this.AddChoice("Go north to harbor edge", Buttons.Y, new EventHandler(this.PortCrownHarbourNW));
        }
        /// <summary>
        /// gameLocation is left unchanged here, so it keeps the Max set by the western harbor on
        /// the way in.
        /// </summary>
        public void PortCrownHarbourNW(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor7");
            this.AddText("You are at the north western end of the harbor. A number of sailors are stationed at the top of a tower keeping lookout over the ocean for marauding pirates. There's an officer here.");
            this.AddChoice("Speak to officer", Buttons.Y, new EventHandler(this.PortCrownHarbourNWSpeakToOfficer));
            this.AddChoice("Go south to harbor",Buttons.A, new EventHandler(this.PortCrownHarbourW));
        }
        /// <summary>
        /// Runs the pocket-watch quest from the actions collection. Once completed, the officer
        /// gives thanks. If the quest is not yet started, it is recorded as in progress. If it is
        /// in progress and the watch has been found, the watch is handed over and the reward paid.
        /// </summary>
        public void PortCrownHarbourNWSpeakToOfficer(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor7");
            if (this.actions.Contains(PirateAdventureAction.PortCrownPocketWatchMissionCompleted))
            {
                this.AddText("The officer thanks you again for returning his pocket watch. He has a smile on his face at last!");
            }
            else if (!this.actions.Contains(PirateAdventureAction.PortCrownPocketWatchMissionInProgress))
            {
                this.AddText("The officer is in a melancholy mood. He tells you he was ambushed in the forest overlooking Port Crown and had his beloved pocket watch stolen. He tells you he will offer money for its return.");
                this.AddAction(PirateAdventureAction.PortCrownPocketWatchMissionInProgress);
                // If the watch was found before the quest was given, an extra choice on Y
                // re-enters this handler. Because InProgress has just been recorded, that second
                // call takes the reward branch.
                if (this.actions.Contains(PirateAdventureAction.FoundPocketWatch))
                {
                    AddChoice("Give watch to officer", Buttons.Y, new EventHandler(this.PortCrownHarbourNWSpeakToOfficer));
                }
            }
            else if (this.actions.Contains(PirateAdventureAction.FoundPocketWatch))
            {
                this.AddText("You give the pocket watch to the officer and his eyes light up. He thanks you profusely, and as promised gives you a financial reward.");
                // Completion is recorded, and both the in-progress action and the watch are
                // removed, so later visits reach only the thanks branch and the reward is paid
                // once.
                this.AddAction(PirateAdventureAction.PortCrownPocketWatchMissionCompleted);
                this.RemoveAction(PirateAdventureAction.PortCrownPocketWatchMissionInProgress);
                this.RemoveAction(PirateAdventureAction.FoundPocketWatch);
                // The 50-gold reward goes through UpdatePlayerStats, which plays the coin sound
                // and refreshes the labels.
                this.UpdatePlayerStats(PlayerStatType.Gold, 50);
            }
            // Continue is added whichever branch ran.
            this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortCrownHarbourNW));
        }
        /// <summary>
        /// Setting character back to Max makes the following text narration, which matters when
        /// arriving here from Captain Tutorial's dialogue.
        /// </summary>
        public void PortCrownHarbourE(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor7");
            this.gameLocation = PirateAdventureLocation.Max;
            this.character = PirateAdventureCharacter.Max;
            // The first visit shows the escape narration and sets portCrownHarborEVisited. Its
            // Continue re-enters this handler, which then takes the branch with the normal exits.
            if (this.portCrownHarborEVisited)
            {
                this.AddText("You are at the eastern end of the harbor. This place is full of various trade vessels. The dock is full of people working at unloading the ships of their cargo. There's a sea captain here who looks as though he might know a thing or two.");
                this.AddChoice("Go west to central harbor", Buttons.X, new EventHandler(this.PortCrownStart));
                this.AddChoice("Go north to edge of harbor", Buttons.Y, new EventHandler(this.PortCrownHarbourNE));
                this.AddChoice("Speak to \"Captain Tutorial\"", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorial));
            }
            else
            {
                this.portCrownHarborEVisited = true;
                this.AddText("You manage to slip away from the jail, and on the way you do your best to change your appearance by shaving and acquiring new clothes. You need to meet someone at the mansion at the top of the hill overlooking Port Crown.");
                this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortCrownHarbourE));
            }
        }
        /// <summary>
        /// Setting character to the captain before AddText makes the line quoted, narrower and
        /// shifted left as dialogue. Each tutorial handler repeats this assignment, so it holds
        /// whichever page is entered first.
        /// </summary>
        public void PortCrownHarbourESpeakToCaptainTutorial(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("Ahoy there, I am \"Captain Tutorial\"! You look like a man who is in need of information!");
            this.AddChoice("Tell me about resources", Buttons.X, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorialResources1));
            this.AddChoice("Tell me about battles", Buttons.B, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorialBattlesLand));
            this.AddChoice("Tell me about quests", Buttons.Y, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorialQuests));
            // Bye returns to the east harbor handler, which sets character back to Max.
            this.AddChoice("Bye", Buttons.A, new EventHandler(this.PortCrownHarbourE));
        }
        public void PortCrownHarbourESpeakToCaptainTutorialQuests(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("There are numerous quests in the game. Some locations require you to do something before you can access them. Check your quests in the inventory screen.");
            this.AddChoice("Ok", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorial));
        }
        /// <summary>
        /// The land page offers no way back to the menu. Its only choice leads into the two sea
        /// pages, and the second of those returns to the captain.
        /// </summary>
        public void PortCrownHarbourESpeakToCaptainTutorialBattlesLand(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("Land battles involve fighting with either ranged or melee weapons. Enemies have different resistances to both, it's up to you to find out!");
            this.AddChoice("Tell me about sea battles", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorialBattlesSea1));
        }
        public void PortCrownHarbourESpeakToCaptainTutorialBattlesSea1(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("Ships have a hull and crew strength. You can either fire at the enemy or board them. The best choice depends on how many crew you have and how strong your ship is.");
            this.AddChoice("Ok", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorialBattlesSea2));
        }
        public void PortCrownHarbourESpeakToCaptainTutorialBattlesSea2(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("Larger ships are better armed, slower and have more booty. If you are successful you might find that the Crown navy takes an interest in you ...");
            this.AddChoice("Ok", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorial));
        }
        /// <summary>
        /// First of a two-page chain; the second page returns to the captain's menu.
        /// </summary>
        public void PortCrownHarbourESpeakToCaptainTutorialResources1(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("You need gold to buy, repair and upgrade ships. You also need gold to hire your crew. You can get gold from finding treasure and gambling!");
            this.AddChoice("Ok", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorialResources2));
        }
        public void PortCrownHarbourESpeakToCaptainTutorialResources2(object sender, EventArgs args)
        {
            this.character = PirateAdventureCharacter.PortCrownCaptainTutorial;
            this.AddText("A good way to acquire gold is through piracy; you can attack merchant shipping whilst at sea and plunder their cargo! If you don't have enough crew you can't sail your ship or fight battles, so keep an eye on that gold!");
            this.AddChoice("Ok", Buttons.A, new EventHandler(this.PortCrownHarbourESpeakToCaptainTutorial));
        }
        public void PortCrownHarbourNE(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor7");
            this.AddText("You are at the north eastern edge of the harbor. There's nothing much here, other than a few drunken sailors sleeping off the night before.");
            this.AddChoice("Speak to drunken sailors", Buttons.Y, new EventHandler(this.PortCrownHarbourNESpeakToDrunkenSailor));
            this.AddChoice("Go south to harbor", Buttons.A, new EventHandler(this.PortCrownHarbourE));
        }
        /// <summary>
        /// A nine-way version of the random dialogue that shares previousRandomChoice with the
        /// other conversations. There is no case 6, so rolls of 6 and 8 both show the default line.
        /// </summary>
        public void PortCrownHarbourNESpeakToDrunkenSailor(object sender, EventArgs args)
        {
            this.UpdateBackground("harbor7");


            int num;
            do
            {
                num = GameBase.ptr.Rand.GetInt(9);
            }
            while (num == this.previousRandomChoice);
            this.previousRandomChoice = num;
            switch (num)
            {
                case 0:
                    this.AddText("The drunk mutters on about some girl he once knew ...");
                    break;
                case 1:
                    this.AddText("The drunk is telling you that one day people will fly in the air in metal birds. What on earth has he been drinking?");
                    break;
                case 2:
                    this.AddText("The drunk keeps garbling on about how popular pirate games will be in the future ...");
                    break;
                case 3:
                    this.AddText("The drunk tells you that you're his \"best mate\". He also says that he \"loves you like a brother\"");
                    break;
                case 4:
                    this.AddText("The drunk tells you that in the future Republican presidential campaigns will involve no lies. You realize for sure this man is talking nonsense ...");
                    break;
                case 5:
                    this.AddText("The man moves to speak ... but instead breaks wind. You stand back, repulsed.");
                    break;
                case 7:
                    this.AddText("You move closer in the hope of hearing an insightful observation about the human condition. The drunk burps in your face.");
                    break;
                default:
                    this.AddText("The drunk tells you that he always goes to sea as he enjoys the company of men. You back away ...");
                    break;
            }


            this.AddChoice("Speak to the drunk again", Buttons.Y, new EventHandler(this.PortCrownHarbourNESpeakToDrunkenSailor));
            this.AddChoice("Continue", Buttons.A, new EventHandler(this.PortCrownHarbourNE));
        }
        /// <summary>
        /// The town square is not a named location, so gameLocation is set to Max.
        /// </summary>
        public void PortCrownTownSquare(object sender, EventArgs args)
        {
            this.UpdateBackground("house_outside_1");
            this.gameLocation = PirateAdventureLocation.Max;
            this.AddText("You are in the bustling town square. Many people are going about their business, with soldiers looking on keeping the peace.");
            this.AddChoice("Go west to tavern", Buttons.X, new EventHandler(this.PortCrownTavern));
            this.AddChoice("Go east towards fort", Buttons.B, new EventHandler(this.PortCrownFortEntrance));
            this.AddChoice("Go north to central harbor", Buttons.Y, new EventHandler(this.PortCrownStart));
            this.AddChoice("Go south to town shops", Buttons.A, new EventHandler(this.PortCrownCrossroads));
        }
        /// <summary>
        /// character is set to Max, so the tavern description is shown as narration even when
        /// arriving from a conversation.
        /// </summary>
        public void PortCrownTavern(object sender, EventArgs args)
        {
            this.UpdateBackground("tavern1");
            this.character = PirateAdventureCharacter.Max;
            this.AddText("You are in the tavern at Port Crown. There are no officers around, only sailors, and it's very noisy and full of revelry. There's a card table in the corner ...");
            this.AddChoice("Speak to lovesick sailor", Buttons.X, new EventHandler(this.PortCrownTavernSpeakToLovesickSailor));
            this.AddChoice("Play blackjack", Buttons.Y, new EventHandler(this.PortCrownTavernPlayBlackJack));
            this.AddChoice("Leave tavern", Buttons.B, new EventHandler(this.PortCrownTownSquare));
        }

        /// <summary>
        /// Both location fields are set to the tavern before the blackjack screen is pushed with
        /// this instance, so this screen's state names the tavern while that screen runs.
        /// </summary>
        public void PortCrownTavernPlayBlackJack(object sender, EventArgs args)
        {
            this.gameLocation = PirateAdventureLocation.PortCrownTavern;
            this.oceanMapLocation = PirateAdventureLocation.PortCrownTavern;
            GameBase.ptr.AddScreen(new PirateAdventureGameScreenBlackjack(this, true, 0));
        }
        #endregion
    }
}
