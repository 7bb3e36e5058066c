/*
 * Base XNA game that builds and owns the shared services (graphics, input, audio, fonts, textures,
 * storage, bloom, database, entities), publishes itself through the static ptr and runs a stack of
 * screens. Each frame, Update polls input and clears debug lines, then updates only the top screen
 * and hands it input. Draw renders the top screen, plus the one beneath it when the top is a
 * popup, and then the debug primitives, all inside one sprite batch between the bloom begin and
 * draw calls. Subclasses fill in the virtual hooks for settings, fonts, textures, audio, UI
 * colours and font paths.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Core
{
    public class GameBase : Game
    {
        GraphicsDeviceManager graphics;

        Resolution resolution;
        public Resolution Resolution { get { return resolution; } }

        InputState inputState;
        public InputState InputState { get { return inputState; } }

        AudioManager audioManager = new AudioManager();
        public AudioManager AudioManager { get { return audioManager; } }

        Primitive primitive;
        public Primitive Primitive { get { return primitive; } }

        FontManager fontManager;
        public FontManager FontManager { get { return fontManager; } }

        TextureManager textureManager;
        public TextureManager TextureManager { get { return textureManager; } }

        Database database = new Database();
        public Database Database { get { return database; } }

        public MapManager MapManager { get; set; }

        EntityManagerContainer entityManagerContainer = new EntityManagerContainer();
        public EntityManagerContainer EntityManagerContainer
        { 
            get { return entityManagerContainer; }
        }
        
        Storage storage;
        public Storage Storage { get { return storage; } }

        Rand rand = new Rand();
        public Rand Rand { get { return rand; } }

        BloomManager bloomManager;
        public BloomManager BloomManager { get { return bloomManager; } }

        /// <summary>
        /// Set first in the constructor, before any service is built, so code run during
        /// construction can already reach the instance; a second GameBase would overwrite it.
        /// </summary>
        public static GameBase ptr;

        /// <summary>
        /// Screen stack: the last element is the active screen, as ActiveScreen reads it.
        /// </summary>
        protected List<GameScreen> screens = new List<GameScreen>();

        SpriteBatch spriteBatch;
        public SpriteBatch SpriteBatch { get { return spriteBatch; } }

        /// <summary>
        /// Becomes true only after base.Initialize, which in XNA runs LoadContent; RemoveScreen
        /// uses it to skip UnloadContent before then.
        /// </summary>
        bool isInitialized = false;

        public GameBase():base()
        {
            GameBase.ptr = this;

            // Runs before graphics, resolution and input are built, so a subclass override takes
            // effect ahead of them.
            this.initGameSettings();

            Content.RootDirectory = "Content";
            fontManager = new FontManager(Content);
            textureManager = new TextureManager(Content);

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferMultiSampling = false; // no multisampled GL visual under Xvfb, where the games run

            resolution = new Resolution(ref graphics, Resolution.Width, Resolution.Height, true, Color.Black);

            bloomManager = new BloomManager(this);

            // Built after the resolution because it takes the draw scale from it.
            inputState = new InputState(Temp.Vector2(this.Resolution.DrawWidthScale(), this.Resolution.DrawHeightScale()));
            IsMouseVisible = true;

            this.storage = new Storage(this.storageContainerName());

            Components.Add(new GamerServicesComponent(this));
        }

        public virtual string storageContainerName() { return "temp"; }

        protected virtual void initGameSettings()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Set after base.Initialize, so the flag is still false while LoadContent runs;
            // Storage is initialised last.
            this.isInitialized = true;

            this.Storage.Initialize(this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            bloomManager.LoadContent(this.Content);

            this.LoadFonts();
            this.LoadTextures();
            // Created after LoadTextures so the DrawLine lookup happens once the subclass has
            // loaded its textures.
            primitive = new Primitive(this.TextureManager.Get("textures/Debug/DrawLine"));

            audioManager.LoadContent();
            this.LoadAudio();
        }

        protected override void UnloadContent()
        {
            // Every screen on the stack is unloaded, not just the active one.
            foreach (GameScreen s in this.screens)
                s.UnloadContent();

            bloomManager.UnloadContent();

            audioManager.UnloadContent();
        }

        public virtual void HandleInput(InputState input)
        {
        }

        /// <summary>
        /// Returns the top of the stack, which is the last added screen, or null when the stack is
        /// empty.
        /// </summary>
        protected GameScreen ActiveScreen()
        {
            if (this.screens.Count == 0)
                return null;
            return this.screens[this.screens.Count - 1];
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            inputState.Update(gameTime);
            // Cleared before the screen updates, so the debug lines drawn in Draw are the ones
            // added during this frame's update.
            primitive.ClearDebugLines();

            GameScreen screen = this.ActiveScreen();
            if (screen != null)
            {
                // Only the top screen updates and reads input, so screens beneath it are paused;
                // Update runs before HandleInput.
                screen.Update(gameTime);
                screen.HandleInput(inputState);
            }

            this.Storage.Update();
            audioManager.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            bloomManager.BeginDraw();

            // Comes after bloomManager.BeginDraw, so the clear applies to whatever render target
            // is current at that point.
            GraphicsDevice.Clear(ClearOptions.Target, Color.White, 0, 0);

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            if (this.screens.Count > 0)
            {
                // Only one level beneath is drawn: with a popup on top of a popup, the bottom
                // screen is skipped. The screen beneath is drawn first so the popup lands over it.
                if (this.screens.Count > 1 && this.ActiveScreen().IsPopup())
                    this.screens[this.screens.Count - 2].Draw(spriteBatch);

                this.ActiveScreen().Draw(spriteBatch);
            }

            // Debug primitives are drawn last inside the batch, over every screen.
            primitive.Draw(spriteBatch);

            spriteBatch.End();

            // Draws the registered components, such as the gamer services one, after the sprite
            // batch ends and before bloomManager.Draw runs.
            base.Draw(gameTime);

            bloomManager.Draw(spriteBatch, gameTime);
        }

        public void AddScreen(GameScreen screen)
        {
            // Content loads before the screen joins the stack, and OnEnter fires once it is the
            // active screen.
            screen.LoadContent();
            this.screens.Add(screen);
            screen.OnEnter();
        }
        public void RemoveScreen(GameScreen screen)
        {
            // Before Initialize has finished, the screen is removed without UnloadContent.
            if (this.isInitialized)
                screen.UnloadContent();
            this.screens.Remove(screen);
            // OnEnter is called on whatever is now on top, even when the removed screen was not
            // the top one, so the current top can receive OnEnter again.
            if (this.screens.Count > 0)
                this.ActiveScreen().OnEnter();
        }

        protected virtual void LoadFonts()
        {
        }

        protected virtual void LoadTextures()
        {
        }

        protected virtual void LoadAudio()
        {
        }

        public virtual Color GetUiColor(UiColor color)
        {
            return Color.Black;
        }


        public virtual string GetFontString(FontType font)
        {
            return "fonts/FontSmall";
        }
    }
}
