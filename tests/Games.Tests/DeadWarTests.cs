/*
 * Drives Dead War end to end through GameRunner. Each test builds a fresh DwGame, steps frames and
 * feeds it keys, pad buttons and stick positions, then reads private fields by reflection to check
 * menus, campaign variants, zone states, weapon stats and map tiles. The helpers build on one
 * another: ToMenu gets past the logo, ToCampaign starts a new campaign from the menu, and ToBattle
 * enters the selected zone; WalkTo, CaptureByTheEntrance and SaveQuitAndContinue are built from
 * these. Randomness is pinned by putting a Dice into GameBase.ptr.Rand, so the numbers of a
 * campaign turn can be asserted exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ZoneState = _Core.CampaignZone.ZoneState;

namespace Games.Tests
{
    // Dead War as the program runs it: DwGame -> logo -> DwMainMenuScreen -> DwCampaignScreen -> battle, shop, options,
    // events, result. Keys where the code names keys; the virtual pad for the battle's sticks.
    // Each test saves into its own folder (XDG_DATA_HOME).
    public class DeadWarTests : IDisposable
    {
        /// <summary>
        /// Reaches public and non-public instance members alike, which the Entity property, the
        /// Rand field and the Game's Platform field need.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // the dice of GameBase.ptr.Rand: 0 rolls every random campaign event, max - 1 none
        class Dice : Random
        {
            /// <summary>
            /// Fixed at construction: chooses which end of every range Next returns.
            /// </summary>
            readonly bool low;
            public Dice(bool _low) { low = _low; }
            /// <summary>
            /// With low false, Next(6) gives 5 and Next(2, 8) gives 7, the top of each exclusive
            /// range; with low true they give 0 and 2.
            /// </summary>
            public override int Next(int max) { return low ? 0 : max - 1; }
            public override int Next(int min, int max) { return low ? min : max - 1; }
        }

        /// <summary>
        /// A new GUID per test class instance keeps each test's saves apart, so a campaign saved by
        /// one test never enables Continue in another; the folder is not created here.
        /// </summary>
        readonly string saves = Path.Combine(Path.GetTempPath(), "dw-saves-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Set before any GameRunner exists, so the campaign.txt that SaveQuitAndContinue checks
        /// lands under this folder.
        /// </summary>
        public DeadWarTests() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", saves); }
        /// <summary>
        /// Only clears the variable; the temporary folder stays on disk.
        /// </summary>
        public void Dispose() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", null); }

        static object Get(object o, string name) { return GameRunner.Field(o, name); }
        static string Name(GameRunner run) { return run.ActiveScreen.GetType().Name; }
        /// <summary>
        /// Reads the entity's DrawTextComponentLookup property by reflection, then that component's
        /// str field.
        /// </summary>
        static string Text(Entity entity) { return (string)Get(typeof(Entity).GetProperty("DrawTextComponentLookup", Any).GetValue(entity), "str"); }
        /// <summary>
        /// Item texts of the screen's private menu in list order, index 0 at the top.
        /// </summary>
        static List<string> Menu(GameScreen screen) { return ((List<Entity>)Get(Get(screen, "menu"), "items")).ConvertAll(Text); }
        /// <summary>
        /// Used to tell Highlighted, Unhighlighted and Disabled items apart.
        /// </summary>
        static UiState MenuState(GameScreen screen, int i) { return ((UIMenu)Get(screen, "menu")).Get(i).UiState; }
        /// <summary>
        /// Screens[0] is the main menu and Screens[1] the campaign map once a campaign is running,
        /// so this is only valid from that point on.
        /// </summary>
        static Campaign CampaignOf(GameRunner run) { return (Campaign)Get(run.Screens[1], "campaign"); }
        static int Var(Campaign c, string key) { return c.variants.GetInt(key); }
        static int[] Vars(Campaign c, params string[] keys) { return Array.ConvertAll(keys, k => c.variants.GetInt(k)); }
        static ZoneState Zone(Campaign c, string name) { return c.zones.Get(name).state; }
        /// <summary>
        /// The event and result screens keep their message in a fixed slot of the entity manager,
        /// which callers pick by index.
        /// </summary>
        static string ScreenText(GameRunner run, int i) { return Text(((EntityManager)Get(run.ActiveScreen, "entityManager"))[i]); }
        static string EntityText(GameScreen screen, string field) { return Text((Entity)Get(screen, field)); }
        /// <summary>
        /// A new ContentManager on each call, so two Loads never share one cached Campaign object.
        /// </summary>
        static Campaign Load() { return new ContentManager(GameBase.ptr.Services, "Content").Load<Campaign>("campaigns/Campaign0"); }
        /// <summary>
        /// Weapon stats live in the shared VariantDB rather than in the campaign, so shop upgrades
        /// are checked here.
        /// </summary>
        static VariantContainer Db(string key) { return ((VariantDB)GameBase.ptr.Database.Get(VariantDB.key)).Get(key); }
        /// <summary>
        /// The map keeps one entity manager per EntityManagerTypes value, indexed by its int value.
        /// </summary>
        static EntityManager Manager(MapManager mm, Map.EntityManagerTypes type) { return ((EntityManagerContainer)Get(mm.CurrentMap, "entityManagers"))[(int)type]; }
        static EntityManager Allies(MapManager mm) { return Manager(mm, Map.EntityManagerTypes.Allies); }
        /// <summary>
        /// Replaces the private random field of whatever game GameBase.ptr points to at the time,
        /// so call it only after the runner exists.
        /// </summary>
        static void Roll(bool low) { typeof(Rand).GetField("random", Any).SetValue(GameBase.ptr.Rand, new Dice(low)); }

        /// <summary>
        /// From New Campaign on the main menu, one Down reaches Options and two reach Credits.
        /// </summary>
        static void Choose(GameRunner run, int downs)
        {
            for (int i = 0; i < downs; ++i)
                run.PressKey(Keys.Down);
            run.PressKey(Keys.Enter);
        }

        // past the logo (A skips it): the main menu
        static GameRunner ToMenu()
        {
            // The first Step brings up the logo screen that A then skips.
            GameRunner run = new GameRunner(new DwGame());
            run.Step();
            run.PressButton(Buttons.A);
            return run;
        }

        // "New Campaign", which the menu highlights while there is no save
        static GameRunner ToCampaign()
        {
            GameRunner run = ToMenu();
            // The Step after Enter gives the new campaign screen a frame before tests read its
            // campaign field.
            run.PressKey(Keys.Enter);
            run.Step();
            return run;
        }

        // A on the selected zone
        static MapManager ToBattle(GameRunner run)
        {
            run.PressKey(Keys.Enter);
            // Three frames let the battle load before GameBase.ptr.MapManager is read.
            run.Step(3);
            return GameBase.ptr.MapManager;
        }

        // the left stick, straight at the centre of a tile
        static void WalkTo(GameRunner run, int x, int y)
        {
            Entity player = GameBase.ptr.MapManager.Player;
            // The centre of tile (x, y) in world pixels: for (1, 2) that is (MapTileSize +
            // MapTileSizeHalf, 2 * MapTileSize + MapTileSizeHalf).
            Vector2 target = new Vector2(x * Map.MapTileSize + Map.MapTileSizeHalf, y * Map.MapTileSize + Map.MapTileSizeHalf);
            // Stops within 6 pixels of the centre or after 400 frames; the assert below catches a
            // walk that never arrives.
            for (int i = 0; i < 400 && (target - player.Position).Length() > 6; ++i)
            {
                Vector2 d = Vector2.Normalize(target - player.Position);
                // Y is flipped because the stick's up is positive Y while world Y grows downward.
                run.Pad.SetLeftStick(new Vector2(d.X, -d.Y));
                run.Step();
            }
            // Releasing the stick and stepping two frames lets the player stop and PositionTile
            // settle before it is checked.
            run.Pad.SetLeftStick(Vector2.Zero);
            run.Step(2);
            Assert.Equal(new Point(x, y), player.PositionTile);
        }

        // onto the entrance, next to the start, "Exit level", then Enter on "Area captured"
        static void CaptureByTheEntrance(GameRunner run)
        {
            MapManager mm = ToBattle(run);
            // Tile (1, 2) is the entrance, one tile left of the start at (2, 2).
            WalkTo(run, 1, 2);
            run.Step(2);
            run.PressButton(Buttons.A);
            // PlayerExited shows that A took the exit; Enter then leaves the result and returns to
            // the campaign map.
            Assert.Equal(MapManager.State.PlayerExited, mm.state);
            run.PressKey(Keys.Enter);
        }

        // outside the trial: options, "Save campaign", "Quit campaign"; then "Continue Campaign" on the main menu
        Campaign SaveQuitAndContinue(GameRunner run)
        {
            // Save campaign appears in options only outside the trial; with the trial on, the list
            // has no such entry.
            Guide.IsTrialMode = false;
            try
            {
                run.PressKey(Keys.Escape);
                Assert.Equal("Save campaign", Menu(run.ActiveScreen)[0]);
                run.PressKey(Keys.Enter);
                run.Step();
                Assert.True(File.Exists(Path.Combine(saves, "SavedGames", "Dead War", "campaign.txt")));
                // Save campaign is followed by Sound Effects, Music, Resume and Quit campaign, so
                // four Downs reach Quit campaign.
                Choose(run, 4);
            }
            finally
            {
                // Guide.IsTrialMode is static, so it is restored even when an assert fails, or the
                // other tests would run outside the trial.
                Guide.IsTrialMode = true;
            }
            run.Step();
            // With a save on disk, Continue Campaign is enabled but not highlighted, so Up is
            // needed to move onto it from New Campaign.
            Assert.Equal(UiState.Unhighlighted, MenuState(run.ActiveScreen, 0));
            run.PressKey(Keys.Up);
            run.PressKey(Keys.Enter);
            // Continuing sets the campaign up over several frames; up to 30 are allowed before the
            // loaded campaign is read.
            Assert.True(run.StepUntil(() => (bool)Get(run.ActiveScreen, "campaignEntitiesInitialised"), 30));
            return CampaignOf(run);
        }

        [Fact]
        public void MainMenu_ContinueNeedsASave_OptionsExit_NoPurchaseInTrial()
        {
            using (GameRunner run = ToMenu())
            {
                // Continue Campaign is disabled because this test's save folder is still empty.
                Assert.Equal(new[] { "Continue Campaign", "New Campaign", "Options", "Credits", "Exit" }, Menu(run.ActiveScreen));
                Assert.Equal(new[] { UiState.Disabled, UiState.Highlighted }, new[] { MenuState(run.ActiveScreen, 0), MenuState(run.ActiveScreen, 1) });

                Choose(run, 1);
                Assert.Equal("DwOptionsScreen", Name(run));
                Assert.Equal(new[] { "Sound Effects: On", "Music: On", "Back" }, Menu(run.ActiveScreen));
                // B backs out of options to the main menu, whose cursor is still on Options.
                run.PressKey(Keys.B);
                Assert.Equal("DwMainMenuScreen", Name(run));

                // Two Downs from Options reach Exit.
                Choose(run, 2);
                // Exit does not end the process; it raises the XNA Game's private exiting flag,
                // read here by reflection.
                object platform = typeof(Game).GetField("Platform", Any).GetValue(run.Game);
                Assert.True((int)Get(platform, "_isExiting") > 0);
            }
        }

        [Fact]
        public void CampaignMap_ShopOptionsBattle_ACaptureRevealsNeighbours()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                // A new campaign reveals only the Farmhouse.
                Assert.Equal(new[] { ZoneState.Revealed, ZoneState.Unrevealed }, new[] { Zone(c, "Farmhouse"), Zone(c, "Hospital") });
                run.PressKey(Keys.Right);
                // With no revealed zone to the right, the selection stays at index 0.
                Assert.Equal(0, Get(run.ActiveScreen, "selectedCampaignZoneEntityIndex"));

                // X opens the shop and B closes it; Escape then opens options, and B closes them
                // as well.
                run.PressKey(Keys.X);
                Assert.Equal("CampaignShopScreen", Name(run));
                run.PressKey(Keys.B);
                run.PressKey(Keys.Escape);
                Assert.Equal("DwOptionsScreen", Name(run));
                run.PressKey(Keys.B);

                // With the dice high, no random event fires, so the turn below changes the
                // variants only by its fixed rules.
                Roll(false);
                CaptureByTheEntrance(run);
                Assert.Equal("DwCampaignScreen", Name(run));
                Assert.Equal(new[] { 11, 4, 50 }, Vars(c, "Supplies", "TurnsSinceLastSupplies", "Morale"));
                Assert.True(c.variants.GetBool("capturedZone"));
                // Capturing completes the Farmhouse and reveals its neighbours, Hospital and
                // Depot.
                Assert.Equal(new[] { ZoneState.Completed, ZoneState.Revealed, ZoneState.Revealed }, new[] { Zone(c, "Farmhouse"), Zone(c, "Hospital"), Zone(c, "Depot") });

                // Right, then Down, move between the newly revealed zones; the zone text starts
                // with the selected zone's name.
                run.PressKey(Keys.Right);
                Assert.StartsWith("Hospital\n", EntityText(run.ActiveScreen, "entityZoneText"));
                run.PressKey(Keys.Down);
                Assert.StartsWith("Depot\n", EntityText(run.ActiveScreen, "entityZoneText"));
            }
        }

        [Fact]
        public void Battle_MoveFireReloadSwitchOrderDoorLoot_TheExitCaptures()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                // Marking the shotgun as bought before the battle gives the player both weapons.
                c.variants.Get("purchased_weapon_shotgun").Set(true);
                MapManager mm = ToBattle(run);
                Assert.Equal("Farmhouse", mm.CurrentMap.Name);
                Entity player = mm.Player;
                Assert.Equal(new Point(2, 2), player.PositionTile); // beside the first map access

                // the weapons bought, the last one in hand; A / D switch, and the HUD follows
                Assert.Same(Db("weapon_shotgun"), player.CurrentWeaponVariantContainer());
                // One shotgun shot, so its ammo is one round short when the switch is checked.
                run.PressKey(Keys.S);
                int shotgunAmmo = player.AmmoInClip() + player.TotalAmmo();
                run.PressKey(Keys.A);
                Assert.Same(Db("weapon_pistol"), player.CurrentWeaponVariantContainer());
                Assert.Same(Db("weapon_pistol"), Get(run.ActiveScreen, "currentWeaponVariantContainer"));
                // a switch refills no clip for free: the shotgun's shot is still missing when it comes back
                run.PressKey(Keys.D);
                Assert.Equal(shotgunAmmo, player.AmmoInClip() + player.TotalAmmo());
                run.PressKey(Keys.A);

                // orders: U wait, T follow
                Entity trooper = Allies(mm).Find(e => e.Name == "trooper");
                run.PressKey(Keys.U);
                Assert.Equal(AIOrder.Wait, trooper.AIOrder);
                run.PressKey(Keys.T);
                Assert.Equal(AIOrder.Follow, trooper.AIOrder);

                // beside the door: "Open" (A) opens it and reveals the room behind
                WalkTo(run, 4, 2);
                // Two legs reach (5, 3), beside the door, which is the obstacle at (6, 3).
                WalkTo(run, 5, 3);
                // (9, 2) lies in the room behind the door and is still hidden.
                Assert.False(mm.CurrentMap.IsRevealed(9, 2));
                run.PressButton(Buttons.A);
                Assert.True(mm.CurrentMap.IsRevealed(9, 2));
                // 0 in the obstacle layer means the door tile can now be crossed.
                Assert.Equal(0, mm.CurrentMap.MapElement(MapLayer.Obstacle, 6, 3));
                Assert.Equal(1, mm.CurrentMap.MapElement(MapLayer.Obstacle, 6, 4)); // the wall below the door stays

                // aim with the right stick, fire with S: the zombies that come through the door fall
                run.Pad.SetRightStick(new Vector2(1, 0));
                // Five frames with the stick pointing east turn the player to face the door before
                // the stick is released.
                run.Step(5);
                run.Pad.SetRightStick(Vector2.Zero);
                // At most 60 shots, 15 frames apart; the loop ends as soon as the map counts no
                // enemies.
                for (int i = 0; i < 60 && mm.CurrentMap.NumEnemies() > 0; ++i)
                {
                    run.PressKey(Keys.S);
                    run.Step(15);
                }
                Assert.Equal(0, mm.CurrentMap.NumEnemies());

                // R reloads the clip from the reserve
                int total = player.AmmoInClip() + player.TotalAmmo();
                // Rounds have been fired, so the clip of 10 has room for R to fill.
                Assert.True(player.AmmoInClip() < 10);
                run.PressKey(Keys.R);
                Assert.True(player.IsReloading());
                run.Step(70);
                // The sum is unchanged: a reload only moves rounds from the reserve into the clip.
                Assert.Equal(new[] { 10, total }, new[] { player.AmmoInClip(), player.AmmoInClip() + player.TotalAmmo() });

                // the crate: "Open" (A) gives ammo
                WalkTo(run, 7, 3);
                // Along row 3 through the room to the crate beside (11, 3).
                WalkTo(run, 11, 3);
                run.Step(20);
                int reserve = player.TotalAmmo();
                run.PressButton(Buttons.A);
                // The crate adds 500 to the reserve, not to the clip.
                Assert.Equal(reserve + 500, player.TotalAmmo());

                // the exit: "Exit level" (A), "Area captured", back on the campaign map
                WalkTo(run, 11, 4);
                run.Step(20);
                run.PressButton(Buttons.A);
                Assert.Equal(MapManager.State.PlayerExited, mm.state);
                Assert.Equal("Area captured", EntityText(run.ActiveScreen, "battleFinishedEntity"));
                Assert.True(run.StepUntil(() => Name(run) != "DwBattleScreen", 240)); // or Enter / A at once
                Assert.Equal(ZoneState.Completed, Zone(c, "Farmhouse"));
            }
        }

        [Fact]
        public void Battle_ZombiesFindAndKill_TheZoneStaysUncaptured()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                MapManager mm = ToBattle(run);
                Allies(mm).Find(e => e.Name == "trooper").State.deleteMe(true); // the trooper stays out of this one
                // With one hit point, the first zombie strike ends the battle.
                mm.Player.HitPoints = 1;
                WalkTo(run, 4, 2);
                WalkTo(run, 5, 3);
                run.PressButton(Buttons.A);
                // (6, 3) is the door tile just opened, in reach of the room's zombies.
                WalkTo(run, 6, 3);

                // Up to 900 frames for the zombies to reach the player.
                Assert.True(run.StepUntil(() => mm.state != MapManager.State.InProgress, 900));
                Assert.Equal("-= Dead =-", EntityText(run.ActiveScreen, "battleFinishedEntity"));
                run.PressKey(Keys.Enter);
                // A loss sets no capture and leaves the supplies alone, so the Farmhouse stays
                // only Revealed.
                Assert.False(c.variants.GetBool("capturedZone"));
                Assert.Equal(11, Var(c, "Supplies"));
                Assert.Equal(ZoneState.Revealed, Zone(c, "Farmhouse"));
            }
        }

        [Fact]
        public void Shop_BrowseBuySellAmmoUpgrade_MoneyAndWeaponChange()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                run.PressKey(Keys.X);
                GameScreen shop = run.ActiveScreen;
                // The shop opens on the pistol, owned from the start, with 1000 money.
                Assert.Equal(new[] { "Pistol", "Money : 1000" }, new[] { EntityText(shop, "entityItemTitle"), EntityText(shop, "entityMoney") });
                Assert.Equal(UiState.Disabled, MenuState(shop, 0)); // owned

                run.PressKey(Keys.Right);
                Assert.Equal("Shotgun", EntityText(shop, "entityItemTitle"));
                // Enter buys the shotgun: 1000 - 400 = 600.
                run.PressKey(Keys.Enter);
                Assert.True(c.variants.GetBool("purchased_weapon_shotgun"));
                Assert.Equal("Money : 600", EntityText(shop, "entityMoney"));
                // Enter on the owned shotgun sells it back for half: 600 + 200 = 800.
                run.PressKey(Keys.Enter);
                Assert.Equal(800, Var(c, "MONEY"));
                Assert.False(c.variants.GetBool("purchased_weapon_shotgun"));
                // Bought again: 800 - 400 = 400.
                run.PressKey(Keys.Enter);
                Assert.Equal(400, Var(c, "MONEY"));

                Choose(run, 1);
                // One Down and Enter buys shotgun ammo: 400 - 40 = 360 for 6 rounds.
                Assert.Equal(new[] { 360, 6 }, Vars(c, "MONEY", "inventory_ammo_shotgun"));

                Choose(run, 1);
                // The damage upgrade costs 100 (360 - 100 = 260) and takes shotgun damage from 10
                // to 12, since UpgradeValueToAdd(10) is 2.
                Assert.Equal(new[] { 260, 1 }, Vars(c, "MONEY", "upgrade_Damage_weapon_shotgun"));
                Assert.Equal(12, Db("weapon_shotgun").GetInt("Damage"));
                Assert.Equal("Upgrade : damage : (1/3)", Text(((UIMenu)Get(shop, "menu")).Get(3)));
                Choose(run, 1);
                Assert.Equal(7, Db("weapon_shotgun").GetInt("Ammo_Capacity"));
                // The capacity and rate of fire upgrades cost 100 each, 260 - 200 = 60.
                Choose(run, 1);
                Assert.Equal(new[] { 60, 640 }, new[] { Var(c, "MONEY"), Db("weapon_shotgun").GetInt("Rate_Of_Fire") });
                Assert.Equal(UiState.Disabled, MenuState(shop, 6)); // 60 is short of the upgrade cost

                // Left goes back to the pistol; B leaves the shop for the map.
                run.PressKey(Keys.Left);
                Assert.Equal("Pistol", EntityText(shop, "entityItemTitle"));
                run.PressKey(Keys.B);
                Assert.Equal("DwCampaignScreen", Name(run));
            }
        }

        [Fact]
        public void Events_Dismissed_WinningShowsTheResultThenTheMenu()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                GameScreen map = run.ActiveScreen;
                // With the dice low, every random campaign event fires.
                Roll(true);
                c.variants.Get("Supplies").Set(5);
                // returningFromMap plus OnEnter runs a campaign turn as if coming back from a
                // battle, without playing one.
                c.returningFromMap = true;
                map.OnEnter();
                Assert.Equal(5, run.Screens.Count); // the menu, the map and three events
                Assert.Equal("A number of your group get careless.\nThey are killed by zombies.", ScreenText(run, 2));
                // B closes the top event, and the next one becomes the active screen.
                run.PressKey(Keys.B);
                Assert.Equal("A group of survivors are encountered.\nThey join our group!", ScreenText(run, 2));
                run.PressKey(Keys.B);
                Assert.Equal("message event placeholder text", ScreenText(run, 2)); // Yes (A) / No (B)
                // A answers Yes on the last event, which leaves the map active again.
                run.PressKey(Keys.A);
                Assert.Same(map, run.ActiveScreen);
                Assert.Equal(50, Var(c, "Morale"));

                Roll(false);
                // High dice again, and the other two zones marked as completed, so capturing the
                // Farmhouse is the last capture needed to win.
                c.zones.Get("Hospital").state = c.zones.Get("Depot").state = ZoneState.Completed;
                CaptureByTheEntrance(run);
                Assert.Equal(CampaignState.Won, c.state);
                Assert.StartsWith("Well done, you have won!", ScreenText(run, 0));
                // Enter and one frame take the result screen back to the main menu.
                run.PressKey(Keys.Enter);
                run.Step();
                Assert.Equal("DwMainMenuScreen", Name(run));
            }
        }

        [Fact]
        public void Options_SoundMusic_SaveOutsideTrial_ContinueReadsIt()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                AudioManager audio = GameBase.ptr.AudioManager;
                // In the trial, the options list has no Save campaign entry.
                run.PressKey(Keys.Escape);
                Assert.Equal(new[] { "Sound Effects: On", "Music: On", "Resume", "Quit campaign" }, Menu(run.ActiveScreen));
                // Enter toggles sound effects off; one Down and Enter then toggle music off.
                run.PressKey(Keys.Enter);
                Choose(run, 1);
                Assert.Equal(new[] { false, false }, new[] { audio.SoundEffectsEnabled, audio.MusicEnabled });
                Assert.Equal("Music: Off", Menu(run.ActiveScreen)[1]);
                // One more Down reaches Resume, which returns to the map.
                Choose(run, 1);
                Assert.Equal("DwCampaignScreen", Name(run));
                // Values changed in memory only, so they survive the continue only if the save and
                // the load both carry them.
                c.variants.Get("MONEY").Set(777);
                c.zones.Get("Depot").state = ZoneState.Completed;

                Campaign loaded = SaveQuitAndContinue(run);
                // Continue reads the file into a new Campaign object.
                Assert.NotSame(c, loaded);
                Assert.Equal(777, Var(loaded, "MONEY"));
                Assert.Equal(ZoneState.Completed, Zone(loaded, "Depot"));
            }
        }

        [Fact]
        public void Credits_ShownAndLeft()
        {
            using (GameRunner run = ToMenu())
            {
                // Two Downs from New Campaign reach Credits.
                Choose(run, 2);
                Assert.Equal("DwCreditsScreen", Name(run));
                Assert.StartsWith("Dead War\n(c) MelveDor 2012", ScreenText(run, 0));
                run.PressKey(Keys.Escape);
                Assert.Equal("DwMainMenuScreen", Name(run));
                // The cursor stays on Credits, so Enter reopens them and pad B closes them,
                // covering the button as well as Escape.
                run.PressKey(Keys.Enter);
                run.PressButton(Buttons.B);
                Assert.Equal("DwMainMenuScreen", Name(run));
            }
        }

        [Fact]
        public void CampaignTurn_SuppliesMoraleZoneStates_NoMoraleStarves()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                GameScreen map = run.ActiveScreen;
                Roll(false);
                // Supplies 1, morale 15 and a pending capture set up the turn below.
                c.variants.Get("Supplies").Set(1);
                c.variants.Get("Morale").Set(15);
                c.zones.Get("Depot").state = ZoneState.Completed;
                c.variants.Get("capturedZone").Set(true);

                c.returningFromMap = true;
                // Supplies fall 1 to 0 and morale 15 to 5; capturedZone completes the Farmhouse
                // and reveals the Hospital, and the Depot keeps the state set above.
                map.OnEnter();
                Assert.Equal(new[] { 0, 4, 5 }, Vars(c, "Supplies", "TurnsSinceLastSupplies", "Morale"));
                Assert.Equal(new[] { ZoneState.Completed, ZoneState.Revealed, ZoneState.Completed }, new[] { Zone(c, "Farmhouse"), Zone(c, "Hospital"), Zone(c, "Depot") });
                map.OnEnter(); // a popup closing over the map is no turn
                Assert.Equal(new[] { 0, 4, 5 }, Vars(c, "Supplies", "TurnsSinceLastSupplies", "Morale"));

                c.variants.Get("capturedZone").Set(false);
                c.returningFromMap = true;
                // Without a capture and with supplies at 0, morale falls another 10, from 5 to -5,
                // and the campaign becomes Starved.
                map.OnEnter();
                Assert.Equal(new[] { 0, -5 }, Vars(c, "Supplies", "Morale"));
                Assert.Equal(CampaignState.Starved, c.state);
                Assert.StartsWith("Hard luck, you have starved!", ScreenText(run, 0));
                // Enter and one frame take the result screen back to the main menu.
                run.PressKey(Keys.Enter);
                run.Step();
                Assert.Equal("DwMainMenuScreen", Name(run));
            }
        }

        [Fact]
        public void ShopRules_PricesLimits_UpgradesReappliedOnLoad()
        {
            using (GameRunner run = ToCampaign())
            {
                Campaign c = CampaignOf(run);
                // The amount an upgrade adds depends on the base value: 4 gives 1, 10 gives 2, 300
                // gives 60.
                Assert.Equal(new[] { 1, 2, 60 }, new[] { c.UpgradeValueToAdd(4), c.UpgradeValueToAdd(10), c.UpgradeValueToAdd(300) });
                c.variants.Get("MONEY").Set(399);
                // Three damage upgrades on the pistol is the limit shown as 3 of 3 in the shop.
                c.variants.Get(Campaign.UpgradeVariantKey(WeaponUpgrade.Damage, "weapon_pistol")).Set(3);
                run.PressKey(Keys.X);
                // Row 3 is the pistol's damage upgrade, disabled at its limit, while row 4 stays
                // selectable.
                Assert.Equal(new[] { UiState.Disabled, UiState.Unhighlighted }, new[] { MenuState(run.ActiveScreen, 3), MenuState(run.ActiveScreen, 4) }); // 3 of 3
                run.PressKey(Keys.Right);
                Assert.Equal(UiState.Disabled, MenuState(run.ActiveScreen, 0)); // 399 < 400
                run.PressKey(Keys.B);

                // saved with two rate of fire and one reload time upgrades: both times fall when it is continued
                c.variants.Get("upgrade_Rate_Of_Fire_weapon_pistol").Set(2);
                c.variants.Get("upgrade_Reload_Time_weapon_pistol").Set(1);
                SaveQuitAndContinue(run);
                VariantContainer pistol = Db("weapon_pistol");
                // Damage 4 + 3 = 7 from the three damage upgrades; rate of fire 300 less a fifth
                // twice gives 240, then 192.
                Assert.Equal(new[] { 7, 192, 800 }, new[] { pistol.GetInt("Damage"), pistol.GetInt("Rate_Of_Fire"), pistol.GetInt("Reload_Time") });
                // The shotgun is back at its base damage of 10: upgrade effects are applied from
                // the loaded campaign's own variants.
                Assert.Equal(10, Db("weapon_shotgun").GetInt("Damage"));
            }
        }

        [Fact]
        public void PathFinder_GoesRoundWalls_ClosedDoorsBlock()
        {
            using (GameRunner run = ToCampaign())
            {
                MapManager mm = ToBattle(run);
                Map map = mm.CurrentMap;
                Point start = new Point(2, 2), end = new Point(9, 2);
                // Before the door opens, FindPath gives null for (9, 2), and for (0, 0) too.
                Assert.Null(mm.PathFinder.FindPath(start, end, 1));
                Assert.Null(mm.PathFinder.FindPath(start, new Point(0, 0), 1));

                WalkTo(run, 4, 2);
                WalkTo(run, 5, 3);
                run.PressButton(Buttons.A);
                List<Vector2> path = mm.PathFinder.FindPath(start, end, 1);
                // The path starts at the centre of the start tile and ends at the centre of the
                // end tile.
                Assert.Equal(map.MapToWorld(start, true), path[0]);
                Assert.Equal(map.MapToWorld(end, true), path[path.Count - 1]);
                Assert.True(path.Count > 2); // the wall at (6, 2) lies on the straight line
                // No leg between two waypoints crosses a pathfinding obstacle tile.
                for (int i = 1; i < path.Count; ++i)
                    Assert.Equal(0, map.LineOfSightNumPathfindingObstacleTiles(map.WorldToMap(path[i - 1]), map.WorldToMap(path[i]), false, 1));
                Assert.Equal(2, map.MapElement(MapLayer.Obstacle, mm.Player.PositionTile)); // the mover's own mark is put back

                // a mover on the path walks it to its very end
                mm.Player.MoveToWaypoints(mm.Player.Speed, mm.PathFinder.FindPath(mm.Player.PositionTile, end, 1));
                Assert.True(run.StepUntil(() => mm.Player.Position == map.MapToWorld(end, true)));
            }
        }

        [Fact]
        public void WeaponFire_NearestInLine_DamageClipCooldownReloadWalls()
        {
            using (GameRunner run = ToCampaign())
            {
                MapManager mm = ToBattle(run);
                Map map = mm.CurrentMap;
                Entity player = mm.Player;
                EntityManager enemies = Manager(mm, Map.EntityManagerTypes.Enemies);
                // Two zombies due east of the player at (4, 2) and (5, 2), so the near one is
                // first in the line of fire.
                Entity near = EntityFactory.Create("zombie", map.MapToWorld(new Point(4, 2), true), 0, Vector2.Zero, enemies, Allies(mm));
                Entity far = EntityFactory.Create("zombie", map.MapToWorld(new Point(5, 2), true), 0, Vector2.Zero, enemies, Allies(mm));
                map.AddEntity(near);
                map.AddEntity(far);

                // the pistol, facing east: 4 damage, 10 in the clip, 300 ms between shots
                run.PressKey(Keys.S);
                // One shot hits only the nearest: 12 - 4 = 8, while the far zombie keeps 12; the
                // clip drops 10 to 9, and the reserve holds 200.
                Assert.Equal(new[] { 8, 12, 9, 200 }, new[] { near.HitPoints, far.HitPoints, player.AmmoInClip(), player.TotalAmmo() });
                // A second press straight away falls within the cooldown, so no round is spent.
                run.PressKey(Keys.S);
                Assert.Equal(9, player.AmmoInClip());
                // Three shots 20 frames apart: two take the near zombie 8 to 4 to 0, the third
                // hits the far one, 12 - 4 = 8; the clip drops 9 to 6.
                for (int i = 0; i < 3; ++i)
                {
                    run.Step(20);
                    run.PressKey(Keys.S);
                }
                Assert.False(near.isAlive());
                Assert.DoesNotContain(near, enemies);
                Assert.Equal(8, far.HitPoints);

                run.Step(20);
                player.Rotation = -MathHelper.PiOver2; // north, at the wall
                player.FireWeapon(enemies);
                // The shot into the wall spends a round, 6 to 5, and hits nobody.
                Assert.Equal(new[] { 8, 5 }, new[] { far.HitPoints, player.AmmoInClip() });

                // an empty clip reloads by itself from the reserve, in the weapon's reload time
                for (int i = 0; i < 5; ++i)
                {
                    run.Step(20);
                    player.FireWeapon(enemies);
                }
                Assert.Equal(0, player.AmmoInClip());
                Assert.True(run.StepUntil(() => player.IsReloading(), 10)); // once the recoil is over
                Assert.True(run.StepUntil(() => !player.IsReloading(), 70));
                // The reload moves 10 rounds from the reserve: 200 - 10 = 190.
                Assert.Equal(new[] { 10, 190 }, new[] { player.AmmoInClip(), player.TotalAmmo() });
            }
        }

        [Fact]
        public void CampaignSave_VariantsThenZoneStates_ReadBack()
        {
            using (GameRunner run = ToMenu())
            {
                // Loaded and initialised apart from the running game, so writing it touches no
                // save on disk.
                Campaign saved = Load();
                saved.Initialise();
                saved.variants.Get("Supplies").Set(3);
                saved.variants.Get("purchased_weapon_shotgun").Set(true);
                // A float variant checks that non-integer values survive the round trip.
                saved.variants.Get("upgrade_multiplier").Set(0.5f);
                saved.zones.Get("Farmhouse").state = ZoneState.Completed;
                MemoryStream stream = new MemoryStream();
                // UTF-8 without a byte order mark, and leaveOpen true so the stream can still be
                // read after the writer is disposed.
                using (StreamWriter writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true))
                    saved.Write(writer);

                // TrimEnd drops the trailing newline, and TrimEnd on each line drops any '\r' left
                // by the split on '\n'.
                string[] lines = System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimEnd().Split('\n');
                // The count of variants, 22, comes first, then three lines per variant beginning
                // with its name; capturedZone is written first.
                Assert.Equal(new[] { "22", "capturedZone", "2", "False" }, new[] { lines[0], lines[1], lines[2], lines[3].TrimEnd() });
                // One count line, 22 variants of three lines each, then three zone lines: 1 + 66 +
                // 3 = 70.
                Assert.Equal(1 + 22 * 3 + 3, lines.Length);
                // Indices 67 to 69 hold one number per zone; the first, 2, is the Completed
                // Farmhouse, and the other two are 0.
                Assert.Equal(new[] { "2", "0", "0" }, new[] { lines[67].TrimEnd(), lines[68].TrimEnd(), lines[69].TrimEnd() });

                Campaign loaded = Load(); // the campaign's own ContentManager: a fresh copy
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                    loaded.Read(reader);
                // Reading marks the campaign as Initialised and brings back the bool variant.
                Assert.True(loaded.Initialised && loaded.variants.GetBool("purchased_weapon_shotgun"));
                Assert.Equal(3, Var(loaded, "Supplies"));
                Assert.Equal(0.5f, loaded.variants.GetFloat("upgrade_multiplier"));
                Assert.Equal(new[] { ZoneState.Completed, ZoneState.Revealed }, new[] { Zone(loaded, "Farmhouse"), Zone(loaded, "Depot") }); // Initialise reveals
            }
        }
    }
}
