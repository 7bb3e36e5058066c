/*
 * Builds a vertical list of button entities and keeps one of them selected. Up and down input
 * moves the highlight, and all other input goes to the entities themselves. Each entry is added
 * both to an EntityManager, which updates, draws and handles input, and to a parallel list used
 * for selection, so the two stay in the same order. Callers add entries and then call Initialise
 * to choose the first selection; until then selection is -1 and Update only updates the entities.
 * Movement skips entries whose state is not Unhighlighted, which lets disabled entries be stepped
 * over.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Core
{
    public class UIMenu: IUpdateable, iDrawableSpriteBatch , iInputHandler
    {
        #region Private Data

        /// <summary>
        /// When true, moving past either end jumps to the other end; otherwise the selection stops
        /// at the end.
        /// </summary>
        readonly bool canWrap;
        readonly TextProperties properties;
        readonly Vector2 startPosition;

        private EntityManager entityManager = new EntityManager();
        private List<Entity>  items = new List<Entity>();
        /// <summary>
        /// Index into items of the highlighted entry, or -1 when nothing is selected (before
        /// Initialise or after Clear).
        /// </summary>
        private int selection = -1;

        readonly PlayerIndex playerIndex;

        #endregion

        #region Constructor

        public UIMenu(bool _canWrap, TextProperties _properties, Vector2 _startPosition)
            : this(_canWrap, _properties, _startPosition, GameBase.ptr.InputState.ActivePlayerIndex())
        {
        }

        public UIMenu(bool _canWrap, TextProperties _properties, Vector2 _startPosition, PlayerIndex _playerIndex)
        {
            canWrap = _canWrap;
            properties = _properties;
            startPosition = _startPosition;
            playerIndex = _playerIndex;
        }

        #endregion

        /// <summary>
        /// The index must be within the entries added; the List indexer throws
        /// ArgumentOutOfRangeException otherwise.
        /// </summary>
        public Entity Get(int i)
        {
            return items[i];
        }

        #region Adding An Entry

        public Entity Add(string text, EventHandler eventHandler, Texture2D texture)
        {
            return Add(text, eventHandler, texture, FontType.Default, 0);
        }

        public Entity Add(string text, EventHandler eventHandler, Texture2D texture, FontType font)
        {
            return Add(text, eventHandler, texture, font, 0);
        }

        public Entity Add(string text, EventHandler eventHandler, Texture2D texture, FontType font, int fadeTime)
        {
            // Entries are stacked 50 units apart below startPosition, one step for each entry
            // already added, so the third entry (count 2) sits at startPosition.Y + 100.
            Entity entity = EntityFactory.CreateUIButton(
                "ui_button", // name
                texture,  //  The sprite
                Temp.Vector2(startPosition.X, startPosition.Y + entityManager.Count * 50f), // position
                Vector2.Zero,
                text, // text
                Buttons.A, // button required for A button to be pressable
                Keys.Enter, // key required for A button to be pressable
                eventHandler,
                false,
                Color.Black, 
                font,
                playerIndex);

            entity.SetTextProperties(properties);
            entity.Alpha = 0.5f;

            if (fadeTime > 0)
            {
                entity.FadeIn(fadeTime);
            }

            if (FlagsHelper.IsSet(properties, TextProperties.JustifiedCentre))
            {
                // With centred text the origin moves to the texture centre, e.g. a 200 by 60
                // texture gives origin (100, 30).
                entity.Origin = Temp.Vector2(texture.Width / 2f, texture.Height / 2f);
            }

            // Both collections are filled together. SetSelectionIndex indexes entityManager while
            // the selection logic indexes items, so they must stay in step.
            entityManager.Add(entity);
            items.Add(entity);

            return entity;
        }
        #endregion

        #region Initialising

        public void Initialise(int selectionIndex)
        {
           // A valid index is stored without touching any highlight; Update then highlights it on
           // its next call if it is Unhighlighted. Out-of-range values fall back to Initialise().
           if (selectionIndex >= 0 && selectionIndex < entityManager.Count)
            {
                selection = selectionIndex;
            }
            else
            {
                Initialise();
            }
        }

        public void Initialise()
        {
            // Starting from -1 and stepping forward lands on the first entry whose state is
            // Unhighlighted, e.g. index 0 when the first entry is enabled.
            selection = -1;
            OnChangeSelection(1);
        }

        public void Clear()
        {
            entityManager.Clear();
            items.Clear();
            selection = -1;
        }

        #endregion

        private void UnhighlightAll()
        {
            // Only Highlighted entries are reset, so Disabled ones keep their state.
            foreach (Entity entity in entityManager)
            {
                if (UiState.Highlighted == entity.UiState)
                {
                    entity.UiState = UiState.Unhighlighted;
                }
            }
        }

        public void SetSelectionIndex(int selectionIndex)
        {
            // Out-of-range indices are ignored, leaving the current selection as it was.
            if (selectionIndex >= 0 && selectionIndex < entityManager.Count)
            {
                UnhighlightAll();
                entityManager[selectionIndex].UiState = UiState.Highlighted;
                selection = selectionIndex;
            }
        }

        public int SelectionIndex()
        {
            return selection;
        }

        private void OnChangeSelection(int dir)
        {
            if (entityManager.Count > 0)
            {
                int unhighlight = selection;

                // Makes at most one step per entry, so a menu with no Unhighlighted entry stops
                // after a full pass instead of looping forever.
                for (int i = 0; i < entityManager.Count; i++)
                {
                    selection += dir;

                    if (selection < 0)
                    {
                        if (canWrap)
                        {
                            selection = entityManager.Count - 1;
                        }
                        else
                        {
                            // Without wrapping, the selection is clamped and the method returns
                            // without changing any highlight, e.g. pressing up on entry 0 keeps 0.
                            selection = 0;
                            return;
                        }
                    }
                    else if (selection == entityManager.Count)
                    {
                        if (canWrap)
                        {
                            // Wrapping with three entries: stepping down from index 2 gives 3,
                            // which becomes 0.
                            selection = 0;
                        }
                        else
                        {
                            selection = entityManager.Count - 1;
                            return;
                        }
                    }

                    // this menu item selectable ?
                    if (UiState.Unhighlighted == items[selection].UiState)
                    {
                        // Only the previously selected entry is cleared, and only if it is still
                        // Highlighted, so a Disabled entry is never turned back on.
                        if (-1 != unhighlight)
                        {
                            if (UiState.Highlighted == items[unhighlight].UiState)
                            {
                                items[unhighlight].UiState = UiState.Unhighlighted;
                            }
                        }

                        items[selection].UiState = UiState.Highlighted;

                        return;
                    }
                }
            }
        }

        #region Update/Draw

        public bool HandleInput(InputState input)
        {
            // An empty menu consumes no input.
            if (entityManager.Count == 0)
            {
                return false;
            }

            // Up and down are consumed here and never reach the entities.
            if (input.IsUp(playerIndex))
            {
                OnChangeSelection(-1);
                return true;
            }

            if (input.IsDown(playerIndex))
            {
                OnChangeSelection(1);
                return true;
            }

            return entityManager.HandleInput(input);
        }

        public void Update(GameTime gameTime)
        {
            entityManager.Update(gameTime);

            // Nothing is selected yet, or the entries were cleared.
            if (selection < 0 || selection >= items.Count)
            {
                return;
            }

            // in case selectable state has changed
            if (UiState.Unhighlighted == items[selection].UiState)
            {
                items[selection].UiState = UiState.Highlighted;
            }
            else if (UiState.Disabled == items[selection].UiState)
            {
                // If the selected entry became disabled since the last call, the selection moves
                // forward to the next Unhighlighted entry.
                OnChangeSelection(1);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            entityManager.Draw(spriteBatch);
        }
        #endregion
    }
}
