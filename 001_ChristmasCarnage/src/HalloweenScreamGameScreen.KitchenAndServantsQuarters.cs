using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using _Core;
using Microsoft.Xna.Framework.Media;


#if NETFX_CORE
using Windows.Storage;
#endif

namespace _Game
{
	partial class HalloweenScreamGameScreen:GameScreen
	{
		#region Screens

		public void DiningRoomExamineVase(Object sender, EventArgs args)
		{
			AddText("The vase looks Chinese in origin and seems as though it might be very valuable. It's sealed by a lid.");
			AddChoice("Open vase", Buttons.Y, new EventHandler(DiningRoomOpenVase));
			AddChoice("Break vase", Buttons.X, new EventHandler(DiningRoomBreakVase),"glass_break_2");
			AddChoice("Shake vase", Buttons.B, new EventHandler(DiningRoomShakeVase));
			AddChoice("Continue", Buttons.A, new EventHandler(DiningRoom));
		}

		public void DiningRoomShakeVase(Object sender, EventArgs args)
		{
			AddText("You pick up the heavy vase and hear rattling inside when you shake it.");
			AddChoice("Continue", Buttons.A, new EventHandler(DiningRoomExamineVase));
		}

		public void DiningRoomOpenVase(Object sender, EventArgs args)
		{
			AddText("Try as you might you can't open the vase, the lid seems to be glued firmly in place.");
			AddChoice("Continue", Buttons.A, new EventHandler(DiningRoomExamineVase));
		}

		public void DiningRoomBreakVase(Object sender, EventArgs args)
		{
			AddText("Which a certain degree of guilt you smash the vase on the table. A key falls out. There's a note attached to the key that reads; \"First floor\"");
			AddAction(Action.found_first_floor_key);
			AddChoice("Continue", Buttons.A, new EventHandler(DiningRoom));
		}

		public void Kitchen(Object sender, EventArgs args)
		{
			mapName = "map_floor_ground_floor";
			UpdateBackground("sitting_room");

			if (!actions.Contains(Action.found_wine_cellar))
			{
				AddText("You are in an grimy and unclean kitchen. You see a pantry off to the side and steps leading down to the servants quarters. There's a rug here that seems somewhat out of place.");
				AddChoice("Examine pantry", Buttons.Y, new EventHandler(Pantry));
				AddChoice("Examine rug", Buttons.B, new EventHandler(KitchenRug));
			}
			else
			{
				AddText("You are in an grimy and unclean kitchen. You see a pantry off to the side and steps leading down to the servants quarters. There's a hatch in the floor leading down to a wine cellar.");
				AddChoice("Examine pantry", Buttons.Y, new EventHandler(Pantry));
				AddChoice("Go through hatch", Buttons.B, new EventHandler(WineCellar),"footsteps-4");
			}

			AddChoice("Go down to servants quarters", Buttons.A, new EventHandler(ServantsQuarters));
			AddChoice("Go west to dining room", Buttons.X, new EventHandler(DiningRoom));

		}

		public void WineCellar(Object sender, EventArgs args)
		{
			UpdateBackground("wine_cellar");

			AddText("You are in a wine cellar. Peering around in the darkness you see hundreds of wine bottles. There are also some beer barrels stacked in a corner.");
			AddChoice("Examine barrels", Buttons.X, new EventHandler(ExamineBeerBarrels));
			if (!actions.Contains(Action.found_wine_bottle) && !actions.Contains(Action.found_third_pentangle))
			{
				AddChoice("Examine bottles", Buttons.B, new EventHandler(ExamineWineBottles));
			}
			AddChoice("Back up to kitchen", Buttons.Y, new EventHandler(Kitchen),"footsteps-4");
		}

		public void ServantsQuarters(Object sender, EventArgs args)
		{
			mapName = "map_floor_servant";
			AddText("You are in the servants quarters. Looking around, it's obvious most of the money was spent elsewhere in the house. A number of rooms lead off from here.");
			AddChoice("Go west to first bedroom", Buttons.X, new EventHandler(ServantsQuartersBedroom1));
			AddChoice("Go east to second bedroom", Buttons.B, new EventHandler(ServantsQuartersBedroom2));
			AddChoice("Go south to store room", Buttons.A, new EventHandler(StoreRoom));
			AddChoice("Go up to kitchen", Buttons.Y, new EventHandler(Kitchen));
		}

