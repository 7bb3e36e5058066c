/*
 * Runs the title screen in stages: first a faded-in background with a press-Start prompt, then a
 * menu built once Start is pressed, and a credits view that replaces the menu. Each frame, Update
 * ticks the entity managers, keeps the menu music playing, polls a pending save-game load, and
 * rebuilds the menu if purchase eligibility has changed. Draw interrupts the caller's sprite batch
 * to paint a refraction-distorted background with its own batch, then resumes for the menu and
 * entities. Starting a new game pushes the game screen and three story text screens; continuing
 * waits for storage to finish reading before pushing the game screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    internal class HalloweenScreamMainMenuScreen : GameScreen
    {
        const int backgroundFadeTime = 1000;
        const int widthOffset = 200;  // move over 200 pixels to the right

        FontType font = FontType.SmallTitle;

        UIMenu menu;

        SpriteSheet spriteSheet;
        /// <summary>
        /// entityManager holds the background image, entityManagerStart holds the Start prompt, and
        /// entityManagerCredits holds the credits text and Ok button; a non-empty
        /// entityManagerStart means the screen is still waiting for Start.
        /// </summary>
        EntityManager entityManager = new EntityManager();
        EntityManager entityManagerCredits = new EntityManager();
        EntityManager entityManagerStart = new EntityManager();
        /// <summary>
        /// Non-null only while a saved game is being read; UpdateStorage consumes it once the read
        /// reports done.
        /// </summary>
        HalloweenScreamStorage storage;

        /// <summary>
        /// These record which purchase branch InitMenu took, so UpdatePurchase can rebuild the menu
        /// when CanPlayerBuyGame changes its answer.
        /// </summary>
        bool canPurchase;
        bool isInTrialCannotPurchase; 
        /// <summary>
        /// Counts Ok presses in the credits view; OnBack uses it to show a second page before
        /// returning to the menu.
        /// </summary>
        int creditsTextDisplayCount;

        Effect refractionEffect;
        Texture2D waterfallTexture;
        Texture2D backgroundTexture;

        const string background = "textures/graveyard";
        EntityManager entityManagerBackground = new EntityManager();

        /// <summary>
        /// Draw receives no GameTime, so Update stores the latest one here for the refraction
        /// animation.
        /// </summary>
        GameTime _gameTime = new GameTime();

        public HalloweenScreamMainMenuScreen()
        {
            spriteSheet = GameBase.ptr.Database.Get(
                SpriteSheetDB.key).Get("default");

            GameBase.ptr.Resolution.SetBackgroundColor(Color.Black);

            // Background image
            Vector2 pos = new Vector2(
                Resolution.SafeAreaXOffset,
                Resolution.SafeAreaYOffset);

            Entity e =
                EntityFactory.CreateSprite("menu",
                    GameBase.ptr.TextureManager.Get("textures/MainMenu"),
                    pos,
                    Vector2.Zero);

            e.FadeIn(backgroundFadeTime);
            entityManager.Add(e);

            // Start
            pos = Temp.Vector2(
                Resolution.WidthHalf + 200 - 100,
                Resolution.SafeAreaYOffset + 270);

            e = EntityFactory.CreateSprite("ui_start", spriteSheet,
                          UIHelper.ButtonToTextureName(Buttons.Start),
                          pos,
                          0);
            e.FadeIn(250);
            entityManagerStart.Add(e);

            e = EntityFactory.CreateText("text",
                           FontType.SmallTitle,
                           new Vector2(pos.X + 35, pos.Y - 4),
                           "Start",
                           Color.White);

            entityManagerStart.Add(e);
        }

        /// <summary>
        /// Called only after Start is pressed, after credits, or when returning to this screen, so
        /// menu is null before the first call and Update, Draw and HandleInput check for that.
        /// </summary>
        void InitMenu()
        {
            // Import text buttons
            menu = new UIMenu(true,
                TextProperties.Centre,
                Temp.Vector2(
                    Resolution.WidthHalf + widthOffset - 20,
                    Resolution.SafeAreaYOffset + 250));

            Texture2D background = GameBase.ptr.TextureManager.Get("textures/menu_bar");

            menu.Add("New game", new EventHandler(newPlayMenuEntrySelected),
                background, font, backgroundFadeTime);

            // Only one of these three branches runs. A buyable game gets an active Purchase entry,
            // and a trial that cannot buy gets a disabled one. Continue game appears only outside
            // both cases, and only if storage can save and the save file exists.
            if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                canPurchase = true;
                menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), background, font, backgroundFadeTime);
            }
            else if (Purchase.IsTrialMode())
            {
                isInTrialCannotPurchase = true;
                Entity purch = menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), background, font, backgroundFadeTime);
                purch.UiState = UiState.Disabled;
            }
            else if (GameBase.ptr.Storage.CanSave() &&
                GameBase.ptr.Storage.FileExists(GameBase.ptr.storageContainerName()))
            {
                    menu.Add("Continue game", new EventHandler(LoadGameMenuEntrySelected), background, font, backgroundFadeTime);
            }


            menu.Add("Credits", new EventHandler(CreditsMenuEntrySelected),
                     background,
                     font, backgroundFadeTime);

            menu.Add("Exit", new EventHandler(ExitMenuEntrySelected),
              background,
              font, backgroundFadeTime);

            menu.Initialise();
        }

        /// <summary>
        /// Swaps the menu for the credits: menu.Clear empties the entries, while the credits live
        /// in their own manager so that HandleInput reaches the Ok button through
        /// entityManagerCredits.
        /// </summary>
        void InitCredits()
        {
            // Import text buttons
            menu.Clear();

            Color textColor = Color.White;
            FontType credits_font = FontType.SmallTitle;

            Entity labelCredits =
                            EntityFactory.CreateText("Credits", credits_font,
                                   Temp.Vector2(530, 250),
                                                     "(c) MelveDor 2012\nCoding : Sam Holloway\nBox Art : Mira Quell (art.example)\nEasyStorage by Tom Brenner" +
                                   "\nMusic : Dana Fitch (music.example)\nAudio FX : freesfx.co.uk\nFont : Designosaur (fonts.example)\nXNA Button Pack : Lee Varga (buttons.example)",
                                                     textColor);
            labelCredits.FadeIn(150);
            // Slides the text from x 530 to x 600 while it fades in.
            labelCredits.MoveToTrivial(660, Temp.Vector2(600, 250));
            entityManagerCredits.Add(labelCredits);
            // Reset here so that the first Ok shows the second page instead of leaving the
            // credits.
            creditsTextDisplayCount = 0;
       
            // Adding back button
            Entity backbutton =
                EntityFactory.CreateUIButton("ui_back",
                                              spriteSheet,
                                              UIHelper.ButtonToTextureName(Buttons.A),
                                              Temp.Vector2(800, Resolution.Height - Resolution.SafeAreaYOffset - 100),
                                              "       Ok",
                                              Buttons.A, Keys.A,
                          new EventHandler(OnBack), false,
                          textColor, font);
            backbutton.UiState = UiState.Visible;
            entityManagerCredits.Add(backbutton);
        }


        /// <summary>
        /// The first Ok (count 0) replaces the credits text with a second page. The second Ok
        /// (count 1) clears the credits entities and rebuilds the menu that InitCredits emptied.
        /// Index 0 is the credits label because it was added before the button.
        /// </summary>
        public void OnBack(object sender, EventArgs args)
        {
            if (1 == creditsTextDisplayCount)
            {
                entityManagerCredits.Clear();
                InitMenu();
            }
            else
            {
                entityManagerCredits[0].SetText("Available 2012 ... Pirates! Quest for Booty\n\n" +
                                                "- An adventure set in the golden age of piracy\n"+
                                                "- Battle against man, beast and warship\n"+
                                                "- Interact with weird and wonderful characters\n"+
                                                "- Many locations to explore as you sail the ocean\n"+
                                                "- Branching story paths\n"+
                                                "- Turn based battles\n" +
                                                "- Programmer art!");
            }
            ++creditsTextDisplayCount;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // All three assets are used by DrawRefractBackground, so Draw depends on LoadContent
            // having run first.
            refractionEffect = GameBase.ptr.Content.Load<Effect>("fx/refraction");
            waterfallTexture = GameBase.ptr.Content.Load<Texture2D>("textures/waterfall");
            backgroundTexture = GameBase.ptr.Content.Load<Texture2D>(background);
        }

        void newPlayMenuEntrySelected(object sender, EventArgs e)
        {
            // Screens are added with the game screen first and the earliest part of the story
            // last: chapter3 tells of the letter, chapter2 of the arrival and chapter1 of the
            // warning at the door.
            GameBase.ptr.AddScreen(new HalloweenScreamGameScreen());

            string chapter1 = "The mysterious woman whispers to you, a hoarse terror in her voice \"Don't go in there ... whatever you do, " +
                              "if you value your life, turn around and go back!\" She glances behind her, looking at the large, dark house, " +
                              "turns again to you, her body trembling, and as quickly as she appeared, she gallops off into the darkness.\n\n" +
                              "Who was this woman? She was certainly beautiful. What did she mean? Why was she so terrified?  Dread pulses throughout " +
                              "your veins. You look at your phone; no signal. You look around; nothing but thick woodland. You are quite alone. Yet something compels you ... " +
                              "the woman, the inheritance, the mysterious aunt from your forgotten childhood.\n\nSummoning up every bit of courage you have you walk towards the entrance of " +
                              "Highmoor house ...";

            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(chapter1, "textures/house2"));

            string chapter2 = "October 31st\n\n" +
                              "It's early evening as you arrive. It is stormy, with thick dark clouds and heavy rain. " +
                              "As you approach the apprehension tenses through you, alone in a strange, gloomy and desolated " +
                              "place, but the inheritance forces you to continue onward. It's only one night after all.\n\n" +
                              "Suddenly you hear a noise in the darkness ... a woman on horseback gallops towards you, nearly " +
                              "knocking you down. She slows as she approaches, her long red hair shimmering in the dark, tempestuous night ...";

            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(chapter2, "textures/house2"));

            string chapter3 = "October 20th\n\n" +
                              "You receive a letter from a firm of lawyers. It appears that you are the beneficiary " +
                              "of a large inheritance from a distant aunt, the younger sister of your dead mother. " +
                              "You never saw her as a child and she was only mentioned in hushed tones ... a mysterious " +
                              "and obscure figure. A single photograph on your mother's mantlepiece of a beautiful woman " +
                              "with jet black hair is all you can recall of your aunt. It is a large estate, a spacious, Gothic " +
                              "manor house surrounded by thick woodland in a sleepy, isolated part of the country. " +
                              "However there is a clause to the will. You must travel alone, by train, to the estate on the night" +
                              " of October 31st and at midnight you will receive your inheritance ...";

            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(chapter3, "textures/house2", 100));
        }

        void PurchaseMenuEntrySelected(object sender, EventArgs e)
        {
            Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());
        }

        void LoadGameMenuEntrySelected(object sender, EventArgs e)
        {
            // The null check stops a second read from starting while one is pending; UpdateStorage
            // finishes the job once storage.done is set.
            if (this.storage == null)
            {
                this.storage = new HalloweenScreamStorage();
                GameBase.ptr.Storage.Read(this.storage, GameBase.ptr.storageContainerName());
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
            // Checked every frame, so the menu track starts again whenever the audio manager
            // reports no current music.
            if (GameBase.ptr.AudioManager.CurrentMusic == string.Empty)
                GameBase.ptr.AudioManager.PlayMusic("classic horror 3");
        }

        void UpdateStorage()
        {
            if (storage != null && storage.done)
            {
                // A stored 1 means a vampire game and any other value means not. Clearing storage
                // afterwards pushes the game screen only once and lets Continue start a fresh
                // read.
                GameBase.ptr.AddScreen(new HalloweenScreamGameScreen(storage.savegameLocation, storage.actions, storage.isVampire == 1 ? true : false));
                this.storage = null;
            }
        }

        void UpdatePurchase()
        {
            // Each rebuild clears its flag first, and InitMenu sets it again only if the same
            // branch is still taken, so the menu is rebuilt once per change. For example, once
            // CanPlayerBuyGame turns false, the active Purchase entry disappears.
            if (canPurchase && !Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                canPurchase = false;
                menu.Clear();
                menu = null;
                InitMenu();
            }

            if (isInTrialCannotPurchase && Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                isInTrialCannotPurchase = false;
                menu.Clear();
                menu = null;
                InitMenu();
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            entityManagerBackground.Update(gameTime);

            if (menu != null)
                menu.Update(gameTime);
            entityManager.Update(gameTime);
            entityManagerCredits.Update(gameTime);
            entityManagerStart.Update(gameTime);
            UpdateMusic();
            UpdateStorage();
            UpdatePurchase();

            _gameTime = gameTime;

        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            entityManagerBackground.Draw(spriteBatch);
            // Ends the caller's batch because the refraction needs its own batch with a custom
            // effect. The Begin below reopens it with the resolution transform, so the menu and
            // entities draw at screen scale and the caller gets the batch back in a begun state.
            spriteBatch.End();
            
            DrawRefractBackground(_gameTime);
     
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend,
                         SamplerState.LinearClamp,
                         DepthStencilState.Default,
                         RasterizerState.CullNone,
                         null,
                         GameBase.ptr.Resolution.getTransformationMatrix());
            
            
            if (menu != null)
                menu.Draw(spriteBatch);
            entityManager.Draw(spriteBatch);

            entityManagerCredits.Draw(spriteBatch);
            entityManagerStart.Draw(spriteBatch);
        }

        
        /// <summary>
        /// Returns a point on the unit circle. With speed 0.01 a full lap takes about 628 seconds;
        /// at 50 seconds the angle is 0.5, giving roughly (0.88, 0.48).
        /// </summary>
        static Vector2 MoveInCircle(GameTime gameTime, float speed)
        {
            double time = gameTime.TotalGameTime.TotalSeconds * speed;

            float x = (float)Math.Cos(time);
            float y = (float)Math.Sin(time);

            return new Vector2(x, y);
        }

        private void DrawRefractBackground(GameTime gameTime)
        {

            refractionEffect.Parameters["DisplacementScroll"].SetValue(
            MoveInCircle(gameTime, 0.01f));

            // Bound before Begin so the effect can sample the waterfall texture from slot 1 while
            // SpriteBatch binds the background to slot 0.
            GameBase.ptr.GraphicsDevice.Textures[1] = waterfallTexture;
			
			SpriteBatch n = new SpriteBatch(GameBase.ptr.GraphicsDevice);
			n.Begin(SpriteSortMode.Deferred, null, null, null, null, refractionEffect );
			// Crops 32 pixels from each edge; a 1024 by 768 texture would give a 960 by 704
			// source, which is stretched to fill the whole viewport.
			Rectangle rect = new Rectangle(32, 32, backgroundTexture.Width - 64, backgroundTexture.Height - 64);
            n.Draw(backgroundTexture, GameBase.ptr.GraphicsDevice.Viewport.Bounds, rect, Color.White);
			n.End();
        }

        public override bool HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // While the prompt shows, only a new Start press from any controller counts. It makes
            // that controller the active player, removes the prompt and builds the menu, and all
            // other input is reported unhandled.
            if (entityManagerStart.Count > 0)
            {
                if (input.IsNewButtonPress(Buttons.Start, null, out playerIndex))
                {
                    input.SetActivePlayerIndex(playerIndex);
                    entityManagerStart.Clear();
                    InitMenu();
                    return true;
                }
                else
                    return false;
            }

            // pass input to to UI
            if (base.HandleInput(input))
                return true;
           

            // Credits entities are checked before the menu; while credits show, the menu has been
            // cleared.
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
            GameBase.ptr.Resolution.SetBackgroundColor(Color.White);
            
            // On every return after the prompt is gone, the menu is rebuilt so its Purchase and
            // Continue entries match the current state.
            if (entityManagerStart.Count == 0)
            {
                if (menu != null)
                    menu.Clear();
                menu = null;
                InitMenu();
            }

            // Resets the stored time so the refraction scroll starts from zero until the next
            // Update.
            _gameTime = new GameTime();
        }

        public override ScreenType Type()
        {
            return ScreenType.MainMenu;
        }
    }

}
