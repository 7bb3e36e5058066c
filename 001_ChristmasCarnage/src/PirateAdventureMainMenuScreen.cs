/*
 * Runs the title screen. It first shows a background and a Start prompt, and once a pad presses
 * Start that pad becomes the active player and the main menu is built. The single menu field is
 * rebuilt to switch between the main list and the options list, while three entity managers hold
 * the background, the credits and the Start prompt. Menu handlers push the game screen (plus two
 * scrolling text screens for a new game), open the purchase screen, or begin a save read whose
 * done flag Update polls each frame. Update also starts title music when none is current and
 * rebuilds the main menu when purchase availability changes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    class PirateAdventureMainMenuScreen : GameScreen
    {
        UIMenu menu;
        SpriteSheet spriteSheet;
        PirateAdventureStorage storage;
        /// <summary>
        /// Set when the main menu was built with an enabled Purchase entry; UpdatePurchase rebuilds
        /// the menu once buying is no longer possible.
        /// </summary>
        bool canPurchase;
        /// <summary>
        /// Set when a trial player cannot buy, so Purchase was added disabled; cleared and the menu
        /// rebuilt once buying becomes possible.
        /// </summary>
        bool isInTrialCannotPurchase;
        FontType font = FontType.Ui;
        /// <summary>
        /// Fade time passed to every menu entry this screen adds.
        /// </summary>
        const int backgroundFadeTime = 1000;
        EntityManager entityManager;
        /// <summary>
        /// Holds the credits text and its Ok button; cleared before the main or options menu is
        /// rebuilt so the credits disappear.
        /// </summary>
        EntityManager entityManagerCredits;
        /// <summary>
        /// Holds the Start prompt. While it has any entities, HandleInput waits only for Start and
        /// OnEnter skips building the menu.
        /// </summary>
        EntityManager entityManagerStart;
        /// <summary>
        /// Distance left of screen centre where the credits text ends its slide.
        /// </summary>
        const int widthOffset = 200;
        /// <summary>
        /// Options entries kept so the toggle handlers can rewrite their labels in place instead of
        /// rebuilding the menu.
        /// </summary>
        Entity entitySoundEffects;
        Entity entityMusic;
        Entity entityDifficulty;

        /// <summary>
        /// Chosen in the options menu and handed to each new game.
        /// </summary>
        public PirateAdventureDifficulty difficulty = PirateAdventureDifficulty.Normal;

        public PirateAdventureMainMenuScreen()
        {
            entityManager = new EntityManager();
            entityManagerCredits = new EntityManager();
            entityManagerStart = new EntityManager();

            spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

            GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);

            {
                Entity entity = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get("textures/backgrounds/main_menu"));

                entityManager.Add(entity);
            }

            {
                Vector2 pos = Temp.Vector2(Resolution.WidthHalf - 100, Resolution.SafeAreaYOffset + 270);

                Entity entity = EntityFactory.CreateSprite("ui_start", spriteSheet, UIHelper.ButtonToTextureName(Buttons.Start), pos);
                entity.FadeIn(250);

                entityManagerStart.Add(entity);

                // The label sits 35 right of and 4 above the button icon, so it reads beside the
                // Start image.
                entity = EntityFactory.CreateText("text", FontType.Ui, new Vector2(pos.X + 35, pos.Y - 4), "Start", Color.Black);
                entityManagerStart.Add(entity);
            }
        }

        void InitMainMenu()
        {
            // Each call creates a fresh menu object that replaces whatever menu the field held.
            menu = new UIMenu(true, TextProperties.AlignCentre, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 230));
            Texture2D texture = GameBase.ptr.TextureManager.Get("textures/ui/menu_bar");
            menu.Add("New game", new EventHandler(newPlayMenuEntrySelected), texture, font, backgroundFadeTime);
            
            // At most one of these three entries is added. A buyable game gets Purchase, and a
            // trial that cannot be bought gets a disabled Purchase. Otherwise Continue game
            // appears when storage can save and the save file exists.
            if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                canPurchase = true;
                menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), texture, font, backgroundFadeTime);
            }
            else if (Purchase.IsTrialMode())
            {
                isInTrialCannotPurchase = true;
                // menu.Add returns the entry's entity, so its UI state can be set to Disabled
                // after adding.
                Entity entity = menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), texture, font, backgroundFadeTime);
                entity.UiState = UiState.Disabled;
            }
            else if (GameBase.ptr.Storage.CanSave() && GameBase.ptr.Storage.FileExists(GameBase.ptr.storageContainerName()))
            {
                menu.Add("Continue game", new EventHandler(LoadGameMenuEntrySelected), texture, font, backgroundFadeTime);
            }

            menu.Add("Options", new EventHandler(OptionsMenuEntrySelected), texture, font, backgroundFadeTime);
            menu.Add("Credits", new EventHandler(CreditsMenuEntrySelected), texture, font, backgroundFadeTime);
            menu.Add("Exit", new EventHandler(ExitMenuEntrySelected), texture, font, backgroundFadeTime);

            menu.Initialise();
        }

        void InitOptionsMenu()
        {
            menu = new UIMenu(true, TextProperties.AlignCentre, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 230));

            Texture2D texture = GameBase.ptr.TextureManager.Get("textures/ui/menu_bar");
            
            // Labels are built from the current audio and difficulty state. The returned entities
            // are kept for later relabelling.
            entitySoundEffects = menu.Add(GetSoundEffectsString(), new EventHandler(entitySoundEffectsSelected), texture, font, backgroundFadeTime);
            entityMusic = menu.Add(GetMusicString(), new EventHandler(entityMusicSelected), texture, font, backgroundFadeTime);
            entityDifficulty = menu.Add(GetDifficultyString(), new EventHandler(difficultySelected), texture, font, backgroundFadeTime);

            // Back reuses OnInitMainMenu, which also drops any credits before rebuilding the main
            // list.
            menu.Add("Back", new EventHandler(OnInitMainMenu), texture, font, backgroundFadeTime);

            menu.Initialise();
        }

        void InitCredits()
        {
            // Empties the menu entries so only the credits Ok button stays interactive. The menu
            // object stays non-null, so Update, Draw and HandleInput still call into it.
            menu.Clear();
            int offset = Resolution.WidthHalf - 250;
            Color color = Color.Black;
            FontType credits = FontType.Ui;
            Entity entity = EntityFactory.CreateText("Credits", credits, Temp.Vector2(offset, 275), "(c) MelveDor 2012\nCoding : Sam Taylor\nEasyStorage by Chris Morgan\nMusic : Pat Rivers (music-site.example)\nAudio FX : freesfx.co.uk\nFont : Designosaur (archystudio.com)\nXNA Button Pack : Lee Parker (buttons.example)\nPlaying cards : ironstarmedia.co.uk", color);
            entity.FadeIn(150);
            // The text fades in while sliding from 250 to 200 left of centre (widthOffset).
            entity.MoveToTrivial(500, Temp.Vector2(Resolution.WidthHalf - widthOffset, 275));
            entityManagerCredits.Add(entity);

            {
                // The Ok button answers gamepad A and keyboard A and returns to the main menu
                // through OnInitMainMenu. It starts highlighted.
                entity = EntityFactory.CreateUIButton("ui_back", spriteSheet, UIHelper.ButtonToTextureName(Buttons.A), Temp.Vector2(Resolution.WidthHalf, Resolution.Height - Resolution.SafeAreaYOffset - 100), "       Ok", Buttons.A, Keys.A, new EventHandler(OnInitMainMenu), false, Color.Black, credits);
                entity.UiState = UiState.Highlighted;
                entityManagerCredits.Add(entity);
            }
        }

        
        /// <summary>
        /// Shared by Back and the credits Ok button: it clears the credits entities, then builds a
        /// new main menu.
        /// </summary>
        public void OnInitMainMenu(object sender, EventArgs args)
        {
            entityManagerCredits.Clear();

            InitMainMenu();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        void OptionsMenuEntrySelected(object sender, EventArgs e)
        {
            entityManagerCredits.Clear();

            InitOptionsMenu();
        }


        void newPlayMenuEntrySelected(object sender, EventArgs e)
        {
            // Screens are added in the order game, cell-key passage, opening story. The story text
            // is added last, after the game screen and the cell-key passage.
            GameBase.ptr.AddScreen(new PirateAdventureGameScreen(false, difficulty));

            {
                string text = "The man hands you the key to your cell.\n\n\"Wait an hour until I am gone ... then escape this jail and head for the mansion at the top of the hill. To get in you must use the password : \"Mission Certain Death\". Luck be with you, my foul smelling friend ...\"\n\nYou can hardly believe your luck. As requested you wait until time has passed and only then do you make your escape ...";
                GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "scrolling_screen"));
            }

            {
                string text = "It is the 17th century, the golden age of piracy in the Caribbean.\n\nThough not so golden for you, as you languish in jail at Port Crown, your meeting with the hangman's noose only hours away. After a squabble with a rival pirate, \"Blondbeard\", you fell foul of the law. And the law won.\n\nHowever with death staring you in the face, and the hour of reckoning upon you, an unexpected visitor appears at your cell door.\n\nThe visitor is a hooded man, whose face you can't see. \"I have some news for you\", he says, \"A client of mine wishes to hire your talents for a ... little errand. In return you will be granted your freedom.\"\n\nWith little choice you accept the request.";
                GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "scrolling_screen"));
            }
        }

        void PurchaseMenuEntrySelected(object sender, EventArgs e)
        {
            Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());
        }

        void LoadGameMenuEntrySelected(object sender, EventArgs e)
        {
            // storage doubles as a pending flag. Further Continue presses do nothing until
            // UpdateStorage sees storage.done, starts the loaded game and clears it.
            if (storage == null)
            {
                storage = new PirateAdventureStorage();
                GameBase.ptr.Storage.Read(storage, GameBase.ptr.storageContainerName());
            }
        }

        void CreditsMenuEntrySelected(object sender, EventArgs e)
        {
            InitCredits();
        }


        void ExitMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.Exit();
        }

        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            GameBase.ptr.Exit();
        }

        void UpdateMusic()
        {
            // Checked every frame, so the title track restarts whenever no music is current.
            if (GameBase.ptr.AudioManager.CurrentMusic == string.Empty)
            {
                GameBase.ptr.AudioManager.PlayMusic("Our Story Begins");
            }
        }

        void UpdateStorage()
        {
            // Clearing storage after pushing the screen stops the loaded game from being added
            // again next frame and lets Continue start a new read.
            if (storage != null && storage.done)
            {
                GameBase.ptr.AddScreen(new PirateAdventureGameScreen(storage));
                storage = null;
            }
        }

        void UpdatePurchase()
        {

            // For example, after a purchase CanPlayerBuyGame turns false, so the menu is rebuilt.
            // Purchase then drops out and Continue game may appear.
            if (canPurchase && Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()) == false )
            {
                canPurchase = false;

                menu.Clear();
                menu = null;
                InitMainMenu();
            }

            // A trial player who could not buy now can, so the menu is rebuilt with an enabled
            // Purchase entry.
            if (isInTrialCannotPurchase && Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()) == true)
            {
                isInTrialCannotPurchase = false;

                menu.Clear();
                menu = null;
                InitMainMenu();
            }
        }

        string GetSoundEffectsString()
        {
            // The label names the action that selecting will perform: "Turn off" while the sound
            // is enabled, "Turn on" while it is disabled.
            return "Sound Effects: " + (GameBase.ptr.AudioManager.SoundEffectsEnabled ? "Turn off" : "Turn on");
        }

        string GetMusicString()
        {
            return "Music: " + (GameBase.ptr.AudioManager.MusicEnabled ? "Turn off" : "Turn on");
        }

        string GetDifficultyString()
        {
            return "Difficulty: " + difficulty.ToString();
        }

        void entitySoundEffectsSelected(object sender, EventArgs e)
        {
            GameBase.ptr.AudioManager.SoundEffectsEnabled = !GameBase.ptr.AudioManager.SoundEffectsEnabled;

            entitySoundEffects.SetText(GetSoundEffectsString());
        }

        void entityMusicSelected(object sender, EventArgs e)
        {
            GameBase.ptr.AudioManager.MusicEnabled = !GameBase.ptr.AudioManager.MusicEnabled;

            entityMusic.SetText(GetMusicString());
        }

        void difficultySelected(object sender, EventArgs e)
        {
            // Cycles Easy to Normal, Normal to Hard and Hard back to Easy; any other value leaves
            // difficulty unchanged.
            switch (difficulty)
            {
                case PirateAdventureDifficulty.Easy:
                    difficulty = PirateAdventureDifficulty.Normal;
                    break;
                case PirateAdventureDifficulty.Normal:
                    difficulty = PirateAdventureDifficulty.Hard;
                    break;
                case PirateAdventureDifficulty.Hard:
                    difficulty = PirateAdventureDifficulty.Easy;
                    break;
            }

            entityDifficulty.SetText(GetDifficultyString());
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);


            // menu is null until Start has been pressed.
            if (menu != null)
                menu.Update(gameTime);

            entityManager.Update(gameTime);
            entityManagerCredits.Update(gameTime);
            entityManagerStart.Update(gameTime);

            // These per-frame polls run after all three managers have updated.
            UpdateMusic();
            UpdateStorage();
            UpdatePurchase();
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Ends the batch the caller has open and reopens it with the resolution's
            // transformation matrix, so this screen's art is drawn through that scaling.
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone, null, GameBase.ptr.Resolution.getTransformationMatrix());

            // Draw order puts the background first, then credits, then the Start prompt, and
            // finally the menu on top.
            entityManager.Draw(spriteBatch);
            entityManagerCredits.Draw(spriteBatch);
            entityManagerStart.Draw(spriteBatch);

            if (menu != null)
                menu.Draw(spriteBatch);
        }


        public override bool HandleInput(InputState input)
        {

            // While the Start prompt exists, no other handler runs: only a new Start press is
            // acted on.
            if (entityManagerStart.Count > 0)
            {
                PlayerIndex playerIndex;
                // The null player index accepts Start from any controller. The pressing pad
                // becomes the active player that the purchase checks later use.
                if (input.IsNewButtonPress(Buttons.Start, null, out playerIndex))
                {
                    input.SetActivePlayerIndex(playerIndex);

                    entityManagerStart.Clear();

                    InitMainMenu();

                    return true;
                }
                return false;
            }

            if (base.HandleInput(input))
                return true;

            // The credits Ok button gets input before the menu.
            if (entityManagerCredits.HandleInput(input))
                return true;

            if (menu == null)
                return false;

            return menu.HandleInput(input);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            GameBase.ptr.BloomManager.Active = false;
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);

            // Once the Start prompt is gone, re-entering this screen rebuilds the main menu so
            // that Continue and Purchase reflect the current save and purchase state.
            if(entityManagerStart.Count == 0 )
            {
                if (menu != null)
                    menu.Clear();
                menu = null;
                InitMainMenu();
            }
        }

        public override _Core.ScreenType Type()
        {
            return ScreenType.Base;
        }
    }
}
