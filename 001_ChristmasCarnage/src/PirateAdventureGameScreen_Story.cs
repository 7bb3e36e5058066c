/*
 * Builds the rooms of two explorable areas, a cave grid and a derelict ship, as parameterless
 * event handlers on the game screen. Each handler optionally sets the background, adds descriptive
 * text, and registers choices that pair a label and gamepad button with the next handler to run,
 * so play moves from room to room through these links. Progress is kept in the shared actions
 * collection: handlers add or remove flags, and later visits branch on them to show opened
 * containers or hide used choices. A few handlers also write battleEnemy, gameLocation or
 * numTimesOpenedBox, and the chest and safe rewards add gold through UpdatePlayerStats.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
	partial class PirateAdventureGameScreen
	{
		/// <summary>
		/// Cave room with two exits. In these handler names, going north lowers the last digit and
		/// going south raises it, as the targets here show (42 leads to 41 and 43).
		/// </summary>
		public void PirateBay42(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay41);
			AddChoice("Go south", Buttons.A, PirateBay43);
		}

		/// <summary>
		/// Dead-end room with one exit. Going north, 52 leads back to 51.
		/// </summary>
		public void PirateBay52(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_2");
			AddText("You are in a dark and gloomy cave, at a dead end. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay51);
		}

		public void PirateBay62(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay61);
			AddChoice("Go south", Buttons.A, PirateBay63);
		}

		/// <summary>
		/// Same text and exits as the other corridor rooms. This one makes no UpdateBackground
		/// call, so the background left by the previous scene stays in place.
		/// </summary>
		public void PirateBay72(Object sender, EventArgs args)
		{
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay71);
			AddChoice("Go south", Buttons.A, PirateBay73);
		}

		public void PirateBay03(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay02);
			AddChoice("Go south", Buttons.A, PirateBay04);
		}

		public void PirateBay13(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay12);
			AddChoice("Go south", Buttons.A, PirateBay14);
		}

		public void PirateBay23(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay22);
			AddChoice("Go south", Buttons.A, PirateBay24);
		}

		/// <summary>
		/// Junction room with three exits. East raises the first digit of the name (43 to 53), and
		/// west lowers it again, as PirateBay53 shows.
		/// </summary>
		public void PirateBay43(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go east", Buttons.B, PirateBay53);
			AddChoice("Go north", Buttons.Y, PirateBay42);
			AddChoice("Go south", Buttons.A, PirateBay44);
		}

		public void PirateBay53(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay43);
			AddChoice("Go east", Buttons.B, PirateBay63);
		}

		public void PirateBay63(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay53);
			AddChoice("Go north", Buttons.Y, PirateBay62);
			AddChoice("Go south", Buttons.A, PirateBay64);
		}

		public void PirateBay73(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay72);
			AddChoice("Go south", Buttons.A, PirateBay74);
		}

		/// <summary>
		/// Chest room. Its text and choices depend on two flags: PirateBayOpenedChest, set by
		/// PirateBay04UnlockChestSuccess, and FoundPirateBayChestKey, set in PirateBay75.
		/// </summary>
		public void PirateBay04(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_2");
			// After the chest is opened, no Open chest choice is added, so the gold reward can
			// only be taken once.
			if (actions.Contains(PirateAdventureAction.PirateBayOpenedChest))
			{
				AddText("You are in a dark and gloomy cave, at a dead end. There's an open chest here.");
			}
			else
			{
				AddText("You are in a dark and gloomy cave, at a dead end. There's a locked chest here.");

				// The checks run in order, so the key wins over the lockpick. A player holding
				// both goes to the success handler. A player holding only the lockpick gets the
				// lockpick failure text, and a player holding neither gets the generic message.
				if (actions.Contains(PirateAdventureAction.FoundPirateBayChestKey))
					AddChoice("Open chest", Buttons.A, PirateBay04UnlockChestSuccess);
				else if (actions.Contains(PirateAdventureAction.FoundLockpick))
					AddChoice("Open chest", Buttons.A, PirateBay04UnlockChestFail1);
				else
					AddChoice("Open chest", Buttons.A, PirateBay04UnlockChestFail2);
			}
			// The way back north is added in both branches, so the player is never left without a
			// way out.
			AddChoice("Go north", Buttons.Y, PirateBay03);
		}

		/// <summary>
		/// Unlocks the chest. It records the opening, grants the bag flag, uses up the key and pays
		/// a random amount of gold.
		/// </summary>
		public void PirateBay04UnlockChestSuccess(Object sender, EventArgs args)
		{
			// The flag is set before Continue returns to PirateBay04, so that room is redrawn
			// showing the open chest and with no Open chest choice.
			AddAction(PirateAdventureAction.PirateBayOpenedChest);
			AddAction(PirateAdventureAction.FoundSnakeskinBag);
			// The key flag is cleared here. PirateBay75 also checks PirateBayOpenedChest, so the
			// key cannot be picked up a second time.
			RemoveAction(PirateAdventureAction.FoundPirateBayChestKey);
			UpdatePlayerStats(PlayerStatType.Gold, GetRandomGoldReward());

			AddText("Using the key you found earlier you unlock the chest to reveal some gold ... and a snakeskin bag ... ?");
			AddChoice("Continue", Buttons.A, PirateBay04);
		}

		/// <summary>
		/// Lockpick failure. No state changes, and Continue redraws the chest room with the same
		/// choices, so the player can try again once they have the key.
		/// </summary>
		public void PirateBay04UnlockChestFail1(Object sender, EventArgs args)
		{
			AddText("You use the lockpick to try and open the chest but it doesn't work. It seems that a treasure chest used by pirates is more difficult to break into.");
			AddChoice("Continue", Buttons.A, PirateBay04);
		}

		/// <summary>
		/// Shown when the player has neither key nor lockpick. Like the lockpick branch, it changes
		/// nothing and returns to the chest room.
		/// </summary>
		public void PirateBay04UnlockChestFail2(Object sender, EventArgs args)
		{
			AddText("Unfortunately you need to unlock the chest first.");
			AddChoice("Continue", Buttons.A, PirateBay04);
		}

		public void PirateBay14(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay13);
			AddChoice("Go south", Buttons.A, PirateBay15);
		}

		public void PirateBay24(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go east", Buttons.B, PirateBay34);
			AddChoice("Go north", Buttons.Y, PirateBay23);
		}

		public void PirateBay34(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay24);
			AddChoice("Go east", Buttons.B, PirateBay44);
		}

		public void PirateBay44(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay34);
			AddChoice("Go north", Buttons.Y, PirateBay43);
		}

		public void PirateBay64(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay63);
			AddChoice("Go south", Buttons.A, PirateBay65);
		}

		/// <summary>
		/// Corridor room that also records which enemy applies here.
		/// </summary>
		public void PirateBay74(Object sender, EventArgs args)
		{
			// Assigned on every visit, before the scene is built. No handler here resets it when
			// the player leaves, so it keeps this value until another handler writes the field.
			battleEnemy = BattleEnemy.PirateBayPirates4;

			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go north", Buttons.Y, PirateBay73);
			AddChoice("Go south", Buttons.A, PirateBay75);
		}

		public void PirateBay15(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go east", Buttons.B, PirateBay25);
			AddChoice("Go north", Buttons.Y, PirateBay14);
			AddChoice("Go south", Buttons.A, PirateBay16);
		}

		public void PirateBay25(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay15);
			AddChoice("Go east", Buttons.B, PirateBay35);
		}

		public void PirateBay35(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay25);
			AddChoice("Go east", Buttons.B, PirateBay45);
		}

		public void PirateBay45(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay35);
			AddChoice("Go east", Buttons.B, PirateBay55);
		}

		public void PirateBay55(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay45);
			AddChoice("Go east", Buttons.B, PirateBay65);
		}

		/// <summary>
		/// Room beside the cave entrance. The south choice leaves the grid through PirateBayStart.
		/// </summary>
		public void PirateBay65(Object sender, EventArgs args)
		{
			// gameLocation is assigned on every visit to this room. No other cave room here writes
			// it.
			gameLocation = PirateAdventureLocation.Max;
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave entrance is to the south.");
			AddChoice("Go west", Buttons.X, PirateBay55);
			AddChoice("Go north", Buttons.Y, PirateBay64);
			AddChoice("Go south to cave entrance", Buttons.A, PirateBayStart);
		}

		/// <summary>
		/// Dead end where the chest key can be found.
		/// </summary>
		public void PirateBay75(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_2");
			// The key is handed out only if the chest is still closed and the key is not already
			// held. Once it is taken, or once the chest is opened and the key removed, later
			// visits show the plain text instead.
			if (!actions.Contains(PirateAdventureAction.PirateBayOpenedChest) && !actions.Contains(PirateAdventureAction.FoundPirateBayChestKey))
			{
				AddText("You are in a dark and gloomy cave, at a dead end. There's a rusty key on the ground here, which you take.");
				// The flag is added after the text, but within the same call, so the chest room
				// sees it on the player's next visit.
				AddAction(PirateAdventureAction.FoundPirateBayChestKey);
			}
			else
			{
				AddText("You are in a dark and gloomy cave, at a dead end. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			}
			AddChoice("Go north", Buttons.Y, PirateBay74);
		}

		public void PirateBay16(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go east", Buttons.B, PirateBay26);
			AddChoice("Go north", Buttons.Y, PirateBay15);
		}

		/// <summary>
		/// Room with a box. Opening it leads to a loop that only ever changes text.
		/// </summary>
		public void PirateBay26(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. There's a box on the floor here.");
			AddChoice("Go west", Buttons.X, PirateBay16);
			AddChoice("Go east", Buttons.B, PirateBay36);
			AddChoice("Open box", Buttons.A, PirateBay26OpenBox);
		}

		/// <summary>
		/// Each opening shows "another box" and offers the same two choices again. This gives an
		/// endless loop that the player leaves with Leave box.
		/// </summary>
		public void PirateBay26OpenBox(Object sender, EventArgs args)
		{
			// The count is tested before it is incremented, so openings 1–6 (count 0–5) show the
			// plain line. Openings 7–11 (count 6–10) show the second line, and opening 12 onward
			// (count 11+) shows the third.
			if (numTimesOpenedBox > 10)
			{
				AddText("You open the box to find ... another box. Obviously this is brilliant fun, but I fear you are wasting your time.");
			}
			else if (numTimesOpenedBox > 5)
			{
				AddText("You open the box to find ... another box. Are you starting to get the message?");
			}
			else
			{
				AddText("You open the box to find ... another box.");
			}
			// The counter persists across visits to PirateBay26 because nothing here resets it.
			// Leaving and coming back therefore keeps the escalation.
			numTimesOpenedBox++;
			AddChoice("Leave box", Buttons.Y, PirateBay26);
			// This choice targets the handler itself, which is what keeps the loop going.
			AddChoice("Open box", Buttons.A, PirateBay26OpenBox);
		}

		public void PirateBay36(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay26);
			AddChoice("Go east", Buttons.B, PirateBay46);
		}

		public void PirateBay46(Object sender, EventArgs args)
		{
			UpdateBackground("cave_inside_1");
			AddText("You are in a dark and gloomy cave. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay36);
			AddChoice("Go east", Buttons.B, PirateBay56);
		}

		public void PirateBay56(Object sender, EventArgs args)
		{
			// Another enemy assignment, made on entering this dead end. It overwrites any value
			// set by earlier rooms.
			battleEnemy = BattleEnemy.PirateBayPirates2;
			UpdateBackground("cave_inside_2");
			AddText("You are in a dark and gloomy cave, at a dead end. The atmosphere is damp and the smell of sea salt hangs in the air. The cave leads off in a number of directions.");
			AddChoice("Go west", Buttons.X, PirateBay46);
		}

		/// <summary>
		/// Entry point to the ship. It sets the current location, the ocean map location and the
		/// map before building the scene, so the ship map is in effect from the first room.
		/// </summary>
		public void GhostShipStart(Object sender, EventArgs args)
		{
			UpdateBackground("ghost_ship_1");
			gameLocation = PirateAdventureLocation.GhostShip;
			oceanMapLocation = PirateAdventureLocation.GhostShip;
			map = PirateAdventureMap.GhostShip;
			AddText("You are on the main deck of the derelict ship. Your own ship is shackled alongside with ropes.");
			AddChoice("Go west to quarter deck", Buttons.X, GhostShip24);
			AddChoice("Go east along main deck", Buttons.B, GhostShip44);
			// OceanMap is the only exit from the ship shown here. It leaves from this room through
			// the A button.
			AddChoice("Return to your ship", Buttons.A, OceanMap);
		}

		/// <summary>
		/// Northwest room of the ship grid. The names follow the same digit scheme as the cave:
		/// east raises the first digit, south raises the last.
		/// </summary>
		public void GhostShip00(Object sender, EventArgs args)
		{
			AddText("You're in the ship's magazine. All the cannonball racks are empty, as are the gunpowder barrels. It seems this ship won't be doing anymore fighting ...");
			AddChoice("Go east to galley", Buttons.B, GhostShip10);
			AddChoice("Go south to armory", Buttons.A, GhostShip01);
		}

		public void GhostShip10(Object sender, EventArgs args)
		{
			AddText("You are in the galley. By the looks of things the crew of this ship were not fans of high cuisine.");
			AddChoice("Go west to ship's magazine", Buttons.X, GhostShip00);
			AddChoice("Go east to dining room", Buttons.B, GhostShip20);
		}

		public void GhostShip20(Object sender, EventArgs args)
		{
			AddText("You are in the ship's dining room. It's so messy you can only imagine pigs dined here.");
			AddChoice("Go west to galley", Buttons.X, GhostShip10);
			AddChoice("Go east to cargo hold", Buttons.B, GhostShip30);
		}

		/// <summary>
		/// Cargo hold that links the upper deck to the lower rooms.
		/// </summary>
		public void GhostShip30(Object sender, EventArgs args)
		{
			AddText("You are in the ship's cargo hold. The room is empty. If there was cargo here, it has long since been removed. Probably by someone as immoral as yourself.");
			AddChoice("Go west to dining room", Buttons.X, GhostShip20);
			AddChoice("Go east to cargo hold", Buttons.B, GhostShip40);
			// The stairs lead down to GhostShip31, which leads back up with Buttons.Y. This pair
			// joins the two levels of the ship grid.
			AddChoice("Go down steps to secret ship level", Buttons.A, GhostShip31);
		}

		public void GhostShip40(Object sender, EventArgs args)
		{
			AddText("You are in the cargo hold. There's nothing here. I wonder what happened to all the cargo?");
			AddChoice("Go west to cargo hold", Buttons.X, GhostShip30);
			AddChoice("Go east to Infirmary", Buttons.B, GhostShip50);
		}

		/// <summary>
		/// Infirmary, with one flavour choice that returns straight to this room.
		/// </summary>
		public void GhostShip50(Object sender, EventArgs args)
		{
			AddText("You are in the ships infirmary. There is a single wooden bunk and various gruesome medical instruments in a box nearby, all caked in dried blood. Nice.");
			AddChoice("Go west to cargo hold", Buttons.X, GhostShip40);
			AddChoice("Go south to Brig", Buttons.A, GhostShip51);
			AddChoice("Examine instruments", Buttons.Y, GhostShip50ExamineInstruments);
		}

		/// <summary>
		/// Flavour text only. It changes no state, and Continue redraws the infirmary.
		/// </summary>
		public void GhostShip50ExamineInstruments(Object sender, EventArgs args)
		{
			AddText("The instruments all have one thing in common; they are all sharp and vicous looking. You only use one instrument on your ships to handle wounds ... a flagon of rum!");
			AddChoice("Continue", Buttons.A, GhostShip50);
		}

		public void GhostShip01(Object sender, EventArgs args)
		{
			AddText("You are in the armory. All the ammunition boxes are empty and there are racks where the melee weapons used to be.");
			AddChoice("Go north to ship's magazine", Buttons.Y, GhostShip00);
			AddChoice("Go south to armory", Buttons.A, GhostShip02);
		}

		/// <summary>
		/// Secret chest room. Opening the chest is recorded through the treasure-map flag itself,
		/// so the chest counts as open once that flag is held.
		/// </summary>
		public void GhostShip11(Object sender, EventArgs args)
		{
			// With the flag present, the Open chest choice is left out, so the gold from
			// GhostShip11OpenTreasureChest is granted only once.
			if (actions.Contains(PirateAdventureAction.FoundTreasureMapCastawayIsland))
			{
				AddText("You are in a secret room in the ship. There's an open chest here.");
			}
			else
			{
				AddText("You are in a secret room in the ship. There's a treasure chest here.");
				AddChoice("Open chest", Buttons.A, GhostShip11OpenTreasureChest);
			}
			AddChoice("Go east", Buttons.B, GhostShip21);
		}

		/// <summary>
		/// Adds the map flag and a random gold reward, then returns to GhostShip11, which now shows
		/// the open chest.
		/// </summary>
		public void GhostShip11OpenTreasureChest(Object sender, EventArgs args)
		{
			AddAction(PirateAdventureAction.FoundTreasureMapCastawayIsland);
			UpdatePlayerStats(PlayerStatType.Gold, GetRandomGoldReward());
			AddText("You open the chest to reveal a sum of gold. There's also a note here with a set of directions which you add to your inventory. I wonder what they might lead to?");
			AddChoice("Continue", Buttons.A, GhostShip11);
		}

		public void GhostShip21(Object sender, EventArgs args)
		{
			AddText("You are in a secret room in the ship.");
			AddChoice("Go west", Buttons.X, GhostShip11);
			AddChoice("Go east", Buttons.B, GhostShip31);
		}

		/// <summary>
		/// Junction on the lower level. Entering it sets the enemy for the ship.
		/// </summary>
		public void GhostShip31(Object sender, EventArgs args)
		{
			// This is set on every entry, before the text and choices, in the same way as the cave
			// rooms that assign battleEnemy.
			battleEnemy = BattleEnemy.GhostShip3;

			AddText("You are in a secret room in the ship.");
			AddChoice("Go west", Buttons.X, GhostShip21);
			AddChoice("Go east", Buttons.B, GhostShip41);
			AddChoice("Go up steps to cargo hold", Buttons.Y, GhostShip30);
		}

		/// <summary>
		/// Safe room. The safe counts as open once the mirror piece flag is held, and only then is
		/// the Unlock safe choice dropped.
		/// </summary>
		public void GhostShip41(Object sender, EventArgs args)
		{
			if (actions.Contains(PirateAdventureAction.FoundMirrorPieceGhostShip))
			{
				AddText("You are in a secret room in the ship. There's an open combination safe here.");
			}
			else
			{
				AddText("You are in a secret room in the ship. There's a combination safe here.");
				// Starts the dial sequence at GhostShip41UnlockSafe1.
				AddChoice("Unlock safe", Buttons.A, GhostShip41UnlockSafe1);
			}
			AddChoice("Go west", Buttons.X, GhostShip31);
		}

		/// <summary>
		/// Any wrong dial choice lands here. Continue returns to GhostShip41, so the next attempt
		/// starts again from the first dial step and progress is not kept.
		/// </summary>
		public void GhostShip41UnlockSafeFail(Object sender, EventArgs args)
		{
			AddText("Unfortunately the last number you tried seemed to fail, and the safe has reset itself. Damn and blast!");
			AddChoice("Continue", Buttons.A, GhostShip41);
		}

		/// <summary>
		/// First dial step. Only "Turn to 1" moves on. The full correct path through the steps is
		/// 1, 0, 1, 3, and each step has exactly one forward choice.
		/// </summary>
		public void GhostShip41UnlockSafe1(Object sender, EventArgs args)
		{
			AddText("The safe has a combination dial on it. You will need to unlock the safe by turning the dial to the correct numbers in the correct sequence.");
			AddChoice("Turn to 1", Buttons.X, GhostShip41UnlockSafe2);
			AddChoice("Turn to 3", Buttons.B, GhostShip41UnlockSafeFail);
			AddChoice("Turn to 4", Buttons.A, GhostShip41UnlockSafeFail);
		}

		/// <summary>
		/// Second step. Only "Turn to 0", on Buttons.B, advances. The other two choices fail.
		/// </summary>
		public void GhostShip41UnlockSafe2(Object sender, EventArgs args)
		{
			AddText("You hear a satisfying click as the turn the dial. Which number will you try next?");
			AddChoice("Turn to 2", Buttons.X, GhostShip41UnlockSafeFail);
			AddChoice("Turn to 0", Buttons.B, GhostShip41UnlockSafe3);
			AddChoice("Turn to 1", Buttons.A, GhostShip41UnlockSafeFail);
		}

		/// <summary>
		/// Third step. Only "Turn to 1", on Buttons.X, advances.
		/// </summary>
		public void GhostShip41UnlockSafe3(Object sender, EventArgs args)
		{
			AddText("You hear a satisfying click as the turn the dial. Which number will you try next?");
			AddChoice("Turn to 1", Buttons.X, GhostShip41UnlockSafe4);
			AddChoice("Turn to 4", Buttons.B, GhostShip41UnlockSafeFail);
			AddChoice("Turn to 3", Buttons.A, GhostShip41UnlockSafeFail);
		}

		/// <summary>
		/// Fourth step. Only "Turn to 3", on Buttons.A, reaches the reward. The correct button
		/// changes from step to step, so a player cannot just repeat one button.
		/// </summary>
		public void GhostShip41UnlockSafe4(Object sender, EventArgs args)
		{
			AddText("You hear a satisfying click as the turn the dial. Which number will you try next?");
			AddChoice("Turn to 2", Buttons.X, GhostShip41UnlockSafeFail);
			AddChoice("Turn to 0", Buttons.B, GhostShip41UnlockSafeFail);
			AddChoice("Turn to 3", Buttons.A, GhostShip41UnlockSafe5);
		}

		/// <summary>
		/// Reward for the full sequence. It records the mirror piece, which also marks the safe as
		/// open, then adds gold and plays a sound.
		/// </summary>
		public void GhostShip41UnlockSafe5(Object sender, EventArgs args)
		{
			// Once this flag is set, GhostShip41 stops offering Unlock safe, so the reward cannot
			// be claimed twice.
			AddAction(PirateAdventureAction.FoundMirrorPieceGhostShip);
			AddText("The safe door creaks open to reveal a piece of the magical mirror and a sum of gold!");
			UpdatePlayerStats(PlayerStatType.Gold, GetRandomGoldReward());

			// The sound goes through the shared GameBase.ptr instance's AudioManager, not through
			// a member of this screen.
			_Core.GameBase.ptr.AudioManager.PlaySound("piano_chord_c_major_2");
			AddChoice("Continue", Buttons.A, GhostShip41);
		}

		/// <summary>
		/// Brig, linking the infirmary to the south side of the ship grid.
		/// </summary>
		public void GhostShip51(Object sender, EventArgs args)
		{
			AddText("You are in the brig. There are 3 cells here, all empty.");
			AddChoice("Go north to infirmary", Buttons.Y, GhostShip50);
			AddChoice("Go south to cargo hold", Buttons.A, GhostShip52);
		}

		public void GhostShip02(Object sender, EventArgs args)
		{
			AddText("You are in the ships armory. The weapon racks are all empty.");
			AddChoice("Go east to crew quarters", Buttons.B, GhostShip12);
			AddChoice("Go north to armory", Buttons.Y, GhostShip01);
		}

		/// <summary>
		/// Crew quarters, with one flavour choice that returns here.
		/// </summary>
		public void GhostShip12(Object sender, EventArgs args)
		{
			AddText("You are in the crew quarters. There are a number of overturned tables and chairs here,  and there are playing cards scattered on the floor.");
			AddChoice("Go west to armory", Buttons.X, GhostShip02);
			AddChoice("Go east crew quarters", Buttons.B, GhostShip22);
			AddChoice("Examine cards", Buttons.A, GhostShip12ExamineCards);
		}

		/// <summary>
		/// Flavour text only. No state changes, and Continue goes back to GhostShip12 on Buttons.B,
		/// not on Buttons.A as in the other Continue choices.
		/// </summary>
		public void GhostShip12ExamineCards(Object sender, EventArgs args)
		{
			AddText("Hopefully these are not makeshift tarot cards, as the first card you pick up is the Joker!");
			AddChoice("Continue", Buttons.B, GhostShip12);
		}

	}
}
