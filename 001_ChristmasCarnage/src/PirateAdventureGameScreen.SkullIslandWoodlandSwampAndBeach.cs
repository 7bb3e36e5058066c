/*
 * Implements the woodland, swamp and beach scenes of Skull Island as handlers of a choice-driven
 * text adventure. Each handler sets the background, adds narrative text and registers button
 * choices, and each choice's callback is another handler, so moving around the map means chaining
 * these calls. The digits in the handler names follow the moves: east and west change the first
 * digit, and north and south change the second. For example, going east from 12 leads to 22, and
 * going south from 12 leads to 13. Handlers also share state: the actions collection acts as
 * flags, and a scene can set battleEnemy, gameLocation or character.
 */
using System;
using System.Linq;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace _Game
{
	partial class PirateAdventureGameScreen : GameScreen
	{
		/// <summary>
		/// Sets character to SkullIslandVampireGirl before adding her reply. Continue then returns
		/// the player to SkullIsland41Woodland.
		/// </summary>
		public void SkullIsland41WoodlandSpeakToVampireKissDecline(object sender, EventArgs args)
		{
			this.UpdateBackground("forest1");
			character = PirateAdventureCharacter.SkullIslandVampireGirl;
			this.AddText("Suit yourself! But you may find yourself waiting at the door of that tower for a very long time ...");
			this.AddChoice("Continue", Buttons.A, this.SkullIsland41Woodland);
		}


		public void SkullIsland02Woodland(object sender, EventArgs args)
		{
			// Entering this square records the werewolves as the battle enemy, in the same way the
			// wreckage square records the zombies.
			this.battleEnemy = BattleEnemy.SkullIsland1Werewolves;
			this.UpdateBackground("forest1");
			this.AddText("You are in a wood, surrounded by the dead bodies of werewolves. There seems to be some kind of building to the north.");
			this.AddChoice("Go east", Buttons.B, this.SkullIsland12Woodland);
			this.AddChoice("Go north", Buttons.Y, this.SkullIsland01Monastery);
		}



		public void SkullIsland12Woodland(object sender, EventArgs args)
		{
			this.UpdateBackground("forest1");
			this.AddText("You are in a thick wood. Due to the absence of light it's very difficult to see here. There's a black tower to the east.");
			this.AddChoice("Go west", Buttons.X, this.SkullIsland02Woodland);
			this.AddChoice("Go east to tower", Buttons.B, this.SkullIsland22TowerEntrance);
			this.AddChoice("Go south to swamp", Buttons.A, this.SkullIsland13Swamp);
		}


		public void SkullIsland22TowerEntrance(object sender, EventArgs args)
		{
			this.UpdateBackground("tower_outside");
			this.AddText("You standing in front of a tall tower. It is dark and ominous, and there is a single black door as a point of entry.");
			this.AddChoice("Go west to wood", Buttons.X, this.SkullIsland12Woodland);
			this.AddChoice("Go east to wood", Buttons.B, this.SkullIsland32Woodland);
			// The door opens if either flag is present, the found key or an earlier entry. Both
			// branches show the same "Enter tower" label on Y, so the player sees the same choice
			// and only the callback differs.
			if (actions.Contains(PirateAdventureAction.FoundSkullIslandTowerKey) || actions.Contains(PirateAdventureAction.SkullIslandEnteredTower))
			{
				this.AddChoice("Enter tower", Buttons.Y, this.SkullIsland21TowerFirstFloor);
			}
			else
			{
				this.AddChoice("Enter tower", Buttons.Y, this.SkullIsland21TowerFirstFloorFail);
			}
		}


		/// <summary>
		/// This handler does not call UpdateBackground, so the tower background stays in place.
		/// Continue returns to the entrance, which checks the flags again.
		/// </summary>
		public void SkullIsland21TowerFirstFloorFail(object sender, EventArgs args)
		{
			this.AddText("You turn the handle but it's locked. You knock on the door ... no reply. You even try shouting out \"Pizza delivery!\" but still nobody comes to let you in ...");
			this.AddChoice("Continue", Buttons.A, this.SkullIsland22TowerEntrance);
		}


		public void SkullIsland32Woodland(object sender, EventArgs args)
		{
			this.UpdateBackground("forest1");
			this.AddText("You are in a woodland. Twisted trees give the place a creepy feel. The wood continues to the east and there's the shape of a tower to the west.");
			this.AddChoice("Go west to tower", Buttons.X, this.SkullIsland22TowerEntrance);
			this.AddChoice("Go east to wood", Buttons.B, this.SkullIsland42Woodland);
			this.AddChoice("Go south to swamp", Buttons.A, this.SkullIsland33Swamp);
		}


		public void SkullIsland42Woodland(object sender, EventArgs args)
		{
			this.UpdateBackground("forest1");
			this.AddText("You are in a dense wood. The trees are blocking out all the light making it very dark. You can dimly see the glow of a fire to the north of here.");
			this.AddChoice("Go west", Buttons.X, this.SkullIsland32Woodland);
			this.AddChoice("Go north", Buttons.Y, this.SkullIsland41Woodland);
		}


		public void SkullIsland03Swamp(object sender, EventArgs args)
		{
			this.UpdateBackground("swamp2");
			this.AddText("You're in an area of swampland, you can see it ending abruptly in a cliff edge to the south.");
			this.AddChoice("Go east", Buttons.B, this.SkullIsland13Swamp);
			this.AddChoice("Go south", Buttons.A, this.SkullIsland04SwampCliffEdge);
		}


		public void SkullIsland13Swamp(object sender, EventArgs args)
		{
			this.UpdateBackground("swamp2");
			this.AddText("You are in an area of swampland. It's very cold, wet and foggy. The swamp appears to begin petering out to the north.");
			this.AddChoice("Go west", Buttons.X, this.SkullIsland03Swamp);
			this.AddChoice("Go north to wood", Buttons.Y, this.SkullIsland12Woodland);
			this.AddChoice("Go south to beach", Buttons.A, this.SkullIsland14Beach);		}


		public void SkullIsland33Swamp(object sender, EventArgs args)
		{
			this.UpdateBackground("swamp2");
			this.AddText("You are in a swamp. There aren't many trees here, but the underfoot is very spongy and damp.");
			this.AddChoice("Go north", Buttons.Y, this.SkullIsland32Woodland);
			this.AddChoice("Go south to beach", Buttons.A, this.SkullIsland34Beach);		}


		public void SkullIsland43BeachWreckage(object sender, EventArgs args)
		{
			// Revisiting the square, including through Continue after a search, sets the zombie
			// enemy again.
			this.battleEnemy = BattleEnemy.SkullIsland2Zombies;
			this.UpdateBackground("beach_night_2");
			this.AddText("You are on the beach, surrounded by what looks like the wreckage of a large merchant vessel. The bodies of undead sailors lie around, hacked into pieces.");
			this.AddChoice("Search wreckage", Buttons.Y, this.SkullIsland04SwampCliffEdgeSearchWreckage);
			this.AddChoice("Go south", Buttons.A, this.SkullIsland44Beach);		}

		public void SkullIsland04SwampCliffEdgeSearchWreckage(object sender, EventArgs args)
		{
			// The SkullIslandSearchedWreckage flag is added before the gold is awarded, so only
			// the first search pays out. Every later search takes the else branch and adds no
			// gold. The amount comes from GetRandomGoldReward.
			if (!this.actions.Contains(PirateAdventureAction.SkullIslandSearchedWreckage))
			{
				this.AddAction(PirateAdventureAction.SkullIslandSearchedWreckage);
				this.UpdatePlayerStats(PlayerStatType.Gold, this.GetRandomGoldReward());
				this.AddText("You search the wreckage and are lucky enough to find some gold.");
			}
			else
			{
				this.AddText("You search the wreckage but can find nothing of value anywhere.");
			}
			this.AddChoice("Continue", Buttons.A, this.SkullIsland43BeachWreckage);
		}

		/// <summary>
		/// This cliff edge is a dead end: the only exit is north, back to swamp 03.
		/// </summary>
		public void SkullIsland04SwampCliffEdge(object sender, EventArgs args)
		{
			this.UpdateBackground("ocean_night");
			this.AddText("You are at a cliff edge, looking out at the vast ocean. Looking down you wonder to yourself how many brave men have met a cruel fate against the jagged rocks below ...");
			this.AddChoice("Go north", Buttons.Y, this.SkullIsland03Swamp);
		}


		public void SkullIsland14Beach(object sender, EventArgs args)
		{
			// Only this square and SkullIsland34Beach set gameLocation, and they are also the only
			// squares with a choice leading to SkullIslandStart.
			this.gameLocation = PirateAdventureLocation.Max;
			this.UpdateBackground("beach_night_1");
			this.AddText("You are on the beach. Unlike monster island this place is eerily silent. Not even the sound of birds can you hear as you make your way along the shore.");
			this.AddChoice("Go east towards ship", Buttons.B, this.SkullIslandStart);
			this.AddChoice("Go north into swamp", Buttons.Y, this.SkullIsland13Swamp);		}


		public void SkullIsland34Beach(object sender, EventArgs args)
		{
			this.gameLocation = PirateAdventureLocation.Max;
			this.UpdateBackground("beach_night_1");
			this.AddText("You are on the beach on skull island. You notice many dead fish washed up on the shore. What could have killed them?");
			this.AddChoice("Go west towards ship", Buttons.X, this.SkullIslandStart);
			this.AddChoice("Go east along beach", Buttons.B, this.SkullIsland44Beach);
			this.AddChoice("Go north to swamp", Buttons.Y, this.SkullIsland33Swamp);		}


		/// <summary>
		/// Beach 44 links west to beach 34 and north to the wreckage at 43, where the gold search
		/// takes place.
		/// </summary>
		public void SkullIsland44Beach(object sender, EventArgs args)
		{
			this.UpdateBackground("beach_night_1");
			this.AddText("You are on the beach. There appears to be a lot of ship wreckage washed up on the shore here. The main bulk of the wreckage seems to be concentrated to the north.");
			this.AddChoice("Go west along beach", Buttons.X, this.SkullIsland34Beach);
			this.AddChoice("Go north", Buttons.Y, this.SkullIsland43BeachWreckage);
		}
	}
}
