/*
 * Shows a centred logo fading in over a white background while music plays, then removes itself
 * once more than 3000 ms of game time have passed or on a new Start, A, B, X, Y or Enter press.
 * The constructor enables audio, sets the background colour and builds both sprites. Update
 * accumulates the elapsed time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
  class CompanyLogoScreen : GameScreen
  {
    ContentManager contentManager;
    EntityManager entityManager = new EntityManager();
    SpriteSheet spriteSheet;

    /// <summary>
    /// Milliseconds accumulated by Update since the screen began updating.
    /// </summary>
    int logoTime;

    public CompanyLogoScreen()
      : base()
    {
      GameBase.ptr.AudioManager.MusicEnabled = true;
      GameBase.ptr.AudioManager.SoundEffectsEnabled = true;

      contentManager = new ContentManager( GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory );

      GameBase.ptr.Resolution.SetBackgroundColor( Color.White );


      SpriteSheetDB spriteSheetDB = GameBase.ptr.Database.Get( SpriteSheetDB.key ) as SpriteSheetDB;
      spriteSheet = spriteSheetDB.Get( "default" );

      Texture2D texture = TextureHelper.CreateTexture( GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.White );
      Entity entity = EntityFactory.CreateSprite( "background", texture );
      entityManager.Add( entity );

      entity = EntityFactory.CreateSprite( "logo", spriteSheet, "MelveDorCompanyLogo", Resolution.Centre(), 0 );
      Rectangle source = spriteSheet.SourceRectangle( "MelveDorCompanyLogo" );
      // Origin at the sprite's centre so Resolution.Centre places its middle on screen; a 400x200
      // source gives an origin of (200, 100).
      entity.Origin = Temp.Vector2( source.Width / 2f, source.Height / 2f );
      entity.FadeIn( 500 );
      entityManager.Add( entity );

      GameBase.ptr.AudioManager.PlayMusic( "musical_xylophone_run_slide" );
    }


    public override void LoadContent()
    {
      base.LoadContent();
    }

    public override void UnloadContent()
    {
      base.UnloadContent();
    }

    public override void Update( GameTime gameTime )
    {
      base.Update( gameTime );

      entityManager.Update( gameTime );

      // At about 16 ms per frame, the 3000 threshold is passed after roughly 188 frames.
      logoTime += gameTime.ElapsedGameTime.Milliseconds;
      if ( logoTime > 3000 )
      {
        GameBase.ptr.RemoveScreen( this );
      }
    }

    public override void Draw( SpriteBatch spriteBatch )
    {
      base.Draw( spriteBatch );

      entityManager.Draw( spriteBatch );
    }

    public override bool HandleInput( InputState input )
    {
      if ( base.HandleInput( input ) )
      {
        return true;
      }

      // Only new presses count, so a button still held from an earlier screen does not skip the
      // logo.
      if ( input.IsNewButtonPress( Buttons.Start ) ||
        input.IsNewButtonPress( Buttons.A ) ||
        input.IsNewButtonPress( Buttons.B ) ||
        input.IsNewButtonPress( Buttons.X ) ||
        input.IsNewButtonPress( Buttons.Y ) ||
        input.IsNewKeyPress( Keys.Enter ) )
      {
        GameBase.ptr.RemoveScreen( this );

        return true;
      }

      return false;
    }

    public override ScreenType Type()
    {
      return ScreenType.LOGO;
    }

    public override void OnEnter()
    {
      // Bloom is switched off whenever this screen is entered.
      GameBase.ptr.BloomManager.Active = false;
    }
  }
}
