/*
 * Runs a branching text adventure as one screen. Each scene method swaps the backdrop, replaces
 * the narrative text and adds choice buttons whose handlers are other scene methods, so play moves
 * from scene to scene through button presses. The shared actions list records progress, and scenes
 * read it to decide which text and choices to show. LoadContent must run first because it loads
 * the sprite sheet every button uses and picks the opening scene from savegameLocation. Each
 * frame, Update ticks the entity managers, starts random music when none is playing and shows or
 * hides the save button.
 */
using System;
using System.Collections.Generic;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
    partial class HalloweenScreamGameScreen : GameScreen
    {
        /// <summary>
        /// Line width handed to StringHelper.Wrap for every narrative passage.
        /// </summary>
        const int wrapLimit = 55;
        /// <summary>
        /// Fade duration for text and buttons. FadeIn and FadeAndDie take it with
        /// backgroundFadeTime, and UpdateMusic also multiplies backgroundFadeTime into a
        /// millisecond delay.
        /// </summary>
        const int textFadeTime = 200;
        const int backgroundFadeTime = 1000;
        /// <summary>
        /// Besides its name, AddChoice reuses this value as a 100-unit layout offset for the A and
        /// Y choice buttons.
        /// </summary>
        const int ScrollingTextScreenFadeTime = 100;

        const string successSound = "piano_chord_c_major_2";
        const string catacombsTexture = "catacombs_skulls";
        const string catacombsDeadEndTexture = "catacombs_skulls_2";

        /// <summary>
        /// Save location keys. LoadContent maps each one to a starting scene, and the end-of-act
        /// key is the one location for which UpdateStorage hides the save button.
        /// </summary>
        const string savegameLocationHouse = "savegameLocationHouse";
        const string savegameLocationCastle = "savegameLocationCastle";
        const string savegameLocationTown = "savegameLocationTown";
        const string savegameLocationCatacombs = "savegameLocationCatacombs";
        const string savegameLocationEndAct1 = "savegameLocationEndAct1";

        Color ColorText = Color.LightGray;

        /// <summary>
        /// Holds the full "textures/"-prefixed name of the current backdrop. UpdateBackground
        /// compares against it to avoid restarting a fade, and the options screen receives it.
        /// </summary>
        string background = String.Empty;

        /// <summary>
        /// When set, the next Update removes this screen.
        /// </summary>
        public bool exitGame = false;

        int numTimesBoxOpened = 0;

        SpriteSheet spriteSheetDefault;

        /// <summary>
        /// The underlay holds a solid black sprite behind every backdrop. Draw walks these managers
        /// in declaration order, so later ones stack on top, while HandleInput polls only map,
        /// inventory and choices.
        /// </summary>
        EntityManager entityManagerUnderlayBackground = new EntityManager();
        EntityManager entityManagerBackground = new EntityManager();
        EntityManager entityManagerChoices = new EntityManager();
        EntityManager entityManagerMap = new EntityManager();
        EntityManager entityManagerInventory = new EntityManager();
        EntityManager entityManagerText = new EntityManager();
        EntityManager entityManagerSavegameText = new EntityManager();

        /// <summary>
        /// Milliseconds since the last music check, and the delay to wait before picking a new
        /// track. Both start at 0, so a track starts on the first frame with elapsed time while no
        /// music is playing.
        /// </summary>
        int timeUntilMusicChange = 0;
        int musicTime = 0;

        /// <summary>
        /// Index of the last chosen track, so the same track is not picked twice in a row. -1 lets
        /// any index through on the first pick.
        /// </summary>
        int previousMusicIndex = -1;

        /// <summary>
        /// Empty until a scene sets it. AddMapButton needs it non-empty, and the map screen
        /// receives it.
        /// </summary>
        string mapName = String.Empty;

        public bool isAVampire = false;

        /// <summary>
        /// Progress flags for the adventure. The restore constructor stores the caller's list
        /// object itself, and the inventory screen gets the same list, so changes made here are
        /// visible through those references.
        /// </summary>
        public List<Action> actions = new List<Action>();

        /// <summary>
        /// Keeps the list free of duplicates, so every Contains check is a plain yes/no test of one
        /// flag.
        /// </summary>
        private void AddAction(Action action)
        {
            if (!actions.Contains(action))
            {
                actions.Add(action);
            }
        }

        /// <summary>
        /// Does nothing when the flag is absent.
        /// </summary>
        private void RemoveAction(Action action)
        {
            if (actions.Contains(action))
            {
                actions.Remove(action);
            }
        }

        /// <summary>
        /// Non-empty only after restoring a save. A scene such as OutsideHouseFrontDoor clears it,
        /// which makes UpdateStorage drop the save button on the next frame.
        /// </summary>
        public string savegameLocation = String.Empty;

        /// <summary>
        /// New game: savegameLocation stays empty, so LoadContent falls through to Intro.
        /// </summary>
        public HalloweenScreamGameScreen() : base()
        {
            GameBase.ptr.BloomManager.Active = true;
        }

        /// <summary>
        /// Restores a saved game. The bloom set here is repeated in LoadContent, which does the
        /// actual scene selection from _savegameLocation.
        /// </summary>
        public HalloweenScreamGameScreen(string _savegameLocation, List<Action> savegameActions, bool isVampire) : base()
        {
            GameBase.ptr.BloomManager.Active = true;
            GameBase.ptr.BloomManager.SetBloom(5);

            savegameLocation = _savegameLocation;
            actions = savegameActions;
            isAVampire = isVampire;
        }

        /// <summary>
        /// Order matters here. The sprite sheet and the black underlay must exist before any scene
        /// method runs, because scenes create buttons from spriteSheetDefault.
        /// </summary>
        public override void LoadContent()
        {
            GameBase.ptr.BloomManager.Active = true;
            GameBase.ptr.BloomManager.SetBloom(5);

            base.LoadContent();

            spriteSheetDefault = ((SpriteSheetDB)GameBase.ptr.Database.Get(SpriteSheetDB.key)).Get("default");

            // Full-resolution black texture that sits beneath the backdrops, so a fading
            // background never shows anything behind it.
            Texture2D tBlack = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.Black);
            entityManagerUnderlayBackground.Add(EntityFactory.CreateSprite("background", tBlack));

            // Each matched key enters its scene and returns early. For example,
            // "savegameLocationTown" calls TownStart and skips Intro. An unmatched non-empty key
            // falls out of the switch and starts Intro like a new game.
            if (savegameLocation != String.Empty)
            {
                switch (savegameLocation)
                {
                    case savegameLocationHouse:
                        GroundFloorLobby(this, EventArgs.Empty);
                        return;
                    case savegameLocationTown:
                        TownStart(this, EventArgs.Empty);
                        return;
                    case savegameLocationCastle:
                        CastleCourtyard(this, EventArgs.Empty);
                        return;
                    case savegameLocationCatacombs:
                        Catacomb37(this, EventArgs.Empty);
                        return;
                    case savegameLocationEndAct1:
                        FinaleAct1(this, EventArgs.Empty);
                        return;
                }
            }

            Intro(this, EventArgs.Empty);
        }

        /// <summary>
        /// Adds the map button only once a scene has named a map, the found_map flag is set and no
        /// map button exists yet. The Count check stops a second button from being stacked on every
        /// call.
        /// </summary>
        private void AddMapButton()
        {
            if (mapName != String.Empty && entityManagerMap.Count == 0 && actions.Contains(Action.found_map))
            {
                Buttons button = Buttons.RightShoulder;
                Keys buttonKey = Keys.M;
                Vector2 position = new Vector2(Resolution.Width - 300, Resolution.SafeAreaYOffset + 30);

                // The button binds both the right shoulder button and the M key to ShowMap, and
                // sits 300 units in from the right edge.
                Entity entityButton = EntityFactory.CreateUIButton("Map", spriteSheetDefault, UIHelper.ButtonToTextureName(button), position, "       Map", button, buttonKey, new EventHandler(ShowMap), false, ColorText, FontType.Small, Temp.Vector2(0.0f, -3.0f));
                entityButton.UiState = UiState.Normal;
                entityButton.FadeIn(textFadeTime);
                entityManagerMap.Add(entityButton); 
            }
        }

        /// <summary>
        /// Pushes the map screen for the scene's current mapName on top of this screen.
        /// </summary>
        public void ShowMap(object sender, EventArgs args)
        {
            GameBase.ptr.AddScreen(new HalloweenScreamMainMenuScreenMap(mapName));
        }

        /// <summary>
        /// The empty-manager check means repeat calls from revisited scenes add the button only
        /// once.
        /// </summary>
        private void AddInventoryButton()
        {
            if (entityManagerInventory.Count == 0)
            {
                Buttons button = Buttons.LeftShoulder;
                Keys buttonKey = Keys.I;
                Vector2 position = new Vector2(Resolution.SafeAreaXOffset, Resolution.SafeAreaYOffset + 30);

                Entity entityButton = EntityFactory.CreateUIButton("Inventory", spriteSheetDefault, UIHelper.ButtonToTextureName(button), position, "       Inventory", button, buttonKey, new EventHandler(ShowInventory), false, ColorText, FontType.Small, Temp.Vector2(0.0f, -3.0f));
                entityButton.UiState = UiState.Normal;
                entityButton.FadeIn(textFadeTime);
                entityManagerInventory.Add(entityButton);
            }
        }

        private void AddCanSaveButton()
        {
            // The save button needs both storage that can save and a full, non-trial purchase.
            // Otherwise nothing is added.
            if (GameBase.ptr.Storage.CanSave() && !Purchase.IsTrialMode())
            {
                if (entityManagerSavegameText.Count == 0)
                {
                    Vector2 position = new Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 30);

                    // Unlike the map and inventory buttons, this overload is given no pad button,
                    // key or handler. It shows the Back icon at the top centre of the screen.
                    Entity entityButton = EntityFactory.CreateUIButton("Save", spriteSheetDefault, UIHelper.ButtonToTextureName(Buttons.Back), position, "       Save", ColorText, FontType.Small, Temp.Vector2(0.0f, -3.0f));
                    entityButton.UiState = UiState.Normal;
                    entityButton.FadeIn(textFadeTime);
                    entityManagerSavegameText.Add(entityButton);
                }
            }
        }

        /// <summary>
        /// Passes the same actions list, so the inventory screen reads current progress.
        /// </summary>
        public void ShowInventory(object sender, EventArgs args)
        {
            GameBase.ptr.AddScreen(new HalloweenScreamGameScreenInventory(actions));
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// Counts time only while no music is playing. Once the count passes the delay, it resets,
        /// draws a new delay of 5000 plus backgroundFadeTime times a random value, and starts a new
        /// track. For example, a draw of 7 gives 5000 + 1000 × 7 = 12000 ms.
        /// </summary>
        void UpdateMusic(GameTime gameTime)
        {
            if (GameBase.ptr.AudioManager.CurrentMusic == String.Empty)
            {
                musicTime += gameTime.ElapsedGameTime.Milliseconds;
                if (musicTime > timeUntilMusicChange)
                {
                    musicTime = 0;
                    timeUntilMusicChange = 5000 + (backgroundFadeTime * GameBase.ptr.Rand.GetInt(20));

                    string music = "";

                    int i = -1;
                    // Rerolls until the index differs from the previous pick, so a track never
                    // repeats back to back.
                    do
                    {
                        i = GameBase.ptr.Rand.GetInt(13);
                    } while (i == previousMusicIndex);

                    previousMusicIndex = i;

                    // Any index without its own case plays the default track.
                    switch (i)
                    {
                        case 0: music = "dark walk"; break;
                        case 1: music = "deep noise"; break;
                        case 2: music = "land of phantoms"; break;
                        case 3: music = "measuredPaces"; break;
                        case 4: music = "Nervous Piano"; break;
                        case 5: music = "Bump in the Night"; break;
                        case 6: music = "Awkward Meeting"; break;
                        case 8: music = "Horror_Spacial Winds"; break;
                        case 9: music = "The Voices"; break;
                        case 10: music = "Trepidation"; break;
                        case 11: music = "Unease Piano"; break;
                        default: music = "The Dread"; break;
                    }

                    GameBase.ptr.AudioManager.PlayMusic(music);
                }
            }
        }

        /// <summary>
        /// Runs every frame. The save button shows while a restored, non-final save location is
        /// set, and any existing button is cleared as soon as that no longer holds.
        /// </summary>
        void UpdateStorage()
        {
            if (savegameLocation != String.Empty && !savegameLocation.Equals(savegameLocationEndAct1))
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
        /// Bloom is forced on each frame in case another screen turned it off. The underlay manager
        /// is drawn but never updated, since its sprite is static.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            GameBase.ptr.BloomManager.Active = true;

            base.Update(gameTime);

            entityManagerBackground.Update(gameTime);
            entityManagerChoices.Update(gameTime);
            entityManagerText.Update(gameTime);
            entityManagerMap.Update(gameTime);
            entityManagerInventory.Update(gameTime);
            entityManagerSavegameText.Update(gameTime);

            UpdateMusic(gameTime);
            UpdateStorage();


            // Checked after the managers update, so the screen leaves at the end of the frame in
            // which exitGame was set.
            if (exitGame)
            {
                GameBase.ptr.RemoveScreen(this);
            }
        }

        /// <summary>
        /// Draw order is the stacking order: black underlay, backdrop, choices, text, then the
        /// top-bar buttons.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            entityManagerUnderlayBackground.Draw(spriteBatch);
            entityManagerBackground.Draw(spriteBatch);
            entityManagerChoices.Draw(spriteBatch);
            entityManagerText.Draw(spriteBatch);
            entityManagerMap.Draw(spriteBatch);
            entityManagerInventory.Draw(spriteBatch);
            entityManagerSavegameText.Draw(spriteBatch);
        }

        /// <summary>
        /// Input goes first to the base screen, then to the map and inventory buttons, then to the
        /// choices, and stops at the first that handles it. Only an unhandled press of Back, Start
        /// or Escape opens the options screen.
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

            if (input.IsNewButtonPress(Buttons.Back) || input.IsNewButtonPress(Buttons.Start) || input.IsNewKeyPress(Keys.Escape))
            {
                // Opening the options screen still returns false, so callers do not see the press
                // as handled.
                GameBase.ptr.AddScreen(new HalloweenScreamMainMenuScreenOptions(this, background));
            }

            return false;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnEnter()
        {
            // Sets the clear colour to black so the area around the resolution-scaled view matches
            // the underlay.
            GameBase.ptr.Resolution.SetBackgroundColor(Color.Black);

            base.OnEnter();
        }

        public override ScreenType Type()
        {
            return ScreenType.GameScreen;
        }

        /// <summary>
        /// Prefixes the name with "textures/" and acts only when the backdrop actually changes. The
        /// old sprite fades out while the new one fades in over it. For example, Maze41 calling
        /// this with "maze" after Maze40 showed "maze_statue" cross-fades back, but repeated maze
        /// scenes with "maze" do nothing.
        /// </summary>
        private void UpdateBackground(string name)
        {
            name = "textures/" + name;

            if (name != background)
            {
                background = name;

                foreach (Entity entity in entityManagerBackground)
                {
                    entity.FadeAndDie(backgroundFadeTime);
                }

                Entity entityNew = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get(name));
                entityNew.FadeIn(backgroundFadeTime);
                entityManagerBackground.Add(entityNew);
            }
        }

        /// <summary>
        /// Every scene must call this before AddChoice. When old text exists, this method fades it
        /// out, detaches every choice handler and clears the choices, so choices added earlier in
        /// the same scene would be lost. On the very first scene there is nothing to clear.
        /// </summary>
        private void AddText(string text)
        {
            if (entityManagerText.Count > 0)
            {
                foreach (Entity entityText in entityManagerText)
                {
                    entityText.FadeAndDie(textFadeTime);
                }

                // Detaching the handlers stops buttons from the previous scene from firing while
                // they are discarded.
                foreach (Entity entity in entityManagerChoices)
                {
                    entity.RemoveEventHandler();
                }

                entityManagerChoices.Clear();
            }

            // Wraps at wrapLimit characters and centres the block horizontally at a fixed height
            // of 300.
            text = StringHelper.Wrap(text, wrapLimit);
            Vector2 position = new Vector2(Resolution.WidthHalf, 300.0f);

            Entity entity2 = EntityFactory.CreateText("text", FontType.LargeOutline, position, text, ColorText, Vector2.Zero, TextProperties.Shadow);
            entity2.FadeIn(textFadeTime);
            entityManagerText.Add(entity2);
        }

        /// <summary>
        /// Plays the sound name carried in the event args, but only when no other sound is playing,
        /// so rapid presses do not overlap sounds. It expects args to be an
        /// EventArgs&lt;string&gt;.
        /// </summary>
        public void PlayASound(object sender, EventArgs args)
        {
            if (!GameBase.ptr.AudioManager.IsPlayingAnySound())
            {
                EventArgs<string> eventArgs = args as EventArgs<string>;
                GameBase.ptr.AudioManager.PlaySound(eventArgs.Val);
            }
        }

        /// <summary>
        /// Builds a normal choice, then attaches PlayASound as a second OnPressed handler carrying
        /// the sound name, so the press both plays the sound and runs the scene handler.
        /// </summary>
        private Entity AddChoice(string text, Buttons button, EventHandler eventHandler, string sound)
        {
            Entity entity = AddChoice(text, button, eventHandler);
            EventArgs<string> eventArgs = new EventArgs<string>(sound);
            entity.AddEvent(Event.OnPressed, new EventHandler(PlayASound), eventArgs);

            return entity;
        }

        /// <summary>
        /// Maps each pad button to an arrow key and a fixed slot. A (Down) sits at the bottom
        /// centre, Y (Up) sits 100 units above it, and X (Left) and B (Right) sit 50 units above
        /// the bottom on the left and right. Any other button keeps Keys.A and position (0, 0).
        /// </summary>
        private Entity AddChoice(string text, Buttons button, EventHandler eventHandler)
        {
            Keys key = Keys.A;
            float entityTopPosition = Resolution.Height - (Resolution.SafeAreaYOffset + 50);
            Vector2 position = Vector2.Zero;

            switch (button)
            {
                case Buttons.A:
                    key = Keys.Down;
                    position.X = Resolution.WidthHalf - ScrollingTextScreenFadeTime;
                    position.Y = entityTopPosition;
                    break;
                case Buttons.Y:
                    key = Keys.Up;
                    position.X = Resolution.WidthHalf - ScrollingTextScreenFadeTime;
                    position.Y = entityTopPosition - ScrollingTextScreenFadeTime;
                    break;
                case Buttons.X:
                    key = Keys.Left;
                    position.X = Resolution.SafeAreaXOffset + 75;
                    position.Y = entityTopPosition - 50;
                    break;
                case Buttons.B:
                    key = Keys.Right;
                    position.X = Resolution.Width - Resolution.SafeAreaXOffset - 375;
                    position.Y = entityTopPosition - 50;
                    break;
            }

            Entity entity = EntityFactory.CreateUIButton("Choice", spriteSheetDefault, UIHelper.ButtonToTextureName(button), position, "       " + text, button, key, eventHandler, true, ColorText, FontType.Small, Temp.Vector2(0.0f, -3.0f));
            entity.UiState = UiState.Normal;
            entity.FadeIn(textFadeTime);
            entityManagerChoices.Add(entity);

            return entity;
        }

        /// <summary>
        /// Entry scene for a new game. It and IntroNote add no inventory button;
        /// OutsideHouseFrontDoor adds it.
        /// </summary>
        public void Intro(object sender, EventArgs args)
        {
            UpdateBackground("house2");
            AddText("The mansion seems very different from when you visited it in your childhood. It seems darker ... more morose. You are walking down a path to the front door when you notice something on the ground in front of you.");
            AddChoice("Read note", Buttons.A, IntroNote);
        }

        public void IntroNote(object sender, EventArgs args)
        {
            AddText("The note reads \"You were always my favourite relative and now I offer you the oppurtunity to claim what I leave in my will. If you can reach me in the tower before the end of hallow's eve then all that is now mine will be rightfully yours ...\"");
            AddChoice("Continue", Buttons.A, OutsideHouseFrontDoor);
        }

        /// <summary>
        /// Clears savegameLocation, which removes the save button on the next Update, and adds the
        /// inventory button and this area's map name.
        /// </summary>
        public void OutsideHouseFrontDoor(object sender, EventArgs args)
        {
            savegameLocation = String.Empty;

            AddInventoryButton();

            mapName = "map_floor_outside_house";

            UpdateBackground("house2");
            AddText("You are standing at the entrance to Highmoor House. The silhouette of the large imposing structure looms above you. There is a single light on in the tower at the very top of the house.");

            // The knock choice appears only until the player has knocked and only while the map
            // has not been found.
            if (!actions.Contains(Action.knocked_on_house_door))
            {
                if (!actions.Contains(Action.found_map))
                {
                    AddChoice("Knock on the door", Buttons.A, OutsideHouseFrontDoorKnockOnDoor, "knocking_on_door_2");
                }
            }

            // The key flag decides the handler: with the key, Open Door leads to the lobby;
            // without it, it leads to the locked-door scene with a lock sound.
            if (actions.Contains(Action.found_house_front_door_key))
            {
                AddChoice("Open Door", Buttons.Y, GroundFloorLobby, "door_open_2");
            }
            else
            {
                AddChoice("Open Door", Buttons.Y, OutsideHouseFrontDoorCantOpen, "padlock_60_mm_lock");
            }

            AddChoice("Go west to graveyard", Buttons.X, Graveyard);
            AddChoice("Go east to gardens", Buttons.B, Gardens);
        }

        /// <summary>
        /// Sets the knocked flag, so returning to the front door no longer offers the knock.
        /// </summary>
        public void OutsideHouseFrontDoorKnockOnDoor(object sender, EventArgs args)
        {
            AddText("You use the door knocker, which clangs noisily against the thick oak door. There is no response.");
            AddChoice("Continue", Buttons.A, OutsideHouseFrontDoor);
            AddAction(Action.knocked_on_house_door);
        }

        public void OutsideHouseFrontDoorCantOpen(object sender, EventArgs args)
        {
            AddText("You turn the large brass handle and hear a click ... but the door doesn't open. You push against the door but it doesn't budge.");
            AddChoice("Continue", Buttons.A, OutsideHouseFrontDoor);
        }

        /// <summary>
        /// Keeps the house backdrop. The greenhouse, maze and front door are all reached from here.
        /// </summary>
        public void Gardens(object sender, EventArgs args)
        {
            UpdateBackground("house2");
            AddText("You are in a large garden, full of trees and flowers. It looks as this garden was lovingly tended at one time, but now it's mostly overgrown. There's a greenhouse here, and a maze leads off to the south");
            AddChoice("Examine greenhouse", Buttons.Y, Greenhouse);
            AddChoice("Examine flowers", Buttons.B, GardenFlowersExamine);
            AddChoice("Go south to maze", Buttons.A, MazeEntrance);
            AddChoice("Go west to house entrance", Buttons.X, OutsideHouseFrontDoor);
        }

        /// <summary>
        /// Only way into and out of the maze. Entering leads to Maze20, the cell joined to this
        /// entrance.
        /// </summary>
        public void MazeEntrance(object sender, EventArgs args)
        {
            UpdateBackground("maze");
            AddText("You are at the entrance to a maze. It stretches off quite some way into the darkness ... dare you go inside?");
            AddChoice("Go north to gardens", Buttons.Y, Gardens);
            AddChoice("Enter maze", Buttons.A, Maze20);
        }

        /// <summary>
        /// Maze cells are named by column then row: going east raises the first digit and going
        /// south raises the second. For example, Maze00 leads south to Maze01 and east to Maze10.
        /// </summary>
        public void Maze00(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go south", Buttons.A, Maze01);
            AddChoice("Go east", Buttons.B, Maze10);
        }

        public void Maze10(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go west", Buttons.X, Maze00);
            AddChoice("Go east", Buttons.B, Maze20);
        }

        public void Maze20(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go south", Buttons.A, Maze21);
            AddChoice("Go north to maze entrance", Buttons.Y, MazeEntrance);
            AddChoice("Go west", Buttons.X, Maze10);
            AddChoice("Go east", Buttons.B, Maze30);
        }

        /// <summary>
        /// Dead end. Its only exit leads back west.
        /// </summary>
        public void Maze30(object sender, EventArgs args)
        {
            AddText("You are in a maze. This looks like a dead end.");
            AddChoice("Go west", Buttons.X, Maze20);
        }

        /// <summary>
        /// Reached only from Maze41, by the path 20, 21, 22, 32, 42, 41, 40. The first branch
        /// applies until statue_removed is set, and marks that the statue was found. After removal,
        /// the first visit plays the success sound and grants the chapel key, and later visits show
        /// only the empty spot.
        /// </summary>
        public void Maze40(object sender, EventArgs args)
        {
            if (!actions.Contains(Action.statue_removed))
            {
                UpdateBackground("maze_statue");
                AddText("You are in a maze. There is a small statue here. It's a young girl with wings, looking innocent and angelic. She appears to be pointing to a window in a tower at the top of the house. You can see a golden glint from the window.");
                AddChoice("Examine statue", Buttons.X, MazeExamineStatue);
                AddChoice("Remove statue", Buttons.B, MazeTakeStatue);
                AddAction(Action.found_statue);
            }
            else
            {
                if (!actions.Contains(Action.found_chapel_key))
                {
                    GameBase.ptr.AudioManager.PlaySound(successSound);
                    AddText("There's an impression where the statue of the angel used to be. You take the key that was previously covered by the statue.");
                    AddAction(Action.found_chapel_key);
                }
                else
                {
                    AddText("There's an impression where the statue of the angel used to be. I wonder who could have taken it?");
                }
            }

            AddChoice("Go south", Buttons.A, Maze41);
        }

        /// <summary>
        /// Offers a key attempt that always fails and points the player toward the house's top
        /// floor.
        /// </summary>
        public void MazeExamineStatue(object sender, EventArgs args)
        {
            AddText("The angel looks sorrowful. She seems to be pleading towards the heavens. You look at the base of the statue and notice that it's supported on short pillars. There appears to be a bronze key hanging on a chain underneath the statue.");
            AddChoice("Take key", Buttons.Y, MazeExamineStatueTakeKey);
            AddChoice("Continue", Buttons.A, Maze40);
        }

        public void MazeExamineStatueTakeKey(object sender, EventArgs args)
        {
            AddText("You reach under the statue but you can't reach the key. Maybe if you looked at the statue from the top floor of the house you might see a way to move it?");
            AddChoice("Continue", Buttons.A, MazeExamineStatue);
        }

        public void MazeTakeStatue(object sender, EventArgs args)
        {
            AddText("The statue is far too heavy to move, let alone lift.");
            AddChoice("Continue", Buttons.A, Maze40);
        }

        public void Maze01(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go south", Buttons.A, Maze02);
            AddChoice("Go north", Buttons.Y, Maze00);
        }

        public void Maze21(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go south", Buttons.A, Maze22);
            AddChoice("Go north", Buttons.Y, Maze20);
        }

        /// <summary>
        /// Resets the backdrop to the plain maze, because the player may arrive from the statue
        /// cell.
        /// </summary>
        public void Maze41(object sender, EventArgs args)
        {
            UpdateBackground("maze");
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go south", Buttons.A, Maze42);
            AddChoice("Go north", Buttons.Y, Maze40);
        }

        /// <summary>
        /// Dead end. Its only exit leads back north.
        /// </summary>
        public void Maze02(object sender, EventArgs args)
        {
            AddText("You are in a maze. This looks like a dead end.");
            AddChoice("Go north", Buttons.Y, Maze01);
        }

        public void Maze22(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go north", Buttons.Y, Maze21);
            AddChoice("Go east", Buttons.B, Maze32);
        }

        public void Maze32(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go west", Buttons.X, Maze22);
            AddChoice("Go east", Buttons.B, Maze42);
        }

        /// <summary>
        /// Links the south-east route to the statue cell through Maze41.
        /// </summary>
        public void Maze42(object sender, EventArgs args)
        {
            AddText("You are in a maze of twisty little passages, all alike.");
            AddChoice("Go north", Buttons.Y, Maze41);
            AddChoice("Go west", Buttons.X, Maze32);
        }

        /// <summary>
        /// Until the horn is won, the choice depends on found_meat: without meat the player can
        /// only try to grab the horn, and with meat the player can trade it. Once found_first_horn
        /// is set, only the contented-dog text remains.
        /// </summary>
        public void DogExamine(object sender, EventArgs args)
        {
            if (!actions.Contains(Action.found_first_horn))
            {
                AddText("The dog is chewing what looks like an ivory horn. Maybe he would give it up for something tastier?");

                if (!actions.Contains(Action.found_meat))
                {
                    AddChoice("Take horn", Buttons.Y, DogTakeHorn);
                }
                else
                {
                    AddChoice("Give meat to dog", Buttons.Y, DogGiveMeat, successSound);
                }
            }
            else
            {
                AddText("There's a dog here chewing happily on a rough piece of meat.");
            }

            AddChoice("Back to garden", Buttons.A, Gardens);
        }

        /// <summary>
        /// X leads to the losing ending with a barking sound; B backs off to the dog scene.
        /// </summary>
        public void DogTakeHorn(object sender, EventArgs args)
        {
            AddText("You make a move for the ivory horn when the dog starts barking at you wildly, baring its teeth.");
            AddChoice("Take horn", Buttons.X, DogExamineFailed, "dog_barking_10");
            AddChoice("Back away", Buttons.B, DogExamine);
        }

        /// <summary>
        /// Removes this screen and pushes a scrolling-text ending, so the adventure ends and no
        /// further scene can run.
        /// </summary>
        public void DogExamineFailed(object sender, EventArgs args)
        {
            GameBase.ptr.RemoveScreen(this);

            string scrollText = "As you move to take the ivory horn the dog lunges at you and sinks its teeth into your arm. You stagger back, blood pouring from the wound. Your adventure ends here ...";
            GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(scrollText, "textures/graveyard", ScrollingTextScreenFadeTime));
        }

        /// <summary>
        /// Spends the meat and records the horn. The choice leads back to DogExamine, which now
        /// takes the found_first_horn branch.
        /// </summary>
        public void DogGiveMeat(object sender, EventArgs args)
        {
            AddText("After much growling the dog appreciatively starts sniffing the meat and before long he is tucking in. You retrieve the now-forgotten ivory horn he had been chewing.");

            RemoveAction(Action.found_meat);
            AddAction(Action.found_first_horn);

            GameBase.ptr.AudioManager.PlaySound(successSound);
            AddChoice("Take ivory horn", Buttons.A, DogExamine);
        }

        /// <summary>
        /// The tools and desk choices disappear once their flags are set; the dog and exit choices
        /// always stay.
        /// </summary>
        public void Greenhouse(object sender, EventArgs args)
        {
            UpdateBackground("greenhouse");
            AddText("The greenhouse is packed full of tools, packs of seeds and gardening implements. There is an old desk here, and a faint aroma of compost in the air. Nearby is a large dog ... it's tied to its kennel by a chain.");

            if (!actions.Contains(Action.found_knife))
            {
                AddChoice("Examine tools", Buttons.X, GreenhouseToolsExamine);
            }

            if (!actions.Contains(Action.found_greenhouse_note))
            {
                AddChoice("Examine desk", Buttons.B, GreenhouseDeskExamine);
            }

            AddChoice("Examine dog", Buttons.Y, DogExamine);
            AddChoice("Leave greenhouse", Buttons.A, Gardens);
        }

        /// <summary>
        /// Grants two flags at once, and the found_knife flag hides the tools choice from then on.
        /// </summary>
        public void GreenhouseToolsExamine(object sender, EventArgs args)
        {
            AddText("You find a knife amongst all the rusty spades and rakes. You put it in your back pocket. You also pick up a rope. Who knows when you might need them?");
            AddChoice("Continue", Buttons.A, Greenhouse);
            AddAction(Action.found_knife);
            AddAction(Action.found_rope);
        }

        /// <summary>
        /// Only records that the note was read, which hides the desk choice. The key itself is not
        /// granted here.
        /// </summary>
        public void GreenhouseDeskExamine(object sender, EventArgs args)
        {
            AddText("The desk is so old it's almost falling apart. You find a scrawled piece of paper. It reads \"In case I forget my keys again, left spare key to house in flowerbed\"");
            AddChoice("Continue", Buttons.A, Greenhouse);
            AddAction(Action.found_greenhouse_note);
        }
    }
}
