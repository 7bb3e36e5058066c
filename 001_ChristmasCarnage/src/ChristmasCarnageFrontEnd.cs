/*
 * Runs the snowy title screen: first a press-Start prompt, then a main menu that opens the lobby,
 * the purchase screen, instructions, audio options or credits. Each visual group lives in its own
 * EntityManager, so one group (the start prompt, the credits, the trial notice) can be cleared
 * without touching the others. The menu is built only after Start is pressed. It is rebuilt when
 * saved data finishes loading, when purchase availability changes and when the screen is entered
 * again. Every frame, Update polls storage, purchase state, music, a randomly timed voice line and
 * the recycling snowfall.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    class ChristmasCarnageFrontEnd : GameScreen
    {
        /// <summary>
        /// Fade value passed to every entry of both the main menu and the options menu.
        /// </summary>
        const int menuFadeTime = 100;
        FontType font = FontType.FONT_MISC;
        EntityManager entityManager = new EntityManager();
        EntityManager entityManagerCredits = new EntityManager();
        EntityManager entityManagerStart = new EntityManager();
        EntityManager entityManagerSnow = new EntityManager();
        EntityManager entityManagerTitle = new EntityManager();
        EntityManager entityManagerSimulateTrialMode = new EntityManager();
        /// <summary>
        /// Null until Start is pressed. InitMenu and InitOptionsMenu each swap in a new UIMenu,
        /// while InitCredits empties the current one in place.
        /// </summary>
        UIMenu menu = null;
        /// <summary>
        /// The pending save read. OnEnter replaces this instance with a fresh one being filled, and
        /// UpdateStorage sets it to null once done is set, which is how later frames know the
        /// result was already used.
        /// </summary>
        ChristmasCarnageStorage storage = new ChristmasCarnageStorage();
        SpriteSheet spriteSheet;
        /// <summary>
        /// canPurchase and isInTrialCannotPurchase are set by InitMenu; UpdatePurchase watches both
        /// for a change that needs the menu rebuilt.
        /// </summary>
        bool canPurchase;
        bool isInTrialCannotPurchase;
        bool playChristmasVO = true;
        /// <summary>
        /// Fires at random intervals between the bounds 7000 and 40000 (1e3 scaled) to trigger a
        /// front-end voice line.
        /// </summary>
        TimerRandom updateVoiceTime = new TimerRandom((int)1e3 * 7, (int)1e3 * 40);
        /// <summary>
        /// These option entries are kept so that their labels can be rewritten after a toggle.
        /// </summary>
        Entity entitySoundEffects;
        Entity entityMusic;
        Entity entityVoice;
        /// <summary>
        /// Comes from save data and is handed to the lobby; it stays false if New game is chosen
        /// before the read completes.
        /// </summary>
        bool unlockedArena = false;
        bool loadedStorage = false;

        const int widthOffset = 200;
        /// <summary>
        /// Target number of flakes on screen; widthOffset serves as the upper bound of the random
        /// first argument to MoveToTrivial for each flake.
        /// </summary>
        const int numSnowEntities = 100;

        #region init

        /// <summary>
        /// Builds everything visible before Start is pressed: the background, the fading title, the
        /// Start prompt, the snow and the Christmas message. No menu is created here.
        /// </summary>
        public ChristmasCarnageFrontEnd()
        {
            GameBase.ptr.AudioManager.MusicVolume = 0.75f;
            GameBase.ptr.AudioManager.SoundVolume = 1f;

            spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

            //background
            Entity entity = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get("textures/backgrounds/background_snowflakes"));
            entityManager.Add(entity);

            //title
            entity = EntityFactory.CreateSprite("background title", GameBase.ptr.TextureManager.Get("textures/backgrounds/main_menu_title"));
            entity.FadeIn(250);
            entityManagerTitle.Add(entity);


            // The Start icon sits 80 left of centre and its label 35 further right and 4 higher;
            // if WidthHalf were 640, the icon would be at x 560 and the text at x 595.
            Vector2 posText = Temp.Vector2(Resolution.WidthHalf - 80, Resolution.SafeAreaYOffset + 290);
            entity = EntityFactory.CreateSprite("ui_start", spriteSheet, UIHelper.ButtonToTextureName(Buttons.Start), posText);
            entity.FadeIn(250);
            entityManagerStart.Add(entity);

            entity = EntityFactory.CreateText("text", FontType.FONT_MISC, new Vector2(posText.X + 35, posText.Y - 4), "Start", Color.Black, Vector2.Zero, TextProperties.ALIGN_LEFT);
            entityManagerStart.Add(entity);

            InitSnow();
            InitDaysUntilXmas();

            // Shown only in simulated trial mode; UpdatePurchase clears it once purchase
            // availability changes.
            if (GameSettings.simulatedTrialMode)
            {
                entityManagerSimulateTrialMode.Add(
                    EntityFactory.CreateText(
                        "trial_text",
                        FontType.FONT_MISC,
                        new Vector2(Resolution.Width / 2, Resolution.Height - 60),
                        "Simulated trial mode (hold \"Back\" button whilst game starts)\nThis is a workaround for the trial mode not working with .ccgame files Xbox dashboard update 16 Oct 2012",
                        Color.Black,
                        Vector2.Zero,
                        TextProperties.ALIGN_CENTRE_X
                    )
                );
            }
        }
        /// <summary>
        /// Computes the days from today to 25 December of the current year. For example, 1 November
        /// gives 54, which is below 60, so the message reads "54 days until Christmas!". 1 October
        /// gives 85, so nothing is shown.
        /// </summary>
        private void InitDaysUntilXmas()
        {
            DateTime dtToday = DateTime.Today;
            DateTime dtXmas = new DateTime(DateTime.Today.Year, 12, 25);
            int daysUntilXmas = dtXmas.Subtract(dtToday).Days;
            // From 25 December onward both conditions hold and the greeting replaces the
            // countdown; on 1 January the count is 358 and today is before that year's 25
            // December, so the flag is false.
            playChristmasVO = (daysUntilXmas < 60 || dtToday >= dtXmas);
            string s = string.Empty;
            if (playChristmasVO)
            {
                if (dtToday >= dtXmas)
                {
                    s += "Hope you are enjoying a great Christmas!";
                }
                else
                {
                    s += daysUntilXmas + " days until Christmas!";
                }
            }

            // Outside the Christmas window s stays empty and no entity is added.
            if (s.Length > 0)
            {
                int x = Resolution.WidthHalf - 190;
                Color color = Color.Black;
                FontType font = FontType.FONT_MISC_BIG;
                Entity entity = EntityFactory.CreateText("days until xmas", font, Temp.Vector2(x, 210), s, color);
                entity.FadeIn(150);
                entity.StartBob();
                entityManager.Add(entity);
            }
        }

        private void InitMenu()
        {
            // While the Start prompt is still on screen, no menu is built; HandleInput clears the
            // prompt before calling here.
            if (entityManagerStart.Count > 0)
            {
                return;
            }
            // The old menu's entries are removed before the replacement is created, so two menus
            // never coexist.
            if (menu != null)
            {
                menu.Clear();
                menu = null;
            }
            menu = new UIMenu(true, TextProperties.ALIGN_CENTRE_X, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 210));

            Texture2D textureMenu = GameBase.ptr.TextureManager.Get("textures/ui/menu_bar");

            menu.Add("New game", new EventHandler(newPlayMenuEntrySelected), textureMenu, font, menuFadeTime);

            // A player who can buy gets an enabled Purchase entry. A trial player who cannot buy
            // right now gets a disabled one. The full game adds none.
            if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                canPurchase = true;
                menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), textureMenu, font, menuFadeTime);
            }
            else
            {
                if (Purchase.IsTrialMode())
                {
                    // This flag lets UpdatePurchase rebuild the menu, with Purchase enabled, once
                    // buying becomes possible.
                    isInTrialCannotPurchase = true;
                    Entity entity = menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), textureMenu, font, menuFadeTime);
                    entity.UiState = UiState.UI_DISABLED;
                }
            }

            menu.Add("Instructions", new EventHandler(InstructionsMenuEntrySelected), textureMenu, font, menuFadeTime);
            menu.Add("Options", new EventHandler(OptionsMenuEntrySelected), textureMenu, font, menuFadeTime);
            menu.Add("Credits", new EventHandler(CreditsMenuEntrySelected), textureMenu, font, menuFadeTime);
            menu.Add("Exit", new EventHandler(ExitMenuEntrySelected), textureMenu, font, menuFadeTime);

            // Called after all entries are added.
            menu.Initialise();
        }

        /// <summary>
        /// Swaps the main menu for audio toggles whose labels name the action a press will take;
        /// Back returns through OnInitMenu, and InitMenu then clears this menu.
        /// </summary>
        private void InitOptionsMenu()
        {
            menu = new UIMenu(true, TextProperties.ALIGN_CENTRE_X, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 230));

            Texture2D textureMenu = GameBase.ptr.TextureManager.Get("textures/ui/menu_bar");

            entitySoundEffects = menu.Add(GetSoundEffectsString(), new EventHandler(entitySoundEffectsSelected), textureMenu, font, menuFadeTime);
            entityMusic = menu.Add(GetMusicString(), new EventHandler(entityMusicSelected), textureMenu, font, menuFadeTime);

            // The voice toggle appears only when the audio manager reports voice as available.
            if (GameBase.ptr.AudioManager.VoiceAvailable)
            {
                entityVoice = menu.Add(GetVoiceString(), new EventHandler(entityVoiceSelected), textureMenu, font, menuFadeTime);
            }
            menu.Add("Back", new EventHandler(OnInitMenu), textureMenu, font, menuFadeTime);
            menu.Initialise();
        }

        /// <summary>
        /// Empties the menu in place; it stays non-null, so Update and Draw still visit it. The
        /// credits text and an OK button go into entityManagerCredits, and the button's handler
        /// clears them and rebuilds the main menu.
        /// </summary>
        private void InitCredits()
        {
            // remove menu
            menu.Clear();
            // text credits
            int x = Resolution.WidthHalf - 250;
            Color color = Color.Black;
            FontType font = FontType.FONT_MISC;
            Entity entity = EntityFactory.CreateText("Credits", font,
                Temp.Vector2(x, 300), "(c) MelveDor 2012\nCoding : Alex Sample\nEasyStorage by Jordan Sample\nMusic : Casey Sample (incompetech.com)\nAudio FX : freesfx.co.uk\nBox Art : (c) www.boxart-studio.example", color);
            entity.FadeIn(150);
            entity.MoveToTrivial(500, Temp.Vector2(Resolution.WidthHalf - 250, 300));
            entityManagerCredits.Add(entity);

            // back menu
            entity = EntityFactory.CreateUIButton("ui_back", spriteSheet, UIHelper.ButtonToTextureName(Buttons.A),
                Temp.Vector2(Resolution.WidthHalf, Resolution.Height - Resolution.SafeAreaYOffset - 100),
                "       Ok", Buttons.A, Keys.A, new EventHandler(OnInitMenu), false, color, font);
            entity.UiState = UiState.UI_NORMAL;
            entityManagerCredits.Add(entity);
        }
        #endregion

        #region methods

        /// <summary>
        /// Shared handler for the options Back entry and the credits OK button: it drops any credit
        /// entities, then rebuilds the main menu.
        /// </summary>
        public void OnInitMenu(object sender, EventArgs args)
        {
            entityManagerCredits.Clear();
            InitMenu();
        }
        public override void LoadContent()
        {
            base.LoadContent();
        }

        #endregion

        #region handle input (UI event)

        private void InstructionsMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.AddScreen(new ChristmasCarnageInstructions());
        }

        private void OptionsMenuEntrySelected(object sender, EventArgs e)
        {
            entityManagerCredits.Clear();
            InitOptionsMenu();
        }

        private void newPlayMenuEntrySelected(object sender, EventArgs e)
        {
            // Passes the unlock flag loaded from storage, or false if the read has not finished
            // yet.
            GameBase.ptr.AddScreen(new ChristmasCarnageLobby(unlockedArena));
        }

        private void PurchaseMenuEntrySelected(object sender, EventArgs e)
        {
            Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());
        }

        private void CreditsMenuEntrySelected(object sender, EventArgs e)
        {
            InitCredits();
        }

        private void ExitMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.Exit();
        }

        private void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            GameBase.ptr.Exit();
        }
        #endregion

        #region updates

        /// <summary>
        /// Polled every frame until the read started in OnEnter reports done.
        /// </summary>
        private void UpdateStorage()
        {
            if (storage != null && storage.done)
            {
                // A stored value of 1 means unlocked; any other value leaves the arena locked.
                unlockedArena = storage.unlockedArena == 1;
                // Setting storage to null stops this block from running again until OnEnter starts
                // another read.
                storage = null;
                loadedStorage = true;
                // The menu is rebuilt so it matches the loaded data; if the Start prompt is still
                // showing, InitMenu returns without building anything.
                InitMenu();
            }
        }

        private void UpdateMusic()
        {

            // Starts the front-end track whenever the audio manager reports no current music.
            if (GameBase.ptr.AudioManager.CurrentMusic == string.Empty)
            {
                GameBase.ptr.AudioManager.PlayMusic("We Wish You");
            }
        }

        /// <summary>
        /// Compares the flags recorded by InitMenu with the live purchase check and rebuilds the
        /// menu only when one of them flips.
        /// </summary>
        private void UpdatePurchase()
        {
            bool hasUpdated = false;
            // becomes can't purchase
            if (canPurchase && Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()) == false)
            {
                canPurchase = false;
                hasUpdated = true;
            }

            // becomes can purchase
            if (isInTrialCannotPurchase && Purchase.CanPlayerBuyGame(GameBase.ptr
                .InputState.ActivePlayerIndex()))
            {
                isInTrialCannotPurchase = false;
                hasUpdated = true;
            }

            if (hasUpdated)
            {
                menu.Clear();
                menu = null;
                InitMenu();
                // Once purchase state has changed, the simulated-trial notice is removed.
                entityManagerSimulateTrialMode.Clear();// no longer needed
            }
        }

        /// <summary>
        /// Each label shows the action a press will perform, so "Turn off" appears while the
        /// setting is enabled.
        /// </summary>
        private string GetSoundEffectsString()
        {
            return "Sound Effects: " + (GameBase.ptr.AudioManager.SoundEffectsEnabled ? "Turn off" : "Turn on");
        }

        private string GetMusicString()
        {
            return "Music: " + (GameBase.ptr.AudioManager.MusicEnabled ? "Turn off" : "Turn on");
        }

        private string GetVoiceString()
        {
            return "Voice: " + (GameBase.ptr.AudioManager.VoiceEnabled ? "Turn off" : "Turn on");
        }

        private void entitySoundEffectsSelected(object sender, EventArgs e)
        {
            // Each toggle flips the setting, then rewrites its own entry's label to match the new
            // state.
            GameBase.ptr.AudioManager.SoundEffectsEnabled = !GameBase.ptr.AudioManager.SoundEffectsEnabled;
            entitySoundEffects.SetText(GetSoundEffectsString());
        }
        private void entityMusicSelected(object sender, EventArgs e)
        {
            GameBase.ptr.AudioManager.MusicEnabled = !GameBase.ptr.AudioManager.MusicEnabled;
            entityMusic.SetText(GetMusicString());
        }
        private void entityVoiceSelected(object sender, EventArgs e)
        {
            GameBase.ptr.AudioManager.VoiceEnabled = !GameBase.ptr.AudioManager.VoiceEnabled;
            entityVoice.SetText(GetVoiceString());
        }

        private void UpdateVoice(GameTime gameTime)
        {
            // When the random timer fires, trial mode plays the trial line regardless of date; the
            // full game plays its line only inside the Christmas window.
            if (updateVoiceTime.Update(gameTime))
            {
                if (Purchase.IsTrialMode())
                {
                    GameBase.ptr.AudioManager.PlayVoice("voice_front_end_trial");
                }
                else
                {
                    if (playChristmasVO)
                    {
                        GameBase.ptr.AudioManager.PlayVoice("voice_front_end_full_game");
                    }
                }
            }
        }
        #endregion

        #region update

        /// <summary>
        /// The menu is updated first, then each entity group, then the polling steps for music,
        /// snow, purchases, storage and voice.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (menu != null)
            {
                menu.Update(gameTime);
            }
            entityManager.Update(gameTime);
            entityManagerCredits.Update(gameTime);
            entityManagerStart.Update(gameTime);
            entityManagerSnow.Update(gameTime);
            entityManagerTitle.Update(gameTime);
            UpdateMusic();
            UpdateSnow();
            UpdatePurchase();
            UpdateStorage();
            UpdateVoice(gameTime);
            UpdateSnow();

        }
        #endregion

        #region draw

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Ends the batch the base class began and restarts it with the resolution transform
            // matrix, so all front-end entities are scaled to the current resolution.
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp,
                                   DepthStencilState.Default, RasterizerState.CullNone,
                                   null, GameBase.ptr.Resolution.getTransformationMatrix());

            // Draw order sets layering: background first, then snow, credits, the Start prompt,
            // the title and the trial notice, with the menu drawn last on top.
            entityManager.Draw(spriteBatch);
            entityManagerSnow.Draw(spriteBatch);
            entityManagerCredits.Draw(spriteBatch);
            entityManagerStart.Draw(spriteBatch);
            entityManagerTitle.Draw(spriteBatch);
            entityManagerSimulateTrialMode.Draw(spriteBatch);
            if (menu != null)
            {
                menu.Draw(spriteBatch);
            }
        }
        #endregion

        #region snow

        #region init

        private void InitSnow()
        {
            // Fills the screen with flakes at random positions, up to numSnowEntities.
            while (entityManagerSnow.Count < numSnowEntities)
            {
                AddSnow(Temp.Vector2(GameBase.ptr.Rand.GetInt(Resolution.Width), GameBase.ptr.Rand.GetInt(Resolution.Height)));
            }
        }

        void AddSnow(Vector2 pos)
        {
            // Picks a flake sprite "snow_" plus the index from GetInt(3), then sends it to 10
            // below the bottom edge at half alpha.
            Entity entity = EntityFactory.CreateSprite("snow", spriteSheet, "snow_" + GameBase.ptr.Rand.GetInt(3), pos);
            entity.MoveToTrivial(GameBase.ptr.Rand.GetInt(100, widthOffset), Temp.Vector2(entity.Position.X, Resolution.Height + 10));
            entity.Alpha = 0.5f;
            entityManagerSnow.Add(entity);
        }
        #endregion

        #region update

        private void UpdateSnow()
        {
            foreach (Entity entity in entityManagerSnow)
            {
                // Flakes past the bottom edge are only flagged for deletion here; the manager
                // removes them.
                if (entity.Position.Y > Resolution.Height)
                {
                    entity.State.deleteMe(true);
                }
            }

            // At most one new flake is added per call, entering 10 above the top at a random x.
            if (entityManagerSnow.Count < numSnowEntities)
            {
                AddSnow(Temp.Vector2(GameBase.ptr.Rand.GetInt(Resolution.Width), -10));
            }
        }
        #endregion
        #endregion

        #region handle input (UI events)

        public override bool HandleInput(InputState input)
        {
            //start
            PlayerIndex playerIndex;
            // While the Start prompt is visible, only Start is considered; pressing it records
            // that pad as the active player, removes the prompt and builds the menu.
            if (entityManagerStart.Count > 0)
            {
                if (input.IsNewButtonPress(Buttons.Start, null, out playerIndex))
                {
                    input.SetActivePlayerIndex(playerIndex);
                    entityManagerStart.Clear();
                    InitMenu();
                    return true;
                }
                return false;
            }


            // Input goes to the base screen first, then to the credits OK button, then to the
            // menu; the first that reports handling it consumes the input.
            if (base.HandleInput(input))
            {
                return true;
            }

            if (entityManagerCredits.HandleInput(input))
            {
                return true;
            }

            if (menu != null)
            {
                return menu.HandleInput(input);
            }

            return false;
        }
        #endregion

        #region on enter / exit

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Each entry starts a new save read, turns bloom off and sets the background colour.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            GameBase.ptr.Storage.Read(storage = new ChristmasCarnageStorage(), GameBase.ptr.storageContainerName());
            GameBase.ptr.BloomManager.Active = false;
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);
            // If Start was already pressed, the menu is rebuilt so purchase options reflect the
            // current state after returning from another screen.
            if (entityManagerStart.Count == 0)
            {
                if (menu != null)
                {
                    menu.Clear();
                }
                menu = null;
                InitMenu();
            }
        }
        #endregion
        public override ScreenType Type()
        {
            return ScreenType.SCREEN_TYPE_FRONT_END;
        }
    }
}
