/*
 * Runs a popup blackjack table over a pirate adventure screen and bets the player's gold through
 * that screen. A small state machine drives play: UpdateState runs the handler for the current
 * state, and choice buttons or a millisecond countdown in stateTime decide when it runs next.
 * UpdateRules checks every frame for a bust or a settled dealer hand. Cards are drawn without
 * repeats from a 52-bit used-card mask, and each hand is totalled twice, once with aces as 1 and
 * once as 11, which BestScore combines. Stakes leave the player when placed and come back on a win
 * or draw, and the session's net is kept for the farewell message.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{
	// the card-back column of each venue; the other venues pass 0 (Port Crown) and 1 (Port Scumm)
	internal static class PirateAdventureGameScreenBlackjackState
	{
		public const int PortSpiceTavern = 2;
	}

	internal class PirateAdventureGameScreenBlackjack : GameScreen
	{
		/// <summary>
		/// Round flow: Instructions, then PlayerBet, Deal4Cards, PlayerTurn and DealerTurn, ending
		/// in GameWon, GameLost or GameDraw, which lead back to PlayerBet or on to EndOfGame.
		/// </summary>
		private enum State
		{
			Instructions,
			PlayerBet,
			Deal4Cards,
			PlayerTurn,
			DealerTurn,
			GameWon,
			GameLost,
			GameDraw,
			EndOfGame,
			Max
		}

		private const int MaxCardsValue						= 21;
		/// <summary>
		/// Delay before the next state runs after a bust or a settled hand, and between a hit and
		/// the return of the choices.
		/// </summary>
		private const int StateTimeDelayInMS				= 500;
		private const int textFadeTime						= 200;
		private const int NumCardsInSuit					= 13;
		private const int NumSuitsInADeck					= 4;
		/// <summary>
		/// Used both as the y line player cards land on and as the x of the first card in either
		/// hand.
		/// </summary>
		private const float playerCardYPosition				= 400.0f; 
		private const float dealerCardYPosition				= 180.0f; 
		SpriteSheet spriteSheetDefault						= null;
		Entity entityPot									= null;
		Entity entityScorePlayer							= null;
		Entity entityScoreDealer							= null;
		Entity dealerFaceDownCard							= null;
		int individualCardTextureWidth						= 0;
		int individualCardTextureHeight						= 0;
		/// <summary>
		/// Separate managers let text, choices and cards be faded or cleared as groups; Draw
		/// renders them as background, cards, text, then choices.
		/// </summary>
		EntityManager entityManager							= new EntityManager();
		EntityManager entityManagerChoices					= new EntityManager();
		EntityManager entityManagerText						= new EntityManager();
		EntityManager entityManagerPlayingCards				= new EntityManager();
		int SmallBet										= 10;
		int MediumBet										= 50;
		int LargeBet										= 100;
		/// <summary>
		/// pot is the current round's stake; playerTotalRunningPot is the net gold change over
		/// every round since this screen opened, and is negative when the player is behind.
		/// </summary>
		int pot												= 0;
		int playerTotalRunningPot							= 0;
		int gameCount										= 0;
		/// <summary>
		/// Each hand keeps an ace-as-1 total and an ace-as-11 total, and the two differ only when
		/// the hand holds an ace.
		/// </summary>
		int playerScoreAceIsOne								= 0;
		int playerScoreAceIsEleven							= 0;
		int dealerScoreAceIsOne								= 0;
		int dealerScoreAceIsEleven							= 0;
		int numPlayerCards									= 0;
		int numDealerCards									= 0;
		bool revealDealerScore								= false;
		/// <summary>
		/// Countdown in milliseconds; at zero or above it is running, and UpdateState fires once
		/// when it drops below zero.
		/// </summary>
		int stateTime										= 0;
		Color ColorText										= Color.LightGray;
		string text											= String.Empty;
		PirateAdventureGameScreen gameScreen				= null;
		State state											= State.Instructions;
		/// <summary>
		/// One bit per deck index, set when that card is dealt, so no card repeats until InitRound
		/// clears the mask.
		/// </summary>
		BitArray cards										= null;
		int TotalCardsInDeck								= PirateAdventureGameScreenBlackjack.NumCardsInSuit * PirateAdventureGameScreenBlackjack.NumSuitsInADeck;
		Texture2D cardsTexture								= null;
		Texture2D backOfCardsTexture						= null;
		/// <summary>
		/// Column of the card-back texture used for the dealer's hidden card, measured in face-card
		/// widths.
		/// </summary>
		readonly int cardBackOffset							= 0;

		/// <summary>
		/// Sets up the background and score text, picks the opening state, then calls UpdateState
		/// to show it.
		/// </summary>
		public PirateAdventureGameScreenBlackjack(PirateAdventureGameScreen _gameScreen, bool useDefaultCardTexture, int _cardBackOffset)
		{
			gameScreen			= _gameScreen;
			cardBackOffset		= _cardBackOffset;
			cardsTexture		= GameBase.ptr.TextureManager.Get( useDefaultCardTexture ? "textures/blackjack/classic_13x4x560x780" : "textures/blackjack/modern_13x4x560x780" );
			backOfCardsTexture	= GameBase.ptr.TextureManager.Get( "textures/blackjack/card_backs" );
			// The face texture is split into 13 columns by 4 rows, one cell per card, and the back
			// texture is cut with the same column width.
			individualCardTextureWidth	= cardsTexture.Width / PirateAdventureGameScreenBlackjack.NumCardsInSuit;
			individualCardTextureHeight = cardsTexture.Height / PirateAdventureGameScreenBlackjack.NumSuitsInADeck;
			cards								= new BitArray(TotalCardsInDeck, false);
			
			spriteSheetDefault					= (GameBase.ptr.Database.Get( SpriteSheetDB.key ) as SpriteSheetDB).Get( "default" );

			// background
			Entity entityBackground				= EntityFactory.CreateSprite( "background", GameBase.ptr.TextureManager.Get("textures/backgrounds/blackjack") );
			entityBackground.FadeIn(250);
			entityManager.Add(entityBackground);

			// entities
			text								= "";
			entityPot							= EntityFactory.CreateText( "pot", FontType.LargeMonospace, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 40),	"0", ColorText );
			entityPot.FadeIn(PirateAdventureGameScreenBlackjack.textFadeTime);
			entityManager.Add(entityPot);
			entityScorePlayer					= EntityFactory.CreateText( "entityScorePlayer", FontType.LargeMonospace, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 60),	"0", ColorText );
			entityScorePlayer.FadeIn(PirateAdventureGameScreenBlackjack.textFadeTime);
			entityManager.Add(entityScorePlayer);
			entityScoreDealer					= EntityFactory.CreateText( "entityScoreDealer", FontType.LargeMonospace, Temp.Vector2(Resolution.SafeAreaXOffset + 500, Resolution.SafeAreaYOffset + 80),	"0", ColorText );
			entityScoreDealer.FadeIn(PirateAdventureGameScreenBlackjack.textFadeTime);
			entityManager.Add(entityScoreDealer);
		
			// The BlackjackPlayed check must come before AddAction, or the instructions would
			// never be offered; a returning player starts at the bet choice.
			state								= (gameScreen.actions.Contains(PirateAdventureAction.BlackjackPlayed)) ? State.PlayerBet : State.Instructions;
			gameScreen.AddAction(PirateAdventureAction.BlackjackPlayed);

			// begin
			UpdateState();
		}

		private void RemoveText()
		{
			// Fades out every held text entity and, only when some text is held, also drops the
			// choices.
			if( 0 < this.entityManagerText.Count )
			{
				foreach( Entity entity in this.entityManagerText )
					entity.FadeAndDie(PirateAdventureGameScreenBlackjack.textFadeTime);
				// Handlers are detached before clearing, so a removed button can no longer call
				// back into the state machine.
				foreach( Entity entity in this.entityManagerChoices )
					entity.RemoveEventHandler();
				this.entityManagerChoices.Clear();
			}
		}

		private void RemoveChoices()
		{
			if( 0 < this.entityManagerChoices.Count )
			{
				foreach( Entity entity in this.entityManagerChoices )
					entity.RemoveEventHandler();
				this.entityManagerChoices.Clear();
			}
		}

		void AddText(String text)
		{
			// The previous message and all choices are cleared first, so callers must add their
			// choices after the text.
			RemoveText();
			RemoveChoices();
			text					= StringHelper.Wrap( text, 55 );
			Vector2 textPosition	= new Vector2(Resolution.WidthHalf, Resolution.HeightHalf);
			Entity entityText		= EntityFactory.CreateText( "text", FontType.LargeMonospaceShadow, textPosition, text, ColorText, Vector2.Zero, TextProperties.Centered );
			entityText.FadeIn(100);
			entityManagerText.Add(entityText);
		}

		public void PlayASound(Object sender, EventArgs args)
		{
			// Skips the sound while any other is playing; args must be the EventArgs<String> built
			// by the four-argument AddChoice, or soundName is null.
			if( !GameBase.ptr.AudioManager.IsPlayingAnySound() )
			{
				EventArgs<String> soundName = args as EventArgs<String>;
				GameBase.ptr.AudioManager.PlaySound( soundName.Val );
			}
		}

		Entity AddChoice(String text, Buttons button, EventHandler eventHandler, String sound)
		{
			Entity entity				= AddChoice(text, button, eventHandler);
			EventArgs< string > args	= new EventArgs<string>( sound );
			// The sound is tied to the button's Updated event, and PlayASound plays it only when
			// no other audio is playing.
			entity.AddEvent( Event.Updated, PlayASound, args );
			return entity;
		}

		Entity AddChoice(String text, Buttons button, EventHandler eventHandler)
		{
			// Each face button gets a keyboard twin and a screen slot: A/Down on the bottom row,
			// Y/Up 100 above it, X/Left at the left and B/Right at the right, both 50 above the
			// bottom. Other buttons keep Keys.A at the origin.
			Keys keyboardKey	= Keys.A;
			int yPos			= (int)(Resolution.Height - (Resolution.SafeAreaYOffset + 50));
			Vector2 position	= Vector2.Zero;

			switch (button)
			{
				case Buttons.A:
						keyboardKey = Keys.Down;
						position.X = Resolution.WidthHalf - 100;
						position.Y = yPos;
					break;

				case Buttons.Y:
						keyboardKey = Keys.Up;
						position.X = Resolution.WidthHalf - 100;
						position.Y = yPos - 100;
					break;

				case Buttons.X:
						keyboardKey = Keys.Left;
						position.X = (Resolution.SafeAreaXOffset + 75);
						position.Y = yPos - 50;
					break;

				case Buttons.B:
						keyboardKey = Keys.Right;
						position.X = (Resolution.Width - Resolution.SafeAreaXOffset - 375);
						position.Y = yPos - 50;
					break;

				default: break;
			}
			
			Entity newChoice	= EntityFactory.CreateUIButton("Choice", spriteSheetDefault, UIHelper.ButtonToTextureName(button), position, "       " + text, button, keyboardKey, eventHandler, true, ColorText, FontType.LargeMonospace, Temp.Vector2(0, -3) );
			newChoice.UiState	= UiState.Pressed;
			newChoice.FadeIn(PirateAdventureGameScreenBlackjack.textFadeTime);
			entityManagerChoices.Add(newChoice);
			return newChoice;
		}

		void UpdateEntityStats()
		{			
			// Player totals read as ace-as-1 / ace-as-11; the dealer's stay hidden until Stick
			// sets revealDealerScore.
			entityPot.SetText( "Pot : " + pot );
			entityScorePlayer.SetText( "Player : " + playerScoreAceIsOne + " / " + playerScoreAceIsEleven );
			if( revealDealerScore )
				entityScoreDealer.SetText( "Dealer : " + dealerScoreAceIsOne + " / " + dealerScoreAceIsEleven );
			else
				entityScoreDealer.SetText( "Dealer : ?" );
		}

		/// <summary>
		/// Called from the constructor, from choice handlers and from UpdateStateTime when the
		/// countdown expires; the score text is refreshed before the state's handler runs.
		/// </summary>
		void UpdateState()
		{
			UpdateEntityStats();
			switch (state)
			{
				default: break;
				case State.Instructions:	Instructions();		break;
				case State.PlayerBet:		PlayerBet();		break;
				case State.Deal4Cards:		Deal4Cards();		break;
				case State.PlayerTurn:		PlayerTurn();		break;
				case State.DealerTurn:		DealerTurn();		break;
				case State.GameWon:			GameWon();			break;
				case State.GameLost:		GameLost();			break;
				case State.GameDraw:		GameDraw();			break;
				// EndOfGame closes the screen once LeaveGame's 3000 ms countdown runs out.
				case State.EndOfGame:		BackToGame(this, EventArgs.Empty);		break;
			}
		}

		void Instructions()
		{
			AddText("You are at the blackjack table. Do you need instructions on how to play?");
			AddChoice("Yes", Buttons.X, InstructionsYes);
			AddChoice("No", Buttons.B, InstructionsNo);
		}

		void InstructionsYes(object sender, EventArgs e)
		{
			AddText("The goal is to have a higher point total than the dealer without going over 21. The values of the cards in each hand are added with 2 through 10 having face value, Ace having value 1 or 11, and King, Jack, and Queen cards having the value 10. You go first, followed by the dealer.");
			AddChoice("Continue", Buttons.A, InstructionsNo);
		}

		void InstructionsNo(object sender, EventArgs e)
		{
			state = State.PlayerBet;
			UpdateState();
		}

		void GameWon()
		{
			++gameCount;
			int random = GameBase.ptr.Rand.GetInt(3);
			switch (random)
			{
				case 0: AddText("Well done! You win " + pot + " gold!"); break;
				case 1: AddText("A good game, you take all " + pot + " gold!"); break;
				default: AddText("You have won! Congratulations!"); break;
			}
			// Twice the pot, because the stake was already taken when the bet was placed: a 50 bet
			// goes -50, then +100, a net gain of 50.
			int gold = pot * 2;
			gameScreen.UpdatePlayerStats(PlayerStatType.Gold, gold);
			playerTotalRunningPot += gold;

			AddChoice("Play again", Microsoft.Xna.Framework.Input.Buttons.X, PlayAgain);
			AddChoice("Leave game", Microsoft.Xna.Framework.Input.Buttons.B, LeaveGame);
		}

		void GameLost()
		{
			++gameCount;
			int random = GameBase.ptr.Rand.GetInt(3);
			switch (random)
			{
				case 0: AddText("You lost this time."); break;
				case 1: AddText("You have lost. The pot is kept by the dealer."); break;
				default: AddText("You lose. Better luck next time!"); break;
			}

			AddChoice("Play again", Microsoft.Xna.Framework.Input.Buttons.X, PlayAgain);
			AddChoice("Leave game", Microsoft.Xna.Framework.Input.Buttons.B, LeaveGame);
		}

		void GameDraw()
		{
			++gameCount;
			// A draw returns only the stake, so the round nets zero: -pot at the bet and +pot
			// here.
			gameScreen.UpdatePlayerStats(PlayerStatType.Gold, pot);
			playerTotalRunningPot += pot;
			int random = GameBase.ptr.Rand.GetInt(3);
			switch (random)
			{
				case 0: AddText("The game was a draw. We play again."); break;
				case 1: AddText("It was a tie, so you get your money back."); break;
				default: AddText("The game was a draw, and your bet is returned."); break;
			}

			AddChoice("Play again", Microsoft.Xna.Framework.Input.Buttons.X, PlayAgain);
			AddChoice("Leave game", Microsoft.Xna.Framework.Input.Buttons.B, LeaveGame);
		}

		void PlayAgain(object sender, EventArgs e)
		{
			state = State.PlayerBet;
			UpdateState();
		}

		void LeaveGame(object sender, EventArgs e)
		{
			state = State.EndOfGame;
			// After 3000 ms UpdateStateTime reruns UpdateState, which in EndOfGame removes the
			// screen.
			stateTime = 3000;

			// The message follows the session's net: a won 50 bet and a lost 10 bet give -50 + 100
			// - 10 = 40, the profit branch.
			if (playerTotalRunningPot > 0)
			{
				int random = GameBase.ptr.Rand.GetInt(3);
				switch (random)
				{
					case 0: AddText("Well done, you made a profit of " + playerTotalRunningPot + "!"); break;
					case 1: AddText("You have won " + playerTotalRunningPot + " gold. Well done!"); break;
					default: AddText("Well done, you leave with more gold (" + playerTotalRunningPot + ") than you started with."); break;
				}
			}
			else if (playerTotalRunningPot < 0)
			{
				int random = GameBase.ptr.Rand.GetInt(3);
				switch (random)
				{
					case 0: AddText("Hard luck, you lost " + -playerTotalRunningPot + " gold overall."); break;
					case 1: AddText("You lose " + -playerTotalRunningPot + " gold. Better luck next time!"); break;
					default: AddText("Unfortunately you lost more than you won (" + (-playerTotalRunningPot) + " gold)."); break;
				}
			}
			else if (gameCount > 0)
			{
				// A net of zero after at least one round gets the unchanged-gold message.
				int random = GameBase.ptr.Rand.GetInt(3);
				switch (random)
				{
					case 0: AddText("You leave with the same amount of money you started with."); break;
					case 1: AddText("You neither won nor lost gold during this game."); break;
					default: AddText("Your gold remains unchanged."); break;
				}
			}
			else
			{
				// No round was played, so the screen closes at once rather than after the
				// countdown.
				BackToGame(null, EventArgs.Empty);
			}
		}

		void PlayerTurn()
		{
			RemoveText();
			RemoveChoices();
			
			// Runs after Deal4Cards' 2000 ms delay and after each hit's 500 ms delay, restoring
			// the two choices.
			AddChoice("Stand", Buttons.X, Stick);
			AddChoice("Hit me", Buttons.B, Twist);
		}

		void Stick(object sender, EventArgs e) 
		{
			// Showing the dealer totals and removing the card back reveal the hidden second card;
			// DealerTurn runs after 2000 ms, but UpdateRules may settle the hand first on the
			// dealer's two cards.
			revealDealerScore = true;
			dealerFaceDownCard.FadeAndDie(250);
			dealerFaceDownCard = null;
			RemoveChoices();
			state = State.DealerTurn;
			UpdateEntityStats();
			stateTime = 2000;
		}
		
		void Twist(object sender, EventArgs e) 
		{
			// The card is dealt at once; removing the choices blocks another hit until PlayerTurn
			// re-adds them 500 ms later, and UpdateRules checks for a bust in between.
			AddPlayerCard( -individualCardTextureHeight );
			RemoveChoices();
			UpdateEntityStats();
			stateTime = StateTimeDelayInMS;
		}

		void DealerTurn()
		{
			// Each call deals one card and rearms a 1000 ms timer, so the dealer keeps drawing
			// every second until UpdateRules picks a result. For example, if the player stands on
			// 18 and the dealer holds 17, there is no result yet; the dealer draws a 5, reaches
			// 22, busts, and the player wins.
			AddDealerCard( -individualCardTextureHeight );
			UpdateEntityStats();
			stateTime = 1000;
		}

		void PlayerBet()
		{
			// InitRound runs before the affordability checks, so every bet screen starts from an
			// empty table.
			InitRound();

			// playerStats[0] is compared with each bet size: 60 offers Bet 10 and Bet 50 but not
			// Bet 100, and below 10 only Leave game is offered.
			if (gameScreen.playerStats[0] < SmallBet)
			{
				AddText("Unfortunately you will need at least " + SmallBet + " gold to play a game of blackjack.");
			}
			else
			{
				AddChoice("Bet " + SmallBet, Buttons.X, PlaceSmallBet);

				if (gameScreen.playerStats[0] >= MediumBet)
					AddChoice( "Bet " + MediumBet, Buttons.Y, PlaceMediumBet );

				if (gameScreen.playerStats[0] >= LargeBet)
					AddChoice( "Bet " + LargeBet, Buttons.B, PlaceLargeBet );
			}

			AddChoice( "Leave game", Buttons.A, LeaveGame );
		}

		void InitRound()
		{
			// Clearing the mask and the card entities matters, because AddDealerFaceDownCard reads
			// index 3 of entityManagerPlayingCards, which must be this round's second dealer card.
			cards.SetAll(false);
			revealDealerScore = false;
			pot = 0;
			playerScoreAceIsOne = 0;
			playerScoreAceIsEleven = 0;
			dealerScoreAceIsOne = 0;
			dealerScoreAceIsEleven = 0;
			numPlayerCards = 0;
			numDealerCards = 0;
			RemoveText();
			entityManagerPlayingCards.Clear();
			UpdateEntityStats();
		}

				
		/// <summary>
		/// Maps a deck index to its cell: row = index / 13 and column = index - row * 13. Index 27
		/// gives row 2, column 1, so the rectangle starts at (width, 2 * height).
		/// </summary>
		Rectangle GetCardTextureSourceRectangle(int cardIndex)
		{
			int sourceY		= (cardIndex / PirateAdventureGameScreenBlackjack.NumCardsInSuit) * individualCardTextureHeight;
			int moduluos	= (cardIndex / PirateAdventureGameScreenBlackjack.NumCardsInSuit) * PirateAdventureGameScreenBlackjack.NumCardsInSuit;
			int sourceX		= ( cardIndex - moduluos ) * individualCardTextureWidth;
			return Temp.Rectangle(sourceX, sourceY, individualCardTextureWidth, individualCardTextureHeight);
		}
		
		// Obtains the value (1 to 10) of the card at the given deck index
		int CardValue(int index)
		{
			// Reduces the index to its column 0..12, adds 1 and caps the result at 10: index 13
			// gives 1, an ace, and index 25 gives 13, so it returns 10.
			if( (index / PirateAdventureGameScreenBlackjack.NumCardsInSuit) > 0 )
				index -= (( index / PirateAdventureGameScreenBlackjack.NumCardsInSuit) * PirateAdventureGameScreenBlackjack.NumCardsInSuit);
			index += 1;
			return (index <= 10) ? index : 10; 
		}
		
		int CardValueAceIsEleven( int cardValue )
		{
			// Only a card worth 1 changes, so the ace-as-11 total exceeds the ace-as-1 total by 10
			// for each ace.
			return (cardValue == 1) ? 11 : cardValue;
		}

		int RandomCardIndex()
		{
			// Redraws until it hits a card whose bit is clear, so it only ends while at least one
			// of the 52 cards is undealt.
			int cardIndex	= 0;
			do
			{
				cardIndex = GameBase.ptr.Rand.GetInt(this.TotalCardsInDeck);
			}
			while(cards.Get(cardIndex));

			return cardIndex;
		}

		void AddPlayerCard(float startYOffset)
		{
			int cardIndex					= this.RandomCardIndex();
			// The bit is set before the next draw, so RandomCardIndex cannot return this card
			// again this round.
			cards.Set(cardIndex, true);
			int  cardValue					= CardValue(cardIndex);
			playerScoreAceIsOne				+= cardValue;
			playerScoreAceIsEleven			+= CardValueAceIsEleven( cardValue );
			// Cards fan out 30 apart from x 400 and drop from startYOffset to the player line.
			Vector2 startPosition			= new Vector2(PirateAdventureGameScreenBlackjack.playerCardYPosition + (numPlayerCards * 30), startYOffset);
			Vector2 endPosition				= new Vector2(startPosition.X, PirateAdventureGameScreenBlackjack.playerCardYPosition);
			entityManagerPlayingCards.Add( AddCard(cardIndex, startPosition, endPosition) );
			numPlayerCards++;
		}

		void AddDealerFaceDownCard()
		{
			// Index 3 is the fourth card Deal4Cards deals, the second dealer card; the back starts
			// from that card's current position and moves to the same dealer line.
			Entity card				= entityManagerPlayingCards[3];
			// Takes column cardBackOffset of the back texture, at the face-card width and the full
			// texture height.
			dealerFaceDownCard		= EntityFactory.CreateSprite("dealerFaceDownCard", backOfCardsTexture, Temp.Vector2(0,0), new Rectangle(this.cardBackOffset * individualCardTextureWidth, 0, individualCardTextureWidth, backOfCardsTexture.Height));
			dealerFaceDownCard.Position		= new Vector2(card.Position.X, card.Position.Y);
			Vector2 endPosition				= new Vector2(dealerFaceDownCard.Position.X, PirateAdventureGameScreenBlackjack.dealerCardYPosition);
			dealerFaceDownCard.MoveToLine(900, endPosition);
			entityManagerPlayingCards.Add(dealerFaceDownCard);
		}

		void AddDealerCard(float startYOffset)
		{
			int cardIndex					= this.RandomCardIndex();
			cards.Set(cardIndex, true);
			int  cardValue					= CardValue(cardIndex);
			dealerScoreAceIsOne				+= cardValue;
			dealerScoreAceIsEleven			+= CardValueAceIsEleven( cardValue );
			// Dealer cards share the player's x spacing but land on the dealer line at y 180.
			Vector2 startPosition			= new Vector2(PirateAdventureGameScreenBlackjack.playerCardYPosition + (numDealerCards * 30), startYOffset);
			Vector2 endPosition				= new Vector2(startPosition.X, PirateAdventureGameScreenBlackjack.dealerCardYPosition);
			entityManagerPlayingCards.Add( AddCard(cardIndex, startPosition, endPosition) );
			numDealerCards++;
		}
		
		Entity AddCard(int cardIndex, Vector2 startPosition, Vector2 endPosition)
		{
			Entity newCard = EntityFactory.CreateSprite("player card " + entityManagerPlayingCards.Count, cardsTexture, Temp.Vector2(0,0), GetCardTextureSourceRectangle(cardIndex));
			newCard.Position = startPosition;
			newCard.MoveToLine(900, endPosition);
			newCard.FadeIn(PirateAdventureGameScreenBlackjack.textFadeTime);
			return newCard;
		}

		void PlaceSmallBet(object sender, EventArgs e)
		{
			pot = SmallBet;
			// The stake leaves the player's gold now; GameWon and GameDraw pay it back, and
			// GameLost keeps it.
			gameScreen.UpdatePlayerStats(PlayerStatType.Gold, -pot);
			playerTotalRunningPot -= pot;
			state = State.Deal4Cards;
			UpdateState();
		}

		void PlaceMediumBet(object sender, EventArgs e) 
		{
			pot = MediumBet;
			gameScreen.UpdatePlayerStats(PlayerStatType.Gold, -pot);
			playerTotalRunningPot -= pot;
			state = State.Deal4Cards;
			UpdateState();
		}

		void PlaceLargeBet(object sender, EventArgs e) 
		{
			pot = LargeBet;
			gameScreen.UpdatePlayerStats(PlayerStatType.Gold, -pot);
			playerTotalRunningPot -= pot;
			state = State.Deal4Cards;
			UpdateState();
		}

		void Deal4Cards()
		{
			RemoveChoices();
			AddPlayerCard( -individualCardTextureHeight );
			// Each card starts at a different height above the top edge, higher for later cards,
			// then moves to its hand's line.
			AddPlayerCard( -(individualCardTextureHeight*3) );
			AddDealerCard( -(individualCardTextureHeight*6) );
			AddDealerCard( -(individualCardTextureHeight*8) );
			AddDealerFaceDownCard();
			
			// The Stand and Hit me choices appear only when PlayerTurn runs after this 2000 ms
			// delay.
			state = State.PlayerTurn;
			stateTime = 2000;
		}

		void BackToGame(object sender, EventArgs e)
		{
			GameBase.ptr.RemoveScreen( this );
		}


		public override void LoadContent()
		{
			base.LoadContent();
		}

		void UpdateStateTime(GameTime gameTime)
		{
			// Only a running countdown is decreased, so UpdateState fires once each time the
			// countdown is armed. stateTime starts at 0, which counts as running, so the first
			// frame with elapsed time reruns the opening state. ElapsedGameTime.Milliseconds is
			// the millisecond part of the frame time.
			if(this.stateTime >= 0)
			{
				this.stateTime -= gameTime.ElapsedGameTime.Milliseconds;
				if( this.stateTime < 0 )
					UpdateState();
			}
		}

		private int BestScore(int scoreAceIsOne, int scoreAceIsEleven)
		{
			// Counts one ace as 11 when the hand has an ace and the total stays within 21. A+6
			// gives 7/17 and scores 17; A+A+9 gives 11 + 10 = 21; A+K+5 gives 16, since 26 is
			// over.
			return (scoreAceIsEleven != scoreAceIsOne && scoreAceIsOne + 10 <= PirateAdventureGameScreenBlackjack.MaxCardsValue) ? scoreAceIsOne + 10 : scoreAceIsOne;
		}

		void UpdateRules()
		{
			// only process these rules during the player and dealer turn states
			if( State.PlayerTurn == this.state )
			{
				// A bust is judged on the ace-as-1 total, the lowest the hand can count.
				if( this.playerScoreAceIsOne > PirateAdventureGameScreenBlackjack.MaxCardsValue )
				{
					RemoveChoices();
					state = State.GameLost;
					stateTime = PirateAdventureGameScreenBlackjack.StateTimeDelayInMS;
				}
			}
			else if( State.DealerTurn == this.state )
			{
				// While the dealer draws, a bust wins, a higher best score loses and an equal one
				// draws; a lower score leaves DealerTurn to draw again when its timer expires.
				if( this.dealerScoreAceIsOne > PirateAdventureGameScreenBlackjack.MaxCardsValue )
				{
					RemoveChoices();
					state = State.GameWon;
					stateTime = PirateAdventureGameScreenBlackjack.StateTimeDelayInMS;
				}
				else if( BestScore(this.dealerScoreAceIsOne, this.dealerScoreAceIsEleven) > BestScore(this.playerScoreAceIsOne, this.playerScoreAceIsEleven) )
				{
					RemoveChoices();
					state = State.GameLost;
					stateTime = PirateAdventureGameScreenBlackjack.StateTimeDelayInMS;
				}
				else if( BestScore(this.dealerScoreAceIsOne, this.dealerScoreAceIsEleven) == BestScore(this.playerScoreAceIsOne, this.playerScoreAceIsEleven) )
				{
					RemoveChoices();
					state = State.GameDraw;
					stateTime = PirateAdventureGameScreenBlackjack.StateTimeDelayInMS;
				}
			}
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			this.entityManager.Update(gameTime);
			this.entityManagerPlayingCards.Update(gameTime);
			this.entityManagerText.Update(gameTime);
			this.entityManagerChoices.Update(gameTime);
			// The timer runs before the rules, so a card dealt when the timer expires is judged in
			// the same frame.
			this.UpdateStateTime(gameTime);
			this.UpdateRules();

			// update the resources count gui entities
			gameScreen.entityManagerResources.Update(gameTime);
			gameScreen.UpdateResourceEntities();
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
			this.entityManager.Draw(spriteBatch);
			this.entityManagerPlayingCards.Draw(spriteBatch);
			this.entityManagerText.Draw(spriteBatch);
			this.entityManagerChoices.Draw(spriteBatch);

			// draw the gui entities
			gameScreen.entityManagerResources.Draw(spriteBatch);
		}

		public override bool HandleInput(InputState input)
		{
			// Only the choice buttons take input; text and cards ignore it.
			return this.entityManagerChoices.HandleInput(input);
		}

		public override ScreenType Type() { return ScreenType.HSToddlerMinigame_WhackOAbomination; }
		public override bool IsPopup() { return true; }
	}
}
