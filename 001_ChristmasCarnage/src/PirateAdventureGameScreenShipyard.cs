/*
 * Provides a popup shop where the player spends playerStats[0] on hull repairs, crew or one of
 * seven ships from the owner's ships list. playerStats is used by slot: [0] is the money spent on
 * everything here, [1] crew, [2] ship type index, [3] cannons, [4] hull and [5] speed. Menu items
 * sit at fixed positions: 0 repair, 1 hire crew, 2 to 8 the ships, 9 Back. After every purchase
 * UpdateMenu works out the next repair and crew batch sizes, refreshes the stats text and enables
 * or disables each item to match.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    internal class PirateAdventureGameScreenShipyard : GameScreen
    {
        /// <summary>
        /// These indices must match the order of the menu.Add calls in InitMenu.
        /// </summary>
        const int RepairShipMenuItemIndex = 0;
        const int HireCrewMenuItemIndex = 1;

        /// <summary>
        /// At most this many crew are hired per purchase.
        /// </summary>
        const int crewBuyingUnit = 5;
        const int costPerCrewUnit = 10;

        /// <summary>
        /// At most this many hull points are repaired per purchase.
        /// </summary>
        const int repairBuyingUnit = 5;
        const int costPerRepairUnit = 10;

        EntityManager entityManager = new EntityManager();
        UIMenu menu;

        PirateAdventureGameScreen gameScreen;
        EntityManager entityManagerPlayerStats = new EntityManager();
        /// <summary>
        /// crewToHire and hullToRepair hold the next batch sizes. The Calculate methods set them,
        /// and OnHireCrew and OnRepair spend them.
        /// </summary>
        int crewToHire = 0;
        int hullToRepair = 0;
        Entity entityPlayerStats;

        public PirateAdventureGameScreenShipyard( PirateAdventureGameScreen _gameScreen )
        {
            gameScreen = _gameScreen;
            CalculateCrewLevels();
            CalculateRepairLevels();

            var scrollingScreen = EntityFactory.CreateSprite( "background", GameBase.ptr.TextureManager.Get( "textures/backgrounds/scrolling_screen" ) );
            scrollingScreen.FadeIn( 250 );
            entityManager.Add( scrollingScreen );

            // This must come before InitMenu, because InitMenu calls UpdateMenu, which writes into
            // entityPlayerStats.
            CreateEntityPlayerStats();
            InitMenu();
        }
        private void InitMenu()
        {
            menu = new UIMenu( true, TextProperties.Dropshadow, Temp.Vector2( Resolution.WidthHalf, Resolution.SafeAreaYOffset + 150 ) );
            Texture2D texture = GameBase.ptr.TextureManager.Get( "textures/ui/menu_bar" );
            FontType Font = FontType.LargeBold;
            menu.Add( "Repair ship", OnRepair, texture, Font );
            menu.Add( "Hire Crew", OnHireCrew, texture, Font );
            // Ships 0 to 6 become menu items 2 to 8, each labelled with its name and cost.
            for( int ii = 0; ii < 7; ++ii )
            {
                menu.Add( "Buy " + gameScreen.ships[ ii ].name + "(" + gameScreen.ships[ ii ].cost + ")", OnBuyShip, texture, Font );
            }
            menu.Add( "Back", OnBack, texture, Font );
            menu.Initialise();
            UpdateMenu();
        }
        private void UpdateMenu()
        {
            CalculateCrewLevels();
            CalculateRepairLevels();
            UpdateEntityPlayerStats();

            menu.Get( RepairShipMenuItemIndex ).UiState = CanRepairShip() ? UiState.Idle : UiState.Inactive;
            menu.Get( HireCrewMenuItemIndex ).UiState = gameScreen.HaveAShip() && NeedToBuyCrew() && CanAffordCrew() ? UiState.Idle : UiState.Inactive;
            for( int ii = 0; ii < 7; ++ii )
            {
                // The ii+1+1 offset skips the repair and hire items. A ship is offered when it is
                // affordable and either ship slot [2] holds 7 or the ship's index is above the
                // current type. For example, a player with type 3 can only be offered types 4, 5
                // and 6.
                menu.Get( ii + 1 + 1 ).UiState = ( CanAffordToBuyShip( (PirateAdventureShipType)ii ) && ( gameScreen.playerStats[ 2 ] == 7 || ii > gameScreen.playerStats[ 2 ] ) ) ? UiState.Idle : UiState.Inactive;
            }
            menu.Initialise();
        }

        public void OnBack( object sender, EventArgs args )
        {
            GameBase.ptr.RemoveScreen( this );
        }
        public void OnRepair( object sender, EventArgs args )
        {
            // Each hull point costs 10, so a full batch of 5 costs 50.
            gameScreen.playerStats[0] -= hullToRepair * 10;
            gameScreen.playerStats[4] += hullToRepair;
            UpdateMenu();
        }

        /// <summary>
        /// Takes the missing hull (hullStrength minus current hull), caps it at the batch size,
        /// then lowers it until the cost at 10 each fits the money. For example, strength 40, hull
        /// 32 and money 35 give 8, capped to 5. Then 50 &gt; 35 and 40 &gt; 35 step it down,
        /// leaving 3, which costs 30.
        /// </summary>
        private void CalculateRepairLevels()
        {
            if( !CanRepairShip() )
            {
                hullToRepair = 0;
                return;
            }
            int remaining = ( gameScreen.ships[ gameScreen.playerStats[ 2 ] ].hullStrength ) - gameScreen.playerStats[ 4 ];
            hullToRepair = ( remaining > repairBuyingUnit ) ? repairBuyingUnit : remaining;
            while( ( hullToRepair * 10 ) > gameScreen.playerStats[ 0 ] )
            {
                hullToRepair--;
            }
        }

        private bool CanRepairShip()
        {
            // This needs strictly more than 10 money, so a player with exactly 10 cannot repair,
            // even though hiring crew accepts exactly 10.
            return ( gameScreen.HaveAShip() && ( gameScreen.playerStats[ 0 ] > 10 ) && ( gameScreen.playerStats[ 4 ] < gameScreen.ships[ gameScreen.playerStats[ 2 ] ].hullStrength ) );
        }

        public void OnBuyShip( object sender, EventArgs args )
        {
            // Subtracting 2 turns the selected menu item back into a ship type, which depends on
            // the ships sitting at items 2 to 8.
            BuyShip( (PirateAdventureShipType)( menu.SelectionIndex() - 2 ) );
        }

        private bool CanAffordToBuyShip( PirateAdventureShipType type )
        {
            return gameScreen.playerStats[ 0 ] >= gameScreen.ships[ (int)type ].cost;
        }

        /// <summary>
        /// Buying a ship takes its cost and sets the type, speed and cannons, with the hull at full
        /// strength. The crew count in slot [1] is left as it was.
        /// </summary>
        private void BuyShip( PirateAdventureShipType type )
        {
            gameScreen.playerStats[ 0 ] -= gameScreen.ships[ (int)type ].cost;
            gameScreen.playerStats[ 2 ] = (int)type;
            gameScreen.playerStats[ 5 ] = gameScreen.ships[ (int)type ].speed;
            gameScreen.playerStats[ 3 ] = gameScreen.ships[ (int)type ].numCannons;
            gameScreen.playerStats[ 4 ] = gameScreen.ships[ (int)type ].hullStrength;
            UpdateMenu();
        }

        /// <summary>
        /// Works like CalculateRepairLevels, but for crew capacity minus current crew. For example,
        /// capacity 20, crew 18 and money 100 give a batch of 2. Having no ship, or less than 10
        /// money, gives 0.
        /// </summary>
        private void CalculateCrewLevels()
        {
            if( !gameScreen.HaveAShip() || gameScreen.playerStats[ 0 ] < 10 )
            {
                crewToHire = 0;
                return;
            }
            int remaining = ( gameScreen.ships[ gameScreen.playerStats[ 2 ] ].crew ) - gameScreen.playerStats[ 1 ];
            crewToHire = ( remaining > crewBuyingUnit ) ? crewBuyingUnit : remaining;
            while( ( crewToHire * 10 ) > gameScreen.playerStats[ 0 ] )
            {
                crewToHire--;
            }
        }

        private bool NeedToBuyCrew()
        {
            return gameScreen.playerStats[ 1 ] < gameScreen.ships[ gameScreen.playerStats[ 2 ] ].crew;
        }

        private bool CanAffordCrew()
        {
            return gameScreen.playerStats[ 0 ] >= 10;
        }
        private void OnHireCrew( object sender, EventArgs args )
        {
            // Each crew member costs 10.
            gameScreen.playerStats[ 0 ] -= crewToHire * 10;
            gameScreen.playerStats[ 1 ] += crewToHire;
            UpdateMenu();
        }

        private void CreateEntityPlayerStats()
        {
            entityManagerPlayerStats.Clear();
            // The text sits at the left edge of the safe area and stays empty until
            // UpdateEntityPlayerStats fills it.
            entityPlayerStats = EntityFactory.CreateText( "player stats", FontType.MediumBold, Temp.Vector2( Resolution.SafeAreaXOffset, Resolution.SafeAreaYOffset + 100 ), "", Color.Black );
            entityManagerPlayerStats.Add( entityPlayerStats );
        }
        private void UpdateEntityPlayerStats()
        {
            // Each field shows "<>" when there is no ship. The ship type is shown as its numeric
            // index, and hull and cannons are shown against the ship's maximum.
            entityPlayerStats.SetText(
                "\nShipType : " + ( gameScreen.HaveAShip() ? gameScreen.playerStats[ 2 ].ToString() : "<>" )
                + "\nShipHull : " + ( gameScreen.HaveAShip() ? ( gameScreen.playerStats[ 4 ].ToString() + " / " + gameScreen.ships[ gameScreen.playerStats[ 2 ] ].hullStrength ) : "<>" )
                + "\nShipCannons : " + ( gameScreen.HaveAShip() ? ( gameScreen.playerStats[ 3 ].ToString() + " / " + gameScreen.ships[ gameScreen.playerStats[ 2 ] ].numCannons ) : "<>" )
                + "\nShipSpeed : " + ( gameScreen.HaveAShip() ? gameScreen.playerStats[ 5 ].ToString() : "<>" ) );
        }


        private void BackToGame( object sender, EventArgs e )
        {
            GameBase.ptr.RemoveScreen( this );
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }
        public override void Update( GameTime gameTime )
        {
            base.Update( gameTime );
            entityManager.Update( gameTime );
            entityManagerPlayerStats.Update( gameTime );
            menu.Update( gameTime );
            gameScreen.entityManagerResources.Update( gameTime );
            // Refreshing the owner's resource entities every frame keeps the money display in step
            // with purchases made here.
            gameScreen.UpdateResourceEntities();
        }
        public override void Draw( SpriteBatch spriteBatch )
        {
            base.Draw( spriteBatch );
            entityManager.Draw( spriteBatch );
            entityManagerPlayerStats.Draw( spriteBatch );
            menu.Draw( spriteBatch );
            gameScreen.entityManagerResources.Draw( spriteBatch );
        }
        public override bool HandleInput( InputState input )
        {
            // B or Escape removes the screen, but the same input still reaches the menu and the
            // entities afterwards.
            if( input.IsNewButtonPress( Buttons.B ) || input.IsNewKeyPress( Keys.Escape ) )
            {
                GameBase.ptr.RemoveScreen( this );
            }
            menu.HandleInput( input );

            return entityManager.HandleInput( input );
        }
        public override ScreenType Type() { return ScreenType.Shop; }
        public override bool IsPopup() { return true; }
    }
}
