/*
 * Runs the main play screen of a pirate adventure. It holds the player's progress (location,
 * completed actions, stats and battle strengths) and draws stacked entity managers for the
 * background, character portrait, choice buttons, story text and HUD, passing input to them in
 * priority order. Location handlers are reached through JumpToLocation, either from LoadContent or
 * when UpdateLocation finds jumpToLocation set and gameLocation not Max; afterwards gameLocation
 * is reset to Max to mean no jump is pending. Each Update handles pending jumps, music, the save
 * button, the portrait, any battle and the hull check, and the screen removes itself once exitGame
 * is set. A battle starts when battleEnemy is set: UpdateBattle opens a land battle screen, marks
 * the outcome InProgress, and once battleOutcome holds any other value calls that battle's win or
 * loss handler.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using _Core;

namespace _Game
{
	partial class PirateAdventureGameScreen : GameScreen
	{
        /// <summary>
        /// Durations handed to the entity fade calls: RemoveText fades old text over textFadeTime,
        /// and UpdateBackground cross-fades backgrounds over backgroundFadeTime.
        /// </summary>
        const int textFadeTime = 50;
        const int backgroundFadeTime = 75;
        const int ScrollingTextScreenFadeTime = 100;

        /// <summary>
        /// Compass directions mapped to the gamepad face buttons by their position, with Y on top
        /// for north and A at the bottom for south.
        /// </summary>
        const Buttons NorthButton = Buttons.Y, SouthButton = Buttons.A, EastButton = Buttons.B, WestButton = Buttons.X;
        /// <summary>
        /// Sound asset names. Several effects share one asset name, so changing that name here
        /// changes every one of them.
        /// </summary>
        const string successSound = "piano_chord_c_major_2";
        const string failureSound = "piano_chord_c_major_2";
        const string foundMirrorPieceSound = "piano_chord_c_major_2";
        const string increaseGoldSound = "coins_dropping";
        const string explosionSound = "loud_big_explosion";
        const string krakenNearbySound = "i_smells_a_kraken";
        const string poopDeckSound = "i_was_on_the_poop_deck";
        const string laughFemaleSound = "laugh_female";
        const string helloSound = "male_british_accent_says_hello_";
        const string maleScreamSound = "human_scream_pain_male";
        const string treeFallDownSound = "tree_fall_down";
        const string sighFemaleSound = "female_says_ooo_reaction";

        Color ColorText = Color.White;
        string background = string.Empty;

        /// <summary>
        /// Gold amounts for rewards, purchases and penalties. MinRandomGoldReward and
        /// MaxRandomGoldReward are the bounds handed to GetRandomGoldReward.
        /// </summary>
        const int GoldFromGoverness = 1500;
        const int PortCrownPocketWatchMissionGoldReward = 50;
        const int PortCrownBottleOfChampagneMissionGoldReward = 100;
        const int InformationAboutGovernorsMansionGoldReward = 50;
        const int LovesickSailorGoldReward = 50;
        const int LostFortMapGoldReward = 50;
        const int MinRandomGoldReward = 50;
        const int MaxRandomGoldReward = 100;
        const int SpadeCostInGold = 50;
        const int CrowbarCostInGold = 50;
        const int AxeCostInGold = 50;
        const int LockpickCostInGold = 50;
        const int BottleOfWineCostInGold = 50;
        const int PerfumeCostInGold = 50;
        const int WomansHatCostInGold = 50;
        const int LanternCostInGold = 50;
        const int GunpowderBarrelCostInGold = 100;
        const int GovernorsMansionBurglarlyFine = 100;
        const int PortScummMuggedCost = 50;
        const int PortCrownTravernWenchMuggedCost = 50;
        const int DressOfManyColoursCost = 100;
        const int VoodooCharmsCost = 100;
        const int MinPlayerGold = 50;
        const int MinPlayerCrew = 0;
        const int MinHullStrength = 0;

        /// <summary>
        /// Max is the "unset" value for this and the other enum fields on this screen.
        /// EnemyBattleStrength leaves strength unscaled for it.
        /// </summary>
        public PirateAdventureDifficulty difficulty = PirateAdventureDifficulty.Max;

        /// <summary>
        /// Read at the end of Update, and once true the screen removes itself in that same frame.
        /// UpdateShipHull sets it when the game is lost.
        /// </summary>
        public bool exitGame = false;
        /// <summary>
        /// Only acts together with a gameLocation other than Max, which makes UpdateLocation run
        /// JumpToLocation on the next Update.
        /// </summary>
        public bool jumpToLocation = false;
        bool debug = false;
        bool portCrownHarborEVisited = false;

        /// <summary>
        /// Index of the last track UpdateMusic picked. It starts at -1, so the very first roll is
        /// always accepted.
        /// </summary>
        int previousMusicIndex = -1;

        /// <summary>
        /// Loaded in LoadContent. The map, inventory and save buttons take their icons from it, so
        /// those buttons must only be created after LoadContent.
        /// </summary>
        SpriteSheet spriteSheetDefault = null;

        /// <summary>
        /// Each manager is a draw layer. Draw renders them in the order underlay, background,
        /// character, choices, text, map, inventory, save and resources, so later layers appear on
        /// top.
        /// </summary>
        EntityManager entityManagerUnderlayBackground = new EntityManager();
        EntityManager entityManagerBackground = new EntityManager();
        EntityManager entityManagerChoices = new EntityManager();
        EntityManager entityManagerMap = new EntityManager();
        EntityManager entityManagerInventory = new EntityManager();
        EntityManager entityManagerText = new EntityManager();
        EntityManager entityManagerSavegameText = new EntityManager();
        EntityManager entityManagerCharacter = new EntityManager();
        public EntityManager entityManagerResources = new EntityManager();

        /// <summary>
        /// Gold and crew HUD text, created in LoadContent and placed in entityManagerResources.
        /// </summary>
        Entity entityGold = null;
        Entity entityCrew = null;

        /// <summary>
        /// Selects the map texture. ShowMap does nothing while this is Max.
        /// </summary>
        PirateAdventureMap map = PirateAdventureMap.Max;

        /// <summary>
        /// Kept free of duplicates by AddAction and RemoveAction. The load constructor replaces it
        /// with the saved list.
        /// </summary>
        public List<PirateAdventureAction> actions = new List<PirateAdventureAction>();

        /// <summary>
        /// Location waiting to be entered by JumpToLocation, with Max meaning none. UpdateStorage
        /// shows the save button only while this is not Max.
        /// </summary>
        public PirateAdventureLocation gameLocation = PirateAdventureLocation.Max;
        public PirateAdventureLocation oceanMapLocation = PirateAdventureLocation.Max;
        public List<string> characters = new List<string>();
        /// <summary>
        /// Portrait that UpdateCharacter shows. Max hides it, and JumpToLocation resets it to Max
        /// before each jump.
        /// </summary>
        PirateAdventureCharacter character = PirateAdventureCharacter.Max;
        public List<Ship> ships = new List<Ship>();
        /// <summary>
        /// Six integers from InitPlayerStats, or the saved list after a load. UpdateShipHull ends
        /// the game when index 4 drops below 1.
        /// </summary>
        public List<int> playerStats = new List<int>();
              
        /// <summary>
        /// Both are in milliseconds. musicTime only grows while no music plays, so
        /// timeUntilMusicChange is a gap of silence between tracks.
        /// </summary>
        int timeUntilMusicChange = 0;
        int musicTime = 0;
        int previousRandomChoice = -1;

        // battle
        public List<Combatant> combatantDB = new List<Combatant>();
        /// <summary>
        /// UpdateBattle indexes this by (int)battleEnemy, and loading matches it by position to
        /// storage.battlesStrength, so the list order is what ties each enemy value to a battle.
        /// </summary>
        public List<Battle> battles = new List<Battle>();
        /// <summary>
        /// Max means no battle has been asked for. Setting an enemy value starts one on the next
        /// Update.
        /// </summary>
        public BattleEnemy battleEnemy = BattleEnemy.Max;        
        /// <summary>
        /// Max means not started, InProgress means the battle screen is open, and any other value
        /// is a finished result waiting for UpdateBattle to dispatch it.
        /// </summary>
        public BattleOutcome battleOutcome = BattleOutcome.Max;
        public int battleGoldRewardMin = 10;
        public int battleGoldRewardMax = 50;
        public int minCrewToFight = 5;
        int numTimesOpenedBox = 0;



        // overlay
        public Color gameScreenOverlayColor = Color.LightGray;
        public float gameScreenOverlayAlpha = 0.95f;

        /// <summary>
        /// New-game constructor. difficulty must be set before Initialise, because InitBattles
        /// scales enemy strengths by it. The game starts from the Port Crown harbour location,
        /// which LoadContent jumps to.
        /// </summary>
        public PirateAdventureGameScreen(bool _debug, PirateAdventureDifficulty _difficulty)
        {
            difficulty = _difficulty;
            Initialise();
            debug = _debug;
            gameLocation = PirateAdventureLocation.PortCrownHarbourE;
            oceanMapLocation = PirateAdventureLocation.PortCrownStart;
            portCrownHarborEVisited = false;
        }

        /// <summary>
        /// Load constructor. After Initialise builds the defaults, the storage's actions and
        /// playerStats lists replace them by reference, and the saved strengths overwrite the
        /// scaled defaults.
        /// </summary>
        public PirateAdventureGameScreen(PirateAdventureStorage storage)
        {
            difficulty = storage.difficulty;
            Initialise();
            gameLocation = storage.gameLocation;
            oceanMapLocation = storage.gameLocation;
            actions = storage.actions;
            playerStats = storage.playerStats;
            // storage.battlesStrength must not hold more entries than battles (20), or the indexer
            // throws. Any battles past its count keep their difficulty-scaled strength.
            for(int i = 0; i < storage.battlesStrength.Count; ++i)
            {
                battles[i].strength = storage.battlesStrength[i];
            }
            portCrownHarborEVisited = true;
        }

        /// <summary>
        /// Clear runs first, so calling this again does not grow the list. The result is six
        /// zeroes, after which index 2 becomes 7 and index 1 becomes 1.
        /// </summary>
        private void InitPlayerStats()
        {
            playerStats.Clear();
            for (int i = 0; i < 6; ++i)
            {
                playerStats.Add(0);
            }
            playerStats[2] = 7;
            playerStats[1] = 1;
        }

        /// <summary>
        /// InitBattles comes after difficulty has been assigned by both constructors, because its
        /// strengths depend on it. The lists only ever grow, so this is meant to run once per
        /// screen.
        /// </summary>
        private void Initialise()
        {
            InitShipList();            
            InitCharacterList();
            InitEnemyList();
            InitBattles();
            InitPlayerStats();
        }

        /// <summary>
        /// Turns bloom off, loads the default sprite sheet, and adds a full-screen black sprite as
        /// the bottom layer so that anything the background does not cover shows black. It then
        /// enters the starting location and builds the gold and crew HUD.
        /// </summary>
        public override void LoadContent()
        {
            GameBase.ptr.BloomManager.Active = false;
            base.LoadContent();
            spriteSheetDefault = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");
            Texture2D texture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.Black);
            entityManagerUnderlayBackground.Add(EntityFactory.CreateSprite("background", texture));
            // The direct call below does not clear jumpToLocation or gameLocation. This leaves
            // both set for UpdateLocation on the first Update, which is also where the map and
            // inventory buttons get added.
            jumpToLocation = true;
            JumpToLocation();
            // Gold and crew sit on the same top row of the safe area, 100 and 500 pixels in from
            // its left edge.
            entityGold = EntityFactory.CreateText("resource money", FontType.DiplomaCCPrintQuester, Temp.Vector2(Resolution.SafeAreaXOffset + 100, Resolution.SafeAreaYOffset), "Gold : 0", Color.White);
            entityManagerResources.Add(entityGold);
            entityCrew = EntityFactory.CreateText("resource crew", FontType.DiplomaCCPrintQuester, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset), "Crew : 0", Color.White);
            entityManagerResources.Add(entityCrew);
            
            UpdateResourceEntities();
        }       

       	/// <summary>
       	/// Clears the portrait choice first, so the old character disappears unless the entered
       	/// location sets a new one. A location with no case here, including Max, does nothing.
       	/// Handlers get this screen as sender and EventArgs.Empty, the same signature the choice
       	/// buttons use.
       	/// </summary>
       	private void JumpToLocation()
        {
            character = PirateAdventureCharacter.Max;
            switch (gameLocation)
            {
                case PirateAdventureLocation.PortCrownStart:
                    PortCrownStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortCrownHarbourE:
                    PortCrownHarbourE(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortCrownShipyard:
                    PortCrownShipyard(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortCrownTavern:
                    PortCrownTavern(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.OceanMap:
                    OceanMap(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortScumm:
                    PortScummStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortScummGamblingDen:
                    PortScummGamblingDen(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortSpice:
                    PortSpiceStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortSpiceTavern:
                    PortSpice12Tavern(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PortMossEasyLay:
                    PortMossEasyLayStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.CannibalIsland:
                    CannibalIslandStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.IsleOfTheAmazonians:
                    IsleOfTheAmazoniansStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.SkullIsland:
                    SkullIslandStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.ShipwreckReef:
                    ShipwreckReefStart(this, EventArgs.Empty);
                    break;

                case PirateAdventureLocation.MonsterIsland:
                    MonsterIslandStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.PirateBay:
                    PirateBayStart(this, EventArgs.Empty);
                    break;
                    
                case PirateAdventureLocation.GhostShip:
                    GhostShipStart(this, EventArgs.Empty);
                    break;

                case PirateAdventureLocation.CastawayIsland:
                    CastawayIslandStart(this, EventArgs.Empty);
                    break;
            }
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Combatant table. Every entry shown has all four values at 0.50 and differs only in name
        /// and the final flag.
        /// </summary>
        private void InitEnemyList()
        {
            combatantDB.Add(new Combatant("PlayerCrew", 0.50f, 0.50f, 0.50f, 0.50f, true));
            combatantDB.Add(new Combatant("Bandit", 0.50f, 0.50f, 0.50f, 0.50f, true));
            combatantDB.Add(new Combatant("Pirate", 0.50f, 0.50f, 0.50f, 0.50f, true));
            combatantDB.Add(new Combatant("Blondbeard", 0.50f, 0.50f, 0.50f, 0.50f, true));
            combatantDB.Add(new Combatant("Cannibal", 0.50f, 0.50f, 0.50f, 0.50f, false));
            combatantDB.Add(new Combatant("Werewolf", 0.50f, 0.50f, 0.50f, 0.50f, false));
            combatantDB.Add(new Combatant("Zombie", 0.50f, 0.50f, 0.50f, 0.50f,true));
            combatantDB.Add(new Combatant("Vampire", 0.50f, 0.50f, 0.50f, 0.50f, false));
        }

        /// <summary>
        /// Scales a base enemy strength by difficulty. A base of 7 gives 3 on Easy (3.5 truncated
        /// by the int cast), 7 on Normal and 14 on Hard; any other difficulty leaves it unscaled.
        /// </summary>
        int EnemyBattleStrength(int strength)
        {
            switch (difficulty)
            {
                case PirateAdventureDifficulty.Easy: return (int)(strength * 0.5f);
                case PirateAdventureDifficulty.Normal: return strength;
                case PirateAdventureDifficulty.Hard: return (int)(strength * 2f);
                default: return strength;
            }
        }

        /// <summary>
        /// Builds twenty battles, each with a description, an enemy type, a scaled strength and two
        /// location handlers that UpdateBattle calls after the fight. Strengths are computed only
        /// once here, so later difficulty changes do not rescale them.
        /// </summary>
        private void InitBattles()
        {
            battles.Add(new Battle("You find a group of bandits in a forest clearing. If you take them on, you will be doing Port Crown a service as well as winning some booty!", CombatantType.Bandit, EnemyBattleStrength(7), new EventHandler(PortCrownBandits), new EventHandler(PortCrownForest4)));
            battles.Add(new Battle("Blondbeard and his men assume combat stances. You will have to fight them to the death!", CombatantType.Bandit, EnemyBattleStrength(7), new EventHandler(PortCrownHillPath2), new EventHandler(PortCrownHillPath3), false));
            battles.Add(new Battle("You come across the camp of a small band out outlaws in the forest. If you can defeat them, you may acquire some booty ...", CombatantType.Bandit, EnemyBattleStrength(7), new EventHandler(PortScummForest), new EventHandler(PortScummShops)));
            battles.Add(new Battle("You find a group of pirates guarding this part of the cave. You must defeat them to pass.", CombatantType.Pirate, EnemyBattleStrength(7), new EventHandler(PirateBay02), new EventHandler(PirateBay12)));
            battles.Add(new Battle("There are a number of outlaws here, and they don't look friendly!", CombatantType.Pirate, EnemyBattleStrength(7), new EventHandler(PirateBay56), new EventHandler(PirateBay46)));
            battles.Add(new Battle("There are pirates here. By the look of their blades you know they will be tough adversaries.", CombatantType.Pirate, EnemyBattleStrength(7), new EventHandler(PirateBay70), new EventHandler(PirateBay60)));
            battles.Add(new Battle("There are a group of men here. They look as though they would as soon kill you as look at you.", CombatantType.Pirate, EnemyBattleStrength(7), new EventHandler(PirateBay74), new EventHandler(PirateBay73)));
            battles.Add(new Battle("What's that smell? A number of undead sailors lurch at you from the darkness. You must fight them!", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(GhostShip14), new EventHandler(GhostShip24)));
            battles.Add(new Battle("Zombie crew inhabit this area of the ship. To pass you must first hack them to pieces!", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(GhostShip44), new EventHandler(GhostShipStart)));
            battles.Add(new Battle("Undead zombies stand between you and this room. You must defeat them to pass this way.", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(GhostShip31), new EventHandler(GhostShip30)));
            battles.Add(new Battle("The village is inhabited by a group of fierce looking cannibals. There's no way past other than to defeat them!", CombatantType.Cannibal, EnemyBattleStrength(7), new EventHandler(CannibalIslandVillage1), new EventHandler(CannibalIslandJungle10)));
            battles.Add(new Battle("Survivors from your battle in the village are gathered here. If you want to ascend the volcano you must finish them off!", CombatantType.Cannibal, EnemyBattleStrength(7), new EventHandler(CannibalIslandMountain1), new EventHandler(CannibalIslandQuicksand4)));
            battles.Add(new Battle("There are a number of tribsemen living in this location. You must defeat them to get past!", CombatantType.Cannibal, EnemyBattleStrength(7), new EventHandler(MonsterIsland12Jungle), new EventHandler(MonsterIsland22Jungle)));
            battles.Add(new Battle("A group of cannibals stand between you and the way past. You must fight them to proceed.", CombatantType.Cannibal, EnemyBattleStrength(7), new EventHandler(MonsterIsland42Jungle), new EventHandler(MonsterIsland43Jungle)));
            battles.Add(new Battle("There are a number of zombies guarding this part of the ship. To get past you must put them to the sword!", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(ShipwreckReef11Warship), new EventHandler(ShipwreckReef01Warship)));
            battles.Add(new Battle("Undead sailors have made a home here. You must evict them from their home to get by!", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(ShipwreckReef21PirateShip), new EventHandler(ShipwreckReef22PirateShip)));
            battles.Add(new Battle("Zombies occupy this part of the wreck. You must battle them to get by!", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(ShipwreckReef42SpanishGalleon), new EventHandler(ShipwreckReef32SpanishGalleon)));
            battles.Add(new Battle("A group of werewolves occupy this area. You must kill them all to get past!", CombatantType.Werewolf, EnemyBattleStrength(7), new EventHandler(SkullIsland02Woodland), new EventHandler(SkullIsland12Woodland)));
            battles.Add(new Battle("Undead sailors stagger towards you, with deathly intent in their dull eyes.", CombatantType.Zombie, EnemyBattleStrength(7), new EventHandler(SkullIsland43BeachWreckage), new EventHandler(SkullIsland44Beach)));
            battles.Add(new Battle("A nest of vampires await you. You must use your wooden stakes to dispose of them!", CombatantType.Vampire, EnemyBattleStrength(7), new EventHandler(SkullIsland30SecondFloor), new EventHandler(SkullIsland20SecondFloor), false));
        }

        /// <summary>
        /// Fills 24 identical placeholder entries.
        /// </summary>
        private void InitCharacterList()
        {
            for (int i = 0; i < 24; ++i)
            {
                characters.Add("test_character");
            }
        }

        /// <summary>
        /// Adds seven ships, which differ only in name, type and the final number.
        /// </summary>
        private void InitShipList()
        {
            ships.Add(new Ship("Sloop", "Sloop", "TempShip", "TempOceanShip", PirateAdventureShipType.Sloop, 100, 20, 30, 20, 900));
            ships.Add(new Ship("Merchantman", "Merchantman", "TempShip", "TempOceanShip", PirateAdventureShipType.Merchantman, 100, 20, 30, 20, 800));
            ships.Add(new Ship("Brigantine", "Brigantine", "TempShip", "TempOceanShip", PirateAdventureShipType.Brigantine, 100, 20, 30, 20, 1100));
            ships.Add(new Ship("Schooner", "Schooner","TempShip", "TempOceanShip", PirateAdventureShipType.Schooner, 100, 20, 30, 20, 1200));
            ships.Add(new Ship("Frigate", "Frigate", "TempShip", "TempOceanShip", PirateAdventureShipType.Frigate, 100, 20, 30, 20, 2000));
            ships.Add(new Ship("Galleon", "Galleon", "TempShip", "TempOceanShip", PirateAdventureShipType.Galleon, 100, 20, 30, 20, 1600));
            ships.Add(new Ship("CapitalShip", "CapitalShip", "TempShip", "TempOceanShip", PirateAdventureShipType.CapitalShip, 100, 20, 30, 20, 3000));
        }

        /// <summary>
        /// Adds the action only if it is absent, so each action appears at most once and calling
        /// this twice does nothing extra.
        /// </summary>
        public void AddAction(PirateAdventureAction action)
        {
            if (actions.Contains(action) == false)
            {
                actions.Add(action);
            }
        }

        /// <summary>
        /// Does nothing when the action is absent.
        /// </summary>
        private void RemoveAction(PirateAdventureAction action)
        {
            if (actions.Contains(action) == true)
            {
                actions.Remove(action);
            }
        }

        /// <summary>
        /// Creates the map button only once. Pressing RightShoulder or M calls ShowMap, and the
        /// button sits 300 pixels from the right edge, below the top of the safe area.
        /// </summary>
        private void AddMapButton()
        {
            if (entityManagerMap.Count == 0)
            {
                Buttons buttons = Buttons.RightShoulder;
                Keys keys = Keys.M;
                Vector2 position = new Vector2(Resolution.Width - 300, Resolution.SafeAreaYOffset + 30);
                Entity entity = EntityFactory.CreateUIButton("Map", spriteSheetDefault, UIHelper.ButtonToTextureName(buttons), position, "       Map", buttons, keys, new EventHandler(ShowMap), false, ColorText, FontType.DiplomaCCPrintQuester, Temp.Vector2(0, -3));
                entity.UiState = UiState.Normal;
                entity.FadeIn(200);
                entityManagerMap.Add(entity);
            }
        }

        /// <summary>
        /// Pushes a map screen over this one, loading "textures/maps/" plus the map enum's name,
        /// and passes this screen so the map screen can use its state.
        /// </summary>
        public void ShowMap(object sender, EventArgs args)
        {
            if (map != PirateAdventureMap.Max)
            {
                // Add map screen
                GameBase.ptr.AddScreen(new PirateAdventureGameScreenMap("textures/maps/" + map.ToString(), this));
            }
        }

        private void AddInventoryButton()
        {
            if (entityManagerInventory.Count == 0)
            {
                Buttons buttons = Buttons.LeftShoulder;
                Keys keys = Keys.I;
                Vector2 position = new Vector2(Resolution.SafeAreaXOffset, Resolution.SafeAreaYOffset + 30);
                Entity entity = EntityFactory.CreateUIButton("Inventory/Quests", spriteSheetDefault, UIHelper.ButtonToTextureName(buttons), position, "       Inventory/Quests", buttons, keys, new EventHandler(ShowInventory), false, ColorText, FontType.DiplomaCCPrintQuester , Temp.Vector2(0 , - 3));
                entity.UiState = UiState.Normal;
                entity.FadeIn(200);
                entityManagerInventory.Add(entity);
            }
        }

        /// <summary>
        /// Shows a Save label with the Back button icon, centred horizontally. It appears only when
        /// storage reports it can save and Purchase.CanPlayerBuyGame is false for the active
        /// player. It is created once and has no click handler.
        /// </summary>
        private void AddCanSaveButton()
        {
            if (GameBase.ptr.Storage.CanSave() && Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()) == false)
            {
                if (entityManagerSavegameText.Count == 0)
                {
                    Vector2 position = new Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 30);
                    Entity entity = EntityFactory.CreateUIButton("Save", spriteSheetDefault, UIHelper.ButtonToTextureName(Buttons.Back), position, "       Save", ColorText, FontType.DiplomaCCPrintQuester, Temp.Vector2(0, -3));
                    entity.UiState = UiState.Normal;
                    entity.FadeIn(200);
                    entityManagerSavegameText.Add(entity);
                }
            }
        }

        /// <summary>
        /// Pushes the inventory screen on top, passing this screen so it can read and change the
        /// player's state.
        /// </summary>
        public void ShowInventory(object sender, EventArgs args)
        {
            GameBase.ptr.AddScreen(new PirateAdventureGameScreenInventory(this));
        }


        /// <summary>
        /// Keeps the portrait layer in step with character. Max clears it, and otherwise the
        /// portrait is built only while the layer is empty.
        /// </summary>
        private void UpdateCharacter()
        {
            if (PirateAdventureCharacter.Max == character)
            {
                if (entityManagerCharacter.Count != 0)
                {
                   entityManagerCharacter.Clear();
                }
            }
            else
            {
                if (entityManagerCharacter.Count == 0)
                {
                    string textureName = "textures/characters/" + character.ToString();
                    Texture2D texture = GameBase.ptr.TextureManager.Get(textureName, Temp.Point(237 , 480), Color.Red);
                    // A null texture adds nothing, so the layer stays empty and the load is tried
                    // again next frame.
                    if (texture != null)
                    {
                        // Right-aligns the portrait 100 pixels inside the safe area and puts it at
                        // the bottom. For example, with width 1280, SafeAreaXOffset 64 and a
                        // 237-wide texture, x = 1280 - (64 + 100 + 237) = 879.
                        Vector2 position = Temp.Vector2(Resolution.Width - (Resolution.SafeAreaXOffset + 100 + texture.Width), Resolution.Height - texture.Height);
                        Entity entity = EntityFactory.CreateSprite("character", texture, position, Vector2.Zero);
                        entity.FadeIn(100);
                        entityManagerCharacter.Add(entity);

                        entity = EntityFactory.CreateText("character name", FontType.DiplomaCCPrintQuester, Temp.Vector2(Resolution.Width - 300, Resolution.Height - Resolution.SafeAreaYOffset), character.ToString(), Color.Black);
                        entityManagerCharacter.Add(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Draws between MinRandomGoldReward and MaxRandomGoldReward; whether the upper bound can
        /// come up depends on Rand.GetInt.
        /// </summary>
        private int GetRandomGoldReward()
        {
            return GameBase.ptr.Rand.GetInt(MinRandomGoldReward, MaxRandomGoldReward);
        }

        /// <summary>
        /// Picks a new track only while no music plays and enough silent time has passed. Because
        /// timeUntilMusicChange starts at 0, the first silent frame with elapsed time starts a
        /// track at once.
        /// </summary>
        private void UpdateMusic(GameTime gameTime)
        {
            if (GameBase.ptr.AudioManager.CurrentMusic == string.Empty)
            {
                musicTime += gameTime.ElapsedGameTime.Milliseconds;
                if (musicTime > timeUntilMusicChange)
                {
                    musicTime = 0;
                    // Sets the next silent gap: a GetInt result of 3 gives 5000 + 3000 = 8000 ms.
                    timeUntilMusicChange = 5000 + 1000 * GameBase.ptr.Rand.GetInt(20);
                    string name = "";
                    int index = -1;
                    // Rerolls until the index differs from the previous one, so the same index is
                    // never chosen twice in a row.
                    do
                    {
                        index = GameBase.ptr.Rand.GetInt(6);
                    } while (index == previousMusicIndex);

                    previousMusicIndex = index;
                    switch (index)
                    {
                        case 0:
                            name = "Enchanted Valley";
                            break;
                        case 1:
                            name = "Interloper";
                            break;
                        case 2:
                            name = "Night Cave";
                            break;
                        case 3:
                            name = "Sneaky Adventure";
                            break;
                        case 4:
                            name = "Our Story Begins";
                            break;
                        case 5:
                            name = "Sneaky Adventure";
                            break;
                    }
                    GameBase.ptr.AudioManager.PlayMusic(name);
                }
            }
        }

        /// <summary>
        /// Adds the save label while a location is pending and removes it when gameLocation is Max.
        /// </summary>
        private void UpdateStorage()
        {
            if (gameLocation != PirateAdventureLocation.Max)
            {
                AddCanSaveButton();
            }
            else
            {
                if (entityManagerSavegameText.Count != 0)
                {
                    entityManagerSavegameText.Clear();
                }
            }
        }

        /// <summary>
        /// Performs a pending jump, then resets gameLocation to Max and clears the flag so that it
        /// runs only once. The map and inventory buttons are added only here, and each creates
        /// itself at most once.
        /// </summary>
        private void UpdateLocation()
        {
            if (jumpToLocation == true && gameLocation != PirateAdventureLocation.Max)
            {
                JumpToLocation();
                gameLocation = PirateAdventureLocation.Max;
                jumpToLocation = false;
                AddMapButton();
                AddInventoryButton();
            }
        }

        /// <summary>
        /// Moves a battle through its states. A requested enemy that EnemyDefeated says is not yet
        /// beaten opens the battle screen and marks it InProgress. A finished outcome calls the win
        /// or loss handler and then resets both fields so another battle can start.
        /// </summary>
        private void UpdateBattle()
        {
            if (battleEnemy != BattleEnemy.Max)
            {
                if (battleOutcome == BattleOutcome.Max)
                {
                    if (EnemyDefeated(battleEnemy) == false)
                    {
                        battleOutcome = BattleOutcome.InProgress;
                        GameBase.ptr.AddScreen(new PirateAdventureGameScreenBattleLand(this));
                    }
                }
                else if (battleOutcome != BattleOutcome.InProgress)
                {
                    // The enum value is cast directly to a list index, so it must be below the 20
                    // battles built in InitBattles.
                    Battle battle = battles[(int)battleEnemy];
                    if (battleOutcome == BattleOutcome.Win)
                    {
                        battle.eventHandlerWin(this, EventArgs.Empty);
                    }
                    else
                    {
                        battle.eventHandlerLoss(this, EventArgs.Empty);
                    }
                    
                    battleEnemy = BattleEnemy.Max;
                    battleOutcome = BattleOutcome.Max;
                }
            }
        }

        private void UpdateCrew()
        {
           
        }

        /// <summary>
        /// Only applies when HaveAShip is true. A value below 1 at stats index 4 shows the sinking
        /// text and sets exitGame, so Update removes the screen in the same frame.
        /// </summary>
        private void UpdateShipHull()
        {          
            if (HaveAShip())
            {
                int index = 4;
                if (playerStats[index] < 1)
                {
                    string text = "As you float amongst the wreckage of your ship, the screams of your crew rining out in your ears, you wonder what might have been if you'd completed your mission.\n\nUnfortunately you will never know, as the sharks and Davy Jones locker are the only things that will now keep you company ...";
                   
                    GameBase.ptr.AddScreen(new PirateAdventureScrollingTextScreen(text, "scrolling_screen"));
                    exitGame = true;
                }
            }
        }

        /// <summary>
        /// Runs pending jumps first, so entities created by a location handler update in the same
        /// frame. The removal check comes last, after every layer has updated.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            UpdateLocation();

            entityManagerBackground.Update(gameTime);
            entityManagerChoices.Update(gameTime);
            entityManagerText.Update(gameTime);
            UpdateMusic(gameTime);
            UpdateStorage();            
            UpdateCharacter();
            UpdateBattle();
            UpdateCrew();
            UpdateShipHull();
                    
            entityManagerCharacter.Update(gameTime);
            entityManagerMap.Update(gameTime);
            entityManagerInventory.Update(gameTime);
            entityManagerSavegameText.Update(gameTime);
            entityManagerResources.Update(gameTime);
            if (exitGame == true)
            {
                GameBase.ptr.RemoveScreen(this);
            }
        }

        /// <summary>
        /// Draws the layers back to front, so the character sits over the background and the text
        /// and HUD sit over both.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            entityManagerUnderlayBackground.Draw(spriteBatch);
            entityManagerBackground.Draw(spriteBatch);
            entityManagerCharacter.Draw(spriteBatch);
            entityManagerChoices.Draw(spriteBatch);
            entityManagerText.Draw(spriteBatch);
            entityManagerMap.Draw(spriteBatch);
            entityManagerInventory.Draw(spriteBatch);
            entityManagerSavegameText.Draw(spriteBatch);
            entityManagerResources.Draw(spriteBatch);
        }

        /// <summary>
        /// Offers input to the base screen, then to the map, inventory and choice layers, stopping
        /// at the first one that consumes it. Back, Start or Escape open the options screen, yet
        /// the method still returns false.
        /// </summary>
        public override bool HandleInput(InputState input)
        {
            if (base.HandleInput(input))
            {
                return true;
            }

            if (entityManagerMap.HandleInput(input))
            {
                return true;
            }
            
            if (entityManagerInventory.HandleInput(input))
            {
                return true;
            }

            if (entityManagerChoices.HandleInput(input))
            {
                return true;
            }

            if (input.IsNewButtonPress(Buttons.Back) ||
                input.IsNewButtonPress(Buttons.Start) ||
                input.IsNewKeyPress(Keys.Escape))
            {
                // Main menu
                GameBase.ptr.AddScreen(new PirateAdventureMainMenuScreenOptions(this));
            }

            return false;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Sets the resolution background colour to blue before the base entry logic runs.
        /// </summary>
        public override void OnEnter()
        {
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);
            base.OnEnter();
        }

        public override ScreenType Type()
        {
            return ScreenType.MainGame;
        }

        /// <summary>
        /// Compares the full prefixed path with the stored one, so asking again for the current
        /// background does nothing. Otherwise the old background fades out while the new one fades
        /// in over the same time, giving a cross-fade.
        /// </summary>
        private void UpdateBackground(string name)
        {
            name = "textures/backgrounds/" + name;
            if (name != background)
            {
                background = name;
                foreach (Entity entity in entityManagerBackground)
                {
                    entity.FadeAndDie(backgroundFadeTime);
                }
                Entity entityBackground = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get(name));
                entityBackground.FadeIn(backgroundFadeTime);
                entityManagerBackground.Add(entityBackground); 
            }
        }

        /// <summary>
        /// Runs only when story text exists. The text fades out, but the choices are removed at
        /// once, with each handler detached first. When there is no text, the choices stay as they
        /// are.
        /// </summary>
        void RemoveText()
        {
            if (entityManagerText.Count > 0)
            {
                foreach (Entity entity in entityManagerText)
                {
                    entity.FadeAndDie(textFadeTime);
                }
                foreach(Entity entity in entityManagerChoices)
                {
                    entity.RemoveEventHandler();
                }
                entityManagerChoices.Clear();
            }
        }

        /// <summary>
        /// Detaches each choice's handler and clears the choices, whether or not any text is
        /// present.
        /// </summary>
        void RemoveChoices()
        {
            if (entityManagerChoices.Count > 0)
            {
                foreach (Entity entity in entityManagerChoices)
                {
                   entity.RemoveEventHandler();
                }
                entityManagerChoices.Clear();
            }
        }
    }
}
