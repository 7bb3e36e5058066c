/*
 * Runs the text-adventure scenes for the Isle of the Amazonians on the pirate adventure screen.
 * Each public method is an event handler: it sets the speaking character and often the background,
 * writes narrative with AddText, and offers buttons with AddChoice whose callbacks are other
 * handlers here, so play moves from scene to scene on each button press. The shared actions
 * collection acts as a set of flags recording visits, items held and mission progress, alongside
 * the character, gameLocation, oceanMapLocation and map fields. Entry is blocked behind a gift
 * exchange in IsleOfTheAmazoniansStart, and three girls hand out safe combination parts in
 * exchange for items. Leaving through IsleOfTheAmazoniansReturnToShip may randomly cost crew.
 */
using System;
using _Core;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
	partial class PirateAdventureGameScreen
	{
		/// <summary>
		/// Entry scene and hub: every harbor walk and every gift reply loops back here, so its
		/// branches decide what the player sees after each exchange.
		/// </summary>
		public void IsleOfTheAmazoniansStart(object sender, EventArgs args)
		{
			// When Purchase.CanPlayerBuyGame returns true for the active player, the entry mission
			// is marked completed before anything else, so the gift exchange below is skipped and
			// the harbor is shown once the first-visit intro has passed.
			if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
			{
				AddAction(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionCompleted);
			}

			// PirateAdventureCharacter.Max is the value every scene here assigns when no one is
			// speaking; it is reset first so a speaker from the previous scene does not carry
			// over.
			character = PirateAdventureCharacter.Max;

			// On the first arrival the visited flag is set, the intro is shown, and Continue calls
			// this same method again, which now takes the else branch. The intro therefore appears
			// only while the flag is absent.
			if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansVisitedBefore))
			{
				AddAction(PirateAdventureAction.IsleOfTheAmazoniansVisitedBefore);

				AddText("You have arrived at the Isle of the Amazonians. This is an independent republic of proud and noble warrior women. Men are viewed as slaves or playthings, and do not have equal status to women. You will need to keep an eye on your crew, as this place is popular amongst men who have been at sea for a long time!");
				AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
			}
			else
			{
				// Location and map are updated only on the revisit path, so the intro screen
				// leaves them as they were.
				gameLocation = PirateAdventureLocation.IsleOfTheAmazonians;
				oceanMapLocation = PirateAdventureLocation.IsleOfTheAmazonians;
				map = PirateAdventureMap.IsleOfTheAmazonians;

				// With entry granted the harbor hub is shown; otherwise the guard demands a gift.
				if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionCompleted))
				{
					UpdateBackground("harbor3");

					AddText("You are at the main landing area for the Isle of the Amazonians. Various guards, all female and scantily clad, eye you suspiciously ...");
					AddChoice("Go east along harbor", Buttons.B, IsleOfTheAmazoniansHarbour2);
					AddChoice("Go west along harbor", Buttons.X, IsleOfTheAmazoniansHarbour1);
					AddChoice("Return to ship and set sail!", Buttons.A, IsleOfTheAmazoniansReturnToShip);
				}
				else
				{
					character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;
					// The in-progress flag is added every time the gift screen is shown, and the
					// dress handler removes it once entry is granted.
					AddAction(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionInProgress);

					AddText("So you wish to gain entry to our kingdom, little man? You must offer us a gift to gain entry. It must be something a man will not wear ... which is pleasing to the eye of a woman.");

					// Each of the buttons B, X and Y offers at most one gift, and the first item
					// of each pair wins. For example, holding both the dress and the bag shows
					// only "Offer dress" on B. If neither item of a pair is held, that button is
					// simply not offered.
					if (actions.Contains(PirateAdventureAction.FoundDressOfManyColours))
						AddChoice("Offer dress", Buttons.B, IsleOfTheAmazoniansStartOfferDress);
					else if (actions.Contains(PirateAdventureAction.FoundSnakeskinBag))
						AddChoice("Offer bag", Buttons.B, IsleOfTheAmazoniansStartSnakeskinBag);

					// Perfume and bracelet share the X button; neither handler grants entry.
					if (actions.Contains(PirateAdventureAction.FoundPerfume))
						AddChoice("Offer perfume", Buttons.X, IsleOfTheAmazoniansStartOfferPerfume);
					else if (actions.Contains(PirateAdventureAction.FoundGoldenBracelet))
						AddChoice("Offer bracelet", Buttons.X, IsleOfTheAmazoniansStartOfferBracelet);

					// Hat and shoes share the Y button. Once the armory girl takes the shoes,
					// FoundFineShoes is removed and this option disappears.
					if (actions.Contains(PirateAdventureAction.FoundWomansHat))
						AddChoice("Offer hat", Buttons.Y, IsleOfTheAmazoniansStartOfferWomansHat);
					else if (actions.Contains(PirateAdventureAction.FoundFineShoes))
						AddChoice("Offer shoes", Buttons.Y, IsleOfTheAmazoniansStartOfferFineShoes);

					// Set sail goes straight to OceanMap without touching the location fields set
					// above.
					AddChoice("Set sail", Buttons.A, OceanMap);
				}
			}
		}

		/// <summary>
		/// Departure scene. It fixes both location fields to the island before handing control to
		/// OceanMap.
		/// </summary>
		public void IsleOfTheAmazoniansReturnToShip(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			gameLocation = PirateAdventureLocation.IsleOfTheAmazonians;
			oceanMapLocation = PirateAdventureLocation.IsleOfTheAmazonians;

			// Desertion can happen only when the stat at index 1 of playerStats is above 5; then
			// the count comes from Rand.GetInt(3). For example, a stat of 5 always gives 0
			// deserters, whatever the random generator would return.
			int deserters = playerStats[1] > 5 ? GameBase.ptr.Rand.GetInt(3) : 0;

			// Three branches choose the wording: none, one, or several. The count is passed to
			// UpdatePlayerStats as a negative crew delta only when it is nonzero.
			if (0 == deserters)
				AddText("You do a head count and are pleased to find that all your crew are accounted for before you head out to sea ...");
			else if (1 == deserters)
			{
				AddText("You do a head count and find that 1 of your crew is missing! He must have deserted to live on the Isle of the Amazonians. Ah well, you can hardly blame him ...");
				UpdatePlayerStats(PlayerStatType.Crew, -deserters);
			}
			else
			{
				// The several-deserters text inserts the actual count. For example, with 2
				// deserters it reads "find that 2 of your crew are missing" and crew is changed by
				// -2.
				AddText("You do a head count and find that " + deserters + " of your crew are missing! They must have deserted to live on the Isle of the Amazonians. Ah well, you can hardly blame them ...");
				UpdatePlayerStats(PlayerStatType.Crew, -deserters);
			}

			AddChoice("Continue", Buttons.A, OceanMap);
		}

		/// <summary>
		/// The only gift that grants entry.
		/// </summary>
		public void IsleOfTheAmazoniansStartOfferDress(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;

			// The completed flag must be set before Continue re-enters IsleOfTheAmazoniansStart,
			// so that the hub takes the harbor branch instead of asking for a gift again.
			AddAction(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionCompleted);
			RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansGainEntryToIslandMissionInProgress);
			// The dress is consumed, which also removes "Offer dress" from any later gift screen.
			RemoveAction(PirateAdventureAction.FoundDressOfManyColours);

			AddText("You have a keen eye for clothes, particularly for the male of the species. You are granted access to our kingdom in return. Beware though, many men who come here cannot bring themselves to leave ...");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// A rejected gift: no flags change and the bag is kept. Continue returns to the gift
		/// screen, where it can be offered again.
		/// </summary>
		public void IsleOfTheAmazoniansStartSnakeskinBag(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;

			AddText("A lovely bag, no doubt. But it isn't worthy enough to grant you entry to our island.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// The shoes are refused but not removed here, so they stay available for the armory girl,
		/// who does consume FoundFineShoes.
		/// </summary>
		public void IsleOfTheAmazoniansStartOfferFineShoes(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;

			AddText("These shoes are indeed beautiful to look at ... by I am afraid they are insufficient as a gift.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// A rejected gift; the hat stays in the player's possession.
		/// </summary>
		public void IsleOfTheAmazoniansStartOfferWomansHat(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;

			AddText("A hat? Are you suggesting that we Amazonians fear the sun or need hide our faces? This will not do!");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// A rejected gift; the bracelet is not removed, so the X slot keeps offering it while
		/// perfume is absent.
		/// </summary>
		public void IsleOfTheAmazoniansStartOfferBracelet(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;

			AddText("A bracelet made of fine gold. This will indeed make a young girl happy, but you must offer something more substantial.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// A rejected gift. Because perfume takes priority on X, holding it hides the bracelet
		/// option.
		/// </summary>
		public void IsleOfTheAmazoniansStartOfferPerfume(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazonGainEntry;

			AddText("Perfume ... are you trying to imply that all women smell bad? We feel insulted by your gift!");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// Eastern harbor junction linking the ship, the lagoon and the city entrance.
		/// </summary>
		public void IsleOfTheAmazoniansHarbour2(object sender, EventArgs args)
		{
			// gameLocation is set to Max in the harbor scenes, while the hub sets it to the island
			// itself.
			gameLocation = PirateAdventureLocation.Max;
			character = PirateAdventureCharacter.Max;
			UpdateBackground("harbor3");

			AddText("The are at the eastern part of the harbor. A tall tower with a light on top of it sweeps the harbor. This can be seen by all nearby ships.");
			AddChoice("Go west to where ship is moored", Buttons.X, IsleOfTheAmazoniansStart);
			AddChoice("Go east to lagoon", Buttons.B, IsleOfTheAmazoniansSecludedLagoon);
			AddChoice("Go north to city entrance", Buttons.Y, IsleOfTheAmazoniansCityEntrance);
		}
		/// <summary>
		/// The lagoon has two states, keyed on whether the first girl's mission is complete.
		/// </summary>
		public void IsleOfTheAmazoniansSecludedLagoon(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("jungle_waterfall_3");

			// The girl appears until she has received the helmet; after that the empty lagoon with
			// the bikini is shown instead.
			if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionCompleted))
			{
				AddText("You are at a secluded lagoon on a beautiful sandy beach. There's a young girl bathing here in the lagoon.");
				AddChoice("Speak to girl", Buttons.A, IsleOfTheAmazoniansSecludedLagoonSpeakToGirl);
			}
			else
			{
				AddText("You are at a secluded lagoon on a beautiful sandy beach. Although the lagoon is empty someone has left a bikini in front of the lagoon.");
				AddChoice("Examine bikini", Buttons.B, IsleOfTheAmazoniansSecludedLagoonBikiniExamine);
				AddChoice("Take bikini", Buttons.A, IsleOfTheAmazoniansSecludedLagoonBikiniTake);
			}

			// The way back west is offered in both states.
			AddChoice("Go west to harbor", Buttons.X, IsleOfTheAmazoniansHarbour2);
		}

		/// <summary>
		/// First of three girls who share one pattern: idle talk, a request, then a reward for an
		/// item.
		/// </summary>
		public void IsleOfTheAmazoniansSecludedLagoonSpeakToGirl(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon1;

			// The girl asks for a gift only while IsleOfTheAmazoniansDialsMissionInProgress is
			// among the actions; otherwise she only sighs and nothing changes.
			if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress))
			{
				AddText("Oh that wonderful Spanish man ... will I ever set my eyes on him again?");
			}
			else
			{
				// This marks that her request has been heard, and the success handler clears the
				// mark again.
				AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionInProgress);

				AddText("Kind sir, if you bring me of gift to remind me of my trip to Spain I will furnish you with something you may desire ...");

				// The hand-over button appears only while the helmet is held; Continue is always
				// offered.
				if (actions.Contains(PirateAdventureAction.FoundConquistadorsHelmet))
				{
					AddChoice("Give helmet to girl", Buttons.Y, IsleOfTheAmazoniansSecludedLagoonSpeakToGirlSuccess);
				}
			}

			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansSecludedLagoon);
		}

		/// <summary>
		/// Reward handler for the lagoon girl.
		/// </summary>
		public void IsleOfTheAmazoniansSecludedLagoonSpeakToGirlSuccess(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon1;

			// The completed flag hides the girl from later visits to the lagoon, and
			// FoundAmazonIslandCombination1 records the first part of the safe combination.
			AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionCompleted);
			AddAction(PirateAdventureAction.FoundAmazonIslandCombination1);

			RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon1MissionInProgress);
			// The helmet is consumed, so the give option cannot appear again.
			RemoveAction(PirateAdventureAction.FoundConquistadorsHelmet);

			// Each of the three success handlers plays sighFemaleSound at this point.
			GameBase.ptr.AudioManager.PlaySound(sighFemaleSound);

			AddText("Oh thank you, kind sir. I do love Spanish men, and what big helmets they had! As a reward please take the first part of the temple safe combination. She leaps from the water and rushes off ...");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansSecludedLagoon);
		}

		/// <summary>
		/// Flavour only; no flags change.
		/// </summary>
		public void IsleOfTheAmazoniansSecludedLagoonBikiniExamine(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("The owner of this bikini is obviously a big girl. It is made of some kind of leather material. I wonder if she will be back soon?");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansSecludedLagoon);
		}

		/// <summary>
		/// Taking the bikini is refused in text only; nothing is added to the actions.
		/// </summary>
		public void IsleOfTheAmazoniansSecludedLagoonBikiniTake(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("There's no way you would want to be caught with this on your person, either dead or alive!");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansSecludedLagoon);
		}

		/// <summary>
		/// Western harbor junction.
		/// </summary>
		public void IsleOfTheAmazoniansHarbour1(object sender, EventArgs args)
		{
			// gameLocation is set to Max here as well, matching the eastern harbor scene.
			gameLocation = PirateAdventureLocation.Max;
			character = PirateAdventureCharacter.Max;
			UpdateBackground("harbor3");

			AddText("You are at the western part of the harbor. A large statue of a mermaid looks out to sea.");
			AddChoice("Examine mermaid statue", Buttons.X, IsleOfTheAmazoniansHarbour1ExamineMermaid);
			AddChoice("Go east to city entrance", Buttons.B, IsleOfTheAmazoniansCityEntrance);
			AddChoice("Go south to where ship is moored", Buttons.A, IsleOfTheAmazoniansStart);
		}

		/// <summary>
		/// The examine scene leaves all flags unchanged and re-applies the harbor background.
		/// </summary>
		public void IsleOfTheAmazoniansHarbour1ExamineMermaid(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("harbor3");

			AddText("The upper body of a woman and the lower body of a fish? I cannot think of a more useless combination ...");
			AddChoice("Go south to harbor", Buttons.A, IsleOfTheAmazoniansHarbour2);
		}

		/// <summary>
		/// City gate. Its girl is the fifth combination holder.
		/// </summary>
		public void IsleOfTheAmazoniansCityEntrance(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_courtyard");

			// Once the fifth girl's mission is complete, the gate text drops her and the "Speak to
			// girl" button.
			if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon5MissionCompleted))
			{
				AddText("You are standing at the entrance to the city of Amazonia. A huge gate is in front of you. This place is so different to everywhere else you've seen; it's all clean and classical-looking.");
			}
			else
			{
				AddText("You are standing at the entrance to the city of Amazonia. A huge gate is in front of you. This place is so different to everywhere else you've seen; it's all clean and classical-looking. There's a young girl here.");
				AddChoice("Speak to girl", Buttons.Y, IsleOfTheAmazoniansCityEntranceSpeakToGirl);
			}

			AddChoice("Go west to harbor", Buttons.X, IsleOfTheAmazoniansHarbour1);
			AddChoice("Go east to archway", Buttons.B, IsleOfTheAmazoniansTriumphalArch);
			AddChoice("Go south to harbor", Buttons.A, IsleOfTheAmazoniansHarbour2);
		}

		/// <summary>
		/// The same request-and-reward pattern as at the lagoon, asking for the silver hairbrush.
		/// </summary>
		public void IsleOfTheAmazoniansCityEntranceSpeakToGirl(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon5;

			// Outside the dials mission she only complains about her hair; no flag is set.
			if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress))
			{
				AddText("My lovely hair ... I just cannot seem to get the knots out ...");
			}
			else
			{
				AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon5MissionInProgress);

				AddText("If only I had a way of brushing my golden hair, I would be so much happier. Kind sir, if you can give me what I want I will do you a favor in return ...");

				// The give option depends on FoundSilverHairbrush being among the actions.
				if (actions.Contains(PirateAdventureAction.FoundSilverHairbrush))
				{
					AddChoice("Give hair brush", Buttons.Y, IsleOfTheAmazoniansCityEntranceSpeakToGirlSuccess);
				}
			}

			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansCityEntrance);
		}

		/// <summary>
		/// The reward is the fifth combination part.
		/// </summary>
		public void IsleOfTheAmazoniansCityEntranceSpeakToGirlSuccess(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon5;

			// The completed flag hides her at the city entrance, and the hairbrush is consumed.
			AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon5MissionCompleted);
			AddAction(PirateAdventureAction.FoundAmazonIslandCombination5);
			RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon5MissionInProgress);
			RemoveAction(PirateAdventureAction.FoundSilverHairbrush);

			GameBase.ptr.AudioManager.PlaySound(sighFemaleSound);

			AddText("Oh thank you, kind sir. I can now spend all day brushing my hair and admiring myself in the mirror! Please take this note giving the fifth part of the temple safe as a reward.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansCityEntrance);
		}

		/// <summary>
		/// Archway scene linking the city entrance to the courtyard.
		/// </summary>
		public void IsleOfTheAmazoniansTriumphalArch(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_archways");

			AddText("You are at the triumphal archways, each one celebrating the success of the Amazonians in defending their beautiful city.");
			AddChoice("West to city entrance", Buttons.X, IsleOfTheAmazoniansCityEntrance);
			AddChoice("North to courtyard", Buttons.Y, IsleOfTheAmazoniansCourtyard);
		}

		/// <summary>
		/// Central courtyard, connecting four scenes.
		/// </summary>
		public void IsleOfTheAmazoniansCourtyard(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_courtyard");

			AddText("You are in a courtyard. There are various women standing around gossiping, though you notice that every now and then they glance over in your direction. Doors lead off in all directions.");
			AddChoice("West to training area", Buttons.X, IsleOfTheAmazoniansTrainingArea);
			AddChoice("East to temple square", Buttons.B, IsleOfTheAmazoniansTempleSquare);
			AddChoice("North to exercise yard", Buttons.Y, IsleOfTheAmazoniansExerciseYard);
			AddChoice("South to archway", Buttons.A, IsleOfTheAmazoniansTriumphalArch);
		}

		/// <summary>
		/// Training area. Both of its side scenes are flavour only.
		/// </summary>
		public void IsleOfTheAmazoniansTrainingArea(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_courtyard");

			AddText("You are in a training area. There are lots of archery targets here. Several Amazon soldiers are practicing their archery skills.");
			AddChoice("Practice archery", Buttons.X, IsleOfTheAmazoniansTrainingAreaArcheryPractice);
			AddChoice("East to courtyard", Buttons.B, IsleOfTheAmazoniansCourtyard);
			AddChoice("Examine targets", Buttons.A, IsleOfTheAmazoniansTrainingAreaTargetsExamine);
		}

		/// <summary>
		/// Archery always fails here; no stats or flags are touched.
		/// </summary>
		public void IsleOfTheAmazoniansTrainingAreaArcheryPractice(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_courtyard");

			AddText("You find yourself a bow and arrow and let fly a few shots. However you are better practiced with a pistol, as all of the arrows miss the target. You hear sniggers around you ...");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansTrainingArea);
		}

		public void IsleOfTheAmazoniansTrainingAreaTargetsExamine(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("You inspect the archery targets. To your astonishment almost all of the arrow holes are within an inch of the bullseye. You wouldn't want to have a quarrel with these women!");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansTrainingArea);
		}

		/// <summary>
		/// Exercise yard, leading to the armory and the guard room.
		/// </summary>
		public void IsleOfTheAmazoniansExerciseYard(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_courtyard");

			AddText("You are in the exercise yard. There's a running track here along with various exercise machines. There are a few women here exercising ... you try to stop yourself staring.");
			AddChoice("West to armory", Buttons.X, IsleOfTheAmazoniansArmory);
			AddChoice("Do some exercise", Buttons.B, IsleOfTheAmazoniansExerciseYardTryExercising);
			AddChoice("North to guard room", Buttons.Y, IsleOfTheAmazoniansGuardRoom);
			AddChoice("South to courtyard", Buttons.A, IsleOfTheAmazoniansCourtyard);
		}

		/// <summary>
		/// Flavour text only; Continue returns to the yard.
		/// </summary>
		public void IsleOfTheAmazoniansExerciseYardTryExercising(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("You attempt to lift one of the weights but cannot budge it. As one of the Amazonian guards lifts it easily you try to explain to her that you are feeling unwell. Not surprisingly she doesn't look convinced.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansExerciseYard);
		}

		/// <summary>
		/// No UpdateBackground call, so the background from the previous scene is kept. Coming from
		/// the exercise yard, that is amazon_courtyard.
		/// </summary>
		public void IsleOfTheAmazoniansArmory(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			// The girl and her button disappear once the second girl's mission is complete.
			if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon2MissionCompleted))
			{
				AddText("You are in the Amazonian armory. There's lots of armor and weapons here, all neatly placed in racks and protected by guards.");
			}
			else
			{
				AddText("You are in the Amazonian armory. There's lots of armor and weapons here, all neatly placed in racks and protected by guards. There's a girl here who seems to be examining her feet.");
				AddChoice("Speak to girl", Buttons.A, IsleOfTheAmazoniansArmorySpeakToGirl);
			}

			AddChoice("Examine armor", Buttons.X, IsleOfTheAmazoniansArmoryArmorExamine);
			AddChoice("East to exercise yard", Buttons.B, IsleOfTheAmazoniansExerciseYard);
		}

		/// <summary>
		/// The same request-and-reward pattern, asking for the fine shoes.
		/// </summary>
		public void IsleOfTheAmazoniansArmorySpeakToGirl(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon2;

			// Without the dials mission flag she only talks about her feet.
			if (!actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansDialsMissionInProgress))
			{
				AddText("I shave my legs regularly ... if only I had something to make my feet look as nice ...");
			}
			else
			{
				AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon2MissionInProgress);

				AddText("If only I had a nice pair of shoes, I would be the envy of all the girls in the town! Kind sir, if you bring me what I want I can you give you something you may find useful ...");

				// The give option needs FoundFineShoes, the same item the entry guard rejects.
				if (actions.Contains(PirateAdventureAction.FoundFineShoes))
				{
					AddChoice("Give shoes to girl", Buttons.Y, IsleOfTheAmazoniansArmorySpeakToGirlSuccess);
				}
			}

			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansArmory);
		}

		/// <summary>
		/// The reward is the second combination part.
		/// </summary>
		public void IsleOfTheAmazoniansArmorySpeakToGirlSuccess(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.IsleOfTheAmazoniansAmazon2;

			// The completed flag hides her from the armory. Removing the shoes also removes "Offer
			// shoes" from the entry gift screen.
			AddAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon2MissionCompleted);
			AddAction(PirateAdventureAction.FoundAmazonIslandCombination2);
			RemoveAction(PirateAdventureAction.IsleOfTheAmazoniansAmazon2MissionInProgress);
			RemoveAction(PirateAdventureAction.FoundFineShoes);

			GameBase.ptr.AudioManager.PlaySound(sighFemaleSound);

			AddText("These shoes are so fine I'm surprised you didn't keep them for yourself! Thank you, and take this note detailing the second safe combination in return.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansArmory);
		}

		/// <summary>
		/// Flavour text only.
		/// </summary>
		public void IsleOfTheAmazoniansArmoryArmorExamine(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("All the armor is made of bronze shaped to fit the female form. There are silver spears and helmets with peacock feathers coming out of the top. All very tasteful ... but would any of it stop a musket ball?");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansArmory);
		}

		/// <summary>
		/// Guard room. It also keeps the previous background.
		/// </summary>
		public void IsleOfTheAmazoniansGuardRoom(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("You are in a guard room which serves as the entrance to the city jail. Two Amazonian guards are sat a table nearby looking at books.");
			AddChoice("West to jail", Buttons.X, IsleOfTheAmazoniansJail);
			AddChoice("Speak to guards", Buttons.B, IsleOfTheAmazoniansGuardRoomSpeakToGuards);
			AddChoice("South to exercise yard", Buttons.A, IsleOfTheAmazoniansExerciseYard);
		}

		/// <summary>
		/// The guards give no help, and no state changes.
		/// </summary>
		public void IsleOfTheAmazoniansGuardRoomSpeakToGuards(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("The guards are too busy gossiping between themselves to bother with you. They are looking at books that contain new fashion designs. You didn't know such things existed until now.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansGuardRoom);
		}

		/// <summary>
		/// Jail. Its girl is always present, since no flag gates her.
		/// </summary>
		public void IsleOfTheAmazoniansJail(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("You are in the jail cells of the city of Amazonia. Most of them are empty, though one of them is occupied by a sad looking girl.");
			AddChoice("Speak to girl", Buttons.X, IsleOfTheAmazoniansJailSpeakToGirl);
			AddChoice("East to guard room", Buttons.B, IsleOfTheAmazoniansGuardRoom);
		}

		/// <summary>
		/// Flavour dialogue only; character stays Max even though the girl speaks.
		/// </summary>
		public void IsleOfTheAmazoniansJailSpeakToGirl(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;

			AddText("The girl tells you she was thrown in jail for daring to suggest that men should be treated equally to women.");
			AddChoice("Continue", Buttons.A, IsleOfTheAmazoniansJail);
		}

		/// <summary>
		/// Temple square junction.
		/// </summary>
		public void IsleOfTheAmazoniansTempleSquare(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_courtyard");

			AddText("You are in the temple square, with doors leading off in all directions.");
			AddChoice("West to courtyard", Buttons.X, IsleOfTheAmazoniansCourtyard);
			AddChoice("East to living area", Buttons.B, IsleOfTheAmazoniansLivingArea);
			AddChoice("North to temple entrance", Buttons.Y, IsleOfTheAmazoniansTempleEntrance);
			AddChoice("South to forum", Buttons.A, IsleOfTheAmazoniansForum);
		}


		/// <summary>
		/// Parliament forum. It uses the interior background.
		/// </summary>
		public void IsleOfTheAmazoniansForum(object sender, EventArgs args)
		{
			character = PirateAdventureCharacter.Max;
			UpdateBackground("amazon_interior");

			// The dejected girl and her button appear only until the third girl's mission is
			// complete.
			if (actions.Contains(PirateAdventureAction.IsleOfTheAmazoniansAmazon3MissionCompleted))
			{
				AddText("You are in the forum room of the Amazonian parliament. There are rows and rows of seats benches here, all lined up in front of the main stage.");
			}
			else
			{
				AddText("You are in the forum room of the Amazonian parliament. There are rows and rows of seats benches here, all lined up in front of the main stage. There's a dejected girl here sat on one of the benches.");
				AddChoice("Speak to girl", Buttons.A, IsleOfTheAmazoniansForumSpeakToGirl);
			}

			// The only way out is north, back to the temple square.
			AddChoice("North to temple square", Buttons.Y, IsleOfTheAmazoniansTempleSquare);
		}
	}
}
