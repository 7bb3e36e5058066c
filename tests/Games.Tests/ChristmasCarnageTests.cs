/*
 * Christmas Carnage is driven from launch through GameRunner, with keys going to player one's
 * keyboard and buttons to the runner's pad or to extra VirtualPads. Each test then checks the
 * active screen's type, the menu and HUD texts, and private game fields read by reflection. The
 * helpers share the common path: ToMenu passes the logo and title, NewGame starts a one-player
 * game from the main menu, and Enemy and Shoot spawn entities straight into the entity managers.
 * Tests that touch saves point XDG_DATA_HOME at a fresh temporary folder. They reset that
 * variable, and the static Guide and GameSettings trial flags, in finally blocks, because these
 * are process-wide and would leak into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Games.Tests
{
    // Christmas Carnage as the program runs it: ChristmasCarnageMain -> logo -> front end -> lobby -> game -> pause.
    // Keys where the code names keys (player one's keyboard), the virtual pad where it names only pad input.
    public class ChristmasCarnageTests
    {
        /// <summary>
        /// Reaches private instance fields and properties as well as public ones.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static object Get(object o, string name) { return GameRunner.Field(o, name); }
        /// <summary>
        /// GetField on the runtime type with these flags does not return private fields declared on
        /// a base class, so Set only reaches fields of the concrete type.
        /// </summary>
        static void Set(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }
        /// <summary>
        /// Screens are compared by class name as a string, so no screen type needs to be public to
        /// the test.
        /// </summary>
        static string Name(GameRunner run) { return run.ActiveScreen.GetType().Name; }
        /// <summary>
        /// As the tests below use them, index 2 holds power-up pickups, 4 the player's projectiles
        /// and 5 the enemies.
        /// </summary>
        static EntityManager Manager(int i) { return GameBase.ptr.EntityManagerContainer[i]; }

        static string Text(Entity entity)
        {
            // The text lives in the str field of the entity's private DrawTextComponentLookup
            // component, so both are read by reflection.
            object c = typeof(Entity).GetProperty("DrawTextComponentLookup", Any).GetValue(entity);
            return (string)Get(c, "str");
        }

        // past the logo (A skips it), then Start on the pad: the main menu
        static GameRunner ToMenu()
        {
            GameRunner run = new GameRunner(new ChristmasCarnageMain());
            // One step first, so the logo screen is active before A is pressed to skip it.
            run.Step();
            run.PressButton(Buttons.A);
            run.PressButton(Buttons.Start);
            return run;
        }

        // "New game", player one joins on the keyboard and starts
        static ChristmasCarnageGame NewGame(GameRunner run)
        {
            run.PressKey(Keys.Enter);
            // A joins player one on the keyboard; without a joined player the second Enter does
            // not start (see the lobby test).
            run.PressKey(Keys.A);
            run.PressKey(Keys.Enter);
            return (ChristmasCarnageGame)run.ActiveScreen;
        }

        /// <summary>
        /// Down presses count from the highlighted item, which is New game on a freshly shown main
        /// menu. Disabled items are skipped, so one Down from New game reaches Instructions, past
        /// the disabled Purchase.
        /// </summary>
        static void Choose(GameRunner run, int downs)
        {
            for (int i = 0; i < downs; ++i)
                run.PressKey(Keys.Down);
            run.PressKey(Keys.Enter);
        }

        static void Press(GameRunner run, VirtualPad pad, Buttons button)
        {
            // Held for one step and released for the next, so the pad gives one press edge and one
            // release edge.
            pad.SetButton(button, true);
            run.Step();
            pad.SetButton(button, false);
            run.Step();
        }

        static Entity Enemy(string key, Vector2 position)
        {
            // The enemy is made at the origin and moved afterwards; managers 5 and 6 are passed so
            // it is updated and found with the other enemies.
            Entity e = EntityFactory.Create(key, Vector2.Zero, 0, Vector2.Zero, Manager(5), Manager(6));
            e.Position = position;
            return e;
        }

        static Entity Shoot(string key, Entity target, ChristmasCarnagePlayer by)
        {
            // The projectile appears on the target with the player's entity as owner, so the hit
            // and its score go to that player.
            return EntityFactory.Create(key, target.Position, 0, Vector2.Zero, by.entity);
        }

        /// <summary>
        /// Mirrors the save device's path, with both the container name and the file name being
        /// "Christmas Carnage".
        /// </summary>
        static string SaveFile(string saves) { return Path.Combine(saves, "SavedGames", "Christmas Carnage", "Christmas Carnage"); }

        static string TempSaves()
        {
            string saves = Path.Combine(Path.GetTempPath(), "cc-saves-" + Guid.NewGuid().ToString("N"));
            // On Linux .NET takes LocalApplicationData from XDG_DATA_HOME, so the save device
            // reads and writes under this fresh folder instead of the real one.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saves);
            return saves;
        }

        [Fact]
        public void Start_ShowsTheLogoThenTheTitleAskingForStart()
        {
            using (GameRunner run = new GameRunner(new ChristmasCarnageMain()))
            {
                run.Step();
                Assert.Equal("CompanyLogoScreen", Name(run));
                // The logo gives way on its own within 400 frames, with no input.
                Assert.True(run.StepUntil(() => Name(run) == "ChristmasCarnageFrontEnd", 400));
                Assert.Equal("Start", Text(((EntityManager)Get(run.ActiveScreen, "entityManagerStart"))[1]));
                // The title only asks for Start; the menu object is created once Start is pressed.
                Assert.Null(Get(run.ActiveScreen, "menu"));
                run.PressButton(Buttons.Start);
                Assert.NotNull(Get(run.ActiveScreen, "menu"));
            }
        }

        [Fact]
        public void MainMenu_InstructionsOptionsCreditsAndExit_WithPurchaseShownDisabledInTheTrial()
        {
            using (GameRunner run = ToMenu())
            {
                List<Entity> items = (List<Entity>)Get(Get(run.ActiveScreen, "menu"), "items");
                Assert.Equal(new[] { "New game", "Purchase", "Instructions", "Options", "Credits", "Exit" }, items.ConvertAll(Text));
                // Guide.IsTrialMode starts true, so Purchase is shown but disabled.
                Assert.Equal(UiState.Disabled, items[1].UiState);

                Choose(run, 1);
                Assert.Equal("ChristmasCarnageInstructions", Name(run));
                run.PressKey(Keys.A);
                Assert.Equal("ChristmasCarnageFrontEnd", Name(run));

                AudioManager audio = GameBase.ptr.AudioManager;
                bool sfx = audio.SoundEffectsEnabled, music = audio.MusicEnabled, voice = audio.VoiceEnabled;
                // Options sits two Downs from New game. Its cursor starts on sound effects, so the
                // Enter toggles that, each Choose(run, 1) steps down and toggles music and then
                // voice, and the last one reaches the item back to the main menu.
                Choose(run, 2);
                run.PressKey(Keys.Enter);
                Choose(run, 1);
                Choose(run, 1);
                Assert.Equal(new[] { !sfx, !music, !voice }, new[] { audio.SoundEffectsEnabled, audio.MusicEnabled, audio.VoiceEnabled });
                Choose(run, 1);
                Assert.Equal("New game", Text(((UIMenu)Get(run.ActiveScreen, "menu")).Get(0)));

                // Three Downs from New game, skipping Purchase: Instructions, Options, Credits.
                Choose(run, 3);
                EntityManager credits = (EntityManager)Get(run.ActiveScreen, "entityManagerCredits");
                Assert.StartsWith("(c) MelveDor 2012", Text(credits[0]));
                // A closes the credits, which empties their entity manager.
                run.PressKey(Keys.A);
                Assert.Empty(credits);

                Choose(run, 4);
                // Exit is confirmed through MonoGame's private platform exit counter, since no
                // window closes in the runner.
                object platform = typeof(Game).GetField("Platform", Any).GetValue(run.Game);
                Assert.True((int)Get(platform, "_isExiting") > 0);
            }
        }

        [Fact]
        public void Lobby_PlayersJoinSetPowerUpsAndDifficulty_LeaveOrStart()
        {
            using (GameRunner run = ToMenu())
            {
                run.PressKey(Keys.Enter);
                Assert.Equal("ChristmasCarnageLobby", Name(run));
                // Z does nothing while nobody has joined; once player one has joined with A, Z
                // leaves the lobby for the front end.
                run.PressKey(Keys.Z);
                Assert.Equal("ChristmasCarnageLobby", Name(run));
                run.PressKey(Keys.A);
                run.PressKey(Keys.Z);
                Assert.Equal("ChristmasCarnageFrontEnd", Name(run));

                run.PressKey(Keys.Enter);
                ChristmasCarnageGameSetup setup = (ChristmasCarnageGameSetup)Get(run.ActiveScreen, "setup");
                // Enter with nobody joined does not start the game.
                run.PressKey(Keys.Enter);
                Assert.Equal("ChristmasCarnageLobby", Name(run));
                // A second virtual pad plays as player two; a step passes before it is used.
                VirtualPad pad2 = new VirtualPad();
                run.Step();
                run.PressKey(Keys.A);
                Press(run, pad2, Buttons.A);
                // The keyboard and pad two have joined; slots three and four stay empty.
                Assert.Equal(new[] { true, true, false, false }, setup.players);
                run.PressKey(Keys.Y);
                Press(run, pad2, Buttons.X);
                run.PressKey(Keys.B);
                Assert.False(setup.enablePowerUps);
                Assert.Equal(DIFFICULTY.Hard, setup.difficulty);
                Assert.Equal(GAME_MODE.Sequential, setup.gameMode);

                // Starting the game also removes the lobby from the screen stack, so it is not
                // returned to later.
                run.PressKey(Keys.Enter);
                ChristmasCarnageGame game = (ChristmasCarnageGame)run.ActiveScreen;
                Assert.Equal(new[] { true, true, false, false }, game.players.ConvertAll(p => p.IsAlive()));
                Assert.False((bool)Get(game, "enablePowerUps"));
                Assert.DoesNotContain(run.Screens, s => s is ChristmasCarnageLobby);
            }
        }

        [Fact]
        public void Play_MoveFireAndShootTheLevelsEnemiesForScore()
        {
            using (GameRunner run = ToMenu())
            {
                ChristmasCarnageGame game = NewGame(run);
                ChristmasCarnagePlayer player = game.players[0];
                float x = player.entity.Position.X;
                // A full left stick for 30 frames must carry the player more than 50 pixels left.
                run.Pad.SetLeftStick(new Vector2(-1, 0));
                run.Step(30);
                run.Pad.SetLeftStick(Vector2.Zero);
                Assert.True(player.entity.Position.X < x - 50);

                // Enemies spawn within 500 frames, and every one on the first level is a snowman.
                Assert.True(run.StepUntil(() => Manager(5).Count > 0, 500));
                Assert.All(Manager(5), e => Assert.StartsWith("snowman", e.Name));
                bool fired = false;
                Assert.True(run.StepUntil(() =>
                {
                    Entity nearest = SpatialHelper.GetNearest(player.entity, Manager(5));
                    // The right stick is re-aimed each frame at the nearest enemy; Y is negated
                    // because stick up is positive while screen Y grows downward.
                    Vector2 aim = nearest == null ? Vector2.Zero : Vector2.Normalize(nearest.Position - player.entity.Position);
                    run.Pad.SetRightStick(new Vector2(aim.X, -aim.Y));
                    // Any frame with a player projectile in manager 4 counts, because bullets can
                    // vanish before the score is checked.
                    fired |= Manager(4).Exists(b => b.Name == "player_projectile");
                    return player.score > 0;
                }, 900));
                Assert.True(fired);
                Assert.True((int)Get(game, "numEnemiesDestroyed") > 0);

                // a robot that speeds up towards the player gains its speed over a second, not every frame
                run.Pad.SetRightStick(Vector2.Zero);
                Entity robot = Enemy("berzerk_robot_move_accelerate", new Vector2(100, 100));
                run.Step(10);
                // With no steps of acceleration built up, ten frames move it under 10 pixels.
                Assert.True((robot.Position - new Vector2(100, 100)).Length() < 10);
            }
        }

        [Fact]
        public void Pause_ResumeSwitchesAndExitToTheMainMenu()
        {
            using (GameRunner run = ToMenu())
            {
                ChristmasCarnageGame game = NewGame(run);
                // Start pauses into the options screen, and Enter on its first item resumes the
                // same game object.
                run.PressButton(Buttons.Start);
                Assert.Equal("ChristmasCarnageOptions", Name(run));
                run.PressKey(Keys.Enter);
                Assert.Same(game, run.ActiveScreen);
                // Escape on the keyboard also pauses, and B on the pad resumes.
                run.PressKey(Keys.Escape);
                Assert.Equal("ChristmasCarnageOptions", Name(run));
                run.PressButton(Buttons.B);
                Assert.Same(game, run.ActiveScreen);

                // Back pauses as well. The pause menu starts on Resume, so the first three
                // Choose(run, 1) calls toggle sound effects, music and voice, and the fourth
                // reaches the item that leaves for the front end.
                run.PressButton(Buttons.Back);
                AudioManager audio = GameBase.ptr.AudioManager;
                bool sfx = audio.SoundEffectsEnabled, music = audio.MusicEnabled, voice = audio.VoiceEnabled;
                Choose(run, 1);
                Choose(run, 1);
                Choose(run, 1);
                Assert.Equal(new[] { !sfx, !music, !voice }, new[] { audio.SoundEffectsEnabled, audio.MusicEnabled, audio.VoiceEnabled });
                Choose(run, 1);
                // One more step lets the screen change take effect.
                run.Step();
                Assert.Equal("ChristmasCarnageFrontEnd", Name(run));
            }
        }

        [Fact]
        public void Trial_HighScoreIsNotSavedAndTheGameSaysSo()
        {
            string saves = TempSaves();
            try
            {
                using (GameRunner run = ToMenu())
                {
                    ChristmasCarnageGame game = NewGame(run);
                    // Fifty points and one hit point left, then a snowman on top of the player
                    // ends the game within three steps.
                    game.players[0].score = 50;
                    game.players[0].entity.HitPoints = 1;
                    Enemy("snowman", game.players[0].entity.Position);
                    run.Step(3);
                    Assert.Equal("Game Over!", Text((Entity)Get(game, "entityGameOverText")));
                    Assert.Equal("Purchase game to save your high score...", Text((Entity)Get(game, "entityLevelMessageText")));
                    run.Step(10);
                    // Ten more steps give any save time to happen; in the trial none does.
                    Assert.False(File.Exists(SaveFile(saves)));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }

        [Fact]
        public void Trial_ForcesNormalDifficultyShowsTrialOnTheHudAndTheNoticeWhenSimulated()
        {
            string saves = TempSaves();
            ChristmasCarnageMain main = new ChristmasCarnageMain();
            // The pad holding Back exists before the runner starts the game. The assert below
            // shows that start-up then turns on simulated trial mode in both GameSettings and
            // Guide.
            VirtualPad held = new VirtualPad();
            held.SetButton(Buttons.Back, true);
            try
            {
                using (GameRunner run = new GameRunner(main))
                {
                    Assert.True(GameSettings.simulatedTrialMode && Guide.SimulateTrialMode);
                    held.SetButton(Buttons.Back, false);
                    run.Step();
                    // A skips the logo, and the title screen then shows the simulated-trial
                    // notice; Start opens the main menu.
                    Press(run, held, Buttons.A);
                    Assert.StartsWith("Simulated trial mode", Text(((EntityManager)Get(run.ActiveScreen, "entityManagerSimulateTrialMode"))[0]));
                    Press(run, held, Buttons.Start);

                    run.PressKey(Keys.Enter);
                    ChristmasCarnageGameSetup setup = (ChristmasCarnageGameSetup)Get(run.ActiveScreen, "setup");
                    run.PressKey(Keys.A);
                    // X moves the lobby setup to Hard, yet the started game runs on Normal because
                    // of the trial.
                    run.PressKey(Keys.X);
                    Assert.Equal(DIFFICULTY.Hard, setup.difficulty);
                    run.PressKey(Keys.Enter);
                    ChristmasCarnageGame game = (ChristmasCarnageGame)run.ActiveScreen;
                    Assert.Equal(DIFFICULTY.Normal, Get(game, "difficulty"));
                    // The kill quota scales 175 by 0.75 for Normal: (int)131.25 = 131.
                    Assert.Equal((int)(175 * 0.75f), Get(game, "numEnemiesToDestroy"));
                    Assert.Equal("Hi Score : 0\n(Trial)", Text((Entity)Get(game, "entityHighScoreText")));
                }
            }
            finally
            {
                // These statics survive the runner, so they are cleared for the tests that follow.
                GameSettings.simulatedTrialMode = false;
                Guide.SimulateTrialMode = false;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }

        [Fact]
        public void LevelProgress_AQuotaClearedAdvancesTheLevel_TheLastLevelUnlocksTheArena()
        {
            using (GameRunner run = ToMenu())
            {
                ChristmasCarnageGame game = NewGame(run);
                VariantDB db = (VariantDB)GameBase.ptr.Database.Get(VariantDB.key);
                Assert.Equal(21, ((List<Level>)Get(game, "levels")).Count);
                // Each of the 21 levels may spawn only enemy keys that exist in the VariantDB.
                Assert.All((List<Level>)Get(game, "levels"), l => Assert.All(l.enemyKeys, k => Assert.True(db.ContainsKey(k), k)));
                int quota = (int)Get(game, "numEnemiesToDestroy");
                // One kill short of the quota: the snowman alone, still unhit after two steps,
                // leaves the level unchanged.
                Set(game, "numEnemiesDestroyed", quota - 1);
                Entity enemy = Enemy("snowman", new Vector2(200, 200));
                run.Step(2);
                Assert.Equal(0, Get(game, "levelIndex"));
                // Shooting it reaches the quota. The level moves to index 1, whose text reads
                // "Level 2", and the kill counter resets.
                Shoot("player_projectile", enemy, game.players[0]);
                Assert.True(run.StepUntil(() => (int)Get(game, "levelIndex") == 1, 60));
                Assert.Equal("textures/backgrounds/background_trees", Get(game, "background"));
                Assert.Equal("Level 2", Text((Entity)Get(game, "entityLevelChangedText")));
                Assert.Equal(0, Get(game, "numEnemiesDestroyed"));

                // Index 20 is the last of the 21 levels, and a full quota there switches to the
                // arena and unlocks it.
                Set(game, "levelIndex", 20);
                Set(game, "numEnemiesDestroyed", quota);
                run.Step(2);
                Assert.Equal(GAME_MODE.Arena, Get(game, "gameMode"));
                Assert.Equal(1, Get(game, "unlockedArena"));
                Assert.Equal("Congratulations, you have saved Christmas!", Text((Entity)Get(game, "entityLevelChangedText")));
                // After the switch, the levels list used for the arena still names only known
                // enemy keys.
                Assert.All(((List<Level>)Get(game, "levels"))[0].enemyKeys, k => Assert.True(db.ContainsKey(k), k));
            }
        }

        [Fact]
        public void Collisions_BulletsDamageEnemiesForScore_EnemiesCostLivesUntilGameOver()
        {
            using (GameRunner run = ToMenu())
            {
                ChristmasCarnageGame game = NewGame(run);
                ChristmasCarnagePlayer player = game.players[0];
                Entity big = Enemy("snowman_big", new Vector2(200, 200));
                Shoot("player_projectile", big, player);
                run.Step(2);
                // One normal shot leaves the big snowman on 2 hit points, and one big shot then
                // kills it, for 30 points.
                Assert.Equal(2, big.HitPoints);
                Shoot("player_big_shot_projectile", big, player);
                run.Step(2);
                Assert.False(big.isAlive());
                Assert.Equal(30, player.score);

                // Touching the player kills the snowman, costs one life (down to 2) and makes the
                // player invincible, so a second snowman during that time costs nothing.
                Entity snowman = Enemy("snowman", player.entity.Position);
                run.Step(2);
                Assert.Equal(2, player.entity.HitPoints);
                Assert.True(player.IsInvincible());
                Assert.False(snowman.isAlive());
                Enemy("snowman", player.entity.Position);
                run.Step(2);
                Assert.Equal(2, player.entity.HitPoints);

                // After OnPowerUp(PowerUp.Max, 0), the next contact is not absorbed and takes the
                // last hit point.
                player.OnPowerUp(PowerUp.Max, 0);
                player.entity.HitPoints = 1;
                Enemy("snowman", player.entity.Position);
                run.Step(2);
                Assert.False(player.IsAlive());
                Assert.NotNull(Get(game, "entityGameOverText"));
                // After game over the screen returns to the front end within 500 frames.
                Assert.True(run.StepUntil(() => Name(run) == "ChristmasCarnageFrontEnd", 500));
            }
        }

        [Fact]
        public void PowerUps_ComeEveryTwentySeconds_ChangeTheShotForTheirTime_BombOrAddALife()
        {
            using (GameRunner run = ToMenu())
            {
                ChristmasCarnageGame game = NewGame(run);
                ChristmasCarnagePlayer player = game.players[0];
                // A timer at zero spawns a pickup named after a PowerUp on the next step and
                // rearms the timer at 20000 ms.
                Set(game, "timeUntilNextPowerUpInMS", 0);
                run.Step();
                Assert.Contains(Manager(2)[0].Name, Enum.GetNames(typeof(PowerUp)));
                Assert.Equal(20000, Get(game, "timeUntilNextPowerUpInMS"));
                // The spawned pickup is cleared so it cannot be collected by accident in the
                // checks below.
                Manager(2).Clear();

                // A RocketFire pickup on the player is collected within two steps: it dies and
                // gives 10000 ms of rocket shots.
                Entity rocket = EntityFactory.Create("RocketFire", player.entity.Position, 0, new Vector2(35, 37));
                run.Step(2);
                Assert.Equal(PowerUp.RocketFire, player.powerUp);
                Assert.Equal(10000, player.powerUpTimeMax);
                Assert.False(rocket.isAlive());
                run.Pad.SetRightStick(new Vector2(1, 0));
                run.Step(2);
                run.Pad.SetRightStick(Vector2.Zero);
                Assert.Contains(Manager(4), b => b.Name == "player_rocket_projectile");
                // With 1 ms left, the power-up expires within the next two steps.
                player.powerUpTimeLeft = 1;
                run.Step(2);
                Assert.False(player.PowerUpActive());

                // The two enemies sit far apart, at (100,100) and (1100,600), yet the smart bomb
                // kills both, for 20 points.
                Enemy("snowman", new Vector2(100, 100));
                Enemy("bell", new Vector2(1100, 600));
                EntityFactory.Create("SmartBomb", player.entity.Position, 0, new Vector2(35, 37));
                run.Step(2);
                Assert.DoesNotContain(Manager(5), e => e.isAlive());
                Assert.Equal(20, player.score);

                // An extra life raises the player's hit points to 4.
                EntityFactory.Create("ExtraLife", player.entity.Position, 0, new Vector2(35, 37));
                run.Step(2);
                Assert.Equal(4, player.entity.HitPoints);

                // triple fire: three shots, all the way the stick points
                player.OnPowerUp(PowerUp.TripleFire, 10000);
                run.Pad.SetRightStick(new Vector2(1, 0));
                Assert.True(run.StepUntil(() => Manager(4).Exists(b => b.Name == "player_projectile"), 60));
                run.Pad.SetRightStick(Vector2.Zero);
                List<Entity> shots = Manager(4).FindAll(b => b.Name == "player_projectile");
                Assert.True(shots.Count >= 3);
                // A cosine above 0.99 keeps each shot within about 8 degrees of the stick's +X
                // direction, so every shot heads the way the stick points.
                Assert.All(shots, b => Assert.True(Math.Cos(b.Rotation) > 0.99));
            }
        }

        [Fact]
        public void Storage_HighScoreAndArenaSavedOutsideTheTrial_ReadBackTheArenaModesOpen()
        {
            string saves = TempSaves();
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile(saves)));
            // The save holds the high score on its first line and the arena-unlocked flag (0 or 1)
            // on the second.
            File.WriteAllText(SaveFile(saves), "100\n0\n");
            // Outside the trial the high score is both read back and saved.
            Guide.IsTrialMode = false;
            try
            {
                using (GameRunner run = ToMenu())
                {
                    ChristmasCarnageGame game = NewGame(run);
                    run.Step(3);
                    Assert.StartsWith("Hi Score : 100\n", Text((Entity)Get(game, "entityHighScoreText")));
                    // Clearing the last level unlocks the arena, so the save written at game over
                    // carries 1 on its second line.
                    Set(game, "levelIndex", 20);
                    Set(game, "numEnemiesDestroyed", Get(game, "numEnemiesToDestroy"));
                    run.Step(2);
                    game.players[0].score = 1234;
                    game.players[0].entity.HitPoints = 1;
                    Enemy("snowman", game.players[0].entity.Position);
                    run.Step(3);
                    // Carriage returns are stripped so the check holds whichever line endings the
                    // save uses.
                    Assert.Equal("1234\n1\n", File.ReadAllText(SaveFile(saves)).Replace("\r", ""));

                    Assert.True(run.StepUntil(() => Name(run) == "ChristmasCarnageFrontEnd", 500));
                    run.Step(2);
                    run.PressKey(Keys.Enter);
                    ChristmasCarnageGameSetup setup = (ChristmasCarnageGameSetup)Get(run.ActiveScreen, "setup");
                    run.PressKey(Keys.A);
                    // With the arena unlocked, read back from the save, B cycles the mode on to
                    // Random and then to Arena.
                    run.PressKey(Keys.B);
                    Assert.Equal(GAME_MODE.Random, setup.gameMode);
                    run.PressKey(Keys.B);
                    Assert.Equal(GAME_MODE.Arena, setup.gameMode);
                    run.PressKey(Keys.Enter);
                    run.Step(3);
                    // The arena game shows the 1234 saved a moment ago as its high score.
                    Assert.StartsWith("Hi Score : 1234\n(Arena)", Text((Entity)Get(run.ActiveScreen, "entityHighScoreText")));
                }
            }
            finally
            {
                // Put back to the stub's default, so later tests run as the trial again.
                Guide.IsTrialMode = true;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }
    }
}
