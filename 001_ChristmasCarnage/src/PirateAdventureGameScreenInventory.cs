/*
 * Shows a parchment popup over the pirate adventure screen that lists the player's items and open
 * quests, both taken from the parent screen's action list and player stats. The constructor builds
 * the whole text once and creates the text entity and a Back button. When that text holds at least
 * LinesPerPage line breaks, it also adds a Next page button and switches the text entity to a
 * paged view. Paging keeps two character indices into the fixed text: UpdateTextIndices moves the
 * end index forward across up to LinesPerPage line breaks, UpdateText shows the slice between the
 * indices, and NextPage moves the start just past the old end, wrapping to the top after the last
 * page. Update, Draw and HandleInput all forward to one entity manager that holds every entity
 * created here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
    /// <summary>
    /// The displayed text is built once in the constructor, so changes to the parent's actions
    /// while this popup is open do not appear until a new instance is created.
    /// </summary>
    class PirateAdventureGameScreenInventory : GameScreen
    {
        /// <summary>
        /// Number of line breaks one page spans, and also the threshold CreateNextPageButton uses
        /// to decide whether paging is needed at all.
        /// </summary>
        const int LinesPerPage = 15;
        /// <summary>
        /// Holds the background, text and button entities; Update, Draw and HandleInput pass
        /// straight through to it.
        /// </summary>
        private EntityManager entityManager = new EntityManager();
        /// <summary>
        /// Kept so UpdateText can replace the shown slice each time the page changes.
        /// </summary>
        Entity entityText = null;
        PirateAdventureGameScreen gameScreen = null;
        /// <summary>
        /// The same list object as gameScreen.actions, not a copy; every Found, InProgress and
        /// Visited check below reads it.
        /// </summary>
        List<PirateAdventureAction> actions = null;
        /// <summary>
        /// Inventory text followed by quest text; it is not changed after the constructor, so the
        /// paging indices always refer to the same string.
        /// </summary>
        string text = null;
        /// <summary>
        /// First character of the current page, moved by NextPage.
        /// </summary>
        int textStartIndex = 0;
        /// <summary>
        /// Index of the line break that ends the current page, or text.Length on the last page;
        /// UpdateTextIndices searches forward from one past this value.
        /// </summary>
        int textEndIndex = 0;

        public PirateAdventureGameScreenInventory(PirateAdventureGameScreen _gameScreen)
        {
            gameScreen = _gameScreen;
            // Must be set before GetInventoryText and GetMissionText run, since both read it.
            actions = gameScreen.actions;

            Texture2D parchmentTexture = GameBase.ptr.TextureManager.Get("textures/backgrounds/parchment");
            Entity entity = EntityFactory.CreateSprite("background_overlay", parchmentTexture);
            entity.FadeIn(250);
            // Tints the parchment with the parent screen's overlay colour scaled by its alpha, so
            // this backdrop matches the parent's overlay.
            entity.Color = gameScreen.gameScreenOverlayColor * gameScreen.gameScreenOverlayAlpha;
            entityManager.Add(entity);

            // Inventory comes first; GetMissionText starts with a line break, so the quest section
            // sits below the items after a blank line.
            text = GetInventoryText() + GetMissionText();
            
            // create the entity that displays the inventory text
            entityText = EntityFactory.CreateText("stuff I have", FontType.Text, Temp.Vector2(Resolution.SafeAreaXOffset + 50, Resolution.SafeAreaYOffset + 70), text, Color.Black, Vector2.Zero, TextProperties.DefaultTop);
            entityText.FadeIn(150);
            // Slides the text 50 units to the right of its starting position while it fades in.
            entityText.MoveToTrivial(500.0f, new Vector2(entityText.Position.X + 50, entityText.Position.Y));
            entityManager.Add(entityText);

            // create the inventory button
            SpriteSheet splashSpriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
            Buttons buttonToPress = Buttons.LeftShoulder;
            Keys keyToPress = Keys.I;
            Vector2 pos = new Vector2(Resolution.SafeAreaXOffset, Resolution.SafeAreaYOffset + 30);
            entity = EntityFactory.CreateUIButton("Inventory", splashSpriteSheet, UIHelper.ButtonToTextureName(buttonToPress), pos, "       Back", buttonToPress, keyToPress, new EventHandler(BackToGame), true, Color.Black, FontType.Text, Temp.Vector2(0.0f, -3.0f));
            entity.UiState = UiState.Highlight;
            entity.FadeIn(100);
            entityManager.Add(entity);

            // Paging is only set up when the text reaches LinesPerPage line breaks; otherwise
            // UpdateText is never called and the entity keeps the full text passed to CreateText.
            if (CreateNextPageButton())
            {
                // Needs entityText to exist, because it calls SetText on it. With both indices at
                // 0 this shows the first page: for a text with 20 line breaks, the slice runs from
                // index 0 up to, but not including, the 15th line break.
                UpdateText();

                // create the next page button
                buttonToPress = Buttons.A;
                keyToPress = Keys.A;
                // Placed at half the screen width, 30 units above the bottom of the safe area, and
                // bound to A on both pad and keyboard.
                entity = EntityFactory.CreateUIButton("Next page", splashSpriteSheet, UIHelper.ButtonToTextureName(buttonToPress), new Vector2(Resolution.WidthHalf, Resolution.Height - Resolution.SafeAreaYOffset - 30), "       Next page", buttonToPress, keyToPress, new EventHandler(NextPage), true, Color.Black, FontType.Text, Temp.Vector2(0.0f, -3.0f));
                entity.UiState = UiState.Highlight;
                entity.FadeIn(100);
                entityManager.Add(entity);
            }
        }

        /// <summary>
        /// Counts which of the four mortis flower flags are present, giving 0 to 4; each flag is
        /// checked once with Contains, so a flag listed twice still counts once.
        /// </summary>
        int NumMortisFlowers()
        {
            int count = 0;
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower1)) count++;
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower2)) count++;
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower3)) count++;
            if (actions.Contains(PirateAdventureAction.FoundMortisFlower4)) count++;
            return count;
        }
        
        /// <summary>
        /// The main quest always adds exactly one line. If the governess mission has not started,
        /// it points to the mansion. Once it has, it points to the shipyard until HaveAShip is
        /// true, and then to the mirror pieces. Side quests follow in a fixed order, one line each,
        /// and each line ends in a line break that the paging counts.
        /// </summary>
        string GetMissionText()
        {
            string missionText = string.Empty;

            if (actions.Contains(PirateAdventureAction.PortCrownGovernessMissionInProgress) == false)
            {
                missionText += "- Speak to someone at the mansion overlooking Port Crown\n";
            }
            else
            {
                if (gameScreen.HaveAShip() == false)
                {
                    missionText += "- Buy a ship and crew at the shipyard in Port Crown\n";
                }
                else
                {
                    missionText += "- Bring the 7 pieces of the magical mirror to the governess in Port Crown\n";
                }
            }

            if (actions.Contains(PirateAdventureAction.PortCrownPocketWatchMissionInProgress))
            {
                missionText += "- An officer at Port Crown harbor had a timepiece stolen from the forest\n";
            }

            if (actions.Contains(PirateAdventureAction.PortCrownChampagneMissionInProgress))
            {
                missionText += "- The governor of Port Crown will reward you for returning his champagne\n";
            }

            if (actions.Contains(PirateAdventureAction.PortScummBottleOfWineMissionInProgress))
            {
                missionText += "- A Captain in the tavern in Port Scumm will reward you for bringing him fine wine\n";
            }

            if (actions.Contains(PirateAdventureAction.MonsterIslandGivePearlToMermaidMissionInProgress))
            {
                missionText += "- A mermaid in Monster Island wants a treasure of the deep\n";
            }

            if (actions.Contains(PirateAdventureAction.PortScummMuggedMissionInProgress))
            {
                missionText += "- A sailor tells you to meet a friend in the harbor of Port Scumm to earn some money\n";
            }
            
            if (actions.Contains(PirateAdventureAction.PortCrownLovesickSailorMissionInProgress))
            {
                missionText += "- A sailor in Port Crown has asked you to deliver a lock of hair to an Amazonian girl\n";
            }

            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionInProgress))
            {
                missionText += "- You must offer an appropriate gift to gain entry to the Isle of the Amazonians\n";
            }

            if (actions.Contains(PirateAdventureAction.PortSpiceCreateVoodooCharmMissionInProgress))
            {
                missionText += "- A herbalist in Port Spice will make voodoo charms if you can find 4 mortis flowers\n";
            }

            if (actions.Contains(PirateAdventureAction.PortSpiceFindVampireFangMissionInProgress))
            {
                missionText += "- An alchemist in the black market in Port Spice wants a vampire fang\n";
            }
            
            // Shown whenever the visited flag is present; the player's current ship class is not
            // checked here.
            if (actions.Contains(PirateAdventureAction.MonsterIslandVisitedBefore))
            {
                missionText += "- You need a frigate class ship or larger to visit monster island\n";
            }

            if (actions.Contains(PirateAdventureAction.PortCrownLostMapOfFortMissionInProgress))
            {
                missionText += "- An officer at the fort in Port Crown wants you to find a map of the fort\n";
            }

            if (actions.Contains(PirateAdventureAction.PortSpiceLostMapOfFortMissionInProgress))
            {
                missionText += "- A mysterious spy in Port Spice wants you to find a map of the fort at Port Crown\n";
            }

            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress))
            {
                missionText += "- You need five numbers to open the Amazonian temple statue\n";
            }

            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionInProgress))
            {
                missionText += "- An Amazonian girl wants you to fetch her a Spanish helmet\n";
            }
            
            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon2MissionInProgress))
            {
                missionText += "- An Amazonian girl wants you to fetch her a pair of shoes\n";
            }

            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon3MissionInProgress))
            {
                missionText += "- An Amazonian girl wants you to fetch her a new handbag\n";
            }

            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon4MissionInProgress))
            {
                missionText += "- An Amazonian girl wants you to fetch her an expensive bracelet\n";
            }

            if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon5MissionInProgress))
            {
                missionText += "- An Amazonian girl wants you to fetch her a means of brushing her lustrous hair\n";
            }

            if (actions.Contains(PirateAdventureAction.PortSpiceFreeNunMissionInProgress))
            {
                missionText += "- A pretty nun in Port Spice wants you to fetch her a fabled silver chalice\n";
            }

            if (missionText == string.Empty)
            {
                return "\nYou have no quests";
            }

            // The leading line break, added after the inventory's final line break, leaves one
            // blank line before this header.
            return "\nYou have the following quests ...\n\n" + missionText;
        }

        /// <summary>
        /// Lists owned items in a fixed order, one "- " line each ending in a line break, so every
        /// item adds one line to the paging count.
        /// </summary>
        string GetInventoryText()
        {
            string itemText = string.Empty;
            
            // ship, crew, gold
            if (gameScreen.HaveAShip())
            {
                // playerStats index 2 is cast to the ship type enum and printed by its name, index
                // 1 is printed as the crew count and index 0 as gold.
                itemText += "- A " + ((PirateAdventureShipType)gameScreen.playerStats[2]).ToString() + " class ship, " + gameScreen.playerStats[1] + " crew and " + gameScreen.playerStats[0].ToString() + " gold.\n";
            }
            
            // pocket watch
            if (actions.Contains(PirateAdventureAction.FoundPocketWatch))
            {
                itemText += "- An expensive pocket watch\n";
            }

            // diving suit
            if (actions.Contains(PirateAdventureAction.FoundDivingSuit))
            {
                itemText += "- A diving suit. Way ahead of its time!\n";
            }

            // lockpick
            if (actions.Contains(PirateAdventureAction.FoundLockpick))
            {
                itemText += "- An acme lockpick. The \"master of lockpicks\".\n";
            }

            // spade
            if (actions.Contains(PirateAdventureAction.FoundSpade))
            {
                itemText += "- A rusty spade. Used for, you know, digging\n";
            }

            // crowbar
            if (actions.Contains(PirateAdventureAction.FoundCrowbar))
            {
                itemText += "- An Iron crowbar, primary melee weapon in many a better game\n";
            }

            // pearl
            if (actions.Contains(PirateAdventureAction.FoundGiantPearl))
            {
                itemText += "- A giant glittering pearl, as big as a bowling ball\n";
            }

            // bananas
            if (actions.Contains(PirateAdventureAction.FoundBananas))
            {
                itemText += "- A bunch of nutritious bananas\n";
            }

            // axe
            if (actions.Contains(PirateAdventureAction.FoundAxe))
            {
                itemText += "- An ax. Used for, you know, chopping\n";
            }

            // gunpowder
            if (actions.Contains(PirateAdventureAction.FoundGunpowderBarrel))
            {
                itemText += "- A barrel of gunpowder. For blowing things up. Yes!\n";
            }

            // pirate bay
            if (actions.Contains(PirateAdventureAction.FoundPirateBayChestKey))
            {
                itemText += "- An rusting iron key\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundLantern))
            {
                itemText += "- A lantern, used for illuminating dark places\n";
            }
            // The note's wording depends on whether PirateBayDiscovered is also present: a
            // readable map location if it is, mirrored handwriting if not.
            if (actions.Contains(PirateAdventureAction.FoundNoteForPirateBay))
            {
                if (actions.Contains(PirateAdventureAction.PirateBayDiscovered))
                {
                    itemText += "- A note containing handwriting. It shows the map location of a hidden bay\n";
                }
                else
                {
                    itemText += "- A note containing handwriting. You can't read it as it seems to be written in reverse\n";
                }
            }

            // bottle of wine
            if (actions.Contains(PirateAdventureAction.FoundBottleOfWine))
            {
                itemText += "- A bottle of fine wine. It has a fruity aroma with just a hint of cinnamon\n";
            }

            // perfume
            if (actions.Contains(PirateAdventureAction.FoundPerfume))
            {
                itemText += "- A bottle of expensive perfume\n";
            }

            // silly hat
            if (actions.Contains(PirateAdventureAction.FoundWomansHat))
            {
                itemText += "- A hat for a lady. Frankly, it looks ridiculous\n";
            }
            
            // champagne
            if (actions.Contains(PirateAdventureAction.FoundBottleOfChampagne))
            {
                itemText += "- A bottle of expensive champagne. Much too good for the likes of you!\n";
            }
            
            // map through quicksand
            if (actions.Contains(PirateAdventureAction.FoundMapThroughQuicksand))
            {
                itemText += "- A map showing a route through the quicksand at Cannibal Island\n";
            }
            
            // pendant
            if (actions.Contains(PirateAdventureAction.FoundPendantLockOfHair))
            {
                itemText += "- A small pendant containing a lock of hair. Tragically it is ginger\n";
            }
            
            // dress of many colours
            if (actions.Contains(PirateAdventureAction.FoundDressOfManyColours))
            {
                itemText += "- A glorious dress of many colors. Unfortunately it's not in your size\n";
            }

            // mortis flowers
            int numMortisFlowers = NumMortisFlowers();
            // All four flowers share one line with a count: 1 gives "A single mortis flower", 3
            // gives "- 3 mortis flowers", and 0 adds nothing.
            if (numMortisFlowers != 0)
            {
                if (1 == numMortisFlowers)
                {
                    itemText += "- A single mortis flower\n";
                }
                else
                {
                    itemText += "- " + numMortisFlowers.ToString() + " mortis flowers\n";
                }
            }

            // vampire fang
            if (actions.Contains(PirateAdventureAction.FoundVampireFang))
            {
                itemText += "- A vampire fang\n";
            }

            // castaway island
            if (actions.Contains(PirateAdventureAction.FoundTreasureMapCastawayIsland))
            {
                itemText += "- A note which reads : \"from oasis go north, north, north, east\"\n";
            }
            
            // skull island
            if (actions.Contains(PirateAdventureAction.FoundSkullIslandTowerKey))
            {
                itemText += "- A strange black key\n";
            }

            // stakes
            if (actions.Contains(PirateAdventureAction.FoundStakes))
            {
                itemText += "- A box of wooden stakes\n";
            }
            
            // voodoo charms
            if (actions.Contains(PirateAdventureAction.FoundVoodooCharms))
            {
                itemText += "- A box of voodoo charms, useful for warding off evil spirits\n";
            }
            
            // port crown map
            if (actions.Contains(PirateAdventureAction.FoundMapOfPortCrownFort))
            {
                itemText += "- A map of the fort at Port Crown. If it fell into the wrong hands ...\n";
            }
            
            // silver chalice
            if (actions.Contains(PirateAdventureAction.FoundSilverChalice))
            {
                itemText += "- A silver chalice, worth its weight in ... silver.\n";
            }
            
            // spanish soldier helmet
            if (actions.Contains(PirateAdventureAction.FoundConquistadorsHelmet))
            {
                itemText += "- An old fashioned Spanish conquistador helmet. The Spaniards had big heads!\n";
            }
            
            // fine shoes
            if (actions.Contains(PirateAdventureAction.FoundFineShoes))
            {
                itemText += "- A pair of red shoes fit for a lady. Unfortunately they are not in your size.\n";
            }
            
            // snakeskin bag
            if (actions.Contains(PirateAdventureAction.FoundSnakeskinBag))
            {
                itemText += "- A lovely snakeskin bag. You fear it may not be genuine ...\n";
            }
            
            // gold bracelet
            if (actions.Contains(PirateAdventureAction.FoundGoldenBracelet))
            {
                itemText += "- A golden bracelet, fit for a lady\n";
            }
            
            // silver hairbrush
            if (actions.Contains(PirateAdventureAction.FoundSilverHairbrush))
            {
                itemText += "- A silver hairbush, for combing the lustrous hair of a lady\n";
            }

            // amazon island combination
            if (actions.Contains(PirateAdventureAction.FoundAmazonIslandCombination1))
            {
                itemText += "- A note showing you the first part of the safe combination on the Amazonian temple\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundAmazonIslandCombination2))
            {
                itemText += "- A note showing you the second part of the safe combination on the Amazonian temple\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundAmazonIslandCombination3))
            {
                itemText += "- A note showing you the third part of the safe combination on the Amazonian temple\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundAmazonIslandCombination4))
            {
                itemText += "- A note showing you the fourth part of the safe combination on the Amazonian temple\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundAmazonIslandCombination5))
            {
                itemText += "- A note showing you the fifth part of the safe combination on the Amazonian temple\n";
            }

            // mirror pieces
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceShipwreckReef))
            {
                itemText += "- A piece of the magical mirror you found at Shipwreck Reef\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceCannibalIsland))
            {
                itemText += "- A piece of the magical mirror you found at Cannibal Island\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceIsleOfTheAmazonians))
            {
                itemText += "- A piece of the magical mirror you found at the Isle of the Amazonians\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceCastawayIsland))
            {
                itemText += "- A piece of the magical mirror you found at Castaway Island\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundMirrorPiecePortSpice))
            {
                itemText += "- A piece of the magical mirror you found at Port Spice\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceMonsterIsland))
            {
                itemText += "- A piece of the magical mirror you found at Monster Island\n";
            }
            if (actions.Contains(PirateAdventureAction.FoundMirrorPieceGhostShip))
            {
                itemText += "- A piece of the magical mirror you found at the Ghost Ship\n";
            }

            // An empty list still returns the header plus "Nothing." and two line breaks, so the
            // quest section still follows after a blank line.
            if (itemText == string.Empty)
            {
                return "You have the following ...\n\nNothing.\n\n";
            }
            
            return "You have the following ...\n\n" + itemText;
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Removes this popup from the game's screen list; both the Back button and the B button
        /// lead here.
        /// </summary>
        void BackToGame(object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
        }

        /// <summary>
        /// Starts the next page one character past the line break that ended this one. For example,
        /// if the page ended at index 300, the next starts at 301. On the last page textEndIndex is
        /// text.Length, so the start becomes Length + 1. That hits the wrap branch, which sets
        /// start 0 and end 1, so UpdateTextIndices searches from index 2 and rebuilds the first
        /// page.
        /// </summary>
        void NextPage(object sender, EventArgs e)
        {
            textStartIndex = textEndIndex + 1;
            if (textStartIndex >= text.Length)
            {
                textStartIndex = 0;
                textEndIndex = 1;
            }
            UpdateText();
        }

        /// <summary>
        /// Counts line breaks starting at index 1 and stops as soon as LinesPerPage are found. It
        /// returns false if IndexOf reports -1 first, so a text with exactly 15 line breaks returns
        /// true.
        /// </summary>
        bool CreateNextPageButton()
        {
            int numLines = 0;
            int index = 0;
            do
            {
                index = text.IndexOf('\n', index + 1);
                if (-1 == index)
                {
                    return false;
                }
                ++numLines;
            }
            while(numLines < LinesPerPage);

            return true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            entityManager.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            entityManager.Draw(spriteBatch);
        }

        /// <summary>
        /// Each pass moves textEndIndex to the next line break after it. Starting from the previous
        /// page's end, 15 passes land on the 15th line break of the new page, counting a blank line
        /// at the page start as one line. If the search runs out, the end is clamped to text.Length
        /// and the loop stops, giving a shorter last page.
        /// </summary>
        void UpdateTextIndices()
        {
            for (int i = 0; i < LinesPerPage; ++i)
            {
                textEndIndex = text.IndexOf('\n', textEndIndex + 1);
                if (-1 == textEndIndex)
                {
                    textEndIndex = text.Length;
                    break;
                }
            }
        }

        void UpdateText()
        {
            UpdateTextIndices();
            // The length is end minus start, so the line break that ends the page is left out of
            // the slice; on the last page the end is text.Length and the slice runs to the end of
            // the text.
            entityText.SetText(text.Substring(textStartIndex, (textEndIndex - textStartIndex)));
        }

        /// <summary>
        /// B closes the popup before the entity manager sees the input; the entity manager's result
        /// is returned as this screen's result.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            // back to game
            if (input.IsNewButtonPress(Buttons.B))
                BackToGame(this, EventArgs.Empty);

            return entityManager.HandleInput(input);
        }

        public override ScreenType Type()
        {
            // Reports this popup to the screen system as a cutscene-type screen.
            return ScreenType.Cutscene;
        }

        public override bool IsPopup()
        {
            // Marks this screen as a popup for the screen system.
            return true;
        }
    }
}