		public void ServantsQuartersBedroom1(Object sender, EventArgs args)
		{
			AddText("You are in a very small bedroom. An old bed and wooden table are the only things here.");
			AddChoice("Examine table", Buttons.X, new EventHandler(ServantsQuartersBedroom1ExamineTable));
			AddChoice("Examine bed", Buttons.Y, new EventHandler(ServantsQuartersBedroom1ExamineBed));
			AddChoice("Look under bed", Buttons.A, new EventHandler(ServantsQuartersBedroom1LookUnderBed));
			AddChoice("Go east to servants quarters", Buttons.B, new EventHandler(ServantsQuarters));
		}

		public void ServantsQuartersBedroom1ExamineTable(Object sender, EventArgs args)
		{
			AddText("It's a small table of little interest. There's a magazine on the table; \"Oppressed servants monthly\"");
			AddChoice("Continue", Buttons.A, new EventHandler(ServantsQuartersBedroom1));
		}

		public void ServantsQuartersBedroom1ExamineBed(Object sender, EventArgs args)
		{
			AddText("You don't find anything in the bed. It's quite a hard bed with a woolen blanket that doesn't look as though it's been used in quite a while.");
			AddChoice("Continue", Buttons.A, new EventHandler(ServantsQuartersBedroom1));
		}

		public void ServantsQuartersBedroom1LookUnderBed(Object sender, EventArgs args)
		{
			AddText("There's nothing under the bed except lots of worn out springs protruding from the mattress. Either this bed is old or someone had lots of fun in this room.");
			AddChoice("Continue", Buttons.A, new EventHandler(ServantsQuartersBedroom1));
		}

		public void ServantsQuartersBedroom2(Object sender, EventArgs args)
		{
			AddText("The servant's bedroom is small and dark. There isn't even a bed in here, just an old shawl discarded on the floor. You notice a dresser in the corner and a cardboard box next to it.");
			AddChoice("Examine dresser", Buttons.B, new EventHandler(ServantsQuartersBedroom2ExamineDresser));
			AddChoice("Examine shawl", Buttons.A, new EventHandler(ServantsQuartersBedroom2ExamineShawl));
			AddChoice("Examine box", Buttons.Y, new EventHandler(ServantsQuartersBedroom2ExamineBox));
			AddChoice("Go west to servants quarters", Buttons.X, new EventHandler(ServantsQuarters));
		}

		public void ServantsQuartersBedroom2ExamineBox(Object sender, EventArgs args)
		{
			string txt = "You open the box to find ... another box.";
			numTimesBoxOpened++;

			if (numTimesBoxOpened > 10)
			{
				txt += "\n\nIf you are this bored, please turn off your console and do something else.";

			}
			else if (numTimesBoxOpened > 6)
			{
				txt += "\n\nClue : You are wasting your time.";
			}
			else if (numTimesBoxOpened > 3)
			{
				txt += "\n\nAre you beginning to get the message yet?";
			}


			AddText(txt);
			AddChoice("Examine box", Buttons.X, new EventHandler(ServantsQuartersBedroom2ExamineBox));
			AddChoice("Leave box", Buttons.B, new EventHandler(ServantsQuartersBedroom2));
		}

		public void ServantsQuartersBedroom2ExamineShawl(Object sender, EventArgs args)
		{
			if (!actions.Contains(Action.found_silver_cross))
			{
				GameBase.ptr.AudioManager.PlaySound(successSound);
				AddText("The owner of this garment was clearly not \"on trend\". Underneath you find a large silver cross, which you take.");
				AddAction(Action.found_silver_cross);
			}
			else
			{
				AddText("The owner of this garment was clearly not \"on trend\".");
			}

			AddChoice("Continue", Buttons.A, new EventHandler(ServantsQuartersBedroom2));
		}

		public void ServantsQuartersBedroom2ExamineDresser(Object sender, EventArgs args)
		{
			if (!actions.Contains(Action.found_matches))
			{
				AddAction(Action.found_matches);
				AddText("You prise open the creaky dresser to find some matches, which you decide to keep. You also detect the faint aroma of garlic. Perhaps the owner enjoys cooking?");
			}
			else
			{
				AddText("You prise open the creaky dresser to find ... nothing. You do, however, detect the faint aroma of garlic. Perhaps the owner enjoys cooking?");
			}

			AddChoice("Continue", Buttons.A, new EventHandler(ServantsQuartersBedroom2));
		}

