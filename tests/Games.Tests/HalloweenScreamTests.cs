/*
 * Plays Halloween Scream through GameRunner with real key and pad input, and checks it by reading
 * the screens' private fields through reflection. Small readers return the latest text, the
 * choices, the background, the menu items, the recorded actions and the loaded sounds. The
 * navigation helpers build on one another: ToMenu, then NewGame, then ToHouse. Fresh and Go jump
 * straight to a location instead, by pushing a new game screen and invoking one of its public
 * handlers. Most tests start from ToMenu and dispose their runner, and tests that change
 * Guide.IsTrialMode or XDG_DATA_HOME restore them in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Games.Tests
{
    // Halloween Scream as the program runs it: HalloweenScreamGame -> logo -> title ("press Start" on the pad) -> main menu
    // -> three intro pages -> HalloweenScreamGameScreen and its popups. Choices on the arrow keys (Down A, Up Y, Left X,
    // Right B), map M, inventory I, pause Escape, menus Up/Down and Enter, pages A.
    public class HalloweenScreamTests
    {
        /// <summary>
        /// Unlike GameRunner's flags this leaves out Static, so Set and Part reach only instance
        /// members.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// A frame count, used as Step(Second) and as the 2 * Second = 126-frame limit for
        /// StepUntil.
        /// </summary>
        const int Second = 63;

        /// <summary>
        /// Delegates to GameRunner.Field, which also finds static and non-public fields.
        /// </summary>
        static object Get(object o, string name) { return GameRunner.Field(o, name); }
        static void Set(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }
        static string Name(GameRunner run) { return run.ActiveScreen.GetType().Name.Replace("HalloweenScream", ""); }
        static GameScreen Game(GameRunner run) { return run.Screens.Find(s => s.GetType().Name == "HalloweenScreamGameScreen"); }
        static List<_Game.Action> Actions(GameScreen game) { return (List<_Game.Action>)Get(game, "actions"); }
        static EntityManager Manager(object screen, string name) { return (EntityManager)Get(screen, name); }
        static UIMenu Menu(GameRunner run) { return (UIMenu)Get(run.ActiveScreen, "menu"); }
        /// <summary>
        /// The menu's private items converted to their trimmed texts, in menu order.
        /// </summary>
        static List<string> Items(GameRunner run) { return ((List<Entity>)Get(Menu(run), "items")).ConvertAll(Text); }

        /// <summary>
        /// Reads a non-public Entity property by name to get the component, then a private field of
        /// that component.
        /// </summary>
        static object Part(Entity e, string lookup, string name) { return Get(typeof(Entity).GetProperty(lookup, Any).GetValue(e), name); }
        static string Text(Entity e) { return ((string)Part(e, "DrawTextComponentLookup", "str")).Trim(); }
        static string TextureName(Entity e) { return ((Texture2D)Part(e, "Texture2DBaseComponentLookup", "texture")).Name; }
        /// <summary>
        /// Newlines become spaces, so StartsWith and Contains can match a sentence across the
        /// wrapped lines.
        /// </summary>
        static string Unwrapped(Entity e) { return Text(e).Replace('\n', ' '); }
        /// <summary>
        /// The most recent text is the last entity in entityManagerText.
        /// </summary>
        static string Said(GameScreen game) { EntityManager m = Manager(game, "entityManagerText"); return Unwrapped(m[m.Count - 1]); }
        static string Page(GameRunner run) { return Unwrapped(Manager(run.ActiveScreen, "entityManager").Find(e => e.Name == "Intro")); }
        /// <summary>
        /// Reads the texture of the last background entity, the one shown on top.
        /// </summary>
        static string Background(GameScreen game) { EntityManager m = Manager(game, "entityManagerBackground"); return TextureName(m[m.Count - 1]); }
        static List<string> Choices(GameScreen game) { return Manager(game, "entityManagerChoices").ConvertAll(Text); }
        /// <summary>
        /// A sound counts as played once "sounds/" plus its name is a key in the AudioManager's
        /// effects dictionary.
        /// </summary>
        static bool Played(string sound) { return ((System.Collections.IDictionary)Get(GameBase.ptr.AudioManager, "effects")).Contains("sounds/" + sound); }

        static void Press(GameRunner run, params Keys[] keys)
        {
            // Each PressKey is key down, one step, key up, one step, so each key costs two frames.
            foreach (Keys key in keys)
                run.PressKey(key);
        }

        static void Choose(GameRunner run, int downs)
        {
            for (int i = 0; i < downs; ++i)
                run.PressKey(Keys.Down);
            run.PressKey(Keys.Enter);
        }

        // a location handler, run as a choice runs it
        static void Go(GameRunner run, string handler)
        {
            GameScreen game = Game(run);
            // Calls the public handler with the screen as sender and EventArgs.Empty, the form a
            // choice uses, then steps once so its text and choices appear.
            game.GetType().GetMethod(handler).Invoke(game, new object[] { game, EventArgs.Empty });
            run.Step();
        }

        // past the logo (Enter skips it), then Start on the pad: the main menu
        static GameRunner ToMenu()
        {
            // One step first, so the logo screen exists before Enter is pushed.
            GameRunner run = new GameRunner(new HalloweenScreamGame());
            run.Step();
            run.PressKey(Keys.Enter);
            run.PressButton(Buttons.Start);
            return run;
        }

        // a page is left with Continue (A), shown after a second
        static void NextPage(GameRunner run)
        {
            // Waits up to 126 frames for the Continue icon and fails if it never appears. A is
            // pressed only after that.
            Assert.True(run.StepUntil(() => (bool)Get(run.ActiveScreen, "createdClickThroughIcon"), 2 * Second));
            run.PressKey(Keys.A);
        }

        // "New game", the three intro pages: the adventure's first location
        static GameScreen NewGame(GameRunner run)
        {
            // Index 0, "New game", pushes the game screen with the three intro pages above it.
            Choose(run, 0);
            for (int page = 0; page < 3; ++page)
                NextPage(run);
            return run.ActiveScreen;
        }

        // the adventure as "New game" pushes it, without its intro pages (they are NewGame's)
        static GameScreen Fresh(GameRunner run)
        {
            // Created by its name from the game's assembly and pushed over the current screen,
            // here the main menu.
            GameScreen game = (GameScreen)Activator.CreateInstance(typeof(HalloweenScreamGame).Assembly.GetType("_Game.HalloweenScreamGameScreen"));
            GameBase.ptr.AddScreen(game);
            run.Step();
            return game;
        }

        // note, greenhouse desk, flowerbed key, front door: the ground floor lobby (the house's save point, the map)
        static GameScreen ToHouse(GameRunner run)
        {
            GameScreen game = NewGame(run);
            Press(run, Keys.Down, Keys.Down, Keys.Right, Keys.Up, Keys.Right, Keys.Down, Keys.Down, Keys.Right, Keys.Down, Keys.Left, Keys.Up);
            return game;
        }

        [Fact]
        public void MainMenu_RefractionBackgroundCreditsAndExit_PurchaseDisabledInTheTrial()
        {
            using (GameRunner run = ToMenu())
            {
                Effect refraction = (Effect)Get(run.ActiveScreen, "refractionEffect");
                Vector2 scroll = refraction.Parameters["DisplacementScroll"].GetValueVector2();
                run.Step(Second);
                Assert.NotEqual(scroll, refraction.Parameters["DisplacementScroll"].GetValueVector2());
                // The waterfall texture is bound to the device's sampler slot 1 while the menu
                // draws.
                Assert.Same(Get(run.ActiveScreen, "waterfallTexture"), GameBase.ptr.GraphicsDevice.Textures[1]);

                Assert.Equal(new[] { "New game", "Purchase", "Credits", "Exit" }, Items(run));
                // In the trial, Purchase (index 1) is disabled.
                Assert.Equal(UiState.Disabled, Menu(run).Get(1).UiState);

                Choose(run, 1);
                EntityManager credits = Manager(run.ActiveScreen, "entityManagerCredits");
                // The first press of A moves the credits to the next page, and the second clears
                // them, leaving the menu as before.
                Assert.StartsWith("(c) MelveDor 2012", Text(credits[0]));
                run.PressKey(Keys.A);
                Assert.StartsWith("Available 2012 ... Pirates! Quest for Booty", Text(credits[0]));
                run.PressKey(Keys.A);
                Assert.Empty(credits);
                Assert.Equal(new[] { "New game", "Purchase", "Credits", "Exit" }, Items(run));

                // Two Downs skip the disabled Purchase and land on Exit.
                Choose(run, 2);
                object platform = typeof(Game).GetField("Platform", Any).GetValue(run.Game);
                // Exit only sets the platform's _isExiting flag here. The runner still owns the
                // game and disposes it at the end of the using block.
                Assert.True((int)Get(platform, "_isExiting") > 0);
            }
        }

        [Fact]
        public void NewGame_ThreeIntroPagesEachLeftWithContinue()
        {
            using (GameRunner run = ToMenu())
            {
                Choose(run, 0);
                // Under the three pages sit the main menu and the game screen, and the first page
                // is on top.
                Assert.Equal(new[] { "MainMenuScreen", "GameScreen", "ScrollingTextScreen", "ScrollingTextScreen", "ScrollingTextScreen" },
                    run.Screens.ConvertAll(s => s.GetType().Name.Replace("HalloweenScream", "")));
                run.PressKey(Keys.A);
                Assert.StartsWith("October 20th", Page(run));
                Assert.True(run.StepUntil(() => (bool)Get(run.ActiveScreen, "createdClickThroughIcon"), 2 * Second));
                // the Continue label is white, as the page's text, on the black page
                Assert.Equal(Color.White, Part(Manager(run.ActiveScreen, "entityManager").Find(e => e.Name == "start"), "DrawTextComponentLookup", "color"));
                NextPage(run);
                Assert.StartsWith("October 31st", Page(run));
                NextPage(run);
                Assert.StartsWith("The mysterious woman whispers", Page(run));
                NextPage(run);

                GameScreen game = run.ActiveScreen;
                Assert.Equal("GameScreen", Name(run));
                Assert.StartsWith("The mansion seems very different", Said(game));
                // The first location offers a single choice.
                Assert.Equal(new[] { "Read note" }, Choices(game));
                Assert.Equal("textures/house2", Background(game));
            }
        }

        [Fact]
        public void Adventure_ChoicesMoveOnPickUpItemsPlaySounds_MapAndInventoryOpenAndClose()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = NewGame(run);
                Press(run, Keys.Down, Keys.Down);
                Assert.StartsWith("You are standing at the entrance to Highmoor House", Said(game));
                Assert.Equal(new[] { "Knock on the door", "Open Door", "Go west to graveyard", "Go east to gardens" }, Choices(game));
                // Down picks the first choice, "Knock on the door". The knock both plays its sound
                // and records the action.
                run.PressKey(Keys.Down);
                Assert.True(Played("knocking_on_door_2"));
                Assert.Contains(_Game.Action.knocked_on_house_door, Actions(game));

                // Before the map is found, M does nothing and the game screen stays on top.
                run.PressKey(Keys.M);
                Assert.Same(game, run.ActiveScreen);

                Press(run, Keys.Down, Keys.Right, Keys.Up, Keys.Right);
                Assert.Equal("textures/greenhouse", Background(game));
                Assert.Contains(_Game.Action.found_greenhouse_note, Actions(game));
                Press(run, Keys.Down, Keys.Down, Keys.Right);
                Assert.Contains(_Game.Action.found_house_front_door_key, Actions(game));

                run.PressKey(Keys.I);
                Assert.Equal("GameScreenInventory", Name(run));
                Assert.Equal("You are carrying the following ...\n\nA key for the front door of the house", Text(Manager(run.ActiveScreen, "entityManager")[1]));
                run.PressKey(Keys.I);
                Assert.Same(game, run.ActiveScreen);

                Press(run, Keys.Down, Keys.Left, Keys.Up);
                Assert.True(Played("door_open_2"));
                Assert.StartsWith("You are in the ground floor lobby", Said(game));
                Assert.Equal("textures/sitting_room", Background(game));
                Assert.Contains(_Game.Action.found_map, Actions(game));

                // With found_map recorded, M now opens the map at the ground floor, and a second M
                // closes it.
                run.PressKey(Keys.M);
                Assert.Equal("MainMenuScreenMap", Name(run));
                Assert.Equal("textures/map_floor_ground_floor", TextureName(Manager(run.ActiveScreen, "entityManager")[1]));
                run.PressKey(Keys.M);
                Assert.Same(game, run.ActiveScreen);
            }
        }

        [Fact]
        public void PauseMenu_ResumeAndExit_SaveAndContinueInFullGame()
        {
            string saves = Path.Combine(Path.GetTempPath(), "hs-saves-" + Guid.NewGuid().ToString("N"));
            string xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saves);
            try
            {
                using (GameRunner run = ToMenu())
                {
                    GameScreen game = ToHouse(run);
                    run.PressKey(Keys.Escape);
                    // In the trial the pause menu has no "Save game" item.
                    Assert.Equal(new[] { "Resume game", "Exit to main menu" }, Items(run));
                    Choose(run, 0);
                    Assert.Same(game, run.ActiveScreen);

                    Guide.IsTrialMode = false;
                    Set(game, "isAVampire", true);
                    List<_Game.Action> actions = new List<_Game.Action>(Actions(game));
                    run.PressKey(Keys.Escape);
                    Assert.Equal(new[] { "Resume game", "Save game", "Exit to main menu" }, Items(run));
                    Choose(run, 1);
                    Assert.Equal("Game saved", Text(Manager(run.ActiveScreen, "entityManager")[1]));
                    Assert.True(File.Exists(Path.Combine(saves, "SavedGames", "HalloweenScream", "HalloweenScream")));
                    Choose(run, 1);
                    // Another Down and Enter end up at the main menu within five frames.
                    Assert.True(run.StepUntil(() => Name(run) == "MainMenuScreen", 5));

                    // With a save present in the full game, "Continue game" takes Purchase's
                    // place.
                    Assert.Equal(new[] { "New game", "Continue game", "Credits", "Exit" }, Items(run));
                    Choose(run, 1);
                    Assert.True(run.StepUntil(() => Game(run) != null, 10));
                    GameScreen loaded = Game(run);
                    Assert.NotSame(game, loaded);
                    // The objects compare pairwise, so the location, the vampire flag and the
                    // action list, item by item, must all come back from the file.
                    Assert.Equal(new object[] { "savegameLocationHouse", true, actions },
                        new object[] { Get(loaded, "savegameLocation"), Get(loaded, "isAVampire"), Actions(loaded) });
                    Assert.StartsWith("You are in the ground floor lobby", Said(loaded));
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
                if (Directory.Exists(saves))
                    Directory.Delete(saves, true);
            }
        }

        [Fact]
        public void SecondFloorGate_ShutInTheTrial()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = Fresh(run);
                // Adds the key straight to the actions, skipping the search for it.
                Actions(game).Add(_Game.Action.found_second_floor_key);
                Go(run, "FirstFloorLobby");
                // Up tries the stairs. In the trial it gives the force field message, and a second
                // Up returns to the first floor lobby.
                run.PressKey(Keys.Up);
                Assert.Contains("magical force field which will only be removed if you sign in and purchase the full game", Said(game));
                run.PressKey(Keys.Up);
                Assert.StartsWith("You are in the first floor lobby", Said(game));
                try
                {
                    // With the trial off, the same handler and key reach the second floor.
                    Guide.IsTrialMode = false;
                    Go(run, "FirstFloorLobby");
                    run.PressKey(Keys.Up);
                    Assert.Equal("You are in the second floor lobby.", Said(game));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            }
        }

        [Fact]
        public void Endings_ShowTheirPageThenTheMainMenu_Act2BeginsInTheTown()
        {
            // where from, with the syringe, a vampire, the choice, the page's text and background
            object[][] endings =
            {
                new object[] { "DogTakeHorn", false, false, Keys.Left, "As you move to take the ivory horn", "graveyard" },
                new object[] { "ExamineWineBottles", false, false, Keys.Left, "You take a swig of the bottle", "graveyard" },
                new object[] { "PantryEatMeat", false, false, Keys.Left, "You chew on the meat", "graveyard" },
                new object[] { "DungeonExamineManacles", false, false, Keys.Left, "You put your wrist through the manacle", "graveyard" },
                new object[] { "FinalActVampireb", false, false, Keys.Right, "As you feared after a couple of days", "graveyard" },
                new object[] { "FinalActVampireb", false, false, Keys.Down, "You decide to accept your destiny", "graveyard" },
                new object[] { "FinalActNotAVampireb", false, false, Keys.Right, "You flee this accursed house", "graveyard" },
                new object[] { "VampireLairUseSerum", false, true, Keys.Down, "You quickly drink the serum", "aeroplane" },
                new object[] { "VampireLairUseSerum", false, true, Keys.Left, "You make your escape with the serum", "house2" },
                new object[] { "VampireLairUseSerum", true, true, Keys.Right, "Using the syringe you found earlier, you inject the master vampire with the serum. His body starts convulsing and soon the serum does its work. As you watch him die you realize", "castle_outside_close" },
                new object[] { "VampireLairUseSerum", false, false, Keys.Left, "You return to Highmoor house and use the serum", "house2" },
                new object[] { "VampireLairUseSerum", true, false, Keys.Right, "Using the syringe you found earlier, you inject the master vampire with the serum. His body starts convulsing and soon the serum does its work. As you watch him die you begin", "house2" },
            };
            // One runner serves every row, and each row pushes its own fresh game screen over the
            // main menu.
            using (GameRunner run = ToMenu())
            {
                foreach (object[] ending in endings)
                {
                    GameScreen game = Fresh(run);
                    if ((bool)ending[1])
                        Actions(game).Add(_Game.Action.found_syringe);
                    // The vampire column is written into the private field before the handler
                    // runs, so the handler sees it.
                    Set(game, "isAVampire", ending[2]);
                    Go(run, (string)ending[0]);
                    run.PressKey((Keys)ending[3]);
                    // An ending leaves only the main menu and its page on the stack, with the game
                    // screen removed.
                    Assert.Equal(new[] { "HalloweenScreamMainMenuScreen", "HalloweenScreamScrollingTextScreen" }, run.Screens.ConvertAll(s => s.GetType().Name));
                    Assert.StartsWith((string)ending[4], Page(run));
                    // The page's first entity carries its background texture.
                    Assert.Equal("textures/" + ending[5], TextureName(Manager(run.ActiveScreen, "entityManager")[0]));
                    NextPage(run);
                    Assert.Equal("MainMenuScreen", Name(run));
                    // The trial's main menu returns after each ending, so the next row starts from
                    // the same place.
                    Assert.Equal(new[] { "New game", "Purchase", "Credits", "Exit" }, Items(run));
                }

                // the silver cross keeps you human; without it you are bitten. Either way act 2 begins in the town.
                GameScreen act2 = Fresh(run);
                Actions(act2).Add(_Game.Action.found_silver_cross);
                Go(run, "FinaleAct1");
                // These four presses reach the choice in which the silver cross keeps the player
                // human.
                Press(run, Keys.Down, Keys.Down, Keys.Down, Keys.Left);
                Assert.False((bool)Get(act2, "isAVampire"));
                run.PressKey(Keys.Down);
                // Moving into act 2 empties the action list.
                Assert.Empty(Actions(act2));
                Assert.EndsWith("important mission.", Said(act2));
                Go(run, "FinaleAct1");
                Press(run, Keys.Down, Keys.Down, Keys.Down, Keys.Left, Keys.Left);
                Assert.True((bool)Get(act2, "isAVampire"));
                run.PressKey(Keys.Down);
                Assert.EndsWith("The change has started ...", Said(act2));
                // The background field holds the texture's name as a string.
                Assert.Equal("textures/aeroplane", Get(act2, "background"));
                run.PressKey(Keys.Down);
                Assert.StartsWith("You are in the town square", Said(act2));
                run.PressKey(Keys.M);
                Assert.Equal("textures/map_town", TextureName(Manager(run.ActiveScreen, "entityManager")[1]));
            }
        }

        [Fact]
        public void Rules_ActionsGainedAndChecked()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = Fresh(run);
                List<_Game.Action> actions = Actions(game);
                Go(run, "OutsideHouseFrontDoor");
                run.PressKey(Keys.Up);
                // Without the key, the front door does not open.
                Assert.StartsWith("You turn the large brass handle and hear a click ... but the door doesn't open", Said(game));
                Go(run, "GardenFlowersExamine");
                Assert.Equal("The flowers are long since dead. There's nothing of interest here.", Said(game));

                Go(run, "GroundFloorLobby");
                Go(run, "GroundFloorLobby");
                // Entering the lobby twice records each of its actions once, with no duplicates.
                Assert.Equal(new[] { _Game.Action.found_ground_floor_lobby, _Game.Action.found_map }, actions);
                run.PressKey(Keys.Up);
                Assert.StartsWith("Unfortunately the stairway is blocked", Said(game));
                actions.Add(_Game.Action.found_first_floor_key);
                Go(run, "GroundFloorLobby");
                run.PressKey(Keys.Up);
                Assert.StartsWith("You are in the first floor lobby", Said(game));

                Go(run, "DogExamine");
                // Without meat, the dog offers only these two choices.
                Assert.Equal(new[] { "Take horn", "Back to garden" }, Choices(game));
                actions.Add(_Game.Action.found_meat);
                Go(run, "DogExamine");
                run.PressKey(Keys.Up);
                // Taking the horn uses up the meat: found_meat is removed and found_first_horn is
                // added.
                Assert.DoesNotContain(_Game.Action.found_meat, actions);
                Assert.Contains(_Game.Action.found_first_horn, actions);
                run.PressKey(Keys.Down);
                Assert.Equal("There's a dog here chewing happily on a rough piece of meat.", Said(game));
            }
        }

        [Fact]
        public void Rules_PuzzleAnswers()
        {
            using (GameRunner run = ToMenu())
            {
                GameScreen game = Fresh(run);
                Go(run, "SittingRoomExaminePortraitBackOfPortraitFindSafe");
                Press(run, Keys.Left, Keys.Left, Keys.Left);
                // Three wrong presses give the failure message. The sequence below opens the safe
                // and records the first pentangle.
                Assert.StartsWith("The number you tried didn't work", Said(game));
                Press(run, Keys.Down, Keys.Left, Keys.Right, Keys.Up, Keys.Left, Keys.Up);
                Assert.StartsWith("The safe opens with a satisfying clunk!", Said(game));
                Assert.Contains(_Game.Action.found_first_pentangle, Actions(game));

                Go(run, "GamesRoomPlaySnooker");
                Press(run, Keys.Left, Keys.Left, Keys.Left);
                Assert.StartsWith("The ball went down but you didn't hear any sound", Said(game));
                // After a wrong order the handler is run again, and the puzzle starts over from
                // it.
                Go(run, "GamesRoomPlaySnooker");
                Press(run, Keys.Left, Keys.Left, Keys.Right, Keys.Up);
                Assert.StartsWith("As the last ball goes in", Said(game));
                Assert.Contains(_Game.Action.found_second_pentangle, Actions(game));
                // The snooker answer also plays glass_hit.
                Assert.True(Played("glass_hit"));
            }
        }

        [Fact]
        public void Rules_SaveFormat()
        {
            HalloweenScreamStorage saved = new HalloweenScreamStorage();
            saved.actions.AddRange(new[] { _Game.Action.found_map, _Game.Action.found_serum });
            saved.savegameLocation = "savegameLocationCatacombs";
            saved.isVampire = 1;

            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            saved.Write(writer);
            writer.Flush();
            // Values on separate lines, joined here by spaces: the action count 2, each action as
            // its integer (found_map is 0), the location, then the vampire flag.
            Assert.Equal("2 0 " + (int)_Game.Action.found_serum + " savegameLocationCatacombs 1",
                System.Text.Encoding.UTF8.GetString(stream.ToArray()).Trim().Replace(Environment.NewLine, " "));

            HalloweenScreamStorage loaded = new HalloweenScreamStorage();
            loaded.actions.Add(_Game.Action.found_knife);
            // A new stream over the bytes, so reading starts at the beginning.
            loaded.Read(new StreamReader(new MemoryStream(stream.ToArray())));
            Assert.Equal(new object[] { saved.actions, "savegameLocationCatacombs", 1, true },
                new object[] { loaded.actions, loaded.savegameLocation, loaded.isVampire, loaded.done });
        }

        [Fact]
        public void Content_EveryTextureSoundAndTrackItNames()
        {
            string[] textures = { "map_floor_outside_house", "map_floor_ground_floor", "map_floor_servant", "map_floor_first_floor",
                "map_floor_second_floor", "map_town", "map_castle_ground_floor", "map_castle_first_floor", "waterfall", "graveyard",
                "house2", "aeroplane", "castle_outside_close", "catacombs_skulls", "catacombs_skulls_2", "menu_bar", "MainMenu" };
            string[] sounds = { "12_clock_chimes", "axe_sharpen", "cartoon_muted_trumpet_warble", "cartoon_piano_riff_sneaky_sounding",
                "dog_barking_10", "door_open_2", "footsteps-4", "glass_break_2", "glass_hit", "jazz_piano", "knocking_on_door_2",
                "padlock_60_mm_lock", "piano_3", "piano_chord_c_major_2", "tomb_scrape", "tree_fall_down", "violin", "wood_creak_1" };
            string[] tracks = { "classic horror 3", "dark walk", "deep noise", "land of phantoms", "measuredPaces", "Nervous Piano",
                "Bump in the Night", "Awkward Meeting", "Horror_Spacial Winds", "The Voices", "Trepidation", "Unease Piano", "The Dread" };
            // A bare runner with no menu navigation. A name missing from the content fails the
            // test on its load.
            using (GameRunner run = new GameRunner(new HalloweenScreamGame()))
            {
                foreach (string texture in textures)
                    Assert.NotNull(GameBase.ptr.TextureManager.Get("textures/" + texture));
                foreach (string sound in sounds)
                    Assert.NotNull(GameBase.ptr.Content.Load<SoundEffect>("sounds/" + sound));
                foreach (string track in tracks)
                    Assert.NotNull(GameBase.ptr.Content.Load<SoundEffect>("music/" + track));
            }
        }
    }
}
