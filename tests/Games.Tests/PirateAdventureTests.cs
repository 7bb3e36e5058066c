/*
 * Plays Pirate Adventure end to end by feeding key and pad presses to a GameRunner and reading or
 * forcing the game's private state through reflection. Each test starts from ToMenu, and most go
 * on through NewGame; Go calls a location handler directly to jump to a scene without walking
 * there. The helpers hand back the live playerStats, actions and battles lists, so writing into
 * them changes the running game before the next step or key press. Guide.IsTrialMode is static and
 * is put back in a finally block by the one test that changes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Games.Tests
{
    // Pirate Adventure as the program runs it: PirateAdventureGame -> logo -> title ("press Start" on the pad) -> main menu
    // -> intro pages -> PirateAdventureGameScreen and its popups. Choices on the arrow keys, map M, inventory I, menus Enter.
    public class PirateAdventureTests
    {
        /// <summary>
        /// Instance members of either visibility. GetField and GetMethod search only the runtime
        /// type with these flags, so a private member declared on a base class is not found, and
        /// Set or Call then throws.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Step count used as one second of game time. Second + 5, that is 68 steps, waits just
        /// past the one-second delay before Continue is offered. StepUntil limits are given as
        /// multiples of it.
        /// </summary>
        const int Second = 63;

        static object Get(object o, string name) { return GameRunner.Field(o, name); }
        static void Set(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }
        /// <summary>
        /// Arguments go through as given, so a handler gets exactly the (sender, EventArgs) pair
        /// that Go passes. Invoke returns null for a void method, so only results of
        /// value-returning methods are cast.
        /// </summary>
        static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, Any).Invoke(o, args); }
        /// <summary>
        /// Strips the prefix so short names can be compared, e.g. a PirateAdventureGameScreenMap
        /// screen reads as "GameScreenMap".
        /// </summary>
        static string Name(GameRunner run) { return run.ActiveScreen.GetType().Name.Replace("PirateAdventure", ""); }
        /// <summary>
        /// Finds the adventure screen anywhere in the stack, not just on top. It returns null until
        /// one exists, which lets StepUntil wait for a loaded game.
        /// </summary>
        static GameScreen Adventure(GameRunner run) { return run.Screens.Find(s => s.GetType().Name == "PirateAdventureGameScreen"); }
        /// <summary>
        /// Positions used by these tests: 0 gold, 1 crew, 2 ship type (7 before any ship is owned),
        /// 3 cannons, 4 hull. The list is the game's own, so assignments take effect at once.
        /// </summary>
        static List<int> Stats(GameScreen game) { return (List<int>)Get(game, "playerStats"); }
        static List<PirateAdventureAction> Actions(GameScreen game) { return (List<PirateAdventureAction>)Get(game, "actions"); }
        static List<Battle> Battles(GameScreen game) { return (List<Battle>)Get(game, "battles"); }
        static EntityManager Manager(object screen, string name) { return (EntityManager)Get(screen, name); }
        static UIMenu Menu(GameRunner run) { return (UIMenu)Get(run.ActiveScreen, "menu"); }
        static List<Entity> Items(GameRunner run) { return (List<Entity>)Get(Menu(run), "items"); }

        /// <summary>
        /// Reads a component through an Entity property, then a field of that component, e.g. the
        /// str field of the DrawTextComponent.
        /// </summary>
        static object Part(Entity e, string lookup, string name) { return Get(typeof(Entity).GetProperty(lookup, Any).GetValue(e), name); }
        static string Text(Entity e) { return (string)Part(e, "DrawTextComponentLookup", "str"); }
        static Texture2D Texture(Entity e) { return (Texture2D)Part(e, "Texture2DBaseComponentLookup", "texture"); }
        static List<string> Choices(GameScreen screen)
        {
            // Keeps only entities named "Choice", in manager order, trimmed. Assertions on choices
            // therefore depend on that order.
            return Manager(screen, "entityManagerChoices").FindAll(e => e.Name == "Choice").ConvertAll(e => Text(e).Trim());
        }

        static void Press(GameRunner run, params Keys[] keys)
        {
            foreach (Keys key in keys)
                run.PressKey(key);
        }

        /// <summary>
        /// Down presses move from wherever the selection is. The traces below show menus opening on
        /// their first enabled item, and Down skipping disabled items such as Purchase.
        /// </summary>
        static void Choose(GameRunner run, int downs)
        {
            for (int i = 0; i < downs; ++i)
                run.PressKey(Keys.Down);
            run.PressKey(Keys.Enter);
        }

        // a location handler, run as a choice runs it
        static void Go(GameRunner run, string handler)
        {
            GameScreen game = Adventure(run);
            // The handler is invoked with the adventure screen as sender. The single Step after it
            // lets the new scene build its entities before anything is asserted.
            Call(game, handler, game, EventArgs.Empty);
            run.Step();
        }

        // past the logo (Enter skips it), then Start on the pad: the main menu
        static GameRunner ToMenu()
        {
            GameRunner run = new GameRunner(new PirateAdventureGame());
            // One step first so the logo screen exists before Enter is sent to skip it.
            run.Step();
            run.PressKey(Keys.Enter);
            run.PressButton(Buttons.Start);
            return run;
        }

        // "New game", both intro pages left with Continue (A, shown after a second)
        static GameScreen NewGame(GameRunner run)
        {
            // Enter acts on the main menu's first item, so the selection must still be on New
            // game.
            run.PressKey(Keys.Enter);
            for (int page = 0; page < 2; ++page)
            {
                run.Step(Second + 5);
                run.PressKey(Keys.A);
            }
            return run.ActiveScreen;
        }

        // own a ship of the type (20 cannons, hull 20) and 30 crew, in Port Crown harbor
        static GameScreen WithShip(GameRunner run, int type)
        {
            GameScreen game = NewGame(run);
            List<int> stats = Stats(game);
            // Ship type 0 is the Sloop and 6 the CapitalShip, in shipyard order. Start value 7
            // means no ship, as HaveAShip returns false for it.
            stats[1] = 30; stats[2] = type; stats[3] = 20; stats[4] = 20; stats[5] = 100;
            // Reruns the harbor scene so its choices are built from the new stats.
            Go(run, "PortCrownStart");
            return game;
        }

        [Fact]
        public void MainMenu_OptionsCreditsExit()
        {
            using (GameRunner run = ToMenu())
            {
                // Purchase sits disabled in second place, so menu moves below skip it.
                Assert.Equal(new[] { "New game", "Purchase", "Options", "Credits", "Exit" }, Items(run).ConvertAll(Text));
                Assert.Equal(UiState.Disabled, Items(run)[1].UiState);

                AudioManager audio = GameBase.ptr.AudioManager;
                // One Down from New game skips Purchase and lands on Options. Enter opens it, and
                // the next Enter acts on its first item, sound effects.
                Choose(run, 1);
                run.PressKey(Keys.Enter);
                // Down to the music item and Enter: both audio switches end up off.
                Choose(run, 1);
                Assert.Equal(new[] { false, false }, new[] { audio.SoundEffectsEnabled, audio.MusicEnabled });
                // Difficulty cycles on Enter. Normal becomes Hard, and two more presses return it
                // to Normal, so it has three values.
                Choose(run, 1);
                Assert.Equal("Difficulty: Hard", Text(Menu(run).Get(2)));
                Press(run, Keys.Enter, Keys.Enter);
                Assert.Equal("Difficulty: Normal", Text(Menu(run).Get(2)));
                // Back. The main menu reopens with its selection on New game, which the Down
                // counts that follow rely on.
                Choose(run, 1);
                Assert.Equal("New game", Text(Menu(run).Get(0)));

                // From New game, two Downs pass Options and land on Credits. A then closes them
                // and empties their entity manager.
                Choose(run, 2);
                EntityManager credits = Manager(run.ActiveScreen, "entityManagerCredits");
                Assert.StartsWith("(c) MelveDor 2012", Text(credits[0]));
                run.PressKey(Keys.A);
                Assert.Empty(credits);

                // Three Downs reach Exit. Exiting is checked through the platform's exiting
                // counter, as the game keeps running inside the runner.
                Choose(run, 3);
                object platform = typeof(Game).GetField("Platform", Any).GetValue(run.Game);
                Assert.True((int)Get(platform, "_isExiting") > 0);
            }
        }

        [Fact]
        public void NewGame_TwoIntroPages()
        {
            using (GameRunner run = ToMenu())
            {
                // Options, two Downs to Difficulty, Enter sets Hard, one Down to Back, then Enter
                // starts a new game.
                Choose(run, 1);
                Choose(run, 2);
                Choose(run, 1);
                run.PressKey(Keys.Enter);
                // A pressed right away does not leave the first intro page, because Continue is
                // not shown yet.
                run.PressKey(Keys.A);
                Assert.Equal("ScrollingTextScreen", Name(run));
                Assert.Equal(4, run.Screens.Count);
                GameScreen game = NewGame(run);
                Assert.Equal("GameScreen", Name(run));
                // Hard carries into the game. Battle 0 starts at 14, which is
                // EnemyBattleStrength(7) on Hard, as checked in Rules_StatLimitsAndDifficulty.
                Assert.Equal(PirateAdventureDifficulty.Hard, Get(game, "difficulty"));
                Assert.Equal(14, Battles(game)[0].strength);
                Assert.Equal(new[] { "Continue" }, Choices(game));
                // the parchment behind the black text is cropped to the whole text
                Vector2 size = GameBase.ptr.FontManager.Get(FontType.Default_36).MeasureString(Text(Manager(game, "entityManagerText").Find(e => e.Name == "text")));
                // The background is the measured text plus 30 pixels in each direction, e.g. text
                // measuring 400 by 100 gives a 430 by 130 texture.
                Assert.Equal(new Point((int)size.X + 30, (int)size.Y + 30), Texture(Manager(game, "entityManagerText").Find(e => e.Name == "text_background")).Bounds.Size);
            }
        }

        [Fact]
        public void Adventure_SceneChoicesQuestsMapInventory()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = NewGame(run);
                Assert.Equal("textures/backgrounds/harbor7", Get(game, "background"));
                Assert.NotNull(Texture(Manager(game, "entityManagerBackground")[0]));
                // The first Down takes the only choice, Continue, and shows the three harbor
                // choices.
                run.PressKey(Keys.Down);
                Assert.Equal(new[] { "Go west to central harbor", "Go north to edge of harbor", "Speak to \"Captain Tutorial\"" }, Choices(game));
                // Down takes the third choice and brings up the captain in the character manager.
                // The next two presses leave the scene, clearing the character while staying on
                // the PortCrown map.
                run.PressKey(Keys.Down);
                Assert.Equal("PortCrownCaptainTutorial", Text(Manager(game, "entityManagerCharacter")[1]));
                Press(run, Keys.Down, Keys.Left);
                Assert.Empty(Manager(game, "entityManagerCharacter"));
                Assert.Equal(PirateAdventureMap.PortCrown, Get(game, "map"));

                // M opens the map screen over the game, and a second M closes it again.
                run.PressKey(Keys.M);
                Assert.Equal("GameScreenMap", Name(run));
                run.PressKey(Keys.M);
                Assert.Same(game, run.ActiveScreen);

                // the officer's quest: given, then completed for 50 gold once the watch is found
                Press(run, Keys.Left, Keys.Up, Keys.Up);
                Assert.Contains(PirateAdventureAction.PortCrownPocketWatchMissionInProgress, Actions(game));
                // The watch is pushed straight into actions. Revisiting the officer then replaces
                // both the in-progress and the found entries with the completed mission, and pays
                // 50 gold from 0.
                Actions(game).Add(PirateAdventureAction.FoundPocketWatch);
                Press(run, Keys.Down, Keys.Up);
                Assert.Equal(new[] { PirateAdventureAction.PortCrownPocketWatchMissionCompleted }, Actions(game));
                Assert.Equal(50, Stats(game)[0]);
                // Coin sound is loaded into the audio manager's effect cache when the reward is
                // paid.
                Assert.True(((System.Collections.IDictionary)Get(GameBase.ptr.AudioManager, "effects")).Contains("sounds/coins_dropping"));

                // a gift has its own key beside Continue: the forum girl takes the bag for a combination piece
                Actions(game).AddRange(new[] { PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress, PirateAdventureAction.FoundSnakeskinBag });
                // Both prerequisites are seeded so the girl's scene offers the gift. Up gives the
                // bag and records the third combination piece.
                Go(run, "IsleOfTheAmazoniansForumSpeakToGirl");
                run.PressKey(Keys.Up);
                Assert.Contains(PirateAdventureAction.FoundAmazonIslandCombination3, Actions(game));

                // Every action at once fills the inventory past one page, so A must change the
                // page text.
                foreach (PirateAdventureAction action in Enum.GetValues(typeof(PirateAdventureAction)))
                    Actions(game).Add(action);
                run.PressKey(Keys.I);
                Assert.Equal("GameScreenInventory", Name(run));
                Entity page = Manager(run.ActiveScreen, "entityManager")[1];
                string first = Text(page);
                run.PressKey(Keys.A);
                Assert.NotEqual(first, Text(page));
                run.PressKey(Keys.I);
                Assert.Same(game, run.ActiveScreen);
            }
        }

        [Fact]
        public void Ocean_SailAndPiracy()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = WithShip(run, 1);
                run.PressKey(Keys.Up);
                // Ten destinations before any extra discoveries. Choose(run, 1) then sails to the
                // second one, Port Scumm, with its harbor5 background.
                Assert.Equal(10, Items(run).Count);
                Choose(run, 1);
                Assert.Same(game, run.ActiveScreen);
                Assert.Equal(new object[] { PirateAdventureMap.PortScumm, "textures/backgrounds/harbor5" }, new[] { Get(game, "map"), Get(game, "background") });

                // Each discovery adds a destination, putting Ghost Ship at item 12, which three
                // Ups and Enter reach.
                Actions(game).AddRange(new[] { PirateAdventureAction.ShipwreckReefDiscovered, PirateAdventureAction.PirateBayDiscovered, PirateAdventureAction.GhostShipDiscovered });
                Go(run, "OceanMap");
                Assert.Equal("Ghost Ship", Text(Menu(run).Get(12)));
                Press(run, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
                Assert.Equal(PirateAdventureMap.GhostShip, Get(game, "map"));

                List<int> stats = Stats(game);
                Go(run, "OceanMap");
                // The ocean map reopens on item 0, and Enter on it starts a sea battle.
                Assert.Equal(0, Menu(run).SelectionIndex());
                run.PressKey(Keys.Enter);
                GameScreen battle = run.ActiveScreen;
                int enemyCrew = (int)Get(battle, "enemyCrewStrength"), enemyHull = (int)Get(battle, "enemyHullStrength");
                // One Left press costs both sides, taking the player below 30 crew and 20 hull.
                run.PressKey(Keys.Left);
                Assert.True(stats[1] < 30 && stats[4] < 20);
                Assert.True((int)Get(battle, "enemyCrewStrength") < enemyCrew && (int)Get(battle, "enemyHullStrength") < enemyHull);
                // Boards whenever boarding is offered, otherwise presses Down, until the battle
                // screen closes and the ocean screen shows.
                while (Name(run) == "GameScreenBattleSea")
                    run.PressKey(Choices(battle).Contains("Board enemy ship") ? Keys.Right : Keys.Down);
                Assert.Equal("GameScreenOcean", Name(run));

                stats[1] = 30;
                // With crew reset to 30, this encounter leaves crew unchanged and offers only
                // Continue, which the next Down takes.
                Press(run, Keys.Enter, Keys.Down);
                Assert.Equal(30, stats[1]);
                Assert.Equal(new[] { "Continue" }, Choices(run.ActiveScreen));
                run.PressKey(Keys.Down);

                // With 50 cannons the next encounter raises gold. Down and Escape then return to
                // the adventure screen.
                stats[3] = 50;
                int gold = stats[0];
                Press(run, Keys.Enter, Keys.Up);
                Assert.True(stats[0] > gold);
                Press(run, Keys.Down, Keys.Escape);
                Assert.Same(game, run.ActiveScreen);
            }
        }

        [Fact]
        public void LandBattle_LossAndWinHandlers()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = WithShip(run, 0);
                Go(run, "PortCrownForest4");
                // Up starts the bandit fight. Two Downs leave it and return to the forest choices.
                run.PressKey(Keys.Up);
                Assert.Equal("GameScreenBattleLand", Name(run));
                Press(run, Keys.Down, Keys.Down);
                Assert.Equal(new[] { "Go east into forest", "Go north into forest" }, Choices(game));

                int gold = Stats(game)[0];
                // Two Ups fight to a win: the bandits' strength drops to 0 and gold rises.
                Press(run, Keys.Up, Keys.Up);
                Assert.Equal(0, Battles(game)[(int)BattleEnemy.PortCrownBandits].strength);
                Assert.True(Stats(game)[0] > gold);
                run.PressKey(Keys.Down);
                Assert.Contains("Search bodies", Choices(game));
                // battleEnemy is reset to Max once the fight is over. Rerunning the bandit handler
                // afterwards stays on the adventure screen.
                Assert.Equal(BattleEnemy.Max, Get(game, "battleEnemy"));
                Go(run, "PortCrownBandits");
                Assert.Same(game, run.ActiveScreen);
            }
        }

        [Fact]
        public void Shipyard_RepairHireBuy()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = NewGame(run);
                List<int> stats = Stats(game);
                stats[0] = 1000;
                Go(run, "PortCrownShipyard");
                run.PressKey(Keys.Left);
                Assert.Equal("GameScreenShipyard", Name(run));
                // Prices are in the item text. With 1000 gold and no ship, only the Sloop (900),
                // the Merchantman (800) and Back are enabled; Repair and Hire stay disabled.
                Assert.Equal(new[] { "Repair ship", "Hire Crew", "Buy Sloop(900)", "Buy Merchantman(800)", "Buy Brigantine(1100)", "Buy Schooner(1200)",
                    "Buy Frigate(2000)", "Buy Galleon(1600)", "Buy CapitalShip(3000)", "Back" }, Items(run).ConvertAll(Text));
                Assert.Equal(new[] { false, false, true, true, false, false, false, false, false, true }, Items(run).ConvertAll(e => e.UiState != UiState.Disabled));

                // Enter buys the Sloop, the first enabled item: 1000 - 900 = 100 gold, type 0, 20
                // cannons, 20 hull.
                run.PressKey(Keys.Enter);
                Assert.Equal(new[] { 100, 1, 0, 20, 20, 100 }, stats);
                // The next Enter lands on Hire Crew, as the values show. 50 gold buys 5 crew: gold
                // goes from 100 to 50, crew from 1 to 6.
                run.PressKey(Keys.Enter);
                Assert.Equal(new[] { 50, 6 }, new[] { stats[0], stats[1] });
                run.PressKey(Keys.Escape);
                // Hull at 12 re-enables Repair. Left and Enter spend the last 50 gold on 5 hull
                // (12 to 17), which disables Repair again.
                stats[4] = 12;
                Press(run, Keys.Left, Keys.Enter);
                Assert.Equal(new[] { 0, 17 }, new[] { stats[0], stats[4] });
                Assert.Equal(UiState.Disabled, Menu(run).Get(0).UiState);
                Choose(run, 0);
                Assert.Same(game, run.ActiveScreen);

                // only ships bigger than yours are sold
                stats[0] = 5000; stats[1] = 30; stats[2] = 4; stats[4] = 20;
                run.PressKey(Keys.Left);
                Assert.Equal(new[] { false, false, false, false, false, true, true }, Items(run).GetRange(2, 7).ConvertAll(e => e.UiState != UiState.Disabled));
                Choose(run, 1);
                Assert.Equal(new[] { 2000, 30, 6, 20, 20, 100 }, stats);
            }
        }

        [Fact]
        public void Blackjack_ThreeVenues()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = NewGame(run);
                List<int> stats = Stats(game);
                stats[0] = 500;
                Go(run, "PortCrownTavern");
                // Up opens the table with a Yes/No prompt, and Left then Down lead to the bet
                // choices.
                run.PressKey(Keys.Up);
                GameScreen table = run.ActiveScreen;
                Assert.Equal(new[] { "Yes", "No" }, Choices(table));
                Press(run, Keys.Left, Keys.Down);
                Assert.Equal(new[] { "Bet 10", "Bet 50", "Bet 100", "Leave game" }, Choices(table));
                // Up bets 50, so gold goes from 500 to 450 before the deal.
                run.PressKey(Keys.Up);
                Assert.Equal(450, stats[0]);
                // The deal is over once two choices remain, and Right takes a card, raising the
                // ace-as-one score.
                Assert.True(run.StepUntil(() => Choices(table).Count == 2, 3 * Second));
                int before = (int)Get(table, "playerScoreAceIsOne");
                run.PressKey(Keys.Right);
                Assert.True((int)Get(table, "playerScoreAceIsOne") > before);
                // A hit can end the player's turn. Left is pressed only if the turn is still open.
                run.StepUntil(() => Choices(table).Count == 2, 2 * Second);
                if (Get(table, "state").ToString() == "PlayerTurn")
                    run.PressKey(Keys.Left);
                Assert.True(run.StepUntil(() => Choices(table).Contains("Play again"), 20 * Second));
                // Maps the end state to 0, 1 or 2, giving 450 on a loss, 500 on a draw and 550 on
                // a win.
                int outcome = Array.IndexOf(new[] { "GameLost", "GameDraw", "GameWon" }, Get(table, "state").ToString());
                Assert.Equal(450 + 50 * outcome, stats[0]);
                // Right leaves the table, and the adventure screen returns within four seconds.
                run.PressKey(Keys.Right);
                Assert.True(run.StepUntil(() => run.ActiveScreen == game, 4 * Second));

                string[] venues = { "PortScummGamblingDenPlayBlackJack", "PortSpice12TavernPlayBlackJack" };
                for (int i = 0; i < 2; ++i)
                {
                    Go(run, venues[i]);
                    // Each venue has its own card set and card back offset. Down on the fourth
                    // choice, Leave game, closes the table before the next venue.
                    Assert.Equal(i == 0 ? "textures/blackjack/classic_13x4x560x780" : "textures/blackjack/modern_13x4x560x780", ((Texture2D)Get(run.ActiveScreen, "cardsTexture")).Name);
                    Assert.Equal(i + 1, Get(run.ActiveScreen, "cardBackOffset"));
                    Assert.Equal("Leave game", Choices(run.ActiveScreen)[3]);
                    run.PressKey(Keys.Down);
                }
            }
        }

        [Fact]
        public void PauseMenu_SaveAndContinueInFullGame()
        {
            // Points XDG_DATA_HOME at a fresh temp folder so the save lands there and not in the
            // user's data. The finally block restores it and deletes the folder.
            string saves = Path.Combine(Path.GetTempPath(), "pa-saves-" + Guid.NewGuid().ToString("N"));
            string xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saves);
            try
            {
                using (GameRunner run = ToMenu())
                {
                    GameScreen game = NewGame(run);
                    run.PressKey(Keys.Escape);
                    Assert.Equal(new[] { "Resume game", "Sound Effects: Turn off", "Music: Turn off", "Exit to main menu" }, Items(run).ConvertAll(Text));
                    // Down and Enter turn sound effects off, and Enter again turns them back on.
                    // Three Downs from item 1 wrap through items 2 and 3 to Resume game.
                    Choose(run, 1);
                    Assert.False(GameBase.ptr.AudioManager.SoundEffectsEnabled);
                    Choose(run, 0);
                    Choose(run, 3);
                    Assert.True(GameBase.ptr.AudioManager.SoundEffectsEnabled);
                    Assert.Same(game, run.ActiveScreen);

                    // Trial mode off makes saving available. The four presses walk away and back
                    // to PortCrownStart.
                    Guide.IsTrialMode = false;
                    Press(run, Keys.Down, Keys.Left, Keys.Right, Keys.Left);
                    Assert.Equal(PirateAdventureLocation.PortCrownStart, Get(game, "gameLocation"));
                    // Gold, an action and a battle strength are set so the loaded game can be
                    // compared with them.
                    Stats(game)[0] = 321;
                    Actions(game).Add(PirateAdventureAction.FoundPocketWatch);
                    Battles(game)[2].strength = 3;
                    run.PressKey(Keys.Escape);
                    // Item 1 of the pause menu saves, writing under the XDG folder at
                    // SavedGames/PirateAdventure/PirateAdventure.
                    Choose(run, 1);
                    Assert.Equal("Game saved", Text(Manager(run.ActiveScreen, "entityManager")[1]));
                    Assert.True(File.Exists(Path.Combine(saves, "SavedGames", "PirateAdventure", "PirateAdventure")));
                    // Three Downs from the save item reach Exit to main menu.
                    Choose(run, 3);
                    Assert.True(run.StepUntil(() => Name(run) == "MainMenuScreen", 5));

                    // A save file makes Continue game replace Purchase at item 1.
                    Assert.Equal("Continue game", Text(Menu(run).Get(1)));
                    Choose(run, 1);
                    Assert.True(run.StepUntil(() => Adventure(run) != null, 10));
                    GameScreen loaded = Adventure(run);
                    // The loaded game has the forced values and defaults elsewhere. Its choices
                    // include West harbor, showing the scene is rebuilt from the saved location.
                    Assert.Equal(new[] { 321, 1, 7, 0, 0, 0 }, Stats(loaded));
                    Assert.Equal(new[] { PirateAdventureAction.FoundPocketWatch }, Actions(loaded));
                    Assert.Equal(3, Battles(loaded)[2].strength);
                    Assert.Equal("textures/backgrounds/harbor7", Get(loaded, "background"));
                    Assert.Contains("West harbor", Choices(loaded));
                }
            }
            finally
            {
                // The finally block puts static trial mode back for other tests.
                Guide.IsTrialMode = true;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
                if (Directory.Exists(saves))
                    Directory.Delete(saves, true);
            }
        }

        [Fact]
        public void Endings_ThenMainMenu()
        {
            using (GameRunner run = ToMenu())
            {
                // The four governess keys pick the four final choices, one per ending.
                Keys[] governess = { Keys.Up, Keys.Left, Keys.Right, Keys.Down };
                // Six endings, each paired with the background of its closing ScrollingTextScreen:
                // four at the final choice, one on the Blondbeard path, and one from losing the
                // ship at sea.
                string[] pages = { "FinalScreenNun", "FinalScreenAmazon", "FinalScreenPirate", "FinalScreenAlchemist", "scrolling_screen", "scrolling_screen" };
                for (int ending = 0; ending < pages.Length; ++ending)
                {
                    List<int> stats = Stats(NewGame(run));
                    if (ending < 4)
                    {
                        Go(run, "PortCrownHillMansion9GovernessMissionCompleted");
                        run.PressKey(Keys.Down);
                        Assert.Equal("textures/backgrounds/FinalChoice", Get(Adventure(run), "background"));
                        run.PressKey(governess[ending]);
                    }
                    else if (ending == 4)
                    {
                        Go(run, "PortCrownHillPath3Blondbeard2");
                        run.PressKey(Keys.Left);
                    }
                    else
                    {
                        // Hull 1 makes the first exchange sink the player's ship. Down and Escape
                        // then reach the closing pages.
                        stats[1] = 30; stats[2] = 0; stats[3] = 20; stats[4] = 1;
                        Go(run, "OceanMap");
                        Press(run, Keys.Up, Keys.Enter, Keys.Left);
                        Assert.True(stats[4] < 1);
                        Press(run, Keys.Down, Keys.Escape);
                    }
                    Assert.Equal("ScrollingTextScreen", Name(run));
                    Assert.Same(GameBase.ptr.TextureManager.Get("textures/backgrounds/" + pages[ending]), Texture(Manager(run.ActiveScreen, "entityManagerUnderlayBackground")[0]));
                    run.Step(Second + 5);
                    run.PressKey(Keys.A);
                    run.Step();
                    Assert.Equal("MainMenuScreen", Name(run));
                    // After an ending only the main menu remains, so the next NewGame starts from
                    // its first item.
                    Assert.Single(run.Screens);
                }
            }
        }

        [Fact]
        public void Rules_StatLimitsAndDifficulty()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = NewGame(run);
                // Stats at the start: no gold, 1 crew, ship type 7 meaning no ship, no cannons, no
                // hull.
                Assert.Equal(new[] { 0, 1, 7, 0, 0, 0 }, Stats(game));
                Assert.False((bool)Call(game, "HaveAShip"));
                Call(game, "UpdatePlayerStats", PlayerStatType.Gold, -100);
                Call(game, "UpdatePlayerStats", PlayerStatType.Crew, -10);
                Assert.Equal(new[] { 50, 0 }, Stats(game).GetRange(0, 2));
                // After the checked limits, 50 + 25 = 75 gold and 0 + 4 = 4 crew, as shown in the
                // resource texts.
                Call(game, "UpdatePlayerStats", PlayerStatType.Gold, 25);
                Call(game, "UpdatePlayerStats", PlayerStatType.Crew, 4);
                Assert.Equal(new[] { "Your gold : 75", "Your crew : 4" }, Manager(game, "entityManagerResources").ConvertAll(Text));

                int[] strengths = new int[3];
                for (int d = 0; d < 3; ++d)
                {
                    // Difficulty values 0 to 2 scale a base strength of 7 to 3, 7 and 14.
                    Set(game, "difficulty", (PirateAdventureDifficulty)d);
                    strengths[d] = (int)Call(game, "EnemyBattleStrength", 7);
                }
                Assert.Equal(new[] { 3, 7, 14 }, strengths);
            }
        }

        [Fact]
        public void Rules_BattleOutcomes()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = WithShip(run, 1);
                List<int> stats = Stats(game);
                // Five crew is too few to fight, so only Retreat is offered. Taking it leaves
                // battle 0 at its Normal strength of 7.
                stats[1] = 5;
                Go(run, "PortCrownForest4");
                run.PressKey(Keys.Up);
                Assert.Equal(new[] { "Retreat" }, Choices(run.ActiveScreen));
                run.PressKey(Keys.Down);
                Assert.Equal(new[] { "Go east into forest", "Go north into forest" }, Choices(game));
                Assert.Equal(7, Battles(game)[0].strength);

                stats[1] = 30;
                Go(run, "OceanMap");
                // One exchange lowers the player's crew and hull without the enemy surrendering,
                // and Down is pressed until the battle screen closes.
                Press(run, Keys.Up, Keys.Enter, Keys.Up);
                Assert.True(stats[1] < 30 && stats[4] < 20);
                Assert.False((bool)Get(run.ActiveScreen, "enemyHasSurrendered"));
                while (Name(run) == "GameScreenBattleSea")
                    run.PressKey(Keys.Down);

                // enemy hull shot to 0: it sinks with its gold; enemy crew killed: their gold is yours
                string[] enemy = { "enemyHullStrength", "enemyCrewStrength" };
                int[] gold = new int[2];
                for (int i = 0; i < 2; ++i)
                {
                    // Crew and hull are reset before each fight. The chosen enemy field is set to
                    // 1 so a single Left brings it to 0.
                    stats[1] = 60; stats[4] = 20;
                    run.PressKey(Keys.Enter);
                    Set(run.ActiveScreen, enemy[i], 1);
                    gold[i] = stats[0];
                    run.PressKey(Keys.Left);
                    Assert.Equal(0, (int)Get(run.ActiveScreen, enemy[i]));
                    Assert.Equal(new[] { "Continue" }, Choices(run.ActiveScreen));
                    gold[i] = stats[0] - gold[i];
                    run.PressKey(Keys.Down);
                }
                // A sunk hull pays nothing; killing the crew pays at least 50.
                Assert.Equal(0, gold[0]);
                Assert.True(gold[1] >= 50);
            }
        }

        [Fact]
        public void Rules_BlackjackScoring()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = NewGame(run);
                // With BlackjackPlayed recorded, the handler opens the table directly.
                Actions(game).Add(PirateAdventureAction.BlackjackPlayed);
                Go(run, "PortCrownTavernPlayBlackJack");
                GameScreen table = run.ActiveScreen;
                // Values fit thirteen ranks per suit with face cards capped at 10: index 0 is an
                // ace worth 1, 8 gives 9, 9 and 12 give 10, 13 is the next suit's ace, 51 gives
                // 10.
                Assert.Equal(new[] { 1, 9, 10, 10, 1, 10 }, Array.ConvertAll(new[] { 0, 8, 9, 12, 13, 51 }, i => (int)Call(table, "CardValue", i)));
                Assert.Equal(11, (int)Call(table, "CardValueAceIsEleven", 1));

                // state, then player and dealer scores (ace as 1 / ace as 11), a pot of 50
                string[] rounds = { "PlayerTurn 22 22 0 0", "DealerTurn 18 18 22 22", "DealerTurn 18 18 19 19", "DealerTurn 8 18 8 18", "DealerTurn 18 18 18 18", "DealerTurn 16 26 17 17", "DealerTurn 7 17 17 17" };
                string[] scores = { "playerScoreAceIsOne", "playerScoreAceIsEleven", "dealerScoreAceIsOne", "dealerScoreAceIsEleven" };
                FieldInfo state = table.GetType().GetField("state", Any);
                List<string> outcomes = new List<string>();
                foreach (string round in rounds)
                {
                    string[] r = round.Split(' ');
                    // State, timer, pot and all four scores are forced, so stepping resolves the
                    // round only from them.
                    state.SetValue(table, Enum.Parse(state.FieldType, r[0]));
                    Set(table, "stateTime", -1);
                    Set(table, "pot", 50);
                    for (int i = 0; i < 4; ++i)
                        Set(table, scores[i], int.Parse(r[i + 1]));
                    Stats(game)[0] = 500;
                    run.Step();
                    Assert.True(run.StepUntil(() => Choices(table).Contains("Play again"), Second));
                    outcomes.Add(state.GetValue(table) + " " + Stats(game)[0]);
                }
                // Gold 500 stays 500 on a loss, becomes 550 on a draw (pot returned) and 600 on a
                // win (pot doubled). For example, 18 against a dealer's 22 wins, and 16/26 against
                // 17 loses.
                Assert.Equal(new[] { "GameLost 500", "GameWon 600", "GameLost 500", "GameDraw 550", "GameDraw 550", "GameLost 500", "GameDraw 550" }, outcomes);
            }
        }

        [Fact]
        public void Rules_SaveFormat()
        {
            PirateAdventureStorage saved = new PirateAdventureStorage();
            saved.actions.AddRange(new[] { PirateAdventureAction.BlackjackPlayed, PirateAdventureAction.GhostShipDiscovered });
            saved.playerStats.AddRange(new[] { 900, 30, 1, 20, 17, 100 });
            saved.battlesStrength.AddRange(new[] { 0, 7 });
            saved.gameLocation = PirateAdventureLocation.PortSpice;
            saved.difficulty = PirateAdventureDifficulty.Hard;

            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            saved.Write(writer);
            writer.Flush();
            int blackjack = (int)PirateAdventureAction.BlackjackPlayed, ghostShip = (int)PirateAdventureAction.GhostShipDiscovered;
            // Each list is written as its count followed by its items, then location and
            // difficulty as enum numbers; line breaks are turned into spaces for the comparison.
            // Here that is 2 actions, 6 stats, 2 battle strengths, then PortSpice and Hard.
            Assert.Equal("2 " + blackjack + " " + ghostShip + " 6 900 30 1 20 17 100 2 0 7 7 2",
                System.Text.Encoding.UTF8.GetString(stream.ToArray()).Trim().Replace(Environment.NewLine, " "));

            PirateAdventureStorage loaded = new PirateAdventureStorage();
            // The preloaded action shows that Read replaces list contents rather than appending.
            // Read also sets done.
            loaded.actions.Add(PirateAdventureAction.FoundPocketWatch);
            loaded.Read(new StreamReader(new MemoryStream(stream.ToArray())));
            Assert.Equal(new object[] { saved.actions, saved.playerStats, saved.battlesStrength, PirateAdventureLocation.PortSpice, PirateAdventureDifficulty.Hard, true },
                new object[] { loaded.actions, loaded.playerStats, loaded.battlesStrength, loaded.gameLocation, loaded.difficulty, loaded.done });
        }
    }
}
