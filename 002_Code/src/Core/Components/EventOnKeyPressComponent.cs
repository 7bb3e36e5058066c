/*
 * Fires an event on the owning entity when a chosen key is pressed while the owner is highlighted.
 * Update recolours the owner from its UI state every frame, so a highlight change shows on the
 * next Update.
 */
using Microsoft.Xna.Framework.Input;

namespace _Core
{
  public class EventOnKeyPressComponent : Component, IUpdateable, iInputHandler
  {
    readonly Keys key;

    readonly Event eventName;

    public override string name() {return ComponentCommonNames.UIkey; }

    public EventOnKeyPressComponent(Entity _EntityOwner, Keys _key, Event _eventName) :
      base (_EntityOwner)
    {
      key = _key;
      eventName = _eventName;
      // Starts unhighlighted, and nothing in this class sets Highlighted, so the key does nothing
      // until the owner's state is changed by other code.
      EntityOwner.UiState = UiState.Unhighlighted;
    }

    public void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
      EntityOwner.Color = UIHelper.UiStateToColor(EntityOwner.UiState);
    }

    public bool HandleInput(InputState input)
    {
      // The event fires only when both tests hold, and true is returned only in that case.
      if (UiState.Highlighted == EntityOwner.UiState &&  input.IsNewKeyPress(key))
      {
        EntityOwner.OnEvent(eventName);
        return true; 
      }
      return false;
    }
  }
}
