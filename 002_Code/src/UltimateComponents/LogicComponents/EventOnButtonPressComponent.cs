/*
 * Makes the owner entity act as a button. On each update it tints the owner according to its UI
 * highlight state. While the owner is highlighted, a new press of the chosen gamepad button by the
 * chosen player raises the configured event on the owner.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace _Core
{
	public class EventOnButtonPressComponent : Component, IUpdateable, iInputHandler
	{
		public override String name() { return ComponentCommonNames.UIbutton; }
		
		/// <summary>
		/// Without an explicit player index, it uses the player who is active in the input state at
		/// construction time.
		/// </summary>
		public EventOnButtonPressComponent(Entity _EntityOwner, Buttons _button, Event _eventName) 
			:this(_EntityOwner, _button, _eventName, GameBase.ptr.InputState.ActivePlayerIndex())
		{			
		}
		
		public EventOnButtonPressComponent(Entity _EntityOwner, Buttons _button, Event _eventName, PlayerIndex _playerIndex) 
			:base(_EntityOwner)
		{			
			button					= _button;
			eventName				= _eventName;
			// The owner starts unhighlighted, so presses are ignored until other code highlights
			// it.
			EntityOwner.UiState 	= UiState.Unhighlighted;
			playerIndex				= _playerIndex;
		}
		
		public void Update(GameTime gameTime)
		{
			EntityOwner.Color 		= UIHelper.UiStateToColor(EntityOwner.UiState);
		}
		
		public bool HandleInput(InputState input)		
		{
			if(	UiState.Highlighted == EntityOwner.UiState && input.IsNewButtonPress(button, playerIndex))
			{
				EntityOwner.OnEvent(eventName);
				// Returns true only when the event was raised.
				return true;
			}
			return false;
		}
		
		readonly Buttons button;
		readonly Event eventName;
		readonly PlayerIndex playerIndex;
	}
}
