/*
 * Reads one player's left thumbstick on each input pass and turns it into a fixed-speed move
 * direction for the owner entity. It also chooses between the walk and idle animations and sets
 * the horizontal flip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace _Core
{
	public class MoveInputHandlerComponent : Component, iInputHandler
	{
		public override String name() { return ComponentCommonNames.moveInputHandler; }

		public MoveInputHandlerComponent(Entity _EntityOwner, PlayerIndex _playerIndex)
		:base(_EntityOwner)
		{
			playerIndex				= _playerIndex;
		}
		
		public bool HandleInput(InputState input)
		{
			if(false == EntityOwner.isAlive()) {
				// Flags itself for removal when the owner is dead, but the rest of this pass still
				// runs.
				State.deleteMe(true);
			}

			Vector2 moveDirection	= Vector2.Zero;
			string setAnim 			= "idle";
			{
				GamePadState padState 	= input.CurrentGamePadStates[(int)playerIndex];			
				Vector2 thumbstick 		= Vector2.Zero;
				thumbstick.X			= padState.ThumbSticks.Left.X;
				// Stick Y is negated because screen Y grows downward, so pushing the stick up
				// moves the owner up the screen.
				thumbstick.Y			= -padState.ThumbSticks.Left.Y;
				if(thumbstick != Vector2.Zero) {
					// Only the stick's angle matters. Any nonzero deflection, however small,
					// becomes a vector of length 100, so (0.1,0) and (1,0) both give (100,0).
					moveDirection 			= SpatialHelper.AngleToVector((float)Math.Atan2(thumbstick.Y, thumbstick.X));
					moveDirection.Normalize();
	                moveDirection           *= 100.0f;
					setAnim					= "walk";
				}
			}

			EntityOwner.SetDirection(moveDirection);
			if(moveDirection != Vector2.Zero) {
				setAnim					= "walk";
				Vector2 dist 			= (EntityOwner.PreviousPosition - EntityOwner.Position);
				// The flip comes from the last movement: when the previous X is greater (the owner
				// moved left), the sprite is flipped horizontally.
				EntityOwner.SpriteEffects= dist.X > 0.0f ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
			}
			EntityOwner.SetAnimation(setAnim);
		
			// This always returns true.
			return true;
		}		

		readonly PlayerIndex playerIndex;
	}
}
