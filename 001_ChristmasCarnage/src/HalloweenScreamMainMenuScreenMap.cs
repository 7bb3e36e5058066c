/*
 * Shows a named map image as a popup over a dimmed backdrop, with one Back button. The screen
 * closes itself when that button fires or when gamepad A or B is newly pressed. The constructor
 * puts all three entities into a single EntityManager, adding them in the order overlay, map,
 * button. Update, Draw and HandleInput call the base first and then forward to that manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    internal class HalloweenScreamMainMenuScreenMap : GameScreen
    {
        EntityManager entityManager = new EntityManager();

        public HalloweenScreamMainMenuScreenMap( string name )
        {
            //size the background exactly to the size needed and no bigger - this allows a high definition image to be used
            Texture2D blackBackgroundTexture = TextureHelper.CreateTexture( GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.Black * 0.85f );
            Entity backgroundOverlay = EntityFactory.CreateSprite( "background_overlay", blackBackgroundTexture );
            backgroundOverlay.FadeIn( 250 );
            entityManager.Add( backgroundOverlay );

            Vector2 centre = Resolution.Centre();
            // The map starts 50 pixels left of centre, and MoveToTrivial below slides it to the
            // exact centre while it fades in.
            centre.X -= 50;
            // The texture variable is reused here for the map image loaded from "textures/" plus
            // the given name. Centring the origin makes the sprite's position refer to the middle
            // of the image.
            blackBackgroundTexture = GameBase.ptr.TextureManager.Get( "textures/" + name );
            Vector2 origin = new Vector2( blackBackgroundTexture.Width / 2, blackBackgroundTexture.Height / 2 );
            backgroundOverlay = EntityFactory.CreateSprite( "map", blackBackgroundTexture, centre, origin );
            backgroundOverlay.FadeIn( 150 );
            backgroundOverlay.MoveToTrivial( 500, Resolution.Centre() );
            entityManager.Add( backgroundOverlay );

            //buttons on top in screen space
            SpriteSheet spriteSheet = ( GameBase.ptr.Database.Get( SpriteSheetDB.key ) as SpriteSheetDB ).Get( "default" );
            Buttons button = Buttons.RightShoulder;
            Keys key = Keys.M;
            // The button sits 300 pixels in from the right edge and 30 pixels below the top of the
            // safe area.
            Vector2 wp = new Vector2( Resolution.Width - 300, Resolution.SafeAreaYOffset + 30 );
            // BackToGame is the button's handler, and the right shoulder button and the M key are
            // passed in with it.
            backgroundOverlay = EntityFactory.CreateUIButton( "Map", spriteSheet, UIHelper.ButtonToTextureName( button ), wp, "       Back", button, key, BackToGame, true, Color.White, FontType.HalloweenBig, Temp.Vector2( 0, -3 ) );
            backgroundOverlay.UiState = UiState.Highlighted;
            backgroundOverlay.FadeIn( 100 );
            entityManager.Add( backgroundOverlay );
        }
        private void InitMenu()
        {

        }
        public override void LoadContent()
        {
            base.LoadContent();
        }
        private void BackToGame( object sender, EventArgs e )
        {
            GameBase.ptr.RemoveScreen( this );
        }
        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );
            entityManager.Update( gameTime );
        }
        public override void Draw( SpriteBatch spriteBatch )
        {
            base.Draw( spriteBatch );
            entityManager.Draw( spriteBatch );
        }
        public override bool HandleInput( InputState input )
        {
            // Removing the screen does not end this call: the same input still reaches the entity
            // manager below in this frame.
            if( input.IsNewButtonPress( Buttons.B ) || input.IsNewButtonPress( Buttons.A ) )
            {
                GameBase.ptr.RemoveScreen( this );
            }

            return entityManager.HandleInput( input );
        }
        public override ScreenType Type() { return ScreenType.MainMenu; }
        public override bool IsPopup() { return true; }
    }
}