		public void StoreRoom(Object sender, EventArgs args)
		{
			AddText("You are in a small storage room. All manner of boxes, tools and papers decorate the room. All of them filthy.");
			AddChoice("Examine boxes", Buttons.X, new EventHandler(StoreRoomExamineBoxes));
			AddChoice("Examine papers", Buttons.B, new EventHandler(StoreRoomExaminePapers));
			AddChoice("Examine tools", Buttons.A, new EventHandler(StoreRoomExamineTools));
			AddChoice("Go north to servants quarters", Buttons.Y, new EventHandler(ServantsQuarters));
		}

		public void StoreRoomExamineBoxes(Object sender, EventArgs args)
		{
			string txt = "The boxes are all piled on top of each other, but with some effort you gradually search them all.";

			if (!actions.Contains(Action.found_candle))
			{
				AddAction(Action.found_candle);
				txt += " You find some candles. You put them in your bag, as they may be useful later.";
			}
			else
			{
				txt += " You don't find anything of interest.";
			}
			AddText(txt);
			AddChoice("Continue", Buttons.A, new EventHandler(StoreRoom));
		}

		public void StoreRoomExaminePapers(Object sender, EventArgs args)
		{
			AddText("The papers are strewn about the place. They are mostly purchase orders for food and beverages. You note that a great deal of wine was bought overall.");
			AddChoice("Continue", Buttons.A, new EventHandler(StoreRoom));
		}

		public void StoreRoomExamineTools(Object sender, EventArgs args)
		{
			AddText("The tools consist of cleaning equipment. Brooms and mops that look as though they are about to fall apart. How did they manage to clean a house this size with these?");
			AddChoice("Continue", Buttons.A, new EventHandler(StoreRoom));
		}

		public void ExamineBeerBarrels(Object sender, EventArgs args)
		{
			AddText("The barrels are large and full of what smells like a malty beer. The beer has long gone off and would taste awful. Besides, you're more of a lager man.");
			AddChoice("Continue", Buttons.A, new EventHandler(WineCellar));
		}


		public void ExamineWineBottles(Object sender, EventArgs args)
		{
			if (!actions.Contains(Action.found_wine_bottle) && !actions.Contains(Action.found_third_pentangle))
			{
				AddText("You examine the wine bottles. Some fine vintages here, but one bottle in particular takes your interest. You remove the cork and sniff the bottle. It smells very acidic ...");
				AddChoice("Drink bottle", Buttons.X, new EventHandler(DrinkWineBottle));
				AddChoice("Take bottle", Buttons.B, new EventHandler(TakeWineBottle));
			}
			else
			{
				AddText("You examine the wine bottles. Some decent vintages here, but unfortunately it's not the right time to be sampling fine wines.");
			}
			AddChoice("Continue", Buttons.A, new EventHandler(WineCellar));
		}

		public void DrinkWineBottle(Object sender, EventArgs args)
		{
			GameBase.ptr.RemoveScreen(this);
			string txt = "You take a swig of the bottle and suddenly feel your throat burning! The acid does its work and you fall to the floor ... dead.";
			GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(txt, "textures/graveyard", ScrollingTextScreenFadeTime));
		}

		public void TakeWineBottle(Object sender, EventArgs args)
		{
			AddText("You tentatively sniff the uncorked bottle. It smells strongly of acid! You put the bottle in your bag, who knows when you might need it?");
			AddAction(Action.found_wine_bottle);
			AddChoice("Continue", Buttons.A, new EventHandler(WineCellar));
		}

		public void KitchenRug(Object sender, EventArgs args)
		{
			AddText("It's a thick and heavy Persian rug. Judging by the dust around it it looks as though it's been moved recently.");
			AddChoice("Take rug", Buttons.Y, new EventHandler(TakeRug));
			AddChoice("Lift rug", Buttons.X, new EventHandler(LiftRug));
			AddChoice("Fly away on rug", Buttons.B, new EventHandler(FlyAwayOnRug));
			AddChoice("Continue", Buttons.A, new EventHandler(Kitchen));
		}

