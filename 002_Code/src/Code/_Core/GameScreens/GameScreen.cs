/*
 * Defines the screen types and the base class every game screen derives from. GameScreen
 * implements the update, draw and input interfaces with empty virtual hooks, so a subclass
 * overrides only what it needs. Each default does nothing or returns a fixed value: false for
 * input and popup checks, true for UpdateGameTime and Unknown for Type.
 */
namespace _Core {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public enum ScreenType {
        MainMenu,
        Options,
        Instructions,
        Map,

        PirateAdventure,
        PirateAdventureBattleLand,
        PirateAdventureBattleSea,
        PirateAdventureOcean,
        PirateAdventureBlackjack,

        Inventory,

        Campaign,
        CampaignShop,
        CampaignResults,
        CampaignEvent,

        Battle,

        MessageBox,
        CompanyLogo,
        Credits,
        
        McaIntro,

        Unknown,

        Title,
        Base,
        Popup,
        Cutscene,
        GameScreen,
        HalloweenScreamScrollingTextScreen,
        HSToddlerMinigame_WhackOAbomination,
        MainGame,
        MapNavigation,
        PirateAdventureText,
        SecondLayer,
        /// <summary>
        /// Aliases from here on reuse earlier values, so Play cannot be told apart from Battle, nor
        /// Shop from CampaignShop.
        /// </summary>
        Play = Battle,
        BattleTactical = Battle,
        ChristmasCarnageOptions = Battle,
        DwCampaignScreen = Map,
        DwMainMenuScreen = MainMenu,
        SCREEN_TYPE_FRONT_END = MainMenu,
        DwOptions = Options,
        SHOP = CampaignShop,
        Shop = CampaignShop,
        LOGO = CompanyLogo,
        DwCampaignEvent = CampaignEvent,
        ChristmasCarnageCampaignResult = CampaignResults,
        PirateAdventureSeaBattle = PirateAdventureBattleSea
    }

    internal interface IUpdateable {
        void Update(GameTime gameTime);
    }

    internal interface iDrawableSpriteBatch {
        void Draw(SpriteBatch spriteBatch);
    }

    internal interface iInputHandler {
        bool HandleInput(InputState input);
    }

    public abstract class GameScreen : IUpdateable, iDrawableSpriteBatch, iInputHandler {
        public GameScreen() { }

        #region Virtual methods
        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void Update(GameTime gameTime) { }

        /// <summary>
        /// Returning false reports the input as not handled by this screen.
        /// </summary>
        public virtual bool HandleInput(InputState input) { return false; }

        public virtual void OnEnter() { }

        public virtual void OnExit() { }
		
        public virtual void Draw(SpriteBatch spriteBatch) { }

        public virtual bool UpdateGameTime() { return true; }

        public virtual bool IsPopup() { return false; }

        /// <summary>
        /// Subclasses that do not override this report Unknown, which no alias shares.
        /// </summary>
        public virtual ScreenType Type() {
            return ScreenType.Unknown;
        }
        #endregion
    } // end of class GameScreen

} // end of namespace _Core
