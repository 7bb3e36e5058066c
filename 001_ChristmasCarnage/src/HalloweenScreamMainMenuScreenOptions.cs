/*
 * Shows an in-game pause menu over a HalloweenScreamGameScreen, behind a dimmed full-screen
 * overlay. The constructor keeps the game screen and builds the overlay and the menu. Its entries
 * close this popup, open the purchase screen, write a save built from the game's location, actions
 * and vampire flag, or close the popup and set the game's exitGame flag. Update and Draw handle
 * the overlay manager before the menu, so the menu is drawn on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    internal class HalloweenScreamMainMenuScreenOptions : GameScreen
    {
        FontType font = FontType.SmallTitle;
        UIMenu menu;
        EntityManager entityManager = new EntityManager();

        HalloweenScreamGameScreen game;
        HalloweenScreamStorage storage;

        public HalloweenScreamMainMenuScreenOptions(HalloweenScreamGameScreen _game, string name)
        {
            game = _game;
            // A screen-sized black texture at 80 percent opacity dims the game behind the menu.
            Texture2D background = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height,
                                                    Color.Black * 0.8f);
            
            Entity background_overlay = EntityFactory.CreateSprite("background_overlay", background);
            background_overlay.FadeIn(250);
            entityManager.Add(background_overlay);
            
            InitMenu();
        }

        void InitMenu()
        {
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Black);

            menu = new UIMenu(true, TextProperties.Centre,
                              Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 270));

            Texture2D background = GameBase.ptr.TextureManager.Get("textures/menu_bar");

            menu.Add("Resume game", new EventHandler(ResumeMenuEntrySelected), background, font);
          
            if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), background, font);
            }

            // Saving needs the full game, a storage device that can save, and a non-empty save
            // location on the game screen.
            if (!Purchase.IsTrialMode() && GameBase.ptr.Storage.CanSave() && game.savegameLocation != string.Empty)
            {
                menu.Add("Save game", new EventHandler(SaveGameMenuEntrySelected), background, font);
            }

            menu.Add("Exit to main menu", new EventHandler(ExitMenuEntrySelected), background, font);

            menu.Initialise();
        }

        public override void LoadContent()
        {
            base.LoadContent();       
        }

      
        void SaveGameMenuEntrySelected(object sender, EventArgs e)
        {
            // storage stays set after the first save, so later selections on this same popup write
            // nothing and add no second "Game saved" message.
            if (this.storage == null)
            {
                this.storage = new HalloweenScreamStorage();
                this.storage.savegameLocation = this.game.savegameLocation;
                this.storage.actions = this.game.actions;
                // The bool is stored as 1 or 0, which is the form the main menu's UpdateStorage
                // reads back.
                this.storage.isVampire = this.game.isAVampire ? 1 : 0 ;
                GameBase.ptr.Storage.Write(this.storage, GameBase.ptr.storageContainerName());

                Entity success = EntityFactory.CreateText("Credits", FontType.SmallTitle, 
                              Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 50),"Game saved", 
                    Color.White, Vector2.Zero, TextProperties.Centre);

                entityManager.Add(success);
            }
        }

        void ResumeMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
        }


        void PurchaseMenuEntrySelected(object sender, EventArgs e)
        {
            Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());
            // Closes the popup after showing the purchase screen, so the game resumes underneath.
            GameBase.ptr.RemoveScreen(this);
        }

        void ExitMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
            // Sets exitGame on the game screen after removing this popup.
            game.exitGame = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            entityManager.Update(gameTime);
           menu.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            entityManager.Draw(spriteBatch);
            menu.Draw(spriteBatch);
        }

        public override bool HandleInput(InputState input)
        {
            // pass input to to UI
            if (base.HandleInput(input))
                return true;

            // B or Back closes the popup, yet the input still goes on to the menu, and the menu's
            // result is returned.
            if (input.IsNewButtonPress(Buttons.B) ||
                input.IsNewButtonPress(Buttons.Back))
            {
                GameBase.ptr.RemoveScreen(this);
            }

            return menu.HandleInput(input);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnEnter()
        {
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Black);
            base.OnEnter();
        }

        public override ScreenType Type()
        {
            return ScreenType.Popup;
        }

        public override bool IsPopup()
        {
            return true;
        }
    }

}
