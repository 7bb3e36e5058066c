/*
 * Provides a popup sea-travel menu on top of a PirateAdventureGameScreen. Picking a destination
 * sets the owner's jumpToLocation flag and gameLocation, then removes this screen, which leaves
 * the choice in the owner's fields. "Piracy!" instead pushes a sea-battle screen and leaves the
 * location unchanged. Three of the destinations appear only once matching flags are found in the
 * owner's actions. Each Update moves the crosshair to match the current menu selection. This
 * screen also updates and draws the owner's resource entities on top of its own.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    internal class PirateAdventureGameScreenOcean : GameScreen
    {
        EntityManager entityManager = new EntityManager();
        UIMenu menu;
        Entity entityCrosshair;
        Entity entityShip;
        /// <summary>
        /// Owning screen, which this screen both reads and writes: actions, gameLocation,
        /// oceanMapLocation, jumpToLocation and entityManagerResources.
        /// </summary>
        PirateAdventureGameScreen gameScreen;

        public PirateAdventureGameScreenOcean( PirateAdventureGameScreen _gameScreen )
        {
            gameScreen = _gameScreen;
            var scrollingScreen = EntityFactory.CreateSprite( "background", GameBase.ptr.TextureManager.Get( "textures/backgrounds/ocean_map" ) );
            scrollingScreen.FadeIn( 250 );
            entityManager.Add( scrollingScreen );

            var texture = GameBase.ptr.TextureManager.Get( "textures/ocean_map/crosshair" );
            entityCrosshair = EntityFactory.CreateSprite( "crosshair", texture, Temp.Vector2( texture.Width / 2, texture.Height / 2 ) );
            // gameLocation holds a PirateAdventureLocation, so this calls the location overload.
            // That overload returns (-100,-100) for every location, so the crosshair and the ship
            // both start at that point.
            entityCrosshair.Position = GameLocationPosition( gameScreen.gameLocation );
            entityManager.Add( entityCrosshair );

            var texture2 = GameBase.ptr.TextureManager.Get( "textures/ocean_map/ship" );
            entityShip = EntityFactory.CreateSprite( "ship", texture2, Temp.Vector2( texture2.Width / 2, texture2.Height / 2 ) );
            entityShip.Position = GameLocationPosition( gameScreen.gameLocation );
            entityManager.Add( entityShip );
            InitMenu();
        }
        /// <summary>
        /// Turns a menu position into a location, following the order in which InitMenu adds its
        /// items: 0 is "Piracy!" mapped to MerchantShipping, 1 to 9 are the fixed ports and
        /// islands, and 10 to 12 are the optional ones. Index 3 gives PortSpice and then
        /// (-100,-100) from the other overload. Any index outside 0 to 12 gives (0,0).
        /// </summary>
        private Vector2 GameLocationPosition( int menuIndex )
        {
            switch( menuIndex )
            {
            case 0: return GameLocationPosition( PirateAdventureLocation.MerchantShipping );
            case 1: return GameLocationPosition( PirateAdventureLocation.PortCrownStart );
            case 2: return GameLocationPosition( PirateAdventureLocation.PortScumm );
            case 3: return GameLocationPosition( PirateAdventureLocation.PortSpice );
            case 4: return GameLocationPosition( PirateAdventureLocation.PortMossEasyLay );
            case 5: return GameLocationPosition( PirateAdventureLocation.CannibalIsland );
            case 6: return GameLocationPosition( PirateAdventureLocation.IsleOfTheAmazonians );
            case 7: return GameLocationPosition( PirateAdventureLocation.SkullIsland );
            case 8: return GameLocationPosition( PirateAdventureLocation.MonsterIsland );
            case 9: return GameLocationPosition( PirateAdventureLocation.CastawayIsland );
            case 10: return GameLocationPosition( PirateAdventureLocation.ShipwreckReef );
            case 11: return GameLocationPosition( PirateAdventureLocation.PirateBay );
            case 12: return GameLocationPosition( PirateAdventureLocation.GhostShip );
            default: return Temp.Vector2( 0, 0 );
            }
        }
        /// <summary>
        /// Every location currently maps to the same off-screen point, (-100,-100).
        /// </summary>
        private Vector2 GameLocationPosition( PirateAdventureLocation location )
        {
            return Temp.Vector2( -100, -100 );
        }
        /// <summary>
        /// Reverse of the index mapping for the ten fixed entries only. ShipwreckReef, PirateBay,
        /// GhostShip and any other location return -1.
        /// </summary>
        private int MenuSelectionIndex( PirateAdventureLocation location )
        {
            switch( location )
            {
                case PirateAdventureLocation.MerchantShipping: return 0;
                case PirateAdventureLocation.PortCrownStart: return 1;
                case PirateAdventureLocation.PortScumm: return 2;
                case PirateAdventureLocation.PortSpice: return 3;
                case PirateAdventureLocation.PortMossEasyLay: return 4;
                case PirateAdventureLocation.CannibalIsland: return 5;
                case PirateAdventureLocation.IsleOfTheAmazonians: return 6;
                case PirateAdventureLocation.SkullIsland: return 7;
                case PirateAdventureLocation.MonsterIsland: return 8;
                case PirateAdventureLocation.CastawayIsland: return 9;
                default: return -1;
            }
        }

        private void InitMenu()
        {
            // The menu is centred horizontally and placed at the top of the safe area.
            menu = new UIMenu( true, TextProperties.Dropshadow, Temp.Vector2( Resolution.Width * 0.5f, Resolution.SafeAreaYOffset + 0 ) );
            var texture = GameBase.ptr.TextureManager.Get( "textures/ui/menu_bar" );
            var small = FontType.LargeBold;
            menu.Add( "Piracy!", SeaBattle, texture, small );
            menu.Add( "Port Crown", PortCrownStart, texture, small );
            menu.Add( "Port Scumm", PortScumm, texture, small );
            menu.Add( "Port Spice", PortSpice, texture, small );
            menu.Add( "Port Moss Easylay", PortMossEasyLay, texture, small );
            menu.Add( "Cannibal Island", CannibalIsland, texture, small );
            menu.Add( "Isle Of The Amazonians", IsleOfTheAmazonians, texture, small );
            menu.Add( "Skull Island", SkullIsland, texture, small );
            menu.Add( "Monster Island", MonsterIsland, texture, small );
            menu.Add( "Castaway Island", CastawayIsland, texture, small );
            // Optional entries are appended after Castaway Island, so their indices depend on
            // which of them have been discovered.
            if( gameScreen.actions.Contains( PirateAdventureAction.ShipwreckReefDiscovered ) )
            {
                menu.Add( "Shipwreck Reef", ShipwreckReef, texture, small );
            }
            if( gameScreen.actions.Contains( PirateAdventureAction.PirateBayDiscovered ) )
            {
                menu.Add( "Pirate Bay", PirateBay, texture, small );
            }
            if( gameScreen.actions.Contains( PirateAdventureAction.GhostShipDiscovered ) )
            {
                menu.Add( "Ghost Ship", GhostShip, texture, small );
            }
            // The starting selection comes from oceanMapLocation, not gameLocation. A ship at an
            // optional location gets -1 here, and UIMenu decides what that means.
            menu.Initialise( MenuSelectionIndex( gameScreen.oceanMapLocation ) );
        }

        /// <summary>
        /// Every destination handler follows the same pattern: raise jumpToLocation, store the
        /// target location in the owner, then remove this popup through BackToGame.
        /// </summary>
        private void PortCrownStart( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.PortCrownStart;
            BackToGame( null, EventArgs.Empty );
        }
        /// <summary>
        /// The battle screen is added on top of this one, and this screen stays open underneath it.
        /// </summary>
        private void SeaBattle( object sender, EventArgs e )
        {
            GameBase.ptr.AddScreen( new PirateAdventureGameScreenBattleSea( gameScreen ) );
        }
        private void PortScumm( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.PortScumm;
            BackToGame( null, EventArgs.Empty );
        }

        private void PortSpice( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.PortSpice;
            BackToGame( null, EventArgs.Empty );
        }
        private void PortMossEasyLay( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.PortMossEasyLay;
            BackToGame( null, EventArgs.Empty );
        }
        private void CannibalIsland( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.CannibalIsland;
            BackToGame( null, EventArgs.Empty );
        }
        private void IsleOfTheAmazonians( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.IsleOfTheAmazonians;
            BackToGame( null, EventArgs.Empty );
        }
        private void SkullIsland( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.SkullIsland;
            BackToGame( null, EventArgs.Empty );
        }
        private void ShipwreckReef( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.ShipwreckReef;
            BackToGame( null, EventArgs.Empty );
        }
        private void MonsterIsland( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.MonsterIsland;
            BackToGame( null, EventArgs.Empty );
        }
        private void PirateBay( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.PirateBay;
            BackToGame( null, EventArgs.Empty );
        }
        private void GhostShip( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.GhostShip;
            BackToGame( null, EventArgs.Empty );
        }
        private void CastawayIsland( object sender, EventArgs e )
        {
            gameScreen.jumpToLocation = true;
            gameScreen.gameLocation = PirateAdventureLocation.CastawayIsland;
            BackToGame( null, EventArgs.Empty );
        }

        private void BackToGame( object sender, EventArgs e )
        {
            GameBase.ptr.RemoveScreen( this );
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }
        void UpdateCrosshair()
        {
            // The crosshair follows the live selection index, converted through the int overload
            // of GameLocationPosition.
            entityCrosshair.Position = GameLocationPosition( menu.SelectionIndex() );
        }
        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );
            entityManager.Update( gameTime );
            // The menu updates before the crosshair, so the crosshair reflects any selection
            // change made this frame.
            menu.Update( gameTime );
            UpdateCrosshair();
            // The owner's resource entities are advanced here as well, because this popup draws
            // them; Draw renders them last so they sit above the map and the menu.
            gameScreen.entityManagerResources.Update( gameTime );
        }
        public override void Draw( SpriteBatch spriteBatch )
        {
            base.Draw( spriteBatch );
            entityManager.Draw( spriteBatch );
            menu.Draw( spriteBatch );
            gameScreen.entityManagerResources.Draw( spriteBatch );
        }
        public override bool HandleInput( InputState input )
        {
            // B or Escape removes the screen, but the menu and the entities still receive this
            // input afterwards in the same call.
            if( input.IsNewButtonPress( Buttons.B ) || input.IsNewKeyPress( Keys.Escape ) )
            {
                GameBase.ptr.RemoveScreen( this );
            }
            menu.HandleInput( input );

            return entityManager.HandleInput( input );
        }
        public override ScreenType Type() { return ScreenType.MapNavigation; }
        public override bool IsPopup() { return true; }
    }
}
