/*
 * Wraps a single on-screen button entity in a private EntityManager, so the owner can update it,
 * draw it and route input to it like any other component. The button is created through
 * EntityFactory from the default sprite sheet. Set builds the button and first retires any
 * previous one. Remove retires the current button, and the fade time stored by Set decides whether
 * it fades out or is deleted at once.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace _Core
{
    // Handles ui buttons that only respond to a particular button press/key press etc.
    public class UIButtonInputHandler: IUpdateable, iDrawableSpriteBatch , iInputHandler 
    {
        #region Private Data

        /// <summary>
        /// Holds each button entity added by Set; Update, Draw and HandleInput are forwarded
        /// straight to it.
        /// </summary>
        private EntityManager entityManager = new EntityManager();
        /// <summary>
        /// The button currently shown, or null after Remove; Remove retires only this one.
        /// </summary>
        private Entity entity;
        /// <summary>
        /// Fade length stored by Set; zero or less means the button appears and disappears without
        /// fading.
        /// </summary>
        private int fadeTime;

        readonly FontType font;

        readonly PlayerIndex playerIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Uses the player the shared input state reports as active, read once at construction.
        /// </summary>
        public UIButtonInputHandler(FontType _font)
            : this(_font, GameBase.ptr.InputState.ActivePlayerIndex())
        {
        }

        public UIButtonInputHandler(FontType _font, PlayerIndex _playerIndex)
        {
            font = _font;
            playerIndex = _playerIndex;
        }

        public UIButtonInputHandler(Vector2 position, string text, EventHandler eventHandler, int _fadeTime, FontType _font)
        {
            font = _font;
            playerIndex = GameBase.ptr.InputState.ActivePlayerIndex();
            Set(position, text, eventHandler, _fadeTime);
        }

        #endregion 
        #region Setting/Removing

        public void Remove()
        {
            if (entity != null)
            {
                if (fadeTime > 0)
                {
                    entity.FadeAndDie(fadeTime);
                }
                else
                {
                    entity.State.deleteMe(true);
                }
                entity = null;
            }
        }

        public bool InUse()
        {
            return ( 0 != entityManager.Count);
        }

        public void Set(Vector2 position, string text, EventHandler eventHandler, int _fadeTime)
        {
            // Retires any existing button first, using that older button's fade time, because
            // fadeTime is only overwritten on the next lines.
            Remove();

            SpriteSheet sheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

            fadeTime = _fadeTime;

            Buttons button = Buttons.A;

            entity = EntityFactory.CreateUIButton(
                text, // unique name
                sheet,
                UIHelper.ButtonToTextureName(button),
                position,
                text, // text
                button,    // _button required for A button to be pressable
                Keys.A, // _key required for A button to be pressable - not a typo A for Accept!
                eventHandler,
                true,
                Color.Black,
                font,
                playerIndex);

            // Created already highlighted, since this handler has no menu navigation to move a
            // highlight onto it.
            entity.UiState = UiState.Highlighted;

            if (fadeTime > 0)
            {
                entity.FadeIn(fadeTime);
            }

            entityManager.Add(entity);
        }
        #endregion
        #region Update/Draw

        public void Update(GameTime gameTime)
        {
            entityManager.Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            entityManager.Draw(spriteBatch);
        }

        public bool HandleInput(InputState input)
        {
            return entityManager.HandleInput(input);
        }

        #endregion
    }
}
