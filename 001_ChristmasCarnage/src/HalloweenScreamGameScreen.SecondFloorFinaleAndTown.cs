/*
 * Runs one stretch of a branching text adventure, covering the upper floor of the house, the tower
 * finale and the town that follows it. Each public handler takes the event-style (sender, args)
 * pair and builds one scene: it may set a background, then calls AddText for the narration and
 * AddChoice to bind a labelled button to the next handler. Progress lives in the shared actions
 * collection. AddAction and RemoveAction set and clear flags, and actions.Contains checks pick
 * which text and choices appear. The finale either pushes a scrolling-text ending screen in place
 * of this one, or sets isAVampire and goes on to TownStart. TownStart wipes the saved progress but
 * keeps that flag for the town narration.
 */
using System;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
	partial class HalloweenScreamGameScreen : GameScreen
	{
		/// <summary>
		/// The study has two states, keyed on study_bookshelf_unlocked. Before that flag is set,
		/// button B examines the bookshelf; after it, the same button B leads through the passage
		/// to PentangleDoor. Only one of the two is ever offered.
		/// </summary>
		public void SecondFloorStudy(object sender, EventArgs args)
		{
			// The bookshelf scene switches to the library background, so this call sets the study
			// background again each time play returns here.
			UpdateBackground("sitting_room");

			if(!actions.Contains(Action.study_bookshelf_unlocked))
			{
				AddText("You are in a small study. There's a large desk with a chair in front of it. A bookshelf stands against the far wall.");
				AddChoice("Examine bookshelf", Buttons.B, SecondFloorStudyExamineBookshelf);
			}
			else
			{
				AddText("You are in a small study. There's a large desk with a chair in front of it. The bookshelf has swung open to reveal a secret passageway.");
				AddChoice("Go into secret passage", Buttons.B, PentangleDoor);
			}

			AddChoice("Examine desk", Buttons.A, SecondFloorStudyExamineDesk);
			AddChoice("Go up to observatory", Buttons.Y, Observatory);
			AddChoice("Go west to second floor lobby", Buttons.X, SecondFloorLobby);
		}
		
		/// <summary>
		/// Hub for the observatory: each examine handler below offers only a Continue that comes
		/// back to this scene, and A returns to the study.
		/// </summary>
		public void Observatory(object sender, EventArgs args)
		{
			AddText("You are in a small room, the walls of which are covered in star charts. There's an old-fashioned telescope set up by the window, next to a desk. The telescope appears to be made of bronze.");
			AddChoice("Examine telescope", Buttons.X, ObservatoryLookThroughTelepscope);
			AddChoice("Examine desk", Buttons.B, ObservatoryExamineDesk);
			AddChoice("Examine star charts", Buttons.Y, ObservatoryExamineStarCharts);
			AddChoice("Go down to study", Buttons.A, SecondFloorStudy);
		}

		public void ObservatoryExamineStarCharts(object sender, EventArgs args)
		{
			AddText("The star charts are all of constellations seen from the northern hemisphere. There's a big map of Orion. You also see a big picture of Uranus.");
			AddChoice("Continue", Buttons.A, Observatory);
		}

		public void ObservatoryExamineDesk(object sender, EventArgs args)
		{
			// Reading the notebook records examined_desk_in_observatory on every visit, so
			// anything that checks that flag sees it from the first read onwards.
			AddText("There's a notebook inside the desk. Inside someone has scribbled a note; \"Left iron maiden key in book on torture in the first floor library\". How convenient!");
			AddAction(Action.examined_desk_in_observatory);
			AddChoice("Continue", Buttons.A, Observatory);
		}
		
		/// <summary>
		/// The view depends on found_statue. Before the statue is found, the text points the player
		/// to the maze. After it is found, the text says the statue has gone and the statue_removed
		/// flag is recorded.
		/// </summary>
		public void ObservatoryLookThroughTelepscope(object sender, EventArgs args)
		{
			if(actions.Contains(Action.found_statue))
			{
				AddText("You peer through the telescope. It's overcast outside so you can't see any stars, but you can see the gardens and the maze beyond. You notice that the statue you found earlier in the middle of the maze is now gone!");
				
				// The sound check runs before statue_removed is added. That way only the first
				// look after finding the statue plays successSound. If the two lines were swapped,
				// the flag would already be present and the sound would never play.
				if(!actions.Contains(Action.statue_removed))
					GameBase.ptr.AudioManager.PlaySound(successSound);
				AddAction(Action.statue_removed);
			}
			else
			{
				AddText("You peer through the telescope. It's overcast outside so you can't see any stars, but you can see the gardens and the maze beyond. There appears to be some kind of statue in the maze. Maybe you should check it out?");
			}
				
			AddChoice("Continue", Buttons.A, Observatory);
		}

		/// <summary>
		/// Desk sub-menu; the move and paper handlers both return here rather than to the study, so
		/// the player can try the other option without re-entering.
		/// </summary>
		public void SecondFloorStudyExamineDesk(object sender, EventArgs args)
		{
			AddText("The desk is made of oak and very old. There are various pencils and pens in the drawers and writing paper.");

			AddChoice("Move desk", Buttons.X, SecondFloorStudyMoveDesk);
			AddChoice("Examine writing paper", Buttons.B, SecondFloorStudyExaminePaper);
			AddChoice("Continue", Buttons.A, SecondFloorStudy);
		}
		
		public void SecondFloorStudyExaminePaper(object sender, EventArgs args)
		{
			AddText("The writing paper seems to contain ideas for a computer game that nobody finished.");
			
			AddChoice("Continue", Buttons.A, SecondFloorStudyExamineDesk);
		}
		
		public void SecondFloorStudyMoveDesk(object sender, EventArgs args)
		{
			AddText("You push the desk with all your strength but it's just too heavy!");
			
			AddChoice("Continue", Buttons.A, SecondFloorStudyExamineDesk);
		}
		
		/// <summary>
		/// Sets the library background for the bookshelf sub-menu. The read and move handlers leave
		/// it unchanged, and Continue back to SecondFloorStudy restores the study background.
		/// </summary>
		public void SecondFloorStudyExamineBookshelf(object sender, EventArgs args)
		{
			UpdateBackground("library");

			AddText("The bookshelf seems to be fixed to the wall. Oddly all the books are the same; a dictionary of the occult.");
			AddChoice("Read books", Buttons.X, SecondFloorStudyReadBooks);
			AddChoice("Move bookshelf", Buttons.B, SecondFloorStudyMoveBookshelf);
			AddChoice("Continue", Buttons.A, SecondFloorStudy);
		}

		public void SecondFloorStudyReadBooks(object sender, EventArgs args)
		{
			AddText("The books have all sorts of information about the supernatural. Some of the illustrations are quite graphic. You feel a chill in your soul just by looking at them.");
			
			AddChoice("Continue", Buttons.A, SecondFloorStudyExamineBookshelf);
		}
		
		/// <summary>
		/// Only narration: nothing in this file sets study_bookshelf_unlocked, so moving or reading
		/// here never opens the passage.
		/// </summary>
		public void SecondFloorStudyMoveBookshelf(object sender, EventArgs args)
		{
			AddText("The bookshelf appears to be fixed to the wall with hinges. It can't be moved.");
			
			AddChoice("Continue", Buttons.A, SecondFloorStudyExamineBookshelf);
		}

		/// <summary>
		/// Balcony hub; the jump and both gargoyle handlers return here, and A leads back to the
		/// second floor lobby.
		/// </summary>
		public void SecondFloorBalcony(object sender, EventArgs args)
		{
			UpdateBackground("gargoyle");

			AddText("You go out onto on a balcony overlooking the front of the house. There are 2 statues of gargoyles on either side of the balcony.");
			AddChoice("Climb down balcony", Buttons.X, BalconyJumpOff);
			AddChoice("Examine gargoyles", Buttons.B, Gargoyles);
			AddChoice("Go south to second floor lobby", Buttons.A, SecondFloorLobby);
		}
		
		public void BalconyJumpOff(object sender, EventArgs args)
		{
			AddText("Behave yourself. You are not a superhero!");
			AddChoice("Continue", Buttons.A, SecondFloorBalcony);
		}
		
		public void Gargoyles(object sender, EventArgs args)
		{
			AddText("The statues are grotesque. The rain and darkness makes them seem very menacing.");
			AddChoice("Examine gargoyle on the left", Buttons.X, GargoyleLeft);
			
			// The right-hand choice is registered with successSound only while
			// found_fifth_pentangle is absent. This matches GargoyleRight, which hands out the
			// piece only on that first visit. Once the piece is held, the plain choice is used.
			if(!actions.Contains(Action.found_fifth_pentangle))
				AddChoice("Examine gargoyle on the right", Buttons.B, GargoyleRight, successSound);
			else
				AddChoice("Examine gargoyle on the right", Buttons.B, GargoyleRight);
			
			AddChoice("Continue", Buttons.A, SecondFloorBalcony);
		}
		
		public void GargoyleLeft(object sender, EventArgs args)
		{
			AddText("The stone gargoyle seems indifferent to your interest. Its hideous features remind you of one of the teachers at your college.");
			
			AddChoice("Continue", Buttons.A, SecondFloorBalcony);
		}
		
		/// <summary>
		/// The first visit adds found_fifth_pentangle and shows the discovery text. Later visits
		/// find the flag and show only the plain description, so the piece can be collected once.
		/// </summary>
		public void GargoyleRight(object sender, EventArgs args)
		{
			if(!actions.Contains(Action.found_fifth_pentangle))
			{
				AddText("This gargoyle is the same as the other one ... except you see something inside its mouth. You reach inside and find a piece of a pentangle.");
				AddAction(Action.found_fifth_pentangle);
			}
			else
			{
				AddText("This gargoyle is the same as the other one.");
			}
			
			AddChoice("Continue", Buttons.A, SecondFloorBalcony);
		}

		/// <summary>
		/// Counts how many of the five pentangle flags are in actions, adding 1 for each one
		/// present, so the result is always between 0 and 5. For example, with the first, third and
		/// fifth pieces found, the sum is 1+0+1+0+1 = 3. Each flag is tested by membership, so
		/// recording the same piece again still counts it once.
		/// </summary>
		public int num_pentangle_pieces()
		{
			int num = 0;
			num += actions.Contains(Action.found_first_pentangle) ? 1 : 0;
			num += actions.Contains(Action.found_second_pentangle) ? 1 : 0;
			num += actions.Contains(Action.found_third_pentangle) ? 1 : 0;
			num += actions.Contains(Action.found_fourth_pentangle) ? 1 : 0;
			num += actions.Contains(Action.found_fifth_pentangle) ? 1 : 0;
			return num;
		}

		public void PentangleDoor(object sender, EventArgs args)
		{
			UpdateBackground("pentangle");
			
			AddText("At the end of the passage is a doorway with the shape of a pentangle carved into it.");

			// The door opens only when the count is exactly 5 and found_ring is held. If either is
			// missing, the Y button goes to the explanation handler instead of FinaleAct1, and the
			// door sound is attached only to the successful choice.
			if((num_pentangle_pieces() != 5) || !actions.Contains(Action.found_ring))
				AddChoice("Unlock door", Buttons.Y, NotEnoughPentanglePiecesOrRingToUnlockDoor);
			else
				AddChoice("Unlock door", Buttons.Y, FinaleAct1, "door_open_2");

			AddChoice("Go back to study", Buttons.A, SecondFloorStudy);
		}

		/// <summary>
		/// Builds the refusal text from whichever requirements are unmet. With 3 pieces and no
		/// ring, both the count sentence ("You have only found 3.") and the ring paragraph appear.
		/// With all 5 pieces but no ring, only the ring paragraph is used. This handler is reached
		/// only when at least one requirement fails, so the text is never left empty.
		/// </summary>
		public void NotEnoughPentanglePiecesOrRingToUnlockDoor(object sender, EventArgs args)
		{
			string narration = String.Empty;
			if(num_pentangle_pieces() != 5)
				narration = "Unfortunately you need all 5 pentangle pieces to unlock the door. You have only found " + num_pentangle_pieces().ToString() + ".";
			if(!actions.Contains(Action.found_ring))
				narration += "\n\nYou will need some kind of ring to place in the centre of the rectangle to activate the door.";
			AddText(narration);
			AddChoice("Continue", Buttons.A, PentangleDoor);
		}

		/// <summary>
		/// First scene behind the pentangle door; it has a single Continue into FinaleAct1b, where
		/// the ending branches.
		/// </summary>
		public void FinaleAct1(object sender, EventArgs args)
		{
			AddText("You are in a small, dark room in the upper tower. A figure of a woman with her back towards you turns and faces you. It is the same face as the photograph on your mother's mantlepiece. Dark, long hair and the palest of skin. It is your aunt! She is alive! Before you have chance to think any further she moves towards you ...");
			AddChoice("Continue", Buttons.A, FinaleAct1b);
		}

		public void FinaleAct1b(object sender, EventArgs args)
		{
			AddText("\"Well done, my sweet nephew. I knew you would do it! You have proved worthy of your inheritance and now it is time for you to join me. Come closer to your aunt ...\" As she approaches you see that her red lips are not from lipstick but are stained with blood and her teeth ... they are fangs! You can hardly take it in but there is only one answer ... she is a vampire and your 'inheritance' is to join her in the immortal world ...");
			
			// Holding found_silver_cross decides the whole finale. With the cross the player
			// drives the aunt back (the NotAVampire path); without it the player is bitten (the
			// Vampire path).
			if(actions.Contains(Action.found_silver_cross))
				AddChoice("Continue", Buttons.A, FinalActNotAVampire);
			else
				AddChoice("Continue", Buttons.A, FinalActVampire);
		}

		public void FinalActNotAVampire(object sender, EventArgs args)
		{
			AddText("As your aunt reaches out her arm towards your neck you grab the cross that you found earlier. She backs away, turning her head to face the dark wall. To your surprise she falls to the ground, weeping softly ...");
			AddChoice("Continue", Buttons.A, FinalActNotAVampireb);
		}

		/// <summary>
		/// Last branch of the cross path: offering help continues to the town with isAVampire set
		/// to false, while running away ends the game at once.
		/// </summary>
		public void FinalActNotAVampireb(object sender, EventArgs args)
		{
			AddText("You put the cross down and she turns back towards you, but this time her face is full of sadness. She tells you how she has been condemned to live this life for many, many lonely years as a vampire, to kill and drink the blood of others. The only chance she has is a serum, a cure from this life of darkness, but it is found only in Transylvania at the castle of the Master Vampire ...");
			AddChoice("Offer to help", Buttons.X, FinalActNotAVampireOfferToHelp);
			AddChoice("Run away as fast as you can", Buttons.B, FinalActNotAVampireExitGame);
		}

		/// <summary>
		/// Path taken without the cross; it leads to FinalActVampireb, which offers the cure
		/// question, flight or acceptance.
		/// </summary>
		public void FinalActVampire(object sender, EventArgs args)
		{
			AddText("With no weapon to defend yourself you are unable to fight off your aunt. Her hand curls around your hair and she pushes your head to one side so that your neck is stretched and exposed. You feel a sharp pain searing through your body ... and you black out.");
			AddChoice("Continue", Buttons.A, FinalActVampireb);
		}

		public void FinalActVampireb(object sender, EventArgs args)
		{
			AddText("When you open your eyes your aunt is regarding you. With a sad voice she tells you that your blood is now infected and that within the next 24 hours your transformation into a vampire will begin, as it did for her all those years ago. You can hardly believe this ... surely it is all a dream  ... a nightmare!  She looks at you with an odd expression; a mixture of relief and pity ...");
			AddChoice("Ask about a cure", Buttons.X, FinalActVampire1);
			AddChoice("Run away as fast as you can", Buttons.B, FinalActVampireExitGame);
			AddChoice("Accept your fate", Buttons.A, FinalActVampireExitGameInHouse);
		}

		/// <summary>
		/// Asking about the cure opens the Transylvania route. Running away here passes through
		/// FinalActVampire2 to the same flight ending as the direct run choice, and accepting leads
		/// to the ending in the house.
		/// </summary>
		public void FinalActVampire1(object sender, EventArgs args)
		{
			AddText("Your aunt tells you that she was once lured to this house many, many years ago, as you have been, and was bitten by her uncle. The only way she can leave was to find someone to take her place, as her uncle did before her. However, she tells you of one small glimmer of hope. There is a unique serum that cures vampirism completely. It is, though, heavily guarded by the Master Vampire, who lives in his castle in ... Transylvania.");
			AddChoice("Go to Transylvania", Buttons.X, FinalActVampireGoToTransylvania);
			AddChoice("Run away as fast as you can", Buttons.B, FinalActVampire2);
			AddChoice("Accept your fate", Buttons.A, FinalActVampireExitGameInHouse);
		}

		public void FinalActVampire2(object sender, EventArgs args)
		{
			AddText("With your aunt calling after you, you flee from Highmoor house as fast as you can. You tell yourself that all this talk of vampires is nonsense, and things will go back to normal ...");
			AddChoice("Continue", Buttons.A, FinalActVampireExitGame);
		}

		/// <summary>
		/// Each of the three ending handlers follows the same order. It removes this game screen
		/// first, then pushes a HalloweenScreamScrollingTextScreen with the ending text, the
		/// graveyard texture and ScrollingTextScreenFadeTime. The endings differ only in their
		/// text.
		/// </summary>
		public void FinalActVampireExitGame(object sender, EventArgs args)
		{
			GameBase.ptr.RemoveScreen(this);
			
			const string str = "As you feared after a couple of days you begin to feel strange as the change starts taking place. At first the changes are subtle ... you find that you can see in the dark, and your senses become more heightened. Then after a day you stop eating food altogether as it repulses you. You shy away from sunlight and begin to spend your time only active at night. Then one night you kill an animal and drink its blood ... and find yourself thirsting for the blood of a human being. You are condemned to live your life as an immortal, feasting on the blood of others ...";
			GameBase.ptr.AddScreen (new HalloweenScreamScrollingTextScreen(str, "textures/graveyard", ScrollingTextScreenFadeTime));
		}
		
		public void FinalActVampireExitGameInHouse(object sender, EventArgs args)
		{
			GameBase.ptr.RemoveScreen(this);
			
			const string str = "You decide to accept your destiny and spend the rest of your life at Highmoor house as an immortal. Your aunt leaves to roam the earth, leaving you trapped in Highmoor house, the presence of which you know you can never leave. In due time you make arrangements for the next descendant to come and claim their \"inheritance\" ...";
			GameBase.ptr.AddScreen (new HalloweenScreamScrollingTextScreen(str, "textures/graveyard", ScrollingTextScreenFadeTime));
		}

		/// <summary>
		/// Sets isAVampire to true before moving to TownStart. TownStart reads the flag to add the
		/// sunlight line, and the town door-knocking scene reads it to change how residents react.
		/// </summary>
		public void FinalActVampireGoToTransylvania(object sender, EventArgs args)
		{
			AddText("You flee the house before your aunt can stop you, racing down the stairs, stumbling in the darkness.  You must head straight for the airport and catch the first flight to Transylvania. It is your only chance to cure yourself before it is too late. Your very life depends on this. You use the directions to the town you found earlier. You must get that serum ... maybe there is some way you can cure your aunt as well?");
			isAVampire = true;
			
			AddChoice("Continue", Buttons.A, TownStart);
		}
		
		public void FinalActNotAVampireExitGame(object sender, EventArgs args)
		{
			GameBase.ptr.RemoveScreen(this);

			const string str = "You flee this accursed house, ignoring the crying pleas of your aunt. After some time you go back to your normal life, but you can not forget that your aunt is still trapped forever in Highmoor house. Guilt weighs heavily on your mind, as you know that in time someone else will surely be asked to go to the house to claim their \"inheritance\" ...";
			GameBase.ptr.AddScreen (new HalloweenScreamScrollingTextScreen(str, "textures/graveyard", ScrollingTextScreenFadeTime));
		}
		
		/// <summary>
		/// The cross path reaches the town with isAVampire set to false, so the town scenes use
		/// their human narration.
		/// </summary>
		public void FinalActNotAVampireOfferToHelp(object sender, EventArgs args)
		{
			AddText("Something inside you knows you can not abandon your aunt to this evil eternity and you agree to help her. She gives you the directions to the town in Transylvania where the master vampire resides and closely guards the only known cure to vampirism. It will be extremely dangerous and you are frightened ... but you realize you have to do this or else your aunt will surely lure some other poor innocent to Highmoor house. You need to break the cycle of evil.");
			isAVampire = false;
			
			AddChoice("Continue", Buttons.A, TownStart);
		}

		/// <summary>
		/// Resets the adventure state for the town. It empties savegameLocation and mapName, clears
		/// every action flag and clears both entity managers, so no item or flag from the house
		/// carries over. isAVampire is not touched here, so it is the only finale outcome that
		/// survives into the town.
		/// </summary>
		public void TownStart(object sender, EventArgs args)
		{
			savegameLocation = String.Empty;
			mapName = String.Empty;
			actions.Clear();
			entityManagerInventory.Clear();
			entityManagerMap.Clear();
			UpdateBackground("aeroplane");
			string narration = "You arrive in Transylvania, where you take a train to the town indicated on the map you brought with you from Highmoor House. It's dusk when you arrive, and the air hangs heavy with expectation of your important mission.";
			if(isAVampire)
				narration += " During the journey you noticed that you felt anxious during sunlight. The change has started ...";
			AddText(narration);
			AddChoice("Continue", Buttons.A, TownSquare);
		}

		/// <summary>
		/// Runs on every arrival in the square. It records found_map again and sets mapName to the
		/// town map before adding the map and inventory buttons. Because TownStart cleared all
		/// flags, this is where the map becomes available again.
		/// </summary>
		public void TownSquare(object sender, EventArgs args)
		{
			AddAction(Action.found_map);
			mapName = "map_town";
			AddMapButton();
			AddInventoryButton();
			UpdateBackground("town_square");
			
			AddText("You are in the town square. Roads lead off east and west, and a sign points north \"To the historic castle\". The place seems empty ... where has everyone gone?");
			AddChoice("Go west to houses", Buttons.X, TownHousesWest);
			AddChoice("Go east to houses", Buttons.B, TownHousesEast);
			AddChoice("Go north towards castle", Buttons.Y, TownCastlePath);
		}

		public void TownHousesWest(object sender, EventArgs args)
		{
			UpdateBackground("old_houses_1");

			AddText("You are in the western part of the town. Gothic buildings hunch over densely packed streets stretching off ahead of you. You see that most of the windows are lit ... it seems everyone is indoors.");

			AddChoice("Knock on doors", Buttons.X, TownHousesWestKnockOnDoors, "knocking_on_door_2");
			AddChoice("Go east to hamlet square", Buttons.B, TownSquare);
		}

		/// <summary>
		/// The reply depends only on isAVampire: residents shy away from a player who was bitten,
		/// and give a warning otherwise.
		/// </summary>
		public void TownHousesWestKnockOnDoors(object sender, EventArgs args)
		{
			if(isAVampire)
				AddText("You knock on a few doors but for some reason the people who open them are quite scared, as though they sense something about you ...");
			else
				AddText("You knock on a few doors. A young woman opens one of them. You ask about the castle and she tells you should get as far away from here as you can, whilst you still have the chance ...");

			AddChoice("Continue", Buttons.A, TownHousesWest);
		}
		
		public void TownHousesEast(object sender, EventArgs args)
		{
			UpdateBackground("old_houses_2");

			AddText("You are in the eastern side of the small town. The house doors are all locked and there's nobody around. There are some shops here, but they are all closed for the night. There's a grindstone here used for sharpening tools.");
			AddChoice("Go west to hamlet square", Buttons.X, TownSquare);

			// The grindstone is offered only while the axe is held and not yet sharpened. Once the
			// tree is chopped, found_axe is removed, so the option stays hidden from then on.
			if(actions.Contains(Action.found_axe) && !actions.Contains (Action.sharpened_axe))
				AddChoice("Sharpen ax on grindstone", Buttons.B, SharpenAxe, "axe_sharpen");

			AddChoice("Examine shops", Buttons.A, ExamineShops);
		}
		
		/// <summary>
		/// Once found_flashlight is held, the store counts as closed and offers no entry. Before
		/// that, entering needs found_silver_goblet: with it the choice goes to the trade, and
		/// without it the player is turned away.
		/// </summary>
		public void ExamineShops(object sender, EventArgs args)
		{
			if(actions.Contains(Action.found_flashlight))
			{
				AddText("All the shops are closed for the night.");
			}
			else
			{
				AddText("All the shops are closed, apart from a general provisions store.");
				
				if(actions.Contains(Action.found_silver_goblet))
					AddChoice("Enter shop", Buttons.Y, TownHousesEastShopSuccess, successSound);
				else
					AddChoice("Enter shop", Buttons.Y, TownHousesEastShopFailed, "knocking_on_door_2");
			}
				
			AddChoice("Continue", Buttons.A, TownHousesEast);
		}

		public void TownHousesEastShopFailed(object sender, EventArgs args)
		{
			AddText("You go into the shop but the shop keeper asks you to leave. He tells you that Euros are mostly worthless around here, but if you bring something valuable, preferably a precious metal, then he will give you what you want.");
			
			AddChoice("Continue", Buttons.A, ExamineShops);
		}
		
		/// <summary>
		/// The trade swaps flags: the goblet is removed and the flashlight added. The next
		/// ExamineShops therefore sees the flashlight and no longer offers the shop, so the trade
		/// happens once.
		/// </summary>
		public void TownHousesEastShopSuccess(object sender, EventArgs args)
		{
			RemoveAction(Action.found_silver_goblet);
			AddAction(Action.found_flashlight);
			AddText("You reluctantly hand over the silver goblet in exchange for a flashlight. I think the shop keeper got the better deal!");

			AddChoice("Continue", Buttons.A, ExamineShops);
		}

		public void SharpenAxe(object sender, EventArgs args)
		{
			AddAction(Action.sharpened_axe);
			AddText("After some effort you manage to sharpen the ax on the grindstone. It's ready for business!");

			AddChoice("Continue", Buttons.A, TownHousesEast);
		}
		
		public void TownCastlePath(object sender, EventArgs args)
		{
			UpdateBackground("castle_outside_distant");

			AddText("You are on a stone path, north of the town. You can see a magnificent castle in the distance, set within a dense forest. It looks beautiful ... and very imposing.");

			AddChoice("Go west to orchard", Buttons.X, Orchard);
			AddChoice("Go east to tavern", Buttons.B, Tavern);
			AddChoice("Go north to castle moat", Buttons.Y, Moat);
			AddChoice("Go south to hamlet square", Buttons.A, TownSquare);
		}
		
		/// <summary>
		/// The axe is shown and can be taken only while neither found_axe nor chopped_down_tree is
		/// present. Checking chopped_down_tree matters because chopping removes found_axe, and
		/// without that check the axe would reappear in the orchard.
		/// </summary>
		public void Orchard(object sender, EventArgs args)
		{
			UpdateBackground("orchard");
			
			if(!actions.Contains(Action.found_axe) && !actions.Contains(Action.chopped_down_tree))
			{
				AddText("You're in an orchard, surrounded by apple trees. You can imagine what kind of alcohol they drink in the local tavern. There's an ax propped against one of the trees.");
				AddChoice("Take ax", Buttons.A, OrchardTakeAxe);
			}
			else
			{
				AddText("You're in an orchard, surrounded by apple trees. You can imagine what kind of alcohol they drink in the local tavern.");
			}
			AddChoice("Eat an apple", Buttons.X, OrchardEatApple);
			AddChoice("Go east to castle path", Buttons.B, TownCastlePath);
		}
		
		public void OrchardEatApple(object sender, EventArgs args)
		{
			AddText("You grab an apple from a tree and take a bite. Nothing happens ... were you expecting to become sleeping beauty?");
			
			AddChoice("Continue", Buttons.A, Orchard);
		}

		public void OrchardTakeAxe(object sender, EventArgs args)
		{
			AddAction(Action.found_axe);
			AddText("You take the ax. It looks well used, and the blade is quite blunt.");
			
			AddChoice("Continue", Buttons.A, Orchard);
		}

		/// <summary>
		/// Clears savegameLocation and keeps mapName set to the town map on every visit to the
		/// moat. The Y choice is picked in priority order: a fallen tree offers the crossing, a
		/// sharpened axe offers the successful chop, a blunt axe offers the failed chop, and with
		/// no axe there is no Y choice.
		/// </summary>
		public void Moat(object sender, EventArgs args)
		{
			savegameLocation = String.Empty;
			mapName = "map_town";

			UpdateBackground("castle_moat");
			
			string narration = "You are in front of a moat that is surrounding the castle. The tree line is right at the edge of the moat. Many tall trees are here.";
			
			if(actions.Contains(Action.chopped_down_tree))
				narration += " There's a tree lying across the moat.";
			else
				narration += " There doesn't appear to be any way across the moat.";

			AddText(narration);
			
			if(actions.Contains(Action.chopped_down_tree))
				AddChoice("Go north to castle", Buttons.Y, CastleCourtyard);
			else if(actions.Contains(Action.sharpened_axe))
				AddChoice("Chop down tree with ax", Buttons.Y, MoatChopDownTree, "tree_fall_down");
			else if(actions.Contains(Action.found_axe))
				AddChoice("Chop down tree with ax", Buttons.Y, MoatChopDownTreeFailed);

			AddChoice("Climb tree", Buttons.X, MoatClimbTree);
			AddChoice("Go south to castle path", Buttons.A, TownCastlePath);
		}

		public void MoatClimbTree(object sender, EventArgs args)
		{
			AddText("Unfortunately the trees are too high, there are no branches low enough for you to begin climbing them.");
			
			AddChoice("Continue", Buttons.A, Moat);
		}
		
		/// <summary>
		/// Removes found_axe and adds chopped_down_tree. sharpened_axe is left in place, but the
		/// Moat checks chopped_down_tree first, so the crossing choice wins from then on.
		/// </summary>
		public void MoatChopDownTree(object sender, EventArgs args)
		{
			RemoveAction(Action.found_axe);
			AddAction(Action.chopped_down_tree);
			AddText("You choose the tallest tree and begin swinging away with the ax. After some time the tree falls ... creating a bridge across the moat you can walk across.");
			
			AddChoice("Continue", Buttons.A, Moat);
		}

		/// <summary>
		/// Narration only: no flag changes, so the player can keep retrying until the axe is
		/// sharpened in the east of town.
		/// </summary>
		public void MoatChopDownTreeFailed(object sender, EventArgs args)
		{
			AddText("You choose the tallest tree and begin swinging away with the ax. But the ax is too blunt to make much difference.");
			
			AddChoice("Continue", Buttons.A, Moat);
		}

		/// <summary>
		/// Which handler the man at the bar leads to is picked in priority order: rescued_brother
		/// first, then tavern_offered_to_help_brother, then the first meeting. The drink choice
		/// switches to a refusal once tavern_had_a_drink is present.
		/// </summary>
		public void Tavern(object sender, EventArgs args)
		{
			UpdateBackground ("tavern");
			AddText("You are in a homely looking tavern. Everyone is surprised when you walk in but soon go back to their business. There's a group of people sat around a table and a man drinking on his own at the bar.");
			AddChoice("Go west to castle path", Buttons.X, TownCastlePath);

			if(actions.Contains(Action.rescued_brother))
				AddChoice("Speak to man at bar", Buttons.B, TavernSpeakToManRescuedBrother);

			else if(actions.Contains(Action.tavern_offered_to_help_brother))
				AddChoice("Speak to man at bar", Buttons.B, TavernSpeakToManOfferToHelp);

			else
				AddChoice("Speak to man at bar", Buttons.B, TavernSpeakToMan);

			AddChoice("Speak to group of people", Buttons.Y, TavernSpeakToGroup);

			if(actions.Contains(Action.tavern_had_a_drink))
				AddChoice("Order a drink", Buttons.A, TavernNoMoreDrink);
			else
				AddChoice("Order a drink", Buttons.A, TavernDrinkBeer1);
		}

		public void TavernNoMoreDrink(object sender, EventArgs args)
		{
			AddText("I think you've drunk enough for one evening!");
			AddChoice("Continue", Buttons.A, Tavern);
		}

		/// <summary>
		/// Like the telescope, the check comes before AddAction. That way successSound plays only
		/// on the first conversation that reveals the key's hiding place; later talks repeat the
		/// text silently.
		/// </summary>
		public void TavernSpeakToManRescuedBrother(object sender, EventArgs args)
		{
			AddText("The man thanks you for rescuing his brother. He tells you of a secret panel behind one of the statues in the castle. It may contain something you may find useful ...");
			if(!actions.Contains(Action.found_vampire_lair_key_hiding_place))
				GameBase.ptr.AudioManager.PlaySound(successSound);
			AddAction(Action.found_vampire_lair_key_hiding_place);

			AddChoice("Continue", Buttons.A, Tavern);
		}
	}
}
