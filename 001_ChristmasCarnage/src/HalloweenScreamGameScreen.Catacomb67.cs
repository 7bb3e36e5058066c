/*
 * Builds one dead-end room of the catacombs adventure. Catacomb67 shows the scene and its choices,
 * and each examine handler prints the tool text before leading back to Catacomb67. Whether
 * found_lockpick is already recorded decides which examine handler is offered, so the lockpick,
 * with its success sound, is granted only on the first examination.
 */
using System;
using _Core;

namespace _Game 
{
	partial class HalloweenScreamGameScreen
	{
        
		public void Catacomb67(object sender, EventArgs args)
		{
			UpdateBackground(catacombsDeadEndTexture);
			AddText("You're at a dead end, although it appears someone was trying to extend the catacombs in this direction. There's a pile of old tools on the floor here.");
			AddChoice("Go west", Microsoft.Xna.Framework.Input.Buttons.X, Catacomb57);

			if( !actions.Contains(Action.found_lockpick) )
				AddChoice("Examine tools", Microsoft.Xna.Framework.Input.Buttons.B, Catacomb67ExamineToolsFoundLockPick, successSound);
			else
				AddChoice("Examine tools", Microsoft.Xna.Framework.Input.Buttons.B, Catacomb67ExamineTools);
		}

		public void Catacomb67ExamineToolsFoundLockPick(object sender, EventArgs args)
		{
			AddAction(Action.found_lockpick);
			AddText("The tools are mostly bent nails and screws. You spot a lockpick amongst the pile, which you keep.");
			// Continue rebuilds the room, and since the action is now recorded it offers the plain
			// examine variant.
			AddChoice("Continue", Microsoft.Xna.Framework.Input.Buttons.A, Catacomb67);
		}

		public void Catacomb67ExamineTools(object sender, EventArgs args)
		{
			AddText("The tools are mostly bent nails and screws.");
			AddChoice("Continue", Microsoft.Xna.Framework.Input.Buttons.A, Catacomb67);
		}
	}
}
