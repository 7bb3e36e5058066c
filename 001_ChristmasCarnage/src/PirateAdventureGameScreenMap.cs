/*
 * Shows a map as a popup over the main game screen. A parchment background is tinted with the game
 * screen's overlay colour multiplied by its alpha. The map texture is centred on its own origin
 * and slides 50 pixels rightward into the screen centre over 500. A Back button bound to
 * RightShoulder or the M key closes it, and so does a new press of A or B in HandleInput.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    class PirateAdventureGameScreenMap : GameScreen
    {
        EntityManager entityManager = new EntityManager();

        public PirateAdventureGameScreenMap(String textureName,PirateAdventureGameScreen gameScreen)
            : base()
        {
            Texture2D texture;
            Entity temp = null;

            texture = GameBase.ptr.TextureManager.Get("textures/backgrounds/parchment");
            temp = EntityFactory.CreateSprite("background_overlay", texture);
            temp.FadeIn(250);
            temp.Color = gameScreen.gameScreenOverlayColor * gameScreen.gameScreenOverlayAlpha;
            entityManager.Add(temp);

            Vector2 pos = Resolution.Centre();
            pos.X -= 50;
            // The texture's own width and height set the origin below, so the position always
            // refers to the map's centre.
            texture = GameBase.ptr.TextureManager.Get(textureName, Temp.Point(896, 504), Color.Green);
            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);
            temp = EntityFactory.CreateSprite("map", texture, pos, origin);
            temp.FadeIn(150);
            // Moves the map from 50 pixels left of centre to the exact centre.
            temp.MoveToTrivial(500, Resolution.Centre());
            entityManager.Add(temp);

            SpriteSheet spriteSheetDefault = ((GameBase.ptr.Database.Get(SpriteSheetDB.key)) as SpriteSheetDB).Get("default");
            Buttons button = Buttons.RightShoulder;
            Keys key = Keys.M;
            pos = new Vector2(Resolution.Width - 300, Resolution.SafeAreaYOffset + 30);
            temp = EntityFactory.CreateUIButton("Map", spriteSheetDefault, UIHelper.ButtonToTextureName(button), pos, "       Back", button, key, this.BackToGame, true, Color.Black, FontType.Courier_20, Temp.Vector2(0, -3));
            temp.UiState = UiState.ForceKeyboardNavigation;
            temp.FadeIn(100);
            entityManager.Add(temp);
        }
        private void InitMenu()
        {

        }
        public override void LoadContent()
        {
            base.LoadContent();
        }
        private void BackToGame(System.Object sender, EventArgs e)
        {
            GameBase.ptr.RemoveScreen(this);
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

        public override bool HandleInput(InputState input)
        {
            // The screen is removed on a new A or B press, yet input is still passed to
            // entityManager in the same call.
            if ( input.IsNewButtonPress(Buttons.B) || input.IsNewButtonPress(Buttons.A))
            {
                GameBase.ptr.RemoveScreen(this);
            }
            return entityManager.HandleInput(input);
        }
        public override ScreenType Type()
        {
            return ScreenType.Map;
        }
        public override bool IsPopup()
        {
            return true;
        }
    }
}