		public void TakeRug(Object sender, EventArgs args)
		{
			AddText("Unless you are planning on becoming a carpet salesman there's really no reason to take it.");
			AddChoice("Continue", Buttons.A, new EventHandler(KitchenRug));
		}

		public void FlyAwayOnRug(Object sender, EventArgs args)
		{
			AddText("You stand on the rug and mutter some incantations, hoping to infuse it with magic. Not surprisingly the rug refuses to move.");
			AddChoice("Continue", Buttons.A, new EventHandler(KitchenRug));
		}

		public void LiftRug(Object sender, EventArgs args)
		{
			AddText("With some effort you pull the rug back to reveal a hatch underneath. You open the hatch and look through to see what appears to be a wine cellar.");
			AddAction(Action.found_wine_cellar);
			AddChoice("Continue", Buttons.A, new EventHandler(Kitchen));
		}

		public void Pantry(Object sender, EventArgs args)
		{
			if (!actions.Contains(Action.found_meat) && !actions.Contains(Action.found_first_horn))
			{
				AddText("In the pantry you see an assortment of tins and containers. It looks quite sparse; the person who lives in this house is not a big eater. There is a large steak and some fish here");
				AddChoice("Eat meat", Buttons.X, new EventHandler(PantryEatMeat));
				AddChoice("Take meat", Buttons.Y, new EventHandler(PantryTakeMeat));
			}
			else
			{
				AddText("In the pantry you see an assortment of tins and containers. It looks quite sparse; the person who lives in this house is not a big eater. There is a smelly fish here.");
			}

			AddChoice("Examine fish", Buttons.B, new EventHandler(PantryExamineFish));
			AddChoice("Continue", Buttons.A, new EventHandler(Kitchen));
		}

		public void PantryExamineFish(Object sender, EventArgs args)
		{
			AddText("You examine the fish hoping that it might be some kind of clue, but it's only a red herring.");
			AddChoice("Continue", Buttons.A, new EventHandler(Pantry));
		}

		public void PantryEatMeat(Object sender, EventArgs args)
		{
			AddText("The meat looks a little past its sell-by-date. It might be not fit to eat (for a human, that is). Do you want to eat it anyway?");
			AddChoice("Eat meat", Buttons.X, new EventHandler(EatMeatDie));
			AddChoice("Don't eat meat", Buttons.B, new EventHandler(Pantry));
		}

		public void EatMeatDie(Object sender, EventArgs args)
		{
			GameBase.ptr.RemoveScreen(this);
			string txt = "You chew on the meat for a while. It tastes awful, and before long you are vomiting uncontrollably. You pass out on the floor and never wake up. Your adventure ends here ...";
			GameBase.ptr.AddScreen(new HalloweenScreamScrollingTextScreen(txt, "textures/graveyard", ScrollingTextScreenFadeTime));
		}

		public void PantryTakeMeat(Object sender, EventArgs args)
		{
			AddText("You take the steak. Maybe you will get hungry later?");
			AddAction(Action.found_meat);
			AddChoice("Continue", Buttons.A, new EventHandler(Pantry));
		}

		public void GamesRoom(Object sender, EventArgs args)
		{
			savegameLocation = string.Empty;
			UpdateBackground("snooker_table");
			AddText("You are in the games room. There's a large snooker table here along with a dartboard hanging from the wall.");
			AddChoice("Play darts", Buttons.A, new EventHandler(GamesRoomPlayDarts));
			if (!actions.Contains(Action.found_second_pentangle))
			{
				AddChoice("Play snooker", Buttons.B, new EventHandler(GamesRoomPlaySnooker));
			}
			else
			{
				AddChoice("Play snooker", Buttons.B, new EventHandler(GamesRoomPlaySnookerAlreadyFoundPentangle));
			}
			AddChoice("Go north to trophy room", Buttons.Y, new EventHandler(TrophyRoom));
			AddChoice("Go west to main lobby", Buttons.X, new EventHandler(GroundFloorLobby));
		}

		public void TrophyRoom(Object sender, EventArgs args)
		{
			UpdateBackground("sitting_room");
			AddText("You are in a trophy room. There's a cabinet covering an entire wall full of trophies, medals, and awards.");
			AddChoice("Open Cabinet", Buttons.Y, new EventHandler(TrophyRoomOpenCabinet));
			AddChoice("Examine trophies", Buttons.X, new EventHandler(TrophyRoomExamineCabinet));
			AddChoice("Go south to games room", Buttons.A, new EventHandler(GamesRoom));
			AddChoice("Go east to laboratory", Buttons.B, new EventHandler(Laboratory));
		}

