/*
 * Configures the Christmas Carnage game on top of GameBase by overriding its setup hooks: settings
 * and audio flags, fonts, textures, data stores, start-up screens, UI colours and font names.
 * LoadContent first stores the sprite sheet, animation, audio variation and variant databases in
 * the shared Database. It then calls base.LoadContent and adds the front-end and logo screens.
 * LoadAudio and later screens read those stores back by their key, so each store must be set
 * before anything looks it up.
 */
namespace _Game
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using _Core;
	
	public class ChristmasCarnageMain : GameBase
	{		

		protected override void initGameSettings()
		{
			base.initGameSettings();
			
			GameSettings.gameName = "Christmas Carnage";
			GameSettings.gameVersion = 0;
			GameSettings.gameVersionMinor = 0;

			// Voice is marked available and enabled while music starts off, so UpdateMusic below
			// does nothing at start-up.
			AudioManager.VoiceAvailable = true;
			AudioManager.MusicEnabled = false;
			AudioManager.SoundEffectsEnabled = true;
			AudioManager.VoiceEnabled = true;
		}

        protected override void LoadFonts()
        {
            base.LoadFonts();

			this.FontManager.Add("fonts/FontSmall");
			this.FontManager.Add("fonts/FontMedium");
			this.FontManager.Add("fonts/FontLarge");
			this.FontManager.Add("fonts/FontMcaLarge");
			this.FontManager.Add("fonts/FontMcaSmall");
			this.FontManager.Add("fonts/FontXmasVerySmall");
			this.FontManager.Add("fonts/FontXmasSmall");
			this.FontManager.Add("fonts/FontXmasLarge");
			this.FontManager.Add("fonts/FontXmasVeryLarge");
		}
		
        protected override void LoadAudio()
        {
            base.LoadAudio();

			// The cast assumes LoadContent has already stored an AudioRandomContainerDB under this
			// key; a missing entry or an entry of another type fails here.
			AudioRandomContainerDB ARC = (AudioRandomContainerDB)Database.Get(AudioRandomContainerDB.key);
            ARC.LoadContent();
		}

        protected override void LoadTextures()
        {
            base.LoadTextures();

			TextureManager.Add("textures/ui/menu_bar");

			TextureManager.Add("textures/ui/LobbyPlayer0");
			TextureManager.Add("textures/ui/LobbyPlayer2");
			TextureManager.Add("textures/ui/LobbyPlayer3");
			TextureManager.Add("textures/ui/LobbyPlayer4");

			TextureManager.Add("textures/backgrounds/main_menu2");
		
			TextureManager.Add("textures/backgrounds/background_baubles");
			TextureManager.Add("textures/backgrounds/background_blue");
			TextureManager.Add("textures/backgrounds/background_candy");
			TextureManager.Add("textures/backgrounds/background_rainbow");
			TextureManager.Add("textures/backgrounds/background_snowflakes");
			TextureManager.Add("textures/backgrounds/background_tree_colourful");
			TextureManager.Add("textures/backgrounds/background_trees");
			TextureManager.Add("textures/backgrounds/background_night_sky");
		}

        protected override void LoadContent()
        {
			{
				// Each block is scoped so its local names stay separate. The sprite sheet is
				// stored under the name "default", which screens such as the credits screen use to
				// fetch it.
				SpriteSheetDB spriteSheetDB = new SpriteSheetDB();
				this.Database.Set(SpriteSheetDB.key, spriteSheetDB);

				SpriteSheet spriteSheet = Content.Load<SpriteSheet>("Tss");
				spriteSheetDB.Set("default", spriteSheet);
			}
			
			{
				AnimDB animDB = Content.Load<AnimDB>("database/Tss/TssAnimDB");
				this.Database.Set(AnimDB.key, animDB);
				// Validate is called on the instance fetched back from the Database, so it checks
				// exactly what was stored under the key.
				this.Database.Get(AnimDB.key).Validate();
			}

			{
				AudioRandomContainerDB animDB = Content.Load<AudioRandomContainerDB>("database/Tss/TssAudioRandomVariationDB");
				this.Database.Set(AudioRandomContainerDB.key, animDB);
				this.Database.Get(AudioRandomContainerDB.key).Validate();
			}
			
			{
				// The variant database is loaded through a fresh ContentManager that shares the
				// game's services and root directory, so its asset is tracked apart from the
				// game's own Content manager.
				ContentManager cm = new ContentManager(GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory);
				VariantDB variantDB = cm.Load<VariantDB>("database/Tss/TssVariantDB");
				this.Database.Set(VariantDB.key, variantDB);
			}

			// Runs after all four stores are set, so any base loading that reads them finds them
			// in place.
			base.LoadContent();

			AddScreen(new ChristmasCarnageFrontEnd());

			AddScreen(new CompanyLogoScreen());
		}

		protected override void Initialize()
		{
			// "Back" held whilst the game starts: the pads are known once the platform has read its first events, just before Initialize
			if (InputState.AnyControllerButtonPress(Buttons.Back))
			{
				// Both the game's own flag and the platform Guide are set, so trial checks made
				// through either one report trial mode.
				GameSettings.simulatedTrialMode = true;
				Guide.SimulateTrialMode = true;
			}
			base.Initialize();
		}

		protected override void UnloadContent()
		{
			base.UnloadContent();
		}

		private void UpdateMusic(GameTime gameTime)
		{
			if(AudioManager.MusicEnabled == true)
			{
			}
		}

		protected override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
		
			UpdateMusic(gameTime);            
		}

		protected override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
		}

		public override string storageContainerName()
		{
			return "Christmas Carnage";
		}
		
        /// <summary>
        /// Colours not listed here fall through to the GameBase defaults.
        /// </summary>
        public override Color GetUiColor(UiColor color)
        {
			switch(color)
			{
				case UiColor.Primary: return Color.Blue;
				case UiColor.Secondary: return Color.DarkGray;
				case UiColor.Tertiary: return Color.Gray;
				case UiColor.Font: return Color.Black;
				case UiColor.Hilight: return Color.Gray;
				default: return base.GetUiColor(color);
			}
		}
		
        public override string GetFontString(FontType font)
        {
			// The returned paths match names added in LoadFonts, so each mapped font type refers
			// to a font that was loaded; IngameText and Default share the small font.
			switch(font)
			{
				case FontType.IngameText: return "fonts/FontSmall";
				case FontType.Default: return "fonts/FontSmall";
				
				case FontType.ButtonText: return "fonts/FontMedium";
				case FontType.MenuTitle: return "fonts/FontLarge";
								
				case FontType.XmasVerySmall: return "fonts/FontXmasVerySmall";
				case FontType.XmasSmall: return "fonts/FontXmasSmall";
				case FontType.XmasLarge: return "fonts/FontXmasLarge";
				case FontType.XmasVeryLarge: return "fonts/FontXmasVeryLarge";
				default: return base.GetFontString(font);
			}
		}
	}
}
