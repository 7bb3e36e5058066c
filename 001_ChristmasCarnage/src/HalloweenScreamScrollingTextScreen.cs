/*
 * Shows a full-screen story page: a black underlay, an optional background image, and white
 * wrapped text that fades in while being sent from its start point toward the top of the safe
 * area, with a piano chord played on creation. Update counts elapsed milliseconds and, once more
 * than a second has passed, adds a highlighted Continue button bound to the A button and A key;
 * choosing it removes the screen. Two entity managers split the drawing, with the underlay drawn
 * first so everything else sits on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
    /// <summary>
    /// If we have a story behind the scene, we'll display a screen with the text.
    /// </summary>
    class HalloweenScreamScrollingTextScreen : GameScreen
    {
        /// <summary>
        /// Optional background name; it will fade in.  If not supplied, no background will display.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="backgroundName">Background name.</param>
        public HalloweenScreamScrollingTextScreen(string text, string backgroundName)
            : this(text, backgroundName, 0)
        {
        }

        /// <summary>
        /// Holds only the black full-screen sprite; Draw renders it before entityManager, and
        /// Update never updates it.
        /// </summary>
        EntityManager entityManagerUnderlayBackground = new EntityManager();
        EntityManager entityManager = new EntityManager();

        /// <summary>
        /// Accumulates elapsed milliseconds until it exceeds canClickThroughTime; at 16 ms per
        /// frame the button appears on the 63rd update, since 62 × 16 = 992 and 63 × 16 = 1008.
        /// </summary>
        int timeUntilClickThrough = 0;
        int canClickThroughTime = 1000;
        /// <summary>
        /// Once set, counting stops and no second button is ever added.
        /// </summary>
        bool createdClickThroughIcon = false;

        SpriteSheet spriteSheet = null;

        public HalloweenScreamScrollingTextScreen(string text, string backgroundName, int fadeBackgroundTime)
        {
            Texture2D texture = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.Black);
            entityManagerUnderlayBackground.Add(EntityFactory.CreateSprite("background", texture));

            GameBase.ptr.Resolution.SetBackgroundColor(Color.Black);

            SpriteSheetDB spriteSheets = GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB;
            spriteSheet = spriteSheets.Get("default");

            FontType font = FontType.HalloweenScreamPanel;
            Color color = Color.White;

            Entity entity = null;

            // Only a non-empty name adds a background, placed in entityManager so it draws above
            // the black underlay.
            if (backgroundName != string.Empty)
            {
                entity = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get(backgroundName));
                entity.FadeIn(fadeBackgroundTime);
                entityManager.Add(entity);
            }

            // The text is wrapped before the entity is built, so the text entity gets the final
            // multi-line string.
            text = StringHelper.Wrap(text, 70);

            Vector2 pos = new Vector2(200, 500); // This gets overridden in a moment.

            entity = EntityFactory.CreateText("Intro", font, pos, text, color);
            entity.FadeIn(9000);
            // The target keeps X at 200 and puts Y 100 below the safe-area offset, so the text
            // heads up from Y 500.
            entity.MoveToTrivial(20, Temp.Vector2(pos.X, Resolution.SafeAreaYOffset + 100));
            entityManager.Add(entity);

            string sound = string.Empty;

            if (backgroundName == "textures/graveyard")
            {
                sound = "piano_chord_c_major_2";
            }
            else
            {
                sound = "piano_chord_c_major_2";
            }

            if (sound != string.Empty)
            {
                GameBase.ptr.AudioManager.PlaySound(sound);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            entityManager.Update(gameTime);


            if (createdClickThroughIcon == false)
            {
                // Track how long we've been showing for, and eventually offer a button to continue
                timeUntilClickThrough += gameTime.ElapsedGameTime.Milliseconds;

                // The comparison is strict, so exactly 1000 ms is not yet enough.
                if (timeUntilClickThrough > canClickThroughTime)
                {
                    createdClickThroughIcon = true;

                    // The button sits 300 right of centre and 70 above the bottom safe-area edge;
                    // OnStartGame is its callback.
                    Entity entity = EntityFactory.CreateUIButton("start", spriteSheet,
                            UIHelper.ButtonToTextureName(Buttons.A),
                                    Temp.Vector2(Resolution.WidthHalf + 300, Resolution.Height - Resolution.SafeAreaYOffset - 70),
                                            "       Continue", Buttons.A, Keys.A, OnStartGame);
                    entity.UiState = UiState.Highlighted;
                    entity.FadeIn(250);

                    entityManager.Add(entity);
                }

            }




        }

        

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            entityManagerUnderlayBackground.Draw(spriteBatch);
            entityManager.Draw(spriteBatch);

        }


        /// <summary>
        /// Removes this screen; the Continue button from Update is the only caller shown.
        /// </summary>
        public void OnStartGame(object sender, EventArgs args)
        {
            GameBase.ptr.RemoveScreen(this);
        }

        public override bool HandleInput(InputState input)
        {
            // The base gets input first, then the entities, so the Continue button can consume a
            // press; false passes unhandled input on.
            if (base.HandleInput(input)) return true;

            if (entityManager.HandleInput(input)) return true;

            return false;
        }

        public override bool IsPopup()
        {
            return false; // return false if we cover the whole screen
        }

        public override ScreenType Type()
        {
            return ScreenType.HalloweenScreamScrollingTextScreen;
        }
    }
}
