/*
 * Configures the Pirate Adventure game on top of the shared GameBase framework by overriding its
 * setup hooks. It sets the name, version and audio switches, then registers fonts and textures by
 * content path. It loads a default sprite sheet into a shared database and adds the opening
 * screens. It maps the framework's UI color and font requests to game-specific values, falling
 * back to the base class for anything it does not handle. The font paths registered in LoadFonts
 * are the same strings GetFontString hands back, so the two methods must be kept in step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game {
    public class PirateAdventureGame : GameBase {

        public PirateAdventureGame() {}

        /// <summary>
        /// The base call runs first, so each assignment below overrides whatever default the base
        /// class set for the same setting.
        /// </summary>
        protected override void initGameSettings() {
            base.initGameSettings();

            GameSettings.gameName = "Pirate Adventure";
            GameSettings.gameVersion = 0;
            GameSettings.gameVersionMinor = 0;

            // Audio is switched on through the static GameBase.ptr instance rather than through
            // base, so it lands on whichever game object ptr holds when settings are initialized.
            GameBase.ptr.AudioManager.MusicEnabled = true;
            GameBase.ptr.AudioManager.SoundEffectsEnabled = true;
        }

        /// <summary>
        /// Registers exactly the five paths that GetFontString returns for the FontType cases it
        /// handles; renaming or dropping one here without changing that switch leaves a font
        /// request pointing at a path that was never added.
        /// </summary>
        protected override void LoadFonts() {
            base.LoadFonts();

            base.FontManager.Add("fonts/FontSmall");
            base.FontManager.Add("fonts/FontMedium");
            base.FontManager.Add("fonts/FontLarge");
            base.FontManager.Add("fonts/FontMcaLarge");
            base.FontManager.Add("fonts/FontMcaSmall");
        }
    
        /// <summary>
        /// Textures are registered by content path string after the base textures, grouped only by
        /// the comments below; the grouping has no effect on behavior.
        /// </summary>
        protected override void LoadTextures() {
            base.LoadTextures();

            // UI
            base.TextureManager.Add("textures/ui/menu_bar");
            // These two are listed under UI but live in the ocean_map folder, so look there when
            // replacing them.
            base.TextureManager.Add("textures/ocean_map/crosshair");
            base.TextureManager.Add("textures/ocean_map/ship");

            // Scenes
            base.TextureManager.Add("textures/backgrounds/main_menu");
            base.TextureManager.Add("textures/backgrounds/scrolling_screen");
            base.TextureManager.Add("textures/backgrounds/ocean_map");
            base.TextureManager.Add("textures/backgrounds/land_battle");
            base.TextureManager.Add("textures/backgrounds/sea_battle");
            base.TextureManager.Add("textures/backgrounds/blackjack");
            base.TextureManager.Add("textures/backgrounds/parchment");            
            base.TextureManager.Add("textures/backgrounds/FinalScreenNun");
            base.TextureManager.Add("textures/backgrounds/FinalScreenAlchemist");
            base.TextureManager.Add("textures/backgrounds/FinalScreenPirate");
            base.TextureManager.Add("textures/backgrounds/FinalScreenAmazon");

			// Location backgrounds form one long unsorted list, so search it for an existing path
			// before adding a new one rather than registering the same path twice.
			base.TextureManager.Add("textures/backgrounds/amazon_temple");
			base.TextureManager.Add("textures/backgrounds/amazon_baths_3");
			base.TextureManager.Add("textures/backgrounds/amazon_bedrooms_1");
			base.TextureManager.Add("textures/backgrounds/amazon_dining_room");
			base.TextureManager.Add("textures/backgrounds/amazon_courtyard");
			base.TextureManager.Add("textures/backgrounds/amazon_interior");
			base.TextureManager.Add("textures/backgrounds/amazon_living_area_2");
			base.TextureManager.Add("textures/backgrounds/amazon_archways");
			base.TextureManager.Add("textures/backgrounds/amazon_living_quarters_2");
			base.TextureManager.Add("textures/backgrounds/arab_market_3");
			base.TextureManager.Add("textures/backgrounds/beach_bottle");
			base.TextureManager.Add("textures/backgrounds/beach_hut");
			base.TextureManager.Add("textures/backgrounds/beach_night_1");
			base.TextureManager.Add("textures/backgrounds/beach_night_2");
			base.TextureManager.Add("textures/backgrounds/beach1");
			base.TextureManager.Add("textures/backgrounds/beach2");
			base.TextureManager.Add("textures/backgrounds/beach3");
			base.TextureManager.Add("textures/backgrounds/beach4");
			base.TextureManager.Add("textures/backgrounds/beach6");
			base.TextureManager.Add("textures/backgrounds/boulder");
			base.TextureManager.Add("textures/backgrounds/cannon");
			base.TextureManager.Add("textures/backgrounds/cave_inside_1");
			base.TextureManager.Add("textures/backgrounds/cave_inside_2");
			base.TextureManager.Add("textures/backgrounds/cave_outside_4");
			base.TextureManager.Add("textures/backgrounds/desert_oasis_2");
			base.TextureManager.Add("textures/backgrounds/forest_clearing_2");
			base.TextureManager.Add("textures/backgrounds/forest_path_1");
			base.TextureManager.Add("textures/backgrounds/forest_path_2");
			base.TextureManager.Add("textures/backgrounds/forest_path_3");
			base.TextureManager.Add("textures/backgrounds/forest_path_4");
			base.TextureManager.Add("textures/backgrounds/forest_waterfall_2");
			base.TextureManager.Add("textures/backgrounds/forest1");
			base.TextureManager.Add("textures/backgrounds/forest4");
			base.TextureManager.Add("textures/backgrounds/forest6");
			base.TextureManager.Add("textures/backgrounds/forest_temple_3");
			base.TextureManager.Add("textures/backgrounds/fort1");
			base.TextureManager.Add("textures/backgrounds/fort3");
			base.TextureManager.Add("textures/backgrounds/fort4");
			base.TextureManager.Add("textures/backgrounds/harbor3");
			base.TextureManager.Add("textures/backgrounds/harbor4");
			base.TextureManager.Add("textures/backgrounds/harbor5");
			base.TextureManager.Add("textures/backgrounds/harbor6");
			base.TextureManager.Add("textures/backgrounds/harbor7");
			base.TextureManager.Add("textures/backgrounds/army_camp");
			base.TextureManager.Add("textures/backgrounds/ghost_ship_1");
			base.TextureManager.Add("textures/backgrounds/house_outside_1");
			base.TextureManager.Add("textures/backgrounds/house_outside_2");
			base.TextureManager.Add("textures/backgrounds/jungle_waterfall_3");
			base.TextureManager.Add("textures/backgrounds/jungle1");
			base.TextureManager.Add("textures/backgrounds/jungle2");
			base.TextureManager.Add("textures/backgrounds/lake");
			base.TextureManager.Add("textures/backgrounds/kraken");
			base.TextureManager.Add("textures/backgrounds/kraken_flee"); 
			base.TextureManager.Add("textures/backgrounds/mansion_inside_1");
			base.TextureManager.Add("textures/backgrounds/mansion_inside_4");
			base.TextureManager.Add("textures/backgrounds/mansion_outside_1");
			base.TextureManager.Add("textures/backgrounds/monastary_2");
			base.TextureManager.Add("textures/backgrounds/sand_dunes_3");
			base.TextureManager.Add("textures/backgrounds/scrub1");
			base.TextureManager.Add("textures/backgrounds/scrub2");
			base.TextureManager.Add("textures/backgrounds/ship_ocean_1");
			base.TextureManager.Add("textures/backgrounds/ship_ocean_2");
			base.TextureManager.Add("textures/backgrounds/straw_huts_1");
			base.TextureManager.Add("textures/backgrounds/straw_huts_3");
			base.TextureManager.Add("textures/backgrounds/swamp1");
			base.TextureManager.Add("textures/backgrounds/swamp2");
			base.TextureManager.Add("textures/backgrounds/swamp_night");
			base.TextureManager.Add("textures/backgrounds/tavern1");
			base.TextureManager.Add("textures/backgrounds/tavern2");
			base.TextureManager.Add("textures/backgrounds/tavern3");
			base.TextureManager.Add("textures/backgrounds/tavern4");
			base.TextureManager.Add("textures/backgrounds/tower_inside_1");
			base.TextureManager.Add("textures/backgrounds/tower_inside_2");
			base.TextureManager.Add("textures/backgrounds/tower_outside");
			base.TextureManager.Add("textures/backgrounds/town_gate");
			base.TextureManager.Add("textures/backgrounds/port_crown_town_gate");
			base.TextureManager.Add("textures/backgrounds/ocean_night");
			base.TextureManager.Add("textures/backgrounds/jail_cell");
			base.TextureManager.Add("textures/backgrounds/volcano_rim_3");
			base.TextureManager.Add("textures/backgrounds/volcano1");

			// Maps
			base.TextureManager.Add("textures/maps/PortCrown");			
			base.TextureManager.Add("textures/maps/PortScumm");
			base.TextureManager.Add("textures/maps/PortSpice");
			base.TextureManager.Add("textures/maps/PortMossEasyLay");
			base.TextureManager.Add("textures/maps/CannibalIsland");
			base.TextureManager.Add("textures/maps/IsleOfTheAmazonians");
			base.TextureManager.Add("textures/maps/SkullIsland");
			base.TextureManager.Add("textures/maps/ShipwreckReef");
			base.TextureManager.Add("textures/maps/MonsterIsland");
			base.TextureManager.Add("textures/maps/PirateBay");
			base.TextureManager.Add("textures/maps/GhostShip");
			base.TextureManager.Add("textures/maps/CastawayIsland");

            // Blackjack
            base.TextureManager.Add("textures/blackjack/classic_13x4x560x780");
            base.TextureManager.Add("textures/blackjack/modern_13x4x560x780"); 

        
        }
        
        /// <summary>
        /// The sprite sheet database is created and stored under SpriteSheetDB.key before any
        /// screen is constructed, so it already exists when the two screens below are built.
        /// </summary>
        protected override void LoadContent() {
            base.LoadContent();

            SpriteSheetDB SSDB = new SpriteSheetDB();
            Database.Set(SpriteSheetDB.key, SSDB);


            // The content pipeline loads the MultipleChoiceAdventureSpriteSheet asset as a
            // SpriteSheet and stores it under the key default.
            SSDB.Set("default", base.Content.Load<SpriteSheet>("MultipleChoiceAdventureSpriteSheet"));

            // The main menu is added before the company logo screen, and that call order is kept
            // here.
            AddScreen(new PirateAdventureMainMenuScreen());
            AddScreen(new CompanyLogoScreen());
        }

        protected override void Initialize() {
            base.Initialize();
        }

        protected override void UnloadContent() {
            base.UnloadContent();
        }

        private void UpdateMusic(GameTime gameTime) {
             if(base.AudioManager.MusicEnabled == true) {

            }
        }

        
        /// <summary>
        /// The base update runs before the music hook on every frame.
        /// </summary>
        protected override void Update (GameTime gameTime) {
            base.Update(gameTime);
            UpdateMusic(gameTime);
        }

        protected override void Draw (GameTime gameTime) {
            base.Draw(gameTime);
        }

        /// <summary>
        /// The base class receives this string as the storage container name, so changing it
        /// changes the container the game's saves are written to and read from.
        /// </summary>
        public override string storageContainerName() {
            return "PirateAdventure";
        }

        /// <summary>
        /// Only five UiColor values get game-specific colors; for example MENU_FONT_COLOR_NORMAL
        /// returns Black, and every other value falls through the switch to the base
        /// implementation.
        /// </summary>
        public override Color GetUiColor(UiColor color) {
            switch (color) {
            case UiColor.TEXT_COLOR_BLUE: return Color.Blue;
            case UiColor.TEXT_COLOR_DARK_GRAY: return Color.DarkGray;
            case UiColor.TEXT_COLOR_MEDIUM_GRAY: return Color.Gray;
            case UiColor.MENU_FONT_COLOR_NORMAL: return Color.Black;
            case UiColor.SAVE_MENU_TEXT_COLOR_RELEASED: return Color.Gray;
            }

            return base.GetUiColor(color);
        }

        /// <summary>
        /// Maps a requested FontType to one of the paths registered in LoadFonts; medium and helper
        /// both resolve to fonts/FontSmall, so changing that file affects both, and any unlisted
        /// type goes to the base implementation.
        /// </summary>
        public override string GetFontString(FontType font) {
            switch (font) {
            case FontType.medium: return "fonts/FontSmall";
            case FontType.intro: return "fonts/FontMedium";
            case FontType.choice: return "fonts/FontLarge";
            case FontType.brush: return "fonts/FontMcaSmall";
            case FontType.manuscript: return "fonts/FontMcaLarge";
            case FontType.helper: return "fonts/FontSmall";
            }

            return base.GetFontString(font);
        }
    }
}
