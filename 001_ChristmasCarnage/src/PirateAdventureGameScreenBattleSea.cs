/*
 * Runs one sea battle as a popup over the pirate adventure screen, against a randomly picked enemy
 * ship whose hull, crew and cannons are scaled by random factors. The constructor builds the
 * background and stat labels, then calls AdvanceTurn once to show the opening choices. Each choice
 * handler (cannons, boarding, surrender request, withdraw, retreat) changes the shared casualty
 * and enemy fields and the player's stats, sets the narrative in text, and calls AdvanceTurn
 * again. AdvanceTurn refreshes the labels and checks the end conditions in a fixed order. It then
 * shows either one button that removes the screen or the next set of choices. Player crew, hull,
 * cannons and gold live in the parent screen's playerStats and are changed through its
 * UpdatePlayerStats.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
	class PirateAdventureGameScreenBattleSea : GameScreen
	{
		/// <summary>
		/// Holds the background and the stat labels, which stay for the whole battle.
		/// </summary>
		EntityManager entityManager = new EntityManager();
		/// <summary>
		/// Holds only the current turn's buttons; they are unhooked and cleared each time new text
		/// is shown.
		/// </summary>
		EntityManager entityManagerChoices = new EntityManager();
		/// <summary>
		/// Holds the narrative text entities; old ones fade out and die rather than being cleared
		/// at once.
		/// </summary>
		EntityManager entityManagerText = new EntityManager();
		Color ColorText = Color.Black;
		/// <summary>
		/// Running narrative for the turn: handlers set or overwrite it, and AdvanceTurn may append
		/// an outcome sentence before showing it.
		/// </summary>
		string text = string.Empty;
		bool canWithdraw = true;
		/// <summary>
		/// Fade duration shared by outgoing text and incoming choice buttons.
		/// </summary>
		const int textFadeTime = 200;
		SpriteSheet spriteSheetDefault;

		Entity entityOurShipDescription;
		Entity entityTheirShipDescription;
		Entity entityTheirCrewStrength;
		Entity entityOurHullStrength;
		Entity entityTheirHullStrength;
		Entity entityOurNumCannons;
		Entity entityTheirNumCannons;
		/// <summary>
		/// Casualties of the most recent exchange, holding whole numbers in floats that UpdateText
		/// reads back as ints.
		/// </summary>
		float ourCasualties = 0;
		float theirCasualties = 0;
		int enemyHullStrength;
		int enemyCrewStrength;
		int enemyNumCannons;
		PirateAdventureGameScreen gameScreen;
		/// <summary>
		/// Counts AdvanceTurn calls; it is 0 only for the opening call from the constructor, which
		/// is when surrender and withdraw are offered.
		/// </summary>
		int turn = 0;
		/// <summary>
		/// Set by Withdraw and Retreat so the next turn that does not end the battle offers only
		/// Continue.
		/// </summary>
		bool retreat = false;
		bool enemyHasSurrendered = false;
		Ship shipPlayer;
		Ship shipEnemy;

		public PirateAdventureGameScreenBattleSea(PirateAdventureGameScreen _gameScreen)
		{
			gameScreen = _gameScreen;
			// The player's ship type is stored as an int in playerStats and used as an index into
			// the parent's ships.
			shipPlayer = gameScreen.ships[gameScreen.playerStats[(int)PlayerStatType.ShipType]];
			shipEnemy = gameScreen.ships[GetRandomEnemyShipType()];
			// Each enemy stat is its ship's base value times a random factor, truncated: a base
			// hull of 100 with a factor of 0.8 gives 80. Crew can roll up to 20% above base and
			// cannons up to 10% above.
			enemyHullStrength = (int)(shipEnemy.hullStrength * GameBase.ptr.Rand.GetFloat(0.75f, 1.0f));
			enemyCrewStrength = (int)(shipEnemy.crew * GameBase.ptr.Rand.GetFloat(0.75f, 1.2f));
			enemyNumCannons = (int)(shipEnemy.numCannons * GameBase.ptr.Rand.GetFloat(0.8f, 1.1f));

			spriteSheetDefault = GameBase.ptr.Database.Get(SpriteSheetDB.key).Get("default");

			Entity entity = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get("textures/backgrounds/sea_battle"));
			entity.FadeIn(250);
			entityManager.Add(entity);

			text = "You are in a sea battle";
			// This opening line is its own text entity; the first AddText call fades it out with
			// any other text.
			entity = EntityFactory.CreateText("temp", FontType.Consolas, Temp.Vector2(Resolution.WidthHalf, Resolution.SafeAreaYOffset + 80), text, ColorText);
			entityManagerText.Add(entity);

			entityOurShipDescription = EntityFactory.CreateText("entityOurShipDescription", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 100, Resolution.SafeAreaYOffset + 40), GetOurShipDescription(), ColorText);
			entityManager.Add(entityOurShipDescription);

			entityTheirShipDescription = EntityFactory.CreateText("entityTheirShipDescription", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 40), GetEnemyShipDescription(), ColorText);
			entityManager.Add(entityTheirShipDescription);

			// The numeric labels start as "0" and are filled in by UpdateEntityStats at the start
			// of AdvanceTurn.
			entityTheirCrewStrength = EntityFactory.CreateText("entityTheirCrewStrength", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 60), "0", ColorText);
			entityManager.Add(entityTheirCrewStrength);

			entityOurHullStrength = EntityFactory.CreateText("entityOurHullStrength", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 100, Resolution.SafeAreaYOffset + 60), "0", ColorText);
			entityManager.Add(entityOurHullStrength);

			entityTheirHullStrength = EntityFactory.CreateText("entityTheirHullStrength", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 80), "0", ColorText);
			entityManager.Add(entityTheirHullStrength);

			entityOurNumCannons = EntityFactory.CreateText("entityOurNumCannons", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 100, Resolution.SafeAreaYOffset + 100), "0", ColorText);
			entityManager.Add(entityOurNumCannons);

			entityTheirNumCannons = EntityFactory.CreateText("entityTheirNumCannons", FontType.Consolas, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 100), "0", ColorText);
			entityManager.Add(entityTheirNumCannons);

			// Shows the opening turn; turn is 0 here, so surrender and withdraw can appear, and an
			// undercrewed player gets the not-enough-crew message instead.
			AdvanceTurn();
		}

		string GetOurShipDescription()
		{
			return shipPlayer.description;
		}

		string GetEnemyShipDescription()
		{
			return shipEnemy.description;
		}

		int GetRandomEnemyShipType()
		{
			// GetInt(7) is used as an index into gameScreen.ships, so the enemy is drawn from the
			// first seven ship entries.
			return GameBase.ptr.Rand.GetInt(7);
		}


		/// <summary>
		/// Fades out every current text entity and also drops the choice buttons, but only when
		/// text exists; AddText calls RemoveChoices afterwards to cover the case where there is
		/// none.
		/// </summary>
		void RemoveText()
		{
			if (entityManagerText.Count > 0)
			{
				foreach (Entity entity in entityManagerText)
				{
					entity.FadeAndDie(textFadeTime);
				}

				// Choices are detached and discarded together with the text they answer.
				foreach (Entity entity in entityManagerChoices)
				{
					entity.RemoveEventHandler();
				}
				entityManagerChoices.Clear();
			}
		}

		void RemoveChoices()
		{
			if (entityManagerChoices.Count > 0)
			{
				foreach (Entity entity in entityManagerChoices)
				{
					entity.RemoveEventHandler();
				}
				entityManagerChoices.Clear();
			}
		}

		/// <summary>
		/// Replaces the on-screen narrative and all choices, wrapping at 55 characters and centring
		/// the block at y 350.
		/// </summary>
		void AddText(string text)
		{
			RemoveText();
			RemoveChoices();

			text = StringHelper.Wrap(text, 55);
			Vector2 position = new Vector2(Resolution.WidthHalf, 350);
			Entity entity = EntityFactory.CreateText("text", FontType.ConsolasBig, position, text, ColorText, Vector2.Zero, TextProperties.Centered);
			entity.FadeIn(100);
			entityManagerText.Add(entity);
		}

		/// <summary>
		/// Plays the sound named in the event argument, but only if no other sound is already
		/// playing, so rapid clicks do not stack audio.
		/// </summary>
		public void PlayASound(Object sender, EventArgs args)
		{
			if (GameBase.ptr.AudioManager.IsPlayingAnySound() == false)
			{
				EventArgs<string> e = args as EventArgs<string>;
				GameBase.ptr.AudioManager.PlaySound(e.Val);
			}
		}

		/// <summary>
		/// Same as the three-argument AddChoice, plus a second OnClick handler that plays the given
		/// sound.
		/// </summary>
		Entity AddChoice(string text, Buttons button, EventHandler eventHandler, string sound)
		{
			Entity entity = AddChoice(text, button, eventHandler);
			EventArgs<string> arg = new EventArgs<string>(sound);
			entity.AddEvent(Event.OnClick, new EventHandler(PlayASound), arg);
			return entity;
		}

		/// <summary>
		/// Each pad button has a fixed arrow key and screen slot: A bottom centre, Y 100 pixels
		/// above it, X on the left and B on the right, both 50 above A. Any other button keeps key
		/// A and position (0, 0).
		/// </summary>
		Entity AddChoice(string text, Buttons button, EventHandler eventHandler)
		{
			Keys key = Keys.A;
			int yOffset = Resolution.Height - (Resolution.SafeAreaYOffset + 50);

			Vector2 position = Vector2.Zero;

			switch (button)
			{
				case Buttons.A:
					key = Keys.Down;
					position.X = Resolution.WidthHalf - 100;
					position.Y = yOffset;
					break;
				case Buttons.Y:
					key = Keys.Up;
					position.X = Resolution.WidthHalf - 100;
					position.Y = yOffset - 100;
					break;
				case Buttons.X:
					key = Keys.Left;
					position.X = Resolution.SafeAreaXOffset + 75;
					position.Y = yOffset - 50;
					break;
				case Buttons.B:
					key = Keys.Right;
					position.X = Resolution.Width - Resolution.SafeAreaXOffset - 375;
					position.Y = yOffset - 50;
					break;
			}

			// The leading spaces in the label leave room for the button icon drawn at its start.
			Entity entity = EntityFactory.CreateUIButton("Choice", spriteSheetDefault, UIHelper.ButtonToTextureName(button), position, "       " + text, button, key, eventHandler, true, ColorText, FontType.Consolas, Temp.Vector2(0, -3));
			// Starting hidden and then fading in makes the button appear gradually.
			entity.UiState = UiState.Hidden;
			entity.FadeIn(textFadeTime);
			entityManagerChoices.Add(entity);
			return entity;
		}

		/// <summary>
		/// Refreshes the numeric labels from the enemy fields and the parent's playerStats; player
		/// crew and the ship descriptions are not rewritten here.
		/// </summary>
		void UpdateEntityStats()
		{
			entityTheirCrewStrength.SetText("Enemy crew : " + enemyCrewStrength.ToString());
			entityOurHullStrength.SetText("Your hull : " + gameScreen.playerStats[(int)PlayerStatType.ShipHullStrength].ToString());
			entityTheirHullStrength.SetText("Enemy hull : " + enemyHullStrength.ToString());
			entityOurNumCannons.SetText("Your cannons : " + gameScreen.playerStats[(int)PlayerStatType.ShipNumCannons].ToString());
			entityTheirNumCannons.SetText("Enemy cannons : " + enemyNumCannons.ToString());
		}

		void SpoilsOfWar()
		{
			// Gold scales with the enemy ship type: a type value of 2 with a roll of 100 gives (1
			// + 2) * 100 = 300. The message is appended to text and the gold is added to the
			// player's stats.
			int gold = (int)((1 + (int)shipEnemy.type) * GameBase.ptr.Rand.GetFloat(50, 150));
			switch (GameBase.ptr.Rand.GetInt(3))
			{
				case 0:
					text += " You are rewarded with " + gold.ToString() + " gold from the enemy ship.";
					break;
				case 1:
					text += " Your men gather " + gold.ToString() + " gold from the defeated vessel.";
					break;
				default:
					text += " You add " + gold.ToString() + " to your hoard of gold from this victory.";
					break;
			}
			gameScreen.UpdatePlayerStats(PlayerStatType.Gold, gold);
		}

		/// <summary>
		/// Decides the turn from current stats, checking player hull, enemy hull, player crew,
		/// surrender, then enemy crew. A sunk player therefore loses even if the enemy sank in the
		/// same exchange, and a sunk enemy gives no gold while a killed crew or a surrender does.
		/// Each final branch shows one button leading to BackToGame; otherwise the narrative and
		/// the next choices appear.
		/// </summary>
		void AdvanceTurn()
		{
			UpdateEntityStats();

			if (gameScreen.playerStats[(int)PlayerStatType.ShipHullStrength] <= 0)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " Your ship has been wrecked in the battle!";
						break;
					case 1:
						text += " Your ship cannot take any more. There is a crash as it breaks up and begins sinking!";
						break;
					default:
						text += " The enemy cannonballs have done their work, your ship is now shattered!";
						break;
				}
				AddText(text);
				AddChoice("Continue", Buttons.A, new EventHandler(BackToGame));
			}
			else if (enemyHullStrength == 0)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " The enemy ship sinks beneath the waves ... there will be no booty from this battle!";
						break;
					case 1:
						text += " The battle is won ... the enemy ship sinks before your eyes.";
						break;
					default:
						text += " The enemy breaks up and sinks quickly, taking all their gold!";
						break;
				}
				AddText(text);
				AddChoice("Continue", Buttons.A, new EventHandler(BackToGame));
			}
			else if (gameScreen.playerStats[(int)PlayerStatType.Crew] <= gameScreen.minCrewToFight)
			{
				if (turn == 0)
				{
					int textChoice = GameBase.ptr.Rand.GetInt(3);
					switch (textChoice)
					{
						case 0:
							// The message asks for minCrewToFight + 1 because the check also
							// rejects a crew equal to the minimum.
							text = " Unfortunately you will need at least " + (gameScreen.minCrewToFight + 1).ToString() + " crew to take part in this battle.";
							break;
						case 2:
							text = " You don't have enough crew to fight a battle. You need at least " + (gameScreen.minCrewToFight + 1).ToString() + " men.";
							break;
						default:
							text = " With only a crew of " + gameScreen.minCrewToFight.ToString() + " you will need to hire more men to fight with!";
							break;
					}
				}
				else
				{
					int textChoice = GameBase.ptr.Rand.GetInt(3);
					switch (textChoice)
					{
						case 0:
							text += " Surrounded by bodies of your dead comrades you have no choice but to flee the battle!";
							break;
						case 1:
							text += " You have lost! You don't have enough crew to continue the battle, so you are forced to withdraw.";
							break;
						default:
							text += " Too many of your crew have been lost, you have no choice but to retreat!";
							break;
					}
				}
				AddText(text);
				AddChoice("Retreat", Buttons.A, new EventHandler(BackToGame));
			}
			else if (enemyHasSurrendered == true)
			{
				// SpoilsOfWar appends to the surrender message set by RequestSurrender.
				SpoilsOfWar();
				AddText(text);
				AddChoice("Continue", Buttons.A, new EventHandler(BackToGame));
			}
			else if (enemyCrewStrength == 0)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " The enemy crew have all been killed!";
						break;
					case 1:
						text += " You leave no man alive on the enemy ship, they are all dead!";
						break;
					default:
						text += " Your crew is victorious, none of the enemy are left standing.";
						break;
				}
				SpoilsOfWar();
				AddText(text);
				AddChoice("Continue", Buttons.A, new EventHandler(BackToGame));
			}
			else
			{
				AddText(text);

				if (retreat == true)
				{
					AddChoice("Continue", Buttons.A, new EventHandler(BackToGame));
				}
				else
				{
					AddChoice("Fire cannons", Buttons.X, new EventHandler(AttackCannons));
					AddChoice("Board enemy ship", Buttons.B, new EventHandler(AttackBoard));
					// Surrender and withdraw are offered only before any fighting; afterwards A
					// becomes Retreat, which still costs an exchange of fire.
					if (turn == 0)
					{
						AddChoice("Request their surrender", Buttons.Y, new EventHandler(RequestSurrender));
						if (canWithdraw)
						{
							AddChoice("Withdraw", Buttons.A, new EventHandler(Withdraw));
						}
					}
					else
					{
						if (canWithdraw)
						{
							AddChoice("Retreat", Buttons.A, new EventHandler(Retreat));
						}
					}
				}
			}
			// Incremented after every call, including ones that end the battle.
			turn++;
		}

		/// <summary>
		/// Boarding repeats melee rounds until the enemy crew is gone or the player is down to
		/// minCrewToFight. Each round the player loses about the enemy's crew size and the enemy
		/// loses about the player's, both ±15%, with the player's loss capped at the minimum.
		/// Example: crew 30, minimum 5, enemy 20, multipliers 1.0: we lose 20, they lose 30 clamped
		/// to 20, ending at crew 10 and enemy 0. Only the last round's counts remain for
		/// UpdateText.
		/// </summary>
		void UpdateCasualtiesBoarding()
		{
			do
			{
				float multiplier = GameBase.ptr.Rand.GetFloat(0.85f, 1.15f);
				ourCasualties = (int)(enemyCrewStrength * multiplier);
				if (gameScreen.playerStats[(int)PlayerStatType.Crew] - ourCasualties < gameScreen.minCrewToFight)
				{
					ourCasualties = gameScreen.playerStats[(int)PlayerStatType.Crew] - gameScreen.minCrewToFight;
				}
				multiplier = GameBase.ptr.Rand.GetFloat(0.85f, 1.15f);
				// Reads the player's crew before this round's losses are applied.
				theirCasualties = (int)(gameScreen.playerStats[(int)PlayerStatType.Crew] * multiplier);
				if (theirCasualties > enemyCrewStrength)
				{
					theirCasualties = enemyCrewStrength;
				}
				gameScreen.UpdatePlayerStats(PlayerStatType.Crew, (int)-ourCasualties);
				enemyCrewStrength -= (int)theirCasualties;
				if (enemyCrewStrength < 0)
				{
					enemyCrewStrength = 0;
				}

			} while (enemyCrewStrength > 0 && gameScreen.playerStats[(int)PlayerStatType.Crew] > gameScreen.minCrewToFight);
		}

		/// <summary>
		/// One exchange of cannon fire: our crew losses come from the enemy's cannons and theirs
		/// from ours, each scaled by the caller's multiplier and a ±15% roll, and each hull loses a
		/// quarter of the crew its side lost. Example: 10 enemy cannons at 1.1 gives 11 dead; with
		/// crew 15 and minimum 8 that caps at 7, and our hull loses (int)(0.25 * 7) = 1.
		/// </summary>
		void UpdateCasualtiesCannons(float ourCasualtiesMultiplier, float theirCasualtiesMultiplier)
		{
			ourCasualtiesMultiplier *= GameBase.ptr.Rand.GetFloat(0.85f, 1.15f);
			theirCasualtiesMultiplier *= GameBase.ptr.Rand.GetFloat(0.85f, 1.15f);
			ourCasualties = (int)(enemyNumCannons * ourCasualtiesMultiplier);
			if (gameScreen.playerStats[(int)PlayerStatType.Crew] - ourCasualties < gameScreen.minCrewToFight)
			{
				ourCasualties = gameScreen.playerStats[(int)PlayerStatType.Crew] - gameScreen.minCrewToFight;
			}
			float fCasualties = 0.25f;
			int casualties = (int)(fCasualties * ourCasualties);
			// Player hull is reduced here, before the player's crew loss is applied at the end.
			gameScreen.UpdatePlayerStats(PlayerStatType.ShipHullStrength, -casualties);

			// Enemy losses are capped at its remaining crew, which also limits the enemy's hull
			// loss.
			theirCasualties = (int)(gameScreen.playerStats[(int)PlayerStatType.ShipNumCannons] * theirCasualtiesMultiplier);
			if (theirCasualties > enemyCrewStrength)
			{
				theirCasualties = enemyCrewStrength;
			}
			enemyCrewStrength -= (int)theirCasualties;
			if (enemyCrewStrength < 0)
			{
				enemyCrewStrength = 0;
			}
			casualties = (int)(fCasualties * theirCasualties);
			enemyHullStrength -= casualties;
			if (enemyHullStrength < 0)
			{
				enemyHullStrength = 0;
			}

			gameScreen.UpdatePlayerStats(PlayerStatType.Crew, (int)-ourCasualties);
		}

		/// <summary>
		/// Rebuilds text from the given lead sentence plus one randomly worded sentence for each
		/// side's losses. The zero, one or count wording is chosen from the integer part of the
		/// casualty fields.
		/// </summary>
		void UpdateText(string str)
		{
			text = str;

			if ((int)ourCasualties == 0)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " None of your crew die during the attack.";
						break;
					case 1:
						text += " All of your men survive this round of battle.";
						break;
					default:
						text += " You suffer no casualties during the fighting.";
						break;
				}
			}
			else if (1 == (int)ourCasualties)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " You suffer a single casualty during the fighting.";
						break;
					case 1:
						text += " One of your men falls during the battle.";
						break;
					default:
						text += " Just one of your men is killed this round.";
						break;
				}
			}
			else
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " You suffer " + ((int)ourCasualties).ToString() + " casualties in the exchange of fire.";
						break;
					case 1:
						text += " " + ((int)ourCasualties).ToString() + " of your crew die in the fighting.";
						break;
					default:
						text += " This round you lose " + ((int)ourCasualties).ToString() + " of your crew.";
						break;
				}
			}

			if ((int)theirCasualties == 0)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " None of the enemy die during the attack.";
						break;
					case 1:
						text += " All of the enemy survive this round of battle.";
						break;
					default:
						text += " The enemy suffer no casualties during the fighting.";
						break;
				}
			}
			else if (1 == (int)theirCasualties)
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " The enemy suffer a single casualty during the fighting.";
						break;
					case 1:
						text += " One of the enemy falls during the battle.";
						break;
					default:
						text += " Just one of the enemy is slain during the fighting.";
						break;
				}
			}
			else
			{
				int textChoice = GameBase.ptr.Rand.GetInt(3);
				switch (textChoice)
				{
					case 0:
						text += " The enemy suffer " + ((int)theirCasualties).ToString() + " casualties in the fighting.";
						break;
					case 1:
						text += " " + ((int)theirCasualties).ToString() + " of the enemy number die in the fighting.";
						break;
					default:
						text += " This round you kill " + ((int)theirCasualties).ToString() + " of the enemy.";
						break;
				}
			}
		}

		/// <summary>
		/// Multipliers of 1 make an even exchange.
		/// </summary>
		public void AttackCannons(Object sender, EventArgs args)
		{
			UpdateCasualtiesCannons(1, 1);
			switch (GameBase.ptr.Rand.GetInt(3))
			{
				case 0:
					UpdateText("Your crew exchange cannon fire with the enemy ship.");
					break;

				case 1:
					UpdateText("The air is thick with gunpowder as you exchange fire with the enemy!");
					break;

				default:
					UpdateText("Your crew fires upon the enemy, who return fire.");
					break;
			}
			AdvanceTurn();
		}

		public void AttackBoard(Object sender, EventArgs args)
		{
			UpdateCasualtiesBoarding();
			switch (GameBase.ptr.Rand.GetInt(3))
			{
				case 0:
					UpdateText("You bring your ship alongside the enemy and you and your crew leap across!");
					break;

				case 1:
					UpdateText("Your crew swarm over the enemy vessel, taking the fight to them!");
					break;

				default:
					UpdateText("Your men leap aboard the enemy ship; there's a fierce battle on their deck!");
					break;
			}
			AdvanceTurn();
		}

		public void Withdraw(Object sender, EventArgs args)
		{
			// Withdrawing costs no casualties and replaces the text outright.
			retreat = true;
			switch (GameBase.ptr.Rand.GetInt(3))
			{
				case 0:
					text = "This is one battle you will leave for another time.";
					break;

				case 1:
					text = "You order your ship to pull away without engaging the enemy";
					break;

				default:
					text = "You decide to avoid battle entirely and instruct your ship to withdraw ...";
					break;
			}
			AdvanceTurn();
		}

		public void Retreat(Object sender, EventArgs args)
		{
			retreat = true;
			// Fleeing means taking 20% more fire and returning only a fifth as much; retreat is
			// set first so a surviving turn offers just Continue.
			UpdateCasualtiesCannons(1.2f, 0.2f);
			switch (GameBase.ptr.Rand.GetInt(3))
			{
				case 0:
					UpdateText("It's time to run for it!");
					break;

				case 1:
					UpdateText("You shout to your men to disengage from the fighting.");
					break;

				default:
					UpdateText("Your instruct your ship to flee from the battle.");
					break;
			}
			AdvanceTurn();
		}

		/// <summary>
		/// The enemy gives up only if the player has more than twice its cannons: 10 enemy cannons
		/// surrender to 21 but not to 20.
		/// </summary>
		bool GetEnemyHasSurrendered()
		{
			return enemyNumCannons * 2 < gameScreen.playerStats[(int)PlayerStatType.ShipNumCannons];
		}

		public void RequestSurrender(Object sender, EventArgs args)
		{
			// Stored so that AdvanceTurn takes the surrender branch and awards spoils.
			enemyHasSurrendered = GetEnemyHasSurrendered();
			if (enemyHasSurrendered)
			{
				switch (GameBase.ptr.Rand.GetInt(3))
				{
					case 0:
						text = "The captain of the other ship surrenders!";
						break;

					case 1:
						text = "The enemy crew stand down like cowards! They refuse to fight you!";
						break;

					default:
						text = "The other ship lay down their arms, you are free to board them!";
						break;
				}
			}
			else
			{
				// A refused request costs a lopsided exchange, 1.2 against 0.7.
				UpdateCasualtiesCannons(1.2f, 0.7f);
				switch (GameBase.ptr.Rand.GetInt(3))
				{
					case 0:
						UpdateText("The other ship responds to your request to surrender with a volley of cannonballs!");
						break;

					case 1:
						UpdateText("The enemy replies in the form of a thunderous broadside!");
						break;

					default:
						UpdateText("The enemy ship refuses to surrender, and starts firing at you to prove it!");
						break;
				}
			}
			AdvanceTurn();
		}

		public override void LoadContent()
		{
			base.LoadContent();
		}

		/// <summary>
		/// Removing this popup returns control to the screen beneath it.
		/// </summary>
		private void BackToGame(Object sender, EventArgs e)
		{
			GameBase.ptr.RemoveScreen(this);
		}

		/// <summary>
		/// The parent's resource display is also updated and drawn here, so it stays live above
		/// this popup.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			entityManager.Update(gameTime);
			entityManagerText.Update(gameTime);
			entityManagerChoices.Update(gameTime);
			gameScreen.entityManagerResources.Update(gameTime);
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
			entityManager.Draw(spriteBatch);
			entityManagerText.Draw(spriteBatch);
			entityManagerChoices.Draw(spriteBatch);
			gameScreen.entityManagerResources.Draw(spriteBatch);
		}

		/// <summary>
		/// Only the current choice buttons receive input; nothing is passed to the base handler.
		/// </summary>
		public override bool HandleInput(InputState input)
		{
			return entityManagerChoices.HandleInput(input);
		}

		public override ScreenType Type()
		{
			return ScreenType.PirateAdventureSeaBattle;
		}

		public override bool IsPopup()
		{
			return true;
		}
	}
}
