/*
 * Pause popup shown over a running game screen. It dims the view with a translucent black overlay
 * and offers resume, purchase, save, audio toggles and exit. The entries are chosen once, at
 * construction, from purchase availability, trial mode, storage ability and the game's location.
 * Saving copies location, actions, stats, difficulty and each battle's strength from the game into
 * a storage object and writes it. Exiting removes the popup and sets the game's exitGame flag, and
 * B, Back or Start also close it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    class PirateAdventureMainMenuScreenOptions : GameScreen
    {
        UIMenu menu;
        /// <summary>
        /// This is the game being paused. It is read when saving and flagged when exiting.
        /// </summary>
        PirateAdventureGameScreen game;
        /// <summary>
        /// Non-null once a save has been written, which blocks further saves for as long as this
        /// popup exists.
        /// </summary>
        PirateAdventureStorage storage;
        FontType font = FontType.Ui;
        EntityManager entityManager;
        Entity entitySoundEffects;
        Entity entityMusic;

        public PirateAdventureMainMenuScreenOptions(PirateAdventureGameScreen _game)
        {
            entityManager = new EntityManager();
            game = _game;

            {
                // Full-screen texture with black at 0.8 opacity, faded in over the screen beneath.
                Texture2D texture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.Black * 0.8f);
                Entity entity = EntityFactory.CreateSprite("background_overlay", texture);
                entity.FadeIn(250);
                entityManager.Add(entity);
            }

            InitMenu();
        }

        void InitMenu()
        {
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);

            menu = new UIMenu(true, TextProperties.AlignCentre, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 270));
            Texture2D texture = GameBase.ptr.TextureManager.Get("textures/ui/menu_bar");
            menu.Add("Resume game", new EventHandler(ResumeMenuEntrySelected), texture, font);

            // Purchase is listed when the active player can buy. Save game is listed outside trial
            // mode, when storage can save and when the game location is not Max.
            if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
                menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), texture, font);
            if (Purchase.IsTrialMode() == false)
            {
                if (GameBase.ptr.Storage.CanSave() == true && game.gameLocation != PirateAdventureLocation.Max)
                    menu.Add("Save game", new EventHandler(SaveGameMenuEntrySelected), texture, font);

            }

            entitySoundEffects = menu.Add(GetSoundEffectsString(), new EventHandler(entitySoundEffectsSelected), texture, font);
            entityMusic = menu.Add(GetMusicString(), new EventHandler(entityMusicSelected), texture, font);
            menu.Add("Exit to main menu", new EventHandler(ExitMenuEntrySelected), texture, font);

            menu.Initialise();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        string GetSoundEffectsString()
        {
            return "Sound Effects: " + (GameBase.ptr.AudioManager.SoundEffectsEnabled ? "Turn off" : "Turn on");
        }

        string GetMusicString()
        {
            return "Music: " + (GameBase.ptr.AudioManager.MusicEnabled ? "Turn off" : "Turn on");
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

        void SaveGameMenuEntrySelected(object sender, EventArgs e)
        {
            if (storage == null)
            {
                storage = new PirateAdventureStorage();

                storage.gameLocation = game.gameLocation;
                storage.actions = game.actions;
                storage.playerStats = game.playerStats;
                storage.difficulty = game.difficulty;

                // Cleared before filling, so the saved list holds exactly one strength per battle,
                // in game.battles order.
                storage.battlesStrength.Clear();
                foreach (Battle battle in game.battles)
                {
                    storage.battlesStrength.Add(battle.strength);
                }

                // Written to the same container name that the main menu's Continue entry checks
                // and reads.
                GameBase.ptr.Storage.Write(storage, GameBase.ptr.storageContainerName());

                {
                    // The "Game saved" notice sits near top centre and stays until the popup
                    // closes.
                    Entity entity = EntityFactory.CreateText("Credits", FontType.Ui, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 50), "Game saved", Color.Black, Vector2.Zero, TextProperties.AlignCentre);
                    entityManager.Add(entity);
                }
            }
        }

        void ResumeMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
        }

        void PurchaseMenuEntrySelected(object sender, EventArgs e)
        {
            Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());


            // The popup closes right after the purchase screen is requested.
            GameBase.ptr.RemoveScreen(this);
        }

        void ExitMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
            // Besides removing the popup, sets the game's exitGame flag.
            game.exitGame = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            entityManager.Update(gameTime);
            // menu is always set by the constructor, so no null check is needed here.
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
            if (base.HandleInput(input) == true)
            {
                return true;
            }

            // The closing buttons are checked before the menu, yet the menu still receives this
            // frame's input after RemoveScreen is called.
            if (input.IsNewButtonPress(Buttons.B) || input.IsNewButtonPress(Buttons.Back) || input.IsNewButtonPress(Buttons.Start))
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

            GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);

            base.OnEnter();
        }

        public override _Core.ScreenType Type()
        {
            // Reported as a popup both by type and by IsPopup.
            return ScreenType.Popup;
        }

        public override bool IsPopup()
        {
            return true;
        }
    }
}