		public void TrophyRoomExamineCabinet(Object sender, EventArgs args)
		{
			AddText("The trophies have all been awarded for various sporting achievements such as fencing, running, swimming etc. For some reason the name on each award seems to have been taped over so you can't see who they were for.");
			AddChoice("Continue", Buttons.A, new EventHandler(TrophyRoom));
		}

		public void TrophyRoomOpenCabinet(Object sender, EventArgs args)
		{
			AddText("You can't get the cabinet open, it's protected by reinforced glass and a wire mesh.");
			AddChoice("Continue", Buttons.A, new EventHandler(TrophyRoom));
		}

		public void Laboratory(Object sender, EventArgs args)
		{
			UpdateBackground("sitting_room");
			AddText("You're in a suspicious-looking laboratory. It looks as though many crimes against science have been commited here. Various test tubes line the shelves, and there's a microscope and petri dish here.");
			AddChoice("Examine petri dish", Buttons.B, new EventHandler(LaboratoryExaminePetriDish));
			AddChoice("Examine test tubes", Buttons.A, new EventHandler(LaboratoryExamineTestTubes));
			AddChoice("Go west to trophy room", Buttons.X, new EventHandler(TrophyRoom));
		}

		public void LaboratoryExamineTestTubes(Object sender, EventArgs args)
		{
			AddText("The test tubes all contain a dark red liquid. They are all in various states of decomposition, as though used and left. The whole place has a feeling of death about it.");
			AddChoice("Continue", Buttons.A, new EventHandler(Laboratory));
		}

		public void LaboratoryExaminePetriDish(Object sender, EventArgs args)
		{
			AddText("The dish contains what looks like dried blood. You daren't investigate any further.");
			AddChoice("Continue", Buttons.A, new EventHandler(Laboratory));
		}

