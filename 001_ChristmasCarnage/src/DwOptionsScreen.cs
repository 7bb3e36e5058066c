/*
 * Builds and runs a popup options menu whose entries depend on which screen opened it, whether a
 * campaign exists, and the trial and purchase state. The constructor records the caller's screen
 * type and campaign, and then InitMenu lays out the entries once. The two audio toggles keep their
 * entities so that their labels can be rewritten in place. Update, Draw and HandleInput forward to
 * the menu, and each closing entry removes this screen from GameBase.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using _Core;

namespace _Game
{
    class DwOptionsScreen : GameScreen
    {
        /// <summary>
        /// Entities returned by menu.Add for the two audio toggles, kept so the selection handlers
        /// can relabel them without rebuilding the menu.
        /// </summary>
        Entity entitySoundEffects, entityMusic;
        UIMenu menu;
        /// <summary>
        /// Decides which entries InitMenu adds and what IsPopup answers.
        /// </summary>
        readonly ScreenType previousScreenType;
        Campaign campaign;

        public DwOptionsScreen(ScreenType _previousScreenType, Campaign _campaign)
        {
            this.campaign = _campaign;
            this.previousScreenType = _previousScreenType;
            InitMenu();
        }

        void InitMenu()
        {
            // Import text buttons
            menu = new UIMenu(true, TextProperties.Centre, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 50));
            // One plain 250 by 30 white texture is shared as the background of every entry.
            Texture2D background = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, 250, 30, Color.White);

            // Saving is offered only when there is a campaign to save, the caller is not the Play
            // screen, and the game is not in trial mode.
            if ( campaign != null && ScreenType.Play != previousScreenType && !Purchase.IsTrialMode())
            {
                this.menu.Add("Save campaign", new EventHandler(saveGameMenuEntrySelected), background);
            }

            if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
            {
                this.menu.Add("Purchase", new EventHandler(PurchaseMenuEntrySelected), background);
            }

            // Labels are read from the audio manager at build time; for example, with sound
            // effects enabled this entry reads "Sound Effects: On".
            entitySoundEffects = menu.Add(GetSoundEffectsString(), new EventHandler(entitySoundEffectsSelected), background);
            entityMusic = menu.Add(GetMusicString(), new EventHandler(entityMusicSelected), background);

            // Closing entries follow the caller: Play gets Resume and Quit level, Map gets Resume
            // and Quit campaign, and any other caller gets a single Back.
            if (ScreenType.Play == previousScreenType)
            {
                menu.Add("Resume", new EventHandler(BackMenuEntrySelected), background);
                menu.Add("Quit level", new EventHandler(QuitBattleEntrySelected), background);
            }
            else if (ScreenType.Map == previousScreenType)
            {
                menu.Add("Resume", new EventHandler(BackMenuEntrySelected), background);
                menu.Add("Quit campaign", new EventHandler(QuitCampaignEntrySelected), background);
            }
            else
            {
                menu.Add("Back", new EventHandler(BackMenuEntrySelected), background);
            }

            menu.Initialise();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        string GetSoundEffectsString()
        {
            return "Sound Effects: " + (GameBase.ptr.AudioManager.SoundEffectsEnabled ? "On" : "Off");
        }

        string GetMusicString()
        {
            return "Music: " + (GameBase.ptr.AudioManager.MusicEnabled ? "On" : "Off");
        }

        /// <summary>
        /// Flips the flag, then rebuilds the label from the new value, so a label reading On
        /// becomes "Sound Effects: Off" after one select.
        /// </summary>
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

       void saveGameMenuEntrySelected(object sender, EventArgs e)
        {
           GameBase.ptr.Storage.Write(this.campaign, Campaign.FileName());
        }

        void PurchaseMenuEntrySelected(object sender, EventArgs e)
        {
        }

        void BackMenuEntrySelected(object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
        }

        void QuitBattleEntrySelected(object sender, EventArgs e)
        {
            // Sets the map manager to its Lose state before closing, so quitting a level is
            // recorded as a loss rather than a resume.
            GameBase.ptr.MapManager.state = MapManager.State.Lose;
            GameBase.ptr.RemoveScreen(this);
        }

        void QuitCampaignEntrySelected(object sender, EventArgs e)
        {
            // Marks the campaign passed in by the caller as finished before closing.
            campaign.state = CampaignState.Finish;
            GameBase.ptr.RemoveScreen(this);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            menu.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            menu.Draw(spriteBatch);
        }

        public override bool HandleInput(InputState input)
        {
            // pass input to to UI
            if (base.HandleInput(input))
                return true;

            if (menu.HandleInput(input))
                return true;

            // Escape or B closes the screen like Back, but only after both the base screen and the
            // menu have declined the input.
            if ( input.IsSelectEscape() || input.IsSelectB() )
            {
                GameBase.ptr.RemoveScreen(this);
                return true;
            }

            return false;
        }

        public override ScreenType Type()
        {
            return ScreenType.Popup;
        }

        /// <summary>
        /// Type always answers Popup, but IsPopup answers false when the main menu opened this
        /// screen.
        /// </summary>
        public override bool IsPopup()
        {
            return !(ScreenType.MainMenu == previousScreenType);
        }
    }

}
