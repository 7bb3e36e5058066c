/*
 * Scripts several rooms of a text adventure as event handlers on the partial
 * HalloweenScreamGameScreen: the guest-bedroom clock, the children's bedroom, bathroom, music
 * room, armory, library, reading room and second floor. Each handler writes a passage with AddText
 * and offers choices with AddChoice, which pairs a label and a gamepad button with the
 * EventHandler to run next. The player moves through the house because handlers name one another,
 * not through a central loop. Progress lives in the shared actions collection: handlers test it
 * with Contains to pick text and choices, and change it with AddAction and RemoveAction when a
 * puzzle step is done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using _Core;


namespace _Game
{
	partial class HalloweenScreamGameScreen
	{
		/// <summary>
		/// Hub of the clock puzzle. Setting the hands to Midnight sets clock_unlocked, which
		/// switches Look inside clock from the stuck-door handler to the success handler. The
		/// success handler grants found_fourth_pentangle. Every clock sub-screen except the
		/// hand-setting menu returns here with Continue.
		/// </summary>
		public void ExamineGrandfatherClock(object sender, System.EventArgs args)
		{
			AddText("The grandfather clock looks old and worn. Although the clock is clearly not working the hands of the clock look to have been moved recently.");

			// Both branches show the same label on the same button and differ only in the handler,
			// so the menu does not reveal whether the door has been released.
			if (!actions.Contains(Action.clock_unlocked))
				AddChoice("Look inside clock", Buttons.Y, new System.EventHandler(GrandfatherClockLookInsideClock));
			else
				AddChoice("Look inside clock", Buttons.Y, new System.EventHandler(GrandfatherClockLookInsideClockSuccess));

			// Once the pentangle piece is taken the hand-setting menu is dropped; the hands only
			// unlock the clock, so nothing more can come from it.
			if (!actions.Contains(Action.found_fourth_pentangle))
				AddChoice("Move clock hands", Buttons.B, new System.EventHandler(GrandfatherClockMoveHands));

			AddChoice("Look behind clock", Buttons.X, new System.EventHandler(GrandfatherClockLookBehindClock));
			AddChoice("Continue", Buttons.A, new System.EventHandler(GuestBedroom));
		}


		/// <summary>
		/// Flavour only: changes no state and returns to the clock screen.
		/// </summary>
		public void GrandfatherClockLookBehindClock(object sender, System.EventArgs args)
		{
			AddText("There's nothing behind the clock other than dust.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ExamineGrandfatherClock));
		}


		/// <summary>
		/// Shown while clock_unlocked is unset. It changes no state, so the player can come back
		/// after setting the hands.
		/// </summary>
		public void GrandfatherClockLookInsideClock(object sender, System.EventArgs args)
		{
			AddText("You try to open the clock door but it's stuck fast. Oddly there isn't a keyhole either.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ExamineGrandfatherClock));
		}


		/// <summary>
		/// Reached only once clock_unlocked is set. The found_fourth_pentangle check makes the
		/// piece a one-time reward: a later visit shows the empty text and adds nothing.
		/// </summary>
		public void GrandfatherClockLookInsideClockSuccess(object sender, System.EventArgs args)
		{	
			if (!actions.Contains(Action.found_fourth_pentangle)) 
			{
				AddText("You open the door of the grandfather clock ... and find a pentangle piece.");
				AddAction(Action.found_fourth_pentangle);
			}
			else
				AddText("You open the door of the grandfather clock ... but there's nothing inside.");

			AddChoice("Continue", Buttons.A, new System.EventHandler(ExamineGrandfatherClock));
		}


		/// <summary>
		/// Of the three times only Midnight does anything, and only before clock_unlocked is set.
		/// Afterwards it routes to the failure text like the others, so the unlock and its chime
		/// string cannot repeat. Continue leaves to GuestBedroom, not back to the clock screen.
		/// </summary>
		public void GrandfatherClockMoveHands(object sender, System.EventArgs args)
		{
			AddText("What time will you move the hands to?");
			AddChoice("Ten to Two", Buttons.B, new System.EventHandler(GrandfatherClockMoveHandsFailed));

			// The fourth AddChoice argument takes a string of the same kind as successSound, which
			// ArmoryExaminePortrait passes to AudioManager.PlaySound.
			if (!actions.Contains(Action.clock_unlocked))
				AddChoice("Midnight", Buttons.Y, new System.EventHandler(GrandfatherClockMoveHandsSuccess), "12_clock_chimes");
			else
				AddChoice("Midnight", Buttons.Y, new System.EventHandler(GrandfatherClockMoveHandsFailed));

			
			AddChoice("Five thirty", Buttons.X, new System.EventHandler(GrandfatherClockMoveHandsFailed));
			AddChoice("Continue", Buttons.A, new System.EventHandler(GuestBedroom));
		}


		/// <summary>
		/// Leaves state untouched and returns to the time menu so another time can be tried.
		/// </summary>
		public void GrandfatherClockMoveHandsFailed(object sender, System.EventArgs args)
		{
			AddText("You move the clock hands to the new time but nothing happens.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(GrandfatherClockMoveHands));
		}


		/// <summary>
		/// Sets clock_unlocked. Continue then goes to the clock screen, where Look inside clock
		/// leads to the success handler and Midnight no longer reaches here.
		/// </summary>
		public void GrandfatherClockMoveHandsSuccess(object sender, System.EventArgs args)
		{
			AddText("You move the clock hands ... there's a soft chime and you hear a click from inside the clock. Maybe something has opened inside the clock?");
			AddAction(Action.clock_unlocked);
			AddChoice("Continue", Buttons.A, new System.EventHandler(ExamineGrandfatherClock));
		}


		/// <summary>
		/// Children's bedroom hub. Unlike the bathroom, music room or library, this screen does not
		/// call UpdateBackground.
		/// </summary>
		public void ChildrensBedroom(object sender, System.EventArgs args)
		{
			AddText("You are in a child's bedroom. There's a cot here and various toys are scattered about the place.");
			AddChoice("Examine toys", Buttons.X, new System.EventHandler(ChildrensBedroomExamineToys));
			AddChoice("Examine cot", Buttons.A, new System.EventHandler(ChildrensBedroomExamineCot));
			AddChoice("Go east to guest bedroom", Buttons.B, new System.EventHandler(GuestBedroom));
		}


		public void ChildrensBedroomExamineToys(object sender, System.EventArgs args)
		{
			// The dolls house is offered only while neither flag is set. The found_third_pentangle
			// test matters because pouring acid in the bath removes found_toy_soldier; without it,
			// the dissolved soldier could be taken from the dolls house a second time.
			if (!actions.Contains(Action.found_toy_soldier)&&!actions.Contains(Action.found_third_pentangle)) 
			{
				AddText("There is an expensive-looking rocking horse, and a well crafted dolls house made of wood. You see something peering through one of the windows of the dolls house.");
				AddChoice("Examine rocking horse", Buttons.Y, new System.EventHandler(ChildrensBedroomExamineRockingHorse));
				AddChoice("Examine dolls house", Buttons.B, new System.EventHandler(ChildrensBedroomExamineDollsHouse));
			}
			else
			{
				// The soldier is held or already melted, so the description drops the figure at
				// the window and the dolls house choice.
				AddText("There is a rocking horse, and a well crafted dolls house made of wood.");
				AddChoice("Examine rocking horse", Buttons.Y, new System.EventHandler(ChildrensBedroomExamineRockingHorse));
			}

			AddChoice("Continue", Buttons.A, new System.EventHandler(ChildrensBedroom));
		}


		public void ChildrensBedroomExamineRockingHorse(object sender, System.EventArgs args)
		{
			AddText("There's nothing special about the rocking horse. You wonder how many children have enjoyed playing with this toy.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ChildrensBedroom));
		}


		/// <summary>
		/// Grants found_toy_soldier, one of the two items the bath needs for the acid step. The
		/// soldier flag then hides this screen's choice in ChildrensBedroomExamineToys.
		/// </summary>
		public void ChildrensBedroomExamineDollsHouse(object sender, System.EventArgs args)
		{
			AddText("You reach inside the dolls house to find a small plastic soldier. What is this doing in a little girls' room? You shake the soldier ... there's something inside it. You take the soldier.");
			AddAction(Action.found_toy_soldier);
			AddChoice("Continue", Buttons.A, new System.EventHandler(ChildrensBedroom));
		}


		public void ChildrensBedroomExamineCot(object sender, System.EventArgs args)
		{
			AddText("The cot has a pink sheet over it with flowers on it. A forlorn-looking doll sits on the pillow");
			AddChoice("Examine doll", Buttons.X, new System.EventHandler(ChildrensBedroomExamineDoll));
			AddChoice("Get into cot", Buttons.B, new System.EventHandler(ChildrensBedroomGetIntoCot));
			AddChoice("Continue", Buttons.A, new System.EventHandler(ChildrensBedroom));
		}


		/// <summary>
		/// Like the doll screen below, Continue returns to the room hub rather than to the cot
		/// menu.
		/// </summary>
		public void ChildrensBedroomGetIntoCot(object sender, System.EventArgs args)
		{
			AddText("Why do you want to get into the cot? How about putting on a big diaper whilst you're at it?");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ChildrensBedroom));
		}

		public void ChildrensBedroomExamineDoll(object sender, System.EventArgs args)
		{
			AddText("The doll is a ballerina in a pretty cotton dress. She looks as though she has not been played with in a very long time ...");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ChildrensBedroom));
		}

		/// <summary>
		/// found_second_floor_key doubles as the mirror's state. BathroomSmashMirror sets it when
		/// the glass breaks, so once it is set the room describes shards and the mirror choice
		/// leads to the broken-mirror screen.
		/// </summary>
		public void Bathroom(object sender, System.EventArgs args)
		{
			// Called on each entry, so returning here through Continue from any bathroom
			// sub-screen applies the bathroom image again.
			UpdateBackground("bathroom");

			if (!actions.Contains(Action.found_second_floor_key)) 
			{
				AddText("You are in the bathroom. There's a sturdy bath here that appears to be made of marble. A single mirror is over the sink.");
				AddChoice("Examine mirror", Buttons.B, new System.EventHandler(BathroomExamineMirror));
			}
			else
			{
				AddText("You are in the bathroom. There's a sturdy bath here that appears to be made of marble. Shards of glass lie in the sink.");
				AddChoice("Examine mirror", Buttons.B, new System.EventHandler(BathroomExamineMirrorBroken));
			} 

			AddChoice("Examine bath", Buttons.X, new System.EventHandler(BathroomExamineBath));
			AddChoice("Go south to guest bedroom", Buttons.A, new System.EventHandler(GuestBedroom));
		}


		public void BathroomExamineBath(object sender, System.EventArgs args)
		{
			// Branch order matters. found_third_pentangle is tested first because the acid step
			// removes both the soldier and the bottle, so afterwards only the splashes are shown
			// and no action is offered. The acid choice needs both found_toy_soldier and
			// found_wine_bottle. For example, holding the soldier without the bottle falls to the
			// third branch, which hints at acid.
			if (actions.Contains(Action.found_third_pentangle)) 
				AddText("The bath is made of rough marble. There are splashes of acid in the bath.");
			else if (actions.Contains(Action.found_toy_soldier) && actions.Contains (Action.found_wine_bottle))
			{
				AddText("The bath is made of rough marble.");
				AddChoice("Pour acid over toy soldier", Buttons.Y, new System.EventHandler(BathroomPourAcidOverToySoldier), "piano_chord_c_major_2");
			}
			else if (actions.Contains(Action.found_toy_soldier)) 
				AddText("The bath is made of rough marble. You look underneath to see a sign saying it is acid-resistant. You could melt the toy soldier in the bath ... if you had any acid.");
			else
				AddText("The bath is made of rough marble. You look underneath to see a sign saying it is acid-resistant.");

			AddChoice("Continue", Buttons.A, new System.EventHandler(Bathroom));
		}


		/// <summary>
		/// Consumes both ingredients and grants the third pentangle piece. Removing
		/// found_toy_soldier here is why ChildrensBedroomExamineToys also checks
		/// found_third_pentangle.
		/// </summary>
		public void BathroomPourAcidOverToySoldier(object sender, System.EventArgs args)
		{
			AddText("Using the bottle you found earlier you carefully pour acid over the plastic toy. It hisses and dissolves ... leaving a piece of a pentangle.");
			RemoveAction(Action.found_wine_bottle);
			RemoveAction(Action.found_toy_soldier);
			AddAction(Action.found_third_pentangle);
			AddChoice("Continue", Buttons.A, new System.EventHandler(Bathroom));
		}


		/// <summary>
		/// Remove mirror always fails and loops back here; only Smash mirror moves the puzzle on.
		/// </summary>
		public void BathroomExamineMirror(object sender, System.EventArgs args)
		{
			AddText("The mirror is cracked and worn. You can see a dim glinting behind the mirror");
			AddChoice("Remove mirror", Buttons.X, new System.EventHandler(BathroomRemoveMirror));
			AddChoice("Smash mirror", Buttons.B, new System.EventHandler(BathroomSmashMirror), "glass_break_2");
			AddChoice("Continue", Buttons.A, new System.EventHandler(Bathroom));
		}

		public void BathroomExamineMirrorBroken(object sender, System.EventArgs args)
		{
			AddText("There are shards of mirrored glass all over the floor.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(Bathroom));
		}


		/// <summary>
		/// Always fails. Continue goes back to the mirror screen so Smash mirror can still be
		/// chosen.
		/// </summary>
		public void BathroomRemoveMirror(object sender, System.EventArgs args)
		{
			AddText("Although the mirror is old and cracked it's firmly attached to the wall.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(BathroomExamineMirror));
		}


		/// <summary>
		/// Sets found_second_floor_key. Bathroom then routes the mirror choice to the broken-mirror
		/// screen, so this handler cannot be reached again from the bathroom screens.
		/// </summary>
		public void BathroomSmashMirror(object sender, System.EventArgs args)
		{
			AddText("The mirror shatters easily; 7 years bad luck! Amongst the fragments you find a key to the second floor. I guess, on reflection, someone wanted to keep that floor a secret ...");
			AddAction(Action.found_second_floor_key);
			AddChoice("Continue", Buttons.A, new System.EventHandler(Bathroom));
		}

		/// <summary>
		/// Music room hub. PlayInstruments leads to the piano, where the second ivory horn is
		/// hidden.
		/// </summary>
		public void MusicRoom(object sender, System.EventArgs args)
		{
			UpdateBackground("piano");
			AddText("You are in the music room. There are some music sheets and a violin on its stand. A grand piano dominates the room.");
			AddChoice("Play instruments", Buttons.A, new System.EventHandler(PlayInstruments));
			AddChoice("Go north to library", Buttons.Y, new System.EventHandler(Library));
			AddChoice("Go east to armory", Buttons.B, new System.EventHandler(Armory));
			AddChoice("Go west to first floor lobby", Buttons.X, new System.EventHandler(FirstFloorLobby));
		}


		/// <summary>
		/// Armory hub. The armor screen holds the sword, and the portrait holds the hint about the
		/// chapel bench.
		/// </summary>
		public void Armory(object sender, System.EventArgs args)
		{
			UpdateBackground("armoury");
			AddText("You are in a room full of medieval weapons and armour. There's a large portrait on the wall behind the suit of armor.");
			AddChoice("Examine weapons", Buttons.B, new System.EventHandler(ArmoryExamineWeapons));
			AddChoice("Examine armor", Buttons.Y, new System.EventHandler(ArmoryExamineArmor));
			AddChoice("Examine portrait", Buttons.A, new System.EventHandler(ArmoryExaminePortrait));
			AddChoice("Go west to music room", Buttons.X, new System.EventHandler(MusicRoom));
		}


		public void ArmoryExamineWeapons(object sender, System.EventArgs args)
		{
			AddText("The weapons are all in various states of disrepair. There are battle-axes and spears. They are chained together in a display case.");
			AddChoice("Take weapons", Buttons.Y, new System.EventHandler(TakeWeapons));
			AddChoice("Continue", Buttons.A, new System.EventHandler(Armory));
		}


		/// <summary>
		/// Taking the weapons never succeeds; the screen changes no state and loops back to the
		/// display case.
		/// </summary>
		public void TakeWeapons(object sender, System.EventArgs args)
		{
			AddText("There's no way for you to open the display case. It's made of reinforced glass and surrounded by a heavy chain.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ArmoryExamineWeapons));
		}


		/// <summary>
		/// The sword is described until found_sword is set, but Take sword appears only once
		/// found_crypt is set, so the sword can be seen before it can be taken. After taking it the
		/// description switches to the empty stand.
		/// </summary>
		public void ArmoryExamineArmor(object sender, System.EventArgs args)
		{
			if (!actions.Contains(Action.found_sword))
			{
				AddText("The armor looks worn and well used, and is more than six feet in height. There's a sword standing next to the armor.");
				if (actions.Contains(Action.found_crypt))
					AddChoice("Take sword", Buttons.Y, new System.EventHandler(TakeSword), "piano_chord_c_major_2");
			}
			else
				AddText("The looks worn and well used, and is more than feet in height. It looks kind of lonely without its sword.");

			// These choices appear in both branches and change no state.
			AddChoice("Wear armor", Buttons.X, new System.EventHandler(ArmoryWearArmor));
			AddChoice("Look behind armor", Buttons.B, new System.EventHandler(ArmoryExamineArmor2));
			AddChoice("Continue", Buttons.A, new System.EventHandler(Armory));
		}

		/// <summary>
		/// Flavour screen reached through Look behind armor.
		/// </summary>
		public void ArmoryExamineArmor2(object sender, System.EventArgs args)
		{
			AddText("The armor is quite magnificent and unlike anything you've seen in a museum. You can't quite put a finger on why ... then you realize the armor looks as though it may actually have been used in battle.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ArmoryExamineArmor));
		}


		public void ArmoryWearArmor(object sender, System.EventArgs args)
		{
			AddText("You flatter yourself to think yourself worthy to wear this magnificent piece of battle armour. The person this armor was made for has vanquished many foes in many battles it would seem.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ArmoryExamineArmor));
		}


		/// <summary>
		/// Grants found_sword. Returning to the armor screen then hides Take sword, because that
		/// screen checks found_sword first.
		/// </summary>
		public void TakeSword(object sender, System.EventArgs args)
		{
			AddText("You take the sword. It's heavy and the blade is dull. I don't think you could kill anything with it now!");
			AddAction(Action.found_sword);
			AddChoice("Continue", Buttons.A, new System.EventHandler(ArmoryExamineArmor));
		}


		/// <summary>
		/// Three outcomes. Before found_chapel it gives a hint about the chapel. On the first look
		/// after found_chapel it plays successSound directly through the AudioManager and sets
		/// found_crypt_seat_number. Later looks repeat the description without the sketch. The
		/// sound is played here because the reward comes on entering this screen, not through a
		/// choice.
		/// </summary>
		public void ArmoryExaminePortrait(object sender, System.EventArgs args)
		{
			if (!actions.Contains(Action.found_chapel))
				AddText("The portrait is of a distinguished looking man sitting down to pray in a chapel. Maybe it's the chapel outside the house?");
			else
			{
				if (!actions.Contains(Action.found_crypt_seat_number))
				{
					GameBase.ptr.AudioManager.PlaySound(successSound);
					AddText("The portrait is of a distinguished looking man sitting down to pray in a chapel. It looks like the interior of the chapel outside the house. You do a quick sketch of the bench the figure in the portrait is using, in case it's important.");
					AddAction(Action.found_crypt_seat_number);
				}	
				else
					AddText("The portrait is of a distinguished looking man sitting down to pray in a chapel. It looks like the interior of the chapel outside the house.");
			}

			AddChoice("Continue", Buttons.A, new System.EventHandler(Armory));
		}

		/// <summary>
		/// Stops all sounds before listing the instruments so audio from earlier screens does not
		/// run under this menu. The violin and trumpet choices pass sound strings; the piano passes
		/// none, and MusicRoomPlayPiano stops sounds again itself.
		/// </summary>
		public void PlayInstruments(object sender, System.EventArgs args)
		{
			GameBase.ptr.AudioManager.StopAllSounds();
			AddText("Which instrument will you choose to play?");
			AddChoice("Play violin", Buttons.X, new System.EventHandler(MusicRoomPlayViolin), "violin");
			AddChoice("Play piano", Buttons.Y, new System.EventHandler(MusicRoomPlayPiano));
			AddChoice("Play trumpet", Buttons.B, new System.EventHandler(MusicRoomPlayTrumpet), "cartoon_muted_trumpet_warble");
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoom));
		}


		public void MusicRoomPlayViolin(object sender, System.EventArgs args)
		{
			AddText("You drag the bow across the strings and it makes a surprisingly pleasant sound. You have discovered a hidden talent!");
			AddChoice("Continue", Buttons.A, new System.EventHandler(PlayInstruments));
		}


		public void MusicRoomPlayTrumpet(object sender, System.EventArgs args)
		{
			AddText("You blow as hard as you can into the trumpet. If someone wanted to know where you were in the house they will be in little doubt after this.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(PlayInstruments));
		}




		/// <summary>
		/// The second sheet routes to the horn puzzle until found_second_horn is set and then to a
		/// flavour screen, so the horn can be found only once. Every piano piece returns here with
		/// Continue.
		/// </summary>
		public void MusicRoomPlayPiano(object sender, System.EventArgs args)
		{
			GameBase.ptr.AudioManager.StopAllSounds();
			AddText("You take your seat at the impressive piano and look at the three sheets of music. It's been a while since you played ... what music would you like to try?");	
			AddChoice("Play first piece of music", Buttons.Y, new System.EventHandler(PianoPlayMusic1), "jazz_piano");

			if (!actions.Contains(Action.found_second_horn))
				AddChoice("Play second piece of music", Buttons.X, new System.EventHandler(PianoPlayMusic2), "cartoon_piano_riff_sneaky_sounding");
			else
				AddChoice("Play second piece of music", Buttons.X, new System.EventHandler(PianoPlayMusic2b), "cartoon_piano_riff_sneaky_sounding");

			AddChoice("Play third piece of music", Buttons.B, new System.EventHandler(PianoPlayMusic3), "piano_3");
			AddChoice("Continue", Buttons.A, new System.EventHandler(PlayInstruments));
		}


		public void PianoPlayMusic1(object sender, System.EventArgs args)
		{
			AddText("Your fingers glide across the keys as though propelled by godlike power. Every time you press a finger it is as though you are caressing an angel. You are on fire tonight!");
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoomPlayPiano));
		}


		/// <summary>
		/// Only Open piano moves the puzzle on; it passes successSound as its sound string.
		/// </summary>
		public void PianoPlayMusic2(object sender, System.EventArgs args)
		{
			AddText("You begin to play but one of the notes seems to be playing wrong when you hit a particular key.");
			AddChoice("Hit key again", Buttons.X, new System.EventHandler(MusicRoomPianoHitKey));
			AddChoice("Open piano", Buttons.B, new System.EventHandler(MusicRoomOpenPiano), successSound);
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoomPlayPiano));
		}


		public void MusicRoomPianoHitKey(object sender, System.EventArgs args)
		{
			AddText("The key makes a dull thudding sound, as though it is hitting something it shouldn't be.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoomPlayPiano));
		}


		/// <summary>
		/// Sets found_second_horn, which the fireplace needs together with found_first_horn. After
		/// this, the second sheet on the piano menu no longer leads back to this puzzle.
		/// </summary>
		public void MusicRoomOpenPiano(object sender, System.EventArgs args)
		{
			AddText("You look inside the piano to find an ivory horn that was blocking one of the hammers.");
			AddAction(Action.found_second_horn);
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoomPlayPiano));
		}


		public void PianoPlayMusic2b(object sender, System.EventArgs args)
		{
			AddText("Your virtuosity at the piano knows no bounds. Not that it helps you in your quest at all ...");
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoomPlayPiano));
		}

		public void PianoPlayMusic3(object sender, System.EventArgs args)
		{
			AddText("The muscial scale feels good coming from your fingers ...");
			AddChoice("Continue", Buttons.A, new System.EventHandler(MusicRoomPlayPiano));
		}


		/// <summary>
		/// The torture book replaces the generic bookshelf only when examined_desk_in_observatory
		/// is set and found_iron_maiden_key is not. Before the observatory desk is examined, or
		/// after the key is taken, button Y opens LibraryExamineBookshelf.
		/// </summary>
		public void Library(object sender, System.EventArgs args)
		{
			UpdateBackground("library");
			AddText("You are in the library. The walls are covered with bookshelves, the bookshelves full of dusty books.");

			if (!actions.Contains(Action.found_iron_maiden_key) && actions.Contains(Action.examined_desk_in_observatory))
				AddChoice("Examine book about torture", Buttons.Y, new System.EventHandler(LibraryExamineBookshelfTorture), "piano_chord_c_major_2");
			else
				AddChoice("Examine bookshelf", Buttons.Y, new System.EventHandler(LibraryExamineBookshelf));

			AddChoice("Look for secret panels", Buttons.X, new System.EventHandler(LibraryLookForPanels));
			AddChoice("Go east to reading room", Buttons.B, new System.EventHandler(ReadingRoom));
			AddChoice("Go south to music room", Buttons.A, new System.EventHandler(MusicRoom));
		}


		/// <summary>
		/// Grants found_iron_maiden_key. Library then reverts to the plain bookshelf choice, so the
		/// key is given only once.
		/// </summary>
		public void LibraryExamineBookshelfTorture(object sender, System.EventArgs args)
		{
			AddText("You open the book and a strange key falls out. You pocket the key.");
			AddAction(Action.found_iron_maiden_key);
			AddChoice("Continue", Buttons.A, new System.EventHandler(Library));
		}



		/// <summary>
		/// The reading room does not call UpdateBackground; only its book screen sets the library
		/// image.
		/// </summary>
		public void ReadingRoom(object sender, System.EventArgs args)
		{
			AddText("You are in a reading room. The room is very plush and a large armchair is by the window next to a small mahogany table. There's a book on the table.");
			AddChoice("Examine books", Buttons.B, new System.EventHandler(ReadingRoomExamineBook));
			AddChoice("Look out of window", Buttons.A, new System.EventHandler(ReadingRoomLookOutOfWindow));
			AddChoice("Go west to library", Buttons.X, new System.EventHandler(Library));
		}


		public void ReadingRoomExamineBook(object sender, System.EventArgs args)
		{
			UpdateBackground("library");
			// Picks one of five texts at random on each visit. Cases 0 to 3 select fixed titles,
			// and any other value falls to default, so the encyclopedia covers whatever else
			// GetInt(5) returns.
			int random = GameBase.ptr.Rand.GetInt(5);
			switch(random)
			{
				case(0):
					AddText("You find a book about viking mythology. There's a picture of Baldur on the front with scars on his face. He looks a bit too human ...");
					break;
				case(1):
					AddText("The book is entitled \"Guide to making great adventure games\". It doesn't look as though it's ever been opened ...");
					break;
				case(2):
					AddText("The book is called \"Twenty shades of awful writing\"");
					break;
				case(3):
					AddText("It's a book about a necromancer called Henry Porter. Who would read such cliched rubbish?");
					break;
				default:
					AddText("The book is a leather-bound encyclopedia. It's turned to a page about the occult ...");
					break;
			}

			// Calls this same handler for a fresh roll, so repeats of the same book are possible.
			AddChoice("Examine another book", Buttons.Y, new System.EventHandler(ReadingRoomExamineBook));
			AddChoice("Continue", Buttons.A, new System.EventHandler(ReadingRoom));
		}


		public void ReadingRoomLookOutOfWindow(object sender, System.EventArgs args)
		{
			AddText("From the window you can see the gardens and maze beyond. It's still blowing a gale outside.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(ReadingRoom));
		}



		/// <summary>
		/// Flavour only; no hidden panel is ever found and no state changes.
		/// </summary>
		public void LibraryLookForPanels(object sender, System.EventArgs args)
		{
			AddText("You don't find any secret panels, which is quite disappointing for a game like this ...");
			AddChoice("Continue", Buttons.A, new System.EventHandler(Library));
		}



		public void LibraryExamineBookshelf(object sender, System.EventArgs args)
		{
			AddText("The bookshelf contains books about the military. One of the books looks newer than the rest, its title is \"All soldiers must die ...\"");
			AddChoice("Continue", Buttons.A, new System.EventHandler(Library));
		}


		/// <summary>
		/// Second-floor hub. It sets mapName and adds found_second_floor_lobby on every entry,
		/// including returns from the bedroom and study. This puts the second-floor map and the
		/// flag in place before any room on this floor is shown, since those rooms are entered from
		/// here.
		/// </summary>
		public void SecondFloorLobby(object sender, System.EventArgs args)
		{
			mapName = "map_floor_second_floor";
			AddAction(Action.found_second_floor_lobby);
			UpdateBackground("bedroom2");
			AddText("You are in the second floor lobby.");
			AddChoice("Go to balcony", Buttons.Y, new System.EventHandler(SecondFloorBalcony));
			AddChoice("Go west to master bedroom", Buttons.X, new System.EventHandler(SecondFloorMasterBedroom));
			AddChoice("Go east to study", Buttons.B, new System.EventHandler(SecondFloorStudy));
			AddChoice("Go down to first floor lobby", Buttons.A, new System.EventHandler(FirstFloorLobby), "footsteps-4");
		}


		/// <summary>
		/// Master bedroom hub. Only the fireplace affects progress; the bed and window screens only
		/// print text.
		/// </summary>
		public void SecondFloorMasterBedroom(object sender, System.EventArgs args)
		{
			AddText("There is a large four-poster bed dominating the room. A stone fireplace is on the opposite wall, under a window");
			AddChoice("Examine bed", Buttons.A, new System.EventHandler(SecondFloorMasterBedroomExamineBed));
			AddChoice("Examine fireplace", Buttons.Y, new System.EventHandler(SecondFloorMasterBedroomExamineFireplace));
			AddChoice("Examine window", Buttons.X, new System.EventHandler(SecondFloorMasterBedroomExamineWindow));
			AddChoice("Go east to second floor lobby", Buttons.B, new System.EventHandler(SecondFloorLobby));
		}

		public void SecondFloorMasterBedroomExamineWindow(object sender, System.EventArgs args)
		{
			AddText("You look down to the area in front of the main door where you started your adventure. The window is securely locked. It's blowing a gale outside.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroom));
		}


		/// <summary>
		/// Both bed actions print text and return to this screen without changing state.
		/// </summary>
		public void SecondFloorMasterBedroomExamineBed(object sender, System.EventArgs args)
		{
			AddText("The bed looks expensive. It's covered in fine silk sheets. It looks as though it may have been recently slept it.");
			AddChoice("Get in bed", Buttons.X, new System.EventHandler(SecondFloorMasterBedroomGetInBed));
			AddChoice("Look under bed", Buttons.B, new System.EventHandler(SecondFloorMasterBedroomLookUnderBed));
			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroom));
		}


		public void SecondFloorMasterBedroomGetInBed(object sender, System.EventArgs args)
		{
			AddText("Although you're tired it's not the best time to be having a nap!");
			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroomExamineBed));
		}


		public void SecondFloorMasterBedroomLookUnderBed(object sender, System.EventArgs args)
		{
			AddText("You lift the sheets to look under the bed. There's nothing there except dust.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroomExamineBed));
		}


		public void SecondFloorMasterBedroomExamineFireplace(object sender, System.EventArgs args)
		{
			// Until study_bookshelf_unlocked is set, the bull carving invites the horns. The
			// success choice appears only when both found_first_horn and found_second_horn are
			// set. With either one missing, the same label appears on a different button and leads
			// to InsertBullsHornsFailure. Once unlocked, the text shows the horns in place and no
			// insert choice is offered.
			if (!actions.Contains(Action.study_bookshelf_unlocked))
			{
				AddText("There's an ornate carving of a bull worked into the stone fireplace. There are a couple of impressions on the bull's head where the horns would go.");
				if (actions.Contains(Action.found_first_horn) && actions.Contains(Action.found_second_horn))
					AddChoice("Insert horns into bulls head", Buttons.X, new System.EventHandler(InsertBullsHornsSuccess), "piano_chord_c_major_2");
				else
					AddChoice("Insert horns into bulls head", Buttons.B, new System.EventHandler(InsertBullsHornsFailure));
			}
			else
				AddText("There's an ornate carving of a bull worked into the stone fireplace. There are two ivory horns protruding from its head.");

			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroom));
		}


		/// <summary>
		/// Sets study_bookshelf_unlocked and leaves both horn flags set. Continue returns to the
		/// fireplace, which now takes its unlocked branch.
		/// </summary>
		public void InsertBullsHornsSuccess(object sender, System.EventArgs args)
		{
			AddText("You insert both ivory horns into the bulls head and they lock into place with a satisfying click. You hear what sounds like a heavy creaking somewhere outside the bedroom."); 
			AddAction(Action.study_bookshelf_unlocked);
			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroomExamineFireplace));
		}


		/// <summary>
		/// Changes nothing. For example, holding only the piano horn lands here, and the player can
		/// return once the other horn is found.
		/// </summary>
		public void InsertBullsHornsFailure(object sender, System.EventArgs args)
		{
			AddText("You will need two ivory horns before you can do this.");
			AddChoice("Continue", Buttons.A, new System.EventHandler(SecondFloorMasterBedroomExamineFireplace));
		}
	}
}