		public void GamesRoomPlayDarts(Object sender, EventArgs args)
		{
			AddText("You spend a while throwing darts at the board ... but you are still as bad as you've ever been.");
			AddChoice("Continue", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPlaySnookerAlreadyFoundPentangle(Object sender, EventArgs args)
		{
			AddText("I think you've played enough snooker for one day!");
			AddChoice("Continue", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPlaySnooker(Object sender, EventArgs args)
		{
			AddText("You pot a red ball. When the ball disappears into the pocket you hear a faint click from a mechanism inside the table. Maybe you should pot another ball?");
			AddChoice("Pot a black ball", Buttons.Y, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Pot a brown ball", Buttons.X, new EventHandler(GamesRoomPottedCorrectBall1),"glass_hit");
			AddChoice("Pot a blue ball", Buttons.B, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Stop playing", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPottedWrongBall(Object sender, EventArgs args)
		{
			AddText("The ball went down but you didn't hear any sound this time. You remove all the balls and put them back on the table. Maybe you need to pot them in a different order?");
			AddChoice("Continue", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPottedCorrectBall1(Object sender, EventArgs args)
		{
			AddText("You potted the ball and hear another click.");
			AddChoice("Pot a pink ball", Buttons.Y, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Pot a red ball", Buttons.B, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Pot a green ball", Buttons.X, new EventHandler(GamesRoomPottedCorrectBall2),"glass_hit");
			AddChoice("Stop playing", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPottedCorrectBall2(Object sender, EventArgs args)
		{
			AddText("You potted the ball and hear another click.");
			AddChoice("Pot a black ball", Buttons.Y, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Pot a red ball", Buttons.B, new EventHandler(GamesRoomPottedCorrectBall3),"glass_hit");
			AddChoice("Pot a green ball", Buttons.X, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Stop playing", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPottedCorrectBall3(Object sender, EventArgs args)
		{
			AddText("You potted the ball and hear another click.");
			AddChoice("Pot a blue ball", Buttons.Y, new EventHandler(GamesRoomPottedCorrectBall4),successSound);
			AddChoice("Pot a red ball", Buttons.B, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Pot a yellow ball", Buttons.X, new EventHandler(GamesRoomPottedWrongBall));
			AddChoice("Stop playing", Buttons.A, new EventHandler(GamesRoom));
		}

		public void GamesRoomPottedCorrectBall4(Object sender, EventArgs args)
		{
			AddText("As the last ball goes in you hear a grinding sound and hear something fall from beneath the table. You look underneath to find a piece of a pentangle.");
			AddAction(Action.found_second_pentangle);
			AddChoice("Continue", Buttons.A, new EventHandler(GamesRoom));
		}

		public void FirstFloorLobby(Object sender, EventArgs args)
		{
			savegameLocation = string.Empty;
			mapName = "map_floor_first_floor";
			UpdateBackground("sitting_room");
			AddText("You are in the first floor lobby. There are doors leading off in several directions.");
			AddChoice("Go east to music room", Buttons.B, new EventHandler(MusicRoom));
			AddChoice("Go west to guest bedroom", Buttons.X, new EventHandler(GuestBedroom));
			AddAction(Action.found_first_floor_lobby);

			if (!actions.Contains(Action.found_second_floor_key))
			{
				AddChoice("Go up to second floor", Buttons.Y, new EventHandler(SecondFloorLobbyNeedKey));
			}
			else
			{
				if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
				{
					AddChoice("Go up to second floor", Buttons.Y, new EventHandler(SecondFloorLobbyShowPurchaseOption));
				}
				else
				{
					if (Purchase.IsTrialMode())
					{
						AddChoice("Go up to second floor", Buttons.Y, new EventHandler(SecondFloorLobbyShowPurchaseOptionCannotBuy));
					}
					else
					{
						AddChoice("Go up to second floor", Buttons.Y, new EventHandler(SecondFloorLobby),"footsteps-4");
					}
					
				}
				
			
			}

			AddChoice("Go down to ground floor lobby", Buttons.A, new EventHandler(GroundFloorLobby),"footsteps-4");
			
		}

		public void SecondFloorLobbyShowPurchaseOptionCannotBuy(Object sender, EventArgs args)
		{
			savegameLocation = string.Empty;
			string txt = "Although you obviously have the correct key the door still won't open. It is protected by a magical force field which will only be removed if you sign in and purchase the full game for 80 Microsoft points! If you ask me, a small price to pay to claim your inheritance ...";
			AddText(txt);
			AddChoice("Continue", Buttons.Y, new EventHandler(FirstFloorLobby));
		}

		public void SecondFloorLobbyShowPurchaseOption(Object sender, EventArgs args)
		{
			savegameLocation = string.Empty;
			string txt = "Although you obviously have the correct key the door still won't open. It is protected by a magical force field which will only be removed if you purchase the full game for 80 Microsoft points! If you ask me, a small price to pay to claim your inheritance ...";
			AddText(txt);
			AddChoice("Continue", Buttons.Y, new EventHandler(FirstFloorLobby));
			AddChoice("Purchase", Buttons.A, new EventHandler(PurchaseGame));
		}

		public void AfterPurchaseGameScreen(Object sender, EventArgs args)
		{
			AddText("I hope you made the right decision ;)");
			AddChoice("Continue", Buttons.A, new EventHandler(FirstFloorLobby));
		}

		public void PurchaseGame(Object sender, EventArgs args)
		{
			Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());

			AfterPurchaseGameScreen(this, EventArgs.Empty);
		}

		public void SecondFloorLobbyNeedKey(Object sender, EventArgs args)
		{
			savegameLocation = string.Empty;
			AddText("You'll need to find a key to open the door to the second floor stairwell.");
			AddChoice("Continue", Buttons.A, new EventHandler(FirstFloorLobby));
		}

		public void GuestBedroom(Object sender, EventArgs args)
		{
			UpdateBackground("bedroom");
			AddText("You are in the guest bedroom. Judging by the sparsity of this room, there are few visitors here. A grandfather clock stands solemnly against the wall");
			AddChoice("Examine grandfather clock", Buttons.A, new EventHandler(ExamineGrandfatherClock));
			AddChoice("Go west to children's bedroom", Buttons.X, new EventHandler(ChildrensBedroom));
			AddChoice("Go north to bathroom", Buttons.Y, new EventHandler(Bathroom));
			AddChoice("Go east to first floor lobby", Buttons.B, new EventHandler(FirstFloorLobby));
		}

		#endregion
	}
}
