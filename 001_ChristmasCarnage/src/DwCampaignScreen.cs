/*
 * Shows the campaign map as zone sprites, lets the player move a selection between accessible
 * zones with the direction keys, and opens battle, shop or options screens for the selected zone.
 * Setup is deferred: the constructor loads or creates the campaign, LoadContent registers the
 * weapon VariantDB, and the first Update after the campaign reports Initialised builds the
 * entities and applies saved weapon upgrades. Later entries into the screen after a map trip
 * advance one turn, changing supplies, morale and zone completion and possibly pushing event or
 * result screens. The screen removes itself once the campaign state is anything other than
 * Uninitialised or InProgress.
 */
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace _Game
{
   class DwCampaignScreen : GameScreen
   {
        public enum State 
        {
            Uninitialised,
            InProgress,
            Won,
            Starved,
            Exited
        }
        
        private enum Direction
        {
            North, South, East, West
        }
        private DwGame dwGame;
        private Campaign campaign;
        /// <summary>
        /// Starts with a dummy value and is overwritten with the campaign variants' text during
        /// entity setup.
        /// </summary>
        private Variant campaignVariantStr = new Variant( "temp" );
        private EntityManager entityManager = new EntityManager();
        private Entity entityZoneText;
        /// <summary>
        /// Index into campaignZoneEntities; the zone at this index is drawn white and is the one a
        /// battle is launched for.
        /// </summary>
        private int selectedCampaignZoneEntityIndex;
        private List<CampaignZoneEntity> campaignZoneEntities = new List<CampaignZoneEntity>();
        /// <summary>
        /// Set once by initialiseCampaignEntities; it gates the one-time setup in Update, all map
        /// input in HandleInput, and turn advancing in OnEnter.
        /// </summary>
        private bool campaignEntitiesInitialised;
        private ContentManager contentManager;

        /// <summary>
        /// A private ContentManager lets UnloadContent free only this screen's assets. With
        /// saveGame, the stored file is read over the freshly loaded campaign; otherwise the
        /// campaign starts from Initialise.
        /// </summary>
        public DwCampaignScreen( string campaignName, bool saveGame )
        {
            this.contentManager = new ContentManager( GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory );

            this.dwGame = GameBase.ptr as DwGame;
            this.campaign = this.contentManager.Load<Campaign>("campaigns/" + campaignName);

            if( saveGame )
            {
                GameBase.ptr.Storage.Read( this.campaign, Campaign.FileName() );
            }
            else
            {
                this.campaign.Initialise();
            }                      
        }

        private void initResourceEntities()
        {
            SpriteSheet spriteSheet = ( GameBase.ptr.Database.Get( SpriteSheetDB.key ) as SpriteSheetDB ).Get( "default" );
        }

        private void UpdateResourceEntities()
        {
        }

        /// <summary>
        /// Needs at least one zone, since the selection code indexes campaignZoneEntities directly.
        /// Colours are first set with index 0 selected, then an East move jumps to the nearest
        /// accessible zone right of zone 0; if there is none, index 0 stays selected and the zone
        /// text stays empty.
        /// </summary>
        private void initialiseCampaignEntities()
        {
            entityZoneText = EntityFactory.CreateText( "resources", FontType.H1, Temp.Vector2( 10, 20 ), "", Color.Black, Vector2.Zero, TextProperties.CenteredX );
            this.entityManager.Add( entityZoneText );

            initZoneEntities();
            updateCampaignZoneEntities();
            campaignVariantStr.Set( campaign.variants.ToString() );

            this.campaignEntitiesInitialised = true;
            selectedCampaignZoneEntityIndex = 0;
            this.updateSelectedCampaignZoneEntity( Direction.East );

            this.campaign.state = CampaignState.InProgress;
        }

        

        /// <summary>
        /// Builds one sprite per campaign zone in the dictionary's enumeration order, and that
        /// order defines the indices used by the selection and colouring code.
        /// </summary>
        private void initZoneEntities()
        {
            SpriteSheetDB spriteSheetDB = GameBase.ptr.Database.Get( SpriteSheetDB.key ) as SpriteSheetDB;
            SpriteSheet spriteSheet = spriteSheetDB.Get( "default" );

            foreach( KeyValuePair<string, CampaignZone> kvp in this.campaign.zones )
            {
                Entity entity = EntityFactory.CreateSprite( kvp.Value.menuName, spriteSheet, kvp.Value.textureName, kvp.Value.texturePosition, 0 );
                this.entityManager.Add( entity );
                this.campaignZoneEntities.Add( new CampaignZoneEntity( kvp.Value, entity ) );
            }     
        }

        /// <summary>
        /// Applies the stored upgrade level by adding one step per level, each step computed by
        /// UpgradeValueToAdd from the container's current value, so later steps build on the
        /// already upgraded value. Rate of fire and reload time have the step subtracted; the other
        /// upgrades have it added. Example: Damage at level 2 adds UpgradeValueToAdd(v), then
        /// UpgradeValueToAdd(v2), where v2 is the value after the first step; level 0 leaves the
        /// value unchanged.
        /// </summary>
        private void applyWeaponUpgrade( WeaponUpgrade upgrade, VariantContainer variantContainer, string weaponKey )
        {
            int level = campaign.variants.GetInt( Campaign.UpgradeVariantKey( upgrade, weaponKey ) );
            while( level-- > 0 )
            {
                variantContainer.Get( upgrade.ToString() ).Add( ( WeaponUpgrade.Rate_Of_Fire == upgrade || WeaponUpgrade.Reload_Time == upgrade ? -1 : 1 ) * campaign.UpgradeValueToAdd( variantContainer.GetInt(upgrade.ToString()) ) );
            }
        }

        /// <summary>
        /// Applies all four upgrade kinds to every VariantDB entry whose key starts with "weapon_".
        /// It relies on LoadContent having already registered the VariantDB under VariantDB.key.
        /// </summary>
        private void applyUpgradesOnCampaignLoad()
        {
            VariantContainer weaponVariantContainer;

            foreach( KeyValuePair<string, VariantContainer> kvp in ( GameBase.ptr.Database.Get( VariantDB.key ) as VariantDB ) )
            {
                if( kvp.Key.StartsWith( "weapon_" ) )
                {
                    weaponVariantContainer = ( GameBase.ptr.Database.Get( VariantDB.key ) as VariantDB ).Get( kvp.Key );

                    applyWeaponUpgrade( WeaponUpgrade.Ammo_Capacity, weaponVariantContainer, kvp.Key );
                    applyWeaponUpgrade( WeaponUpgrade.Reload_Time, weaponVariantContainer, kvp.Key );
                    applyWeaponUpgrade( WeaponUpgrade.Rate_Of_Fire, weaponVariantContainer, kvp.Key );
                    applyWeaponUpgrade( WeaponUpgrade.Damage, weaponVariantContainer, kvp.Key );
                }
            }
        }

        /// <summary>
        /// The selected zone is white; any other zone is yellow if completed, red if Unaccessible,
        /// and green in any other state.
        /// </summary>
        private void updateCampaignZoneEntities()
        {
            for( int i = 0; i < this.campaignZoneEntities.Count; i++ )
            {
                this.campaignZoneEntities[i].entity.Color = i == selectedCampaignZoneEntityIndex ? Color.White :
                    ( CampaignZone.ZoneState.Completed == this.campaignZoneEntities[i].zone.state ? Color.Yellow : ( this.campaignZoneEntities[i].zone.state == CampaignZone.ZoneState.Unaccessible ? Color.Red : Color.Green ) );
            }
        }

        /// <summary>
        /// The weapon VariantDB must be registered here, before the first Update reads it in
        /// applyUpgradesOnCampaignLoad.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            GameBase.ptr.Database.Set( VariantDB.key, this.contentManager.Load<VariantDB>("database/DeadWar/VariantDB") );
        }

        /// <summary>
        /// The VariantDB key is removed from the shared database before the ContentManager that
        /// loaded the asset is unloaded.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
            campaignZoneEntities.Clear();
            this.entityManager.Clear();
            GameBase.ptr.Database.Remove( VariantDB.key );
            contentManager.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            entityManager.Update(gameTime);

            // One-time setup that runs on the first update where the campaign reports Initialised;
            // initialiseCampaignEntities sets the flag, so it never runs again for this screen.
            if( !campaignEntitiesInitialised && campaign.Initialised )
            {
                this.initResourceEntities();
                this.UpdateResourceEntities();

                this.initialiseCampaignEntities();
                this.applyUpgradesOnCampaignLoad();
            }

            // A campaign that has been won, starved or exited, or is in any state other than these
            // two, closes the map screen.
            if( campaign.state != CampaignState.Uninitialised && campaign.state != CampaignState.InProgress )
            {
                GameBase.ptr.RemoveScreen( this );
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            this.entityManager.Draw( spriteBatch );
        }

        private CampaignZone selectedZone()
        {
            return this.campaignZoneEntities[selectedCampaignZoneEntityIndex].zone;
        }

        private Entity selectedZoneEntity()
        {
            return this.campaignZoneEntities[selectedCampaignZoneEntityIndex].entity;
        }

        /// <summary>
        /// Moves the selection to the nearest accessible, non-selected zone in the given direction.
        /// North picks the candidate above with the greatest Y, and ties on Y go to the smallest
        /// horizontal offset; South picks the smallest Y below; East and West mirror this on X,
        /// using vertical offsets. Example going North from (100,200): A at (90,150) and B at
        /// (300,150) share Y 150, and A's offset of 10 beats B's 200; C at (100,50) loses because
        /// 50 is below 150, so A is chosen.
        /// </summary>
        private void updateSelectedCampaignZoneEntity( Direction dir )
        {
            Entity selectedEntity = selectedZoneEntity();
            int selectedCampaignEntityIndexNew = selectedCampaignZoneEntityIndex;

            bool northWest = Direction.North == dir || Direction.West == dir;
            // North and West look for the largest coordinate below the current one, so they start
            // from 0; South and East look for the smallest one above, so they start from 100000.
            Vector2 closestPos = Temp.Vector2( northWest ? 0 : 100000, northWest ? 0 : 100000 );
            for( int i = 0; i < this.campaignZoneEntities.Count; i++ )
            {
                if( i != selectedCampaignZoneEntityIndex && CampaignZone.ZoneState.Accessible == this.campaignZoneEntities[i].zone.state )
                {      
                    
                    switch( dir )
                    {
                        case Direction.North:
                        {
                            Vector2 newPos = this.campaignZoneEntities[i].entity.Position;
                            if( newPos.Y < selectedEntity.Position.Y )
                            {
                                float offset = Math.Abs( newPos.X - this.campaignZoneEntities[this.selectedCampaignZoneEntityIndex].entity.Position.X );
                                if( ( newPos.Y == closestPos.Y && offset < closestPos.X ) || newPos.Y > closestPos.Y )
                                {
                                    closestPos = newPos;
                                    // The X slot now holds the best candidate's offset, which the
                                    // tie test compares new candidates against; in the East and
                                    // West cases the Y slot plays this role.
                                    closestPos.X = offset;
                                    selectedCampaignEntityIndexNew = i;
                                }
                            }
                        }
                        break;

                        case Direction.South:
                        {
                            Vector2 newPos = this.campaignZoneEntities[i].entity.Position;
                            if( newPos.Y > selectedEntity.Position.Y )
                            {
                                float offset = Math.Abs( newPos.X - this.campaignZoneEntities[this.selectedCampaignZoneEntityIndex].entity.Position.X );
                                if( ( newPos.Y == closestPos.Y && offset < closestPos.X ) || newPos.Y < closestPos.Y )
                                {
                                    closestPos = newPos;
                                    closestPos.X = offset;
                                    selectedCampaignEntityIndexNew = i;
                                }
                            }
                        }
                        break;

                        case Direction.East:
                        {
                            Vector2 newPos = this.campaignZoneEntities[i].entity.Position;
                            if( newPos.X > selectedEntity.Position.X )
                            {
                                float offset = Math.Abs( newPos.Y - this.campaignZoneEntities[this.selectedCampaignZoneEntityIndex].entity.Position.Y );
                                if( ( newPos.X == closestPos.X && offset < closestPos.Y ) || newPos.X < closestPos.X )
                                {
                                    closestPos = newPos;
                                    closestPos.Y = offset;
                                    selectedCampaignEntityIndexNew = i;
                                }
                            }
                        }
                        break;

                        case Direction.West:
                        {
                            Vector2 newPos = this.campaignZoneEntities[i].entity.Position;
                            if( newPos.X < selectedEntity.Position.X )
                            {
                                float offset = Math.Abs( newPos.Y - this.campaignZoneEntities[this.selectedCampaignZoneEntityIndex].entity.Position.Y );
                                if( ( newPos.X == closestPos.X && offset < closestPos.Y ) || newPos.X > closestPos.X )
                                {
                                    closestPos = newPos;
                                    closestPos.Y = offset;
                                    selectedCampaignEntityIndexNew = i;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // Only an actual move updates the zone text and colours; when no candidate is found,
            // the selection and text stay as they were.
            if( selectedCampaignEntityIndexNew != selectedCampaignZoneEntityIndex )
            {
                selectedCampaignZoneEntityIndex = selectedCampaignEntityIndexNew;
                entityZoneText.SetText( selectedZone().mapFileName + "\n" + selectedZone().variants.ToString() );
                entityZoneText.Position = Temp.Vector2( 0, 200 );
                updateCampaignZoneEntities();
            }
        }

        /// <summary>
        /// Base and entity input take precedence, and map controls are ignored until the zone
        /// entities exist. Each handled key returns immediately, so at most one action fires per
        /// call.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            if (base.HandleInput(input))
            {
                return true;
            }

            if( entityManager.HandleInput(input) )
            {
                return true;
            }

            if( this.campaignEntitiesInitialised )
            {            
                if( input.IsLeft() )
                {
                    this.updateSelectedCampaignZoneEntity( Direction.West );                   
                    return true;
                }
                else if( input.IsRight() )
                {
                    this.updateSelectedCampaignZoneEntity( Direction.East );
                    return true;
                }      
                else if( input.IsUp() )
                {
                    this.updateSelectedCampaignZoneEntity( Direction.North );
                    return true;
                }
                else if( input.IsDown() )
                {
                    this.updateSelectedCampaignZoneEntity( Direction.South );
                    return true;
                }           
       
                else if( input.IsSelectA() || input.IsSelectEnter() )
                {
                    // OnAdvanceTurn completes the selected zone only when this flag reads true on
                    // return, so every battle starts with it false.
                    campaign.variants.Get( "capturedZone" ).Set( false );
                    dwGame.AddScreen( new DwBattleScreen( selectedZone().mapFileName, campaign ) );
                    return true;
                }
                else if( input.IsSelectX() )
                {
                    dwGame.AddScreen( new CampaignShopScreen( campaign ) );
                    return true;
                }
                else if( input.IsSelectEscape() || input.IsSelectBack() )
                {
                    GameBase.ptr.AddScreen( new DwOptionsScreen( this.Type(), this.campaign ) );
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the campaign has no zones.
        /// </summary>
        private bool allZonesCompleted()
        {
            foreach( KeyValuePair<string, CampaignZone> kvp in campaign.zones )
            {
                if( CampaignZone.ZoneState.Completed != kvp.Value.state )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs only after a map trip, and clears the flag first so that a later entry advances
        /// again only if the flag is set anew. Each turn lowers supplies by one and clamps them to
        /// 0..1000. A captured zone is completed and its neighbours revealed; completing every zone
        /// wins the campaign and skips the rest of the turn. Example: with supplies 1 and morale
        /// 15, supplies drop to 0, so morale falls to 5; that is above 0, so random events run and
        /// may bring morale to 0, ending the campaign as Starved at the second check.
        /// </summary>
        private void OnAdvanceTurn()
        {
            if( !this.campaign.returningFromMap )
            {
                return;
            }

            this.campaign.returningFromMap = false;

            this.campaign.variants.Get(VariantCommonNames.TurnsSinceLastSupplies).Subtract(1);
            this.campaign.variants.Get( VariantCommonNames.Supplies ).Subtract( 1 );
            this.campaign.variants.Get( VariantCommonNames.Supplies ).Clamp( 0, 1000 );

            this.campaign.variants.Get( VariantCommonNames.Morale ).Clamp( 0, 1000 );

            if( this.campaign.variants.GetBool("capturedZone") )
            {
                selectedZone().state = CampaignZone.ZoneState.Completed;
                campaign.RevealNeighbours();
                this.updateCampaignZoneEntities();
                this.UpdateResourceEntities();
                if( this.allZonesCompleted() )
                {
                    campaign.state = CampaignState.Won;
                    this.dwGame.AddScreen( new DwCampaignResultScreen( this.campaign ) );        
                    
                    return;
                }
            }

            if( this.campaign.variants.GetInt( VariantCommonNames.Supplies ) <= 0 )
            {
                this.campaign.variants.Get( VariantCommonNames.Morale ).Subtract( 10 );
            }

            // Events run only if the campaign has not already ended. The morale they change is
            // clamped and checked again, so an event can still end the campaign this turn.
            if( !this.CheckEndOfCampaign() )
            {
                ProcessEventMessages();
                this.campaign.variants.Get( VariantCommonNames.Supplies ).Clamp( 0, 1000 );
                this.campaign.variants.Get( VariantCommonNames.Morale ).Clamp( 0, 1000 );
                this.CheckEndOfCampaign();
            }         
        }

        /// <summary>
        /// Morale of 0 or less ends the campaign as Starved and shows the result screen; the return
        /// value says whether that happened.
        /// </summary>
        private bool CheckEndOfCampaign()
        {
            if( this.campaign.variants.GetInt( VariantCommonNames.Morale ) <= 0  )
            {
                campaign.state = CampaignState.Starved;
                this.dwGame.AddScreen( new DwCampaignResultScreen( this.campaign ) );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each roll fires when Rand.GetInt returns 0. Supplies of 10 or fewer can raise an event
        /// that has a choice callback. Morale is read once, so both rolls use the value from before
        /// any gain: below 10 the gain roll uses 5 and the loss roll 10, above 10 it is the
        /// reverse, and at exactly 10 both use 10. Each gain or loss is 5 plus GetInt(5).
        /// </summary>
        private void ProcessEventMessages()
        {
            if( this.campaign.variants.GetInt( VariantCommonNames.Supplies ) <= 10 && GameBase.ptr.Rand.GetInt( 5 ) == 0 )
            {
                this.dwGame.AddScreen( new DwCampaignEventScreen( this.campaign, "textures/messages/message_event_placeholder", "message event placeholder text", new System.EventHandler(this.OnMessageEventChoice) ) );
            }

            int morale = this.campaign.variants.GetInt( VariantCommonNames.Morale );

            if( GameBase.ptr.Rand.GetInt( morale < 10 ? 5 : 10 ) == 0 )
            {
                this.campaign.variants.Get( VariantCommonNames.Morale ).Add( GameBase.ptr.Rand.GetInt( 5 ) + 5 );
                this.dwGame.AddScreen( new DwCampaignEventScreen( this.campaign, "textures/messages/message_event_placeholder", "A group of survivors are encountered.\nThey join our group!" ) );
            }

            if( GameBase.ptr.Rand.GetInt( morale > 10 ? 5 : 10 ) == 0 )
            {
                this.campaign.variants.Get( VariantCommonNames.Morale ).Subtract( GameBase.ptr.Rand.GetInt( 5 ) + 5 );
                this.dwGame.AddScreen( new DwCampaignEventScreen( this.campaign, "textures/messages/message_event_placeholder", "A number of your group get careless.\nThey are killed by zombies." ) );
            }

            this.campaign.variants.Get( VariantCommonNames.Supplies ).Clamp( 0, 1000 );
            this.campaign.variants.Get( VariantCommonNames.Morale ).Clamp( 0, 1000 );
        }

        public void OnMessageEventChoice( object sender, System.EventArgs args )
        {

        }

        /// <summary>
        /// An Exited campaign closes this screen immediately. Otherwise, once the map entities
        /// exist, each entry tries to advance a turn before the campaign music plays.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            if (this.campaign.state == CampaignState.Exited)
            {
                GameBase.ptr.RemoveScreen( this );
                return;
            }

            if( campaignEntitiesInitialised )
            {
                this.OnAdvanceTurn();
            }
            GameBase.ptr.AudioManager.PlayMusic("Campaign_0", true);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Passed to the options screen in HandleInput, so that screen receives this screen's type.
        /// </summary>
        public override ScreenType Type()
        {
            return ScreenType.DwCampaignScreen;
        }
    }
}
