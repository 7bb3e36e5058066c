/*
 * Sets up the game "Halloween Scream" on top of the shared GameBase. It sets the name, version and
 * audio flags, and registers the fonts and textures to load by asset path. It then stores the
 * "default" sprite sheet in the game database and adds the first screens. GetUiColor and
 * GetFontString map the UI colour and font enums to this game's palette and font assets, and fall
 * back to the base class for any other value. Update runs the base update and then UpdateMusic
 * each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using _Core;



#region Horror Game Framework
namespace _Game
{
	// top level game wrapper
	public class HalloweenScreamGame : GameBase
	{
		// ctor
		public HalloweenScreamGame()
		{
		}

		// config for Horror odg
		protected override void initGameSettings()
		{
			// The base settings are applied first so that the values set below override its
			// defaults.
			base.initGameSettings();

			GameSettings.gameName = "Halloween Scream";
			// The major and minor versions are both zero.
			GameSettings.gameVersion = 0;
			GameSettings.gameVersionMinor = 0;

			// enable default music
			GameBase.ptr.AudioManager.MusicEnabled = true;
			// These audio flags are set here and again in Initialize.
			GameBase.ptr.AudioManager.SoundEffectsEnabled = true;
		}

		#region ContentHelpers
		protected override void LoadFonts()
		{
            // The base fonts load first, then this game's fonts.
            base.LoadFonts();

			// These asset paths are the same strings that GetFontString returns, so a renamed font
			// must change in both places.
			FontManager.Add("fonts/FontSmall");
			FontManager.Add("fonts/FontMedium");
			FontManager.Add("fonts/FontLarge");
			FontManager.Add("fonts/FontMcaLarge");
			FontManager.Add("fonts/FontMcaSmall");
            FontManager.Add("fonts/FontHorror");
		}

		protected override void LoadTextures()
		{
			base.LoadTextures();

			// Textures are registered by asset path, and screens later fetch them by name through
			// TextureManager.Get, as DwCampaignEventScreen does with its picture name.
			TextureManager.Add("textures/menu_bar");
			TextureManager.Add("textures/MainMenu");
			TextureManager.Add("textures/bedroom");
			TextureManager.Add("textures/bedroom2");
			TextureManager.Add("textures/dining_room");
			TextureManager.Add("textures/house2");
			TextureManager.Add("textures/sitting_room");
			TextureManager.Add("textures/wine_cellar");
            TextureManager.Add("textures/graveyard");

			TextureManager.Add("textures/maze");
			TextureManager.Add("textures/library");
            TextureManager.Add("textures/snooker_table");
            TextureManager.Add("textures/armoury");
            TextureManager.Add("textures/pentangle");
            TextureManager.Add("textures/dungeon");
            TextureManager.Add("textures/chapel");

            TextureManager.Add("textures/bathroom");
            TextureManager.Add("textures/piano");
            TextureManager.Add("textures/crypt");
			TextureManager.Add("textures/pews");
            TextureManager.Add("textures/gargoyle");
            TextureManager.Add("textures/maze_statue");
			TextureManager.Add("textures/greenhouse");
            TextureManager.Add("textures/catacombs_skulls");
            TextureManager.Add("textures/castle_moat");

            TextureManager.Add("textures/catacombs_skulls_2");
            TextureManager.Add("textures/castle_armor");
            TextureManager.Add("textures/castle_banquet_hall");
            TextureManager.Add("textures/castle_disused_hall");

            TextureManager.Add("textures/castle_main_hall");
            TextureManager.Add("textures/castle_passageway");
            TextureManager.Add("textures/castle_interior_chapel");
            TextureManager.Add("textures/castle_interior_crypt");

            TextureManager.Add("textures/castle_outside_close");
            TextureManager.Add("textures/castle_interior_crypt_entrance");
            TextureManager.Add("textures/castle_outside_distant");
            TextureManager.Add("textures/castle_interior_ceiling");
            TextureManager.Add("textures/old_houses_2");
            TextureManager.Add("textures/hall_with_statues");
            TextureManager.Add("textures/jail_cells");
            TextureManager.Add("textures/orchard");
            TextureManager.Add("textures/aeroplane");
            TextureManager.Add("textures/dressing_chamber");
            TextureManager.Add("textures/old_houses_1");
            TextureManager.Add("textures/stables");
            TextureManager.Add("textures/tavern");
            TextureManager.Add("textures/town_square");
            TextureManager.Add("textures/archery_target");
        }

		#endregion

		#region GameBase overrides

		// Load additional Content not covered in the Load Libs
		protected override void LoadContent()
		{
			base.LoadContent();

			// sprite sheet for this game
			SpriteSheetDB ssDB = new SpriteSheetDB();
			// The sheet is stored under SpriteSheetDB.key and named "default" before any screen is
			// added, because screens look it up that way when building buttons.
			Database.Set(SpriteSheetDB.key, ssDB);
			ssDB.Set("default", Content.Load<SpriteSheet>("MultipleChoiceAdventureSpriteSheet"));

			// set the start screen for this game
			AddScreen(new HalloweenScreamMainMenuScreen());
            AddScreen(new CompanyLogoScreen());
		}


		protected override void Initialize()
		{
			base.Initialize();

			// enable default music
			GameBase.ptr.AudioManager.MusicEnabled = true;
			// This repeats the audio flags after base.Initialize has run.
			GameBase.ptr.AudioManager.SoundEffectsEnabled = true;
		}

		protected override void UnloadContent()
		{
			// Unload any non ContentManager content here

			base.UnloadContent();
		}

		#endregion

		#region Update & Render

		void UpdateMusic( GameTime gameTime )
		{
			if (AudioManager.MusicEnabled)
			{
			}
		}

		#endregion

		protected override void Update(GameTime gameTime)
		{
			base.Update( gameTime );

			// Called after base.Update, so it sees the state of this frame.
			UpdateMusic( gameTime );
		}

		protected override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
		}



		// name of the container used for persistent storage
		public override string storageContainerName()
		{
			// Changing this string would point persistent storage at a different container, so
			// data saved under the old name would not be found.
			return "HalloweenScream";
		}

		public override Color GetUiColor(UiColor color)
		{
			// Error and Disabled share Gray, and any colour not listed here falls through to the
			// base class.
			switch (color)
			{
				case UiColor.Primary:
					return Color.Black;

				case UiColor.Secondary:
					return Color.DarkGray;

				case UiColor.Error:
					return Color.Gray;

				case UiColor.Highlight:
					return Color.White;

				case UiColor.Disabled:
					return Color.Gray;
			}

			return base.GetUiColor( color );
		}

		public override string GetFontString(FontType font)
		{
            switch (font)
			{
				case FontType.FontSmall:
					return "fonts/FontSmall";

				case FontType.FontMedium:
					return "fonts/FontMedium";

				case FontType.FontLarge:
					return "fonts/FontLarge";

				case FontType.FontMcaSmall:
					return "fonts/FontMcaSmall";

				case FontType.FontMcaLarge:
					return "fonts/FontMcaLarge";

                case FontType.FontHorror:
                    return "fonts/FontHorror";

                // FontDefault resolves to the same asset as FontSmall.
                case FontType.FontDefault:
					return "fonts/FontSmall";
			}

			// Any font type not handled above gets the base class's path.
			return base.GetFontString(font);
		}
	}
}
#endregion
