/*
 * Groups entities into a radio-button set. Each added entity's OnSelected event clears the whole
 * group to Unhighlighted, then marks the sender's owner Selected.
 */
namespace _Core
{
    using System;
    using System.Collections.Generic;

    public class UIRadioButtons
    {
    #region Private data
        private List<Entity> entities = new List<Entity>();
    #endregion

    #region Constructor

        public UIRadioButtons()
        {
        }

    #endregion

        public void Add(Entity entity)
        {
            entities.Add(entity);

            entity.AddEvent(Event.OnSelected, OnSelectedRadioButton);
        }

        /// <summary>
        /// Marks one entry Selected without clearing the others. An index outside the list throws.
        /// </summary>
        public void Select(int i)
        {
            entities[i].UiState = UiState.Selected;
        }

        public void OnSelectedRadioButton(Object sender, EventArgs args)
        {
            // Every entry is cleared first, so only the sender's owner ends up Selected.
            foreach (Entity entity in entities)
            {
                entity.UiState = UiState.Unhighlighted;
            }

            (sender as EventHandlerComponent).EntityOwner.UiState = UiState.Selected;
        }

        public void UnselectAll()
        {
            foreach (Entity entity in entities)
            {
                entity.UiState = UiState.Unhighlighted;
            }
        }
    }
}
