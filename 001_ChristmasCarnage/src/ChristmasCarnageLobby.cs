/*
 * Runs the pre-game lobby, where up to four local players join and choose match options. One
 * ChristmasCarnageGameSetup holds every choice. HandleInput changes it, and each frame
 * UpdatePlayerCards and UpdateText read it back to set labels, card transparency and flashing join
 * prompts. UpdatePlayerCards relies on the order in which the constructor filled the three
 * EntityManagers. Pressing Start while at least one player has joined passes the same setup object
 * to a new ChristmasCarnageGame and removes the lobby.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{

/// <summary>
/// Match options collected by the lobby. Slot i of players records whether PlayerIndex i has
/// joined.
/// </summary>
public class ChristmasCarnageGameSetup
{
	public GAME_MODE gameMode;
	public DIFFICULTY difficulty = DIFFICULTY.Normal;
	public bool enablePowerUps = true;
	public List<bool> players = new List<bool>();

	public ChristmasCarnageGameSetup()
	{
		// Four slots, all starting unjoined. The lobby indexes 0 to 3 directly, so the list must
		// keep at least four entries.
		players.Add(false);
		players.Add(false);
		players.Add(false);
		players.Add(false);
	}
}

public class ChristmasCarnageLobby : GameScreen
{
	EntityManager entityManager = new EntityManager();
	EntityManager entityManagerPlayerCards = new EntityManager();
	EntityManager entityManagerPlayerButtons = new EntityManager();
	Entity entityEnablePowerUpsText;
	Entity entityDifficultyText;
	Entity entityGameModeText;
	Entity entityStart;
	/// <summary>
	/// Serves as the slide and fade duration and the flash rate for join prompts. It is also the
	/// 250 pixel horizontal gap between player columns.
	/// </summary>
	const int moveTime = 250;

	ChristmasCarnageGameSetup setup;
	
	/// <summary>
	/// Set once at construction. When false, the game mode label is never created and B is ignored.
	/// </summary>
	readonly bool arena;

	/// <summary>
	/// Makes a button icon and a label, both starting 50 pixels below the screen and sliding up to
	/// endY while fading in. The label ends 40 pixels right of and 4 pixels above the icon. Only
	/// the label is returned, so callers can later change its text and alpha.
	/// </summary>
	Entity CreateUI(Buttons button, float startX, float endY, string text)
	{
		SpriteSheet inSheet = ((SpriteSheetDB)GameBase.ptr.Database.Get(SpriteSheetDB.key)).Get("default");
		Vector2 pos = Temp.Vector2(startX, Resolution.Height + 50);
		Entity entity = EntityFactory.CreateSprite("text", inSheet, UIHelper.ButtonToTextureName(button), pos);

		Vector2 endPos = Temp.Vector2(pos.X, endY);
		entity.MoveToInterpolate(endPos, moveTime);
		entity.FadeIn(moveTime);
		entityManager.Add(entity);

		endPos = Temp.Vector2(endPos.X + 40, endPos.Y - 4);
		pos = Temp.Vector2(pos.X + 40, Resolution.Height + 50);
		entity = EntityFactory.CreateText("text", FontType.Medium, pos, text, Color.Black, Vector2.Zero, TextProperties.DropShadow);
		entity.MoveToInterpolate(endPos, moveTime);
		entity.FadeIn(moveTime);
		entityManager.Add(entity);
		return entity;
	}

	public ChristmasCarnageLobby(bool _arena)
	{
		arena = _arena;

		setup = new ChristmasCarnageGameSetup();

		Entity backImage = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get("textures/backgrounds/background_snowflakes"));

		entityManager.Add(backImage);

		SpriteSheet inSheet = ((SpriteSheetDB)GameBase.ptr.Database.Get(SpriteSheetDB.key)).Get("default");
		CreateUI(Buttons.Back, Resolution.WidthHalf - 200, Resolution.Height - Resolution.SafeAreaYOffset - 110, "Back");
		entityStart = CreateUI(Buttons.Start, Resolution.WidthHalf + 100, Resolution.Height - Resolution.SafeAreaYOffset - 110, "Start");
		entityEnablePowerUpsText = CreateUI(Buttons.Y, Resolution.WidthHalf - 510, Resolution.Height - Resolution.SafeAreaYOffset - 50, EnablePowerUpsText());
		entityDifficultyText = CreateUI(Buttons.X, Resolution.WidthHalf - 190, Resolution.Height - Resolution.SafeAreaYOffset - 50, DifficultyText());

		// Without arena, entityGameModeText stays null, and UpdateText checks for that.
		if (arena)
		{
			entityGameModeText = CreateUI(Buttons.B, Resolution.WidthHalf + 145, Resolution.Height - Resolution.SafeAreaYOffset - 50, GameModeText());
		}
		else
		{
			entityManager.Add(EntityFactory.CreateText("arena_text", FontType.VerySmall, Temp.Vector2(Resolution.WidthHalf + 155, Resolution.Height - Resolution.SafeAreaYOffset - 55), "Complete all levels to\nunlock more game modes!", Color.Black, Vector2.Zero, TextProperties.DropShadow));
		}


		// create player cards
		for (int i=0; i<4; ++i)
		{
			// The column x steps by moveTime. For example, card 2 sits at SafeAreaXOffset + 40 +
			// 500 and drops from y = -200 to HeightHalf - 275.
			Vector2 origPos = Temp.Vector2(Resolution.SafeAreaXOffset + 40 + (i * moveTime), -200);
			Vector2 endPos = Temp.Vector2(Resolution.SafeAreaXOffset + 40 + (i * moveTime), Resolution.HeightHalf - 275);

			Color color;
			switch (i)
			{
				case 0:
					color = Color.Blue;
					break;
				case 1:
					color = Color.Red;
					break;
				case 2:
					color = Color.Green;
					break;
				default:
					color = Color.Yellow;
					break;
			}
			Texture2D tex = GameBase.ptr.TextureManager.Get("textures/UI/LobbyPlayer" + i, Temp.Point(200, 200), color);
			backImage = EntityFactory.CreateSprite("LobbyPlayer" + i, tex, origPos, Vector2.Zero);
			backImage.MoveToInterpolate(endPos, moveTime);
			backImage.FadeIn(moveTime);
			entityManagerPlayerCards.Add(backImage);
		}

		// The A icons go into entityManagerPlayerCards after the four cards, so indices 0 to 3
		// there are still the cards. The Join labels get their own manager, so index i matches
		// player i.
		for (int i=0; i<4; ++i)
		{
			// This works out to x = SafeAreaXOffset + 80 + i * 250 and y = HeightHalf + 40.
			Vector2 buttonPos = Temp.Vector2(Resolution.SafeAreaXOffset + 30 + (i * moveTime), (Resolution.HeightHalf - 60));
			buttonPos.X += 50;
			buttonPos.Y += 100;
			backImage = EntityFactory.CreateSprite("LobbyPlayerButton" + i, inSheet, UIHelper.ButtonToTextureName(Buttons.A), buttonPos);
			backImage.FadeIn(moveTime);
			entityManagerPlayerCards.Add(backImage);
			Entity text = EntityFactory.CreateText("text", FontType.Medium, new Vector2(buttonPos.X + 40, buttonPos.Y - 4), "Join", Color.White, Vector2.Zero, TextProperties.DropShadow);
			entityManagerPlayerButtons.Add(text);
		}
	}

	string DifficultyText()
	{
		return "Difficulty : " + setup.difficulty;
	}

	string EnablePowerUpsText()
	{
		if (!setup.enablePowerUps)
		{
			return "Power ups : Off";
		}

		return "Power ups : On";
	}

	string GameModeText()
	{
		string text = "Game : ";
		switch (setup.gameMode)
		{
			case GAME_MODE.Sequential:
				text += "Campaign";
				if (!arena)
				{
					text += " (Locked)";
				}
				break;
			case GAME_MODE.Random:
				text +=  "Random";
				break;
			default:
				text +=  "Arena";
				break;
		}

		return text;
	}

	/// <summary>
	/// Checked every frame, so the track starts again whenever the audio manager reports no current
	/// music.
	/// </summary>
	void UpdateMusic(GameTime gameTime)
	{
		if (GameBase.ptr.AudioManager.CurrentMusic == string.Empty)
		{
			GameBase.ptr.AudioManager.PlayMusic("We Wish You");

		}
	}

	/// <summary>
	/// Options and Start are drawn at 0.25 alpha while nobody has joined, the same condition
	/// HandleInput uses for Start.
	/// </summary>
	void UpdateText()
	{
		entityEnablePowerUpsText.SetText(EnablePowerUpsText());
		entityEnablePowerUpsText.Alpha = CanStartGame() ? 1 : 0.25f;

		entityDifficultyText.SetText(DifficultyText());
		entityDifficultyText.Alpha = CanStartGame() ? 1 : 0.25f;

		if (entityGameModeText != null)
		{
			entityGameModeText.SetText(GameModeText());
			entityGameModeText.Alpha = CanStartGame() ? 1 : 0.25f;
		}

		entityStart.Alpha = CanStartGame() ? 1 : 0.25f;
	}

	void UpdatePlayerCards()
	{
		// A joined player gets a full-opacity card and a steady "Ready!". Anyone else gets a faded
		// card and a flashing "Join". Flashing only starts or stops on a change, so it is not
		// restarted every frame.
		for (int i=0; i<4; ++i)
		{
			entityManagerPlayerCards[i].Alpha = setup.players[i] ? 1 : 0.2f;
			entityManagerPlayerButtons[i].SetText(setup.players[i] ? "Ready!" : "Join");
			if (setup.players[i])
			{
				if (entityManagerPlayerButtons[i].IsFlashing())
				{
					entityManagerPlayerButtons[i].StopFlashing();
				}
			}
			else
			{
				if (!entityManagerPlayerButtons[i].IsFlashing())
				{
					entityManagerPlayerButtons[i].StartFlashing(moveTime);
				}
			}
		}
	}

	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);

		entityManager.Update(gameTime);
		entityManagerPlayerCards.Update(gameTime);
		entityManagerPlayerButtons.Update(gameTime);
		
		UpdateMusic(gameTime);
		UpdatePlayerCards();
		UpdateText();

	}

	/// <summary>
	/// True as soon as any of the four slots has joined.
	/// </summary>
	bool CanStartGame()
	{
		for (int i=0; i<4; ++i)
		{
			if (setup.players[i])
			{
				return true;
			}
		}
		return false;
	}

	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);

		entityManager.Draw(spriteBatch);
		entityManagerPlayerCards.Draw(spriteBatch);
		entityManagerPlayerButtons.Draw(spriteBatch);
	}

	public override bool HandleInput(InputState input)
	{
		PlayerIndex player;
		bool start = false;
		// Each controller index is handled in turn, and either the gamepad button or the matching
		// key is accepted. A toggles the slot before the option checks, so a player who joins can
		// change an option in that same frame.
		for (int i=0; i<4; ++i)
		{
			PlayerIndex index = (PlayerIndex)i;
			if (input.IsNewButtonPress(Buttons.A, index, out player) || input.IsNewKeyPress(Keys.A, index, out player))
			{
				setup.players[i] = !setup.players[i];
			}

			if (setup.players[i])
			{
				// Any joined player may change the shared options. Because of the else-if chain,
				// at most one option changes per player per frame.
				if (input.IsNewButtonPress(Buttons.Y, index, out player) || input.IsNewKeyPress(Keys.Y, index, out player))
				{
					setup.enablePowerUps = !setup.enablePowerUps;
				}
				else if (input.IsNewButtonPress(Buttons.X, index, out player) || input.IsNewKeyPress(Keys.X, index, out player))
				{
					// Cycles Easy, Normal, Hard, then Easy again. Any other value also goes to
					// Easy. Game mode below cycles Sequential, Random, Arena in the same way.
					switch (setup.difficulty)
					{
						case DIFFICULTY.Easy:
							setup.difficulty = DIFFICULTY.Normal;
							break;
						case DIFFICULTY.Normal:
							setup.difficulty = DIFFICULTY.Hard;
							break;
						default:
							setup.difficulty = DIFFICULTY.Easy;
							break;
					}
				}
				else if (arena && (input.IsNewButtonPress(Buttons.B, index, out player) || input.IsNewKeyPress(Keys.B, index, out player)))
				{
					switch (setup.gameMode)
					{
						case GAME_MODE.Sequential:
							setup.gameMode = GAME_MODE.Random;
							break;
						case GAME_MODE.Random:
							setup.gameMode = GAME_MODE.Arena;
							break;
						default:
							setup.gameMode = GAME_MODE.Sequential;
							break;
					}
				}
				else if (input.IsNewButtonPress(Buttons.Back, index, out player) || input.IsNewKeyPress(Keys.Z, index, out player))
				{
					// The loop keeps running after this, so later players' input is still read
					// this frame.
					GameBase.ptr.RemoveScreen(this);
				}

				if (CanStartGame())
				{
					if (input.IsNewButtonPress(Buttons.Start, index, out player) || input.IsNewKeyPress(Keys.Enter, index, out player))
					{
						start = true;
					}
				}
			}
		}

		entityManager.HandleInput(input);
		entityManagerPlayerCards.HandleInput(input);

		// Acted on after the loop, so every toggle from this frame is already in setup. The game
		// is added before the lobby is removed.
		if (start)
		{
			GameBase.ptr.AddScreen(new ChristmasCarnageGame(setup));
			GameBase.ptr.RemoveScreen(this);
		}

		return base.HandleInput(input);
	}
}

}
