/*
 * Configures the Dead War game on GameBase and chooses its music each frame. LoadContent calls
 * base.LoadContent first, then stores the sprite sheet and the validated animation database, and
 * adds the main menu and logo screens. Update runs base.Update and then UpdateMusic, which picks a
 * track from the active screen's type. In the tactical battle screen, two millisecond timers
 * throttle the enemy-awareness check and hold combat music before it falls back to ambient music.
 * Music and sound effects start disabled, so UpdateMusic does nothing until MusicEnabled becomes
 * true.
 */
namespace _Game
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using _Core;
	using System;
	
	public class DwGame : GameBase
	{
		public DwGame()
		{
			
		}
		
		protected override void initGameSettings()
		{
			base.initGameSettings();
			
			GameSettings.gameName = "Dead War";
			GameSettings.gameVersion = 0;
			GameSettings.gameVersionMinor = 0;
			
			// The variation number is the suffix of the Combat_ and Ambient_ track names: for
			// example, 2 gives "Combat_2" and "Ambient_2".
			battleMusicVariation = GameBase.ptr.Rand.GetInt(6);
			GameBase.ptr.AudioManager.MusicEnabled = false;
			GameBase.ptr.AudioManager.SoundEffectsEnabled = false;
		}
		
        protected override void LoadFonts()
        {
            base.LoadFonts();

			this.FontManager.Add("fonts/FontSmall");
			this.FontManager.Add("fonts/FontMedium");
			this.FontManager.Add("fonts/FontLarge");
		}
		
        protected override void LoadTextures()
        {
            base.LoadTextures();
        }
		
        protected override void LoadContent()
        {
			base.LoadContent();
			
			SpriteSheetDB spriteSheetDB = new SpriteSheetDB();
			this.Database.Set(SpriteSheetDB.key, spriteSheetDB);
			
			SpriteSheet spriteSheet = Content.Load<SpriteSheet>("DeadWarSpriteSheet");
			spriteSheetDB.Set("default", spriteSheet);
			
			AnimDB animDB = Content.Load<AnimDB>("database/DeadWar/AnimDB");
			this.Database.Set(AnimDB.key, animDB);
			this.Database.Get(AnimDB.key).Validate();		

			AddScreen(new DwMainMenuScreen());

			AddScreen(new CompanyLogoScreen());
		}

		protected override void Initialize()
		{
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
				GameScreen screen = ActiveScreen();
				
				if(screen != null)
				{
					switch(screen.Type())
					{
						case ScreenType.BattleTactical:
						{
							// The threat check runs on a 500 ms timer. Starting at 0, it fires on
							// the first frame, then resets to 500 and is counted down by each
							// frame's elapsed milliseconds; at 16 ms frames it fires again after
							// 32 frames.
							if(checkplayerUnderThreatTime >= 0)
							{
								checkplayerUnderThreatTime -= gameTime.ElapsedGameTime.Milliseconds;
							}
							
							if(checkplayerUnderThreatTime <= 0)
							{
								playerUnderThreat = GameBase.ptr.MapManager.CurrentMap.AnyEnemiesAwareOfAnyAllies();
								checkplayerUnderThreatTime = 500;
							}
							
							if(playerUnderThreat == true)
							{
								// Each threatened check restarts a 3000 ms hold, so combat music
								// keeps playing until the player has gone unthreatened for about
								// three seconds.
								combatMusicCooldown = 3000;
								GameBase.ptr.AudioManager.PlayMusic("Combat_"+battleMusicVariation.ToString(), true);								
							}
							else
							{
								if(combatMusicCooldown >= 0)
								{
									combatMusicCooldown -= gameTime.ElapsedGameTime.Milliseconds;
								}
								
								if(combatMusicCooldown <= 0)
								{
									// Reached once the hold has counted down to zero or below.
									GameBase.ptr.AudioManager.PlayMusic("Ambient_"+battleMusicVariation.ToString(), true);
								}							
							}
							
							break;
						}
						
						case ScreenType.MainMenu:
						{
							// Visiting the main menu resets the variation, so later battles use
							// track 0 rather than the random pick made at start-up.
							battleMusicVariation = 0;
							
							break;
						}
						
						case ScreenType.Title:
						case ScreenType.Options:
						{
							// Victory and Defeat tracks are left playing on these screens rather
							// than being replaced by the menu music.
							if((GameBase.ptr.AudioManager.CurrentMusic != "Victory") && (GameBase.ptr.AudioManager.CurrentMusic != "Defeat"))
							{
								AudioManager.PlayMusic("MainMenu", true);
							}							
							break;
						}
					}
				}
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
			return "Dead War";
		}
		
        public override Color GetUiColor(UiColor color)
        {
			switch(color)
			{
				case UiColor.Primary: return Color.LightGray;
				case UiColor.Secondary: return Color.DarkGray;
				case UiColor.Tertiary: return Color.Black;
				case UiColor.Font: return Color.Red;
				case UiColor.Hilight: return Color.Gray;
				default: return base.GetUiColor(color);
			}
		}
		
        public override string GetFontString(FontType font)
        {
			switch(font)
			{
				case FontType.Default: return "fonts/FontSmall";
				case FontType.ButtonText: return "fonts/FontMedium";
				case FontType.MenuTitle: return "fonts/FontLarge";
				default: return base.GetFontString(font);
			}
		}

		/// <summary>
		/// Track-name suffix, picked at random at start-up and reset to 0 on the main menu.
		/// </summary>
		private int battleMusicVariation;
		/// <summary>
		/// Cached result of the last enemy-awareness check, refreshed every 500 ms in battle.
		/// </summary>
		private bool playerUnderThreat = false;
		/// <summary>
		/// Milliseconds left before combat music may give way to ambient music.
		/// </summary>
		private int combatMusicCooldown = 0;
		/// <summary>
		/// Milliseconds left until the next enemy-awareness check.
		/// </summary>
		private int checkplayerUnderThreatTime = 0;
	}
}
