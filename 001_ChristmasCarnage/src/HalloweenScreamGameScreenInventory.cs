/*
 * Shows a popup over the game that lists what the player is carrying, worked out from the actions
 * recorded so far. The constructor builds a dark full-screen overlay, the inventory text and a
 * Back button, all held in one EntityManager that Update, Draw and HandleInput pass through. The
 * text is built once at construction, so it does not change while the popup is open. The popup
 * closes when A or B is pressed or when the Back button's handler runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;

namespace _Game
{

//******************************************************************
class HalloweenScreamGameScreenInventory : GameScreen
{
	EntityManager entityManager = new EntityManager();

	//******************************************************************
	public HalloweenScreamGameScreenInventory(List<Action> actions)
	{
		// Black scaled by 0.9 gives a mostly opaque overlay the size of the full resolution, faded
		// in over 250.
		Texture2D background = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, Resolution.Width, Resolution.Height, Color.Black * 0.9f);
		Entity entity = EntityFactory.CreateSprite("background_overlay", background);
		entity.FadeIn(250);
		entityManager.Add(entity);

		entity = EntityFactory.CreateText("stuff I have", FontType.Small, Temp.Vector2(Resolution.SafeAreaXOffset + 50, Resolution.SafeAreaYOffset + 100), GetInventoryText(actions), Color.LightGray);
		entity.FadeIn(150);
		// The text fades in and slides 50 pixels right of where it was created.
		entity.MoveToTrivial(500, new Vector2(entity.Position.X + 50, entity.Position.Y));
		entityManager.Add(entity);

		SpriteSheet inSheet = ((SpriteSheetDB)GameBase.ptr.Database.Get(SpriteSheetDB.key)).Get("default");
		Buttons buttonFace = Buttons.LeftShoulder;
		Keys keyFace = Keys.I;
		Vector2 pos = new Vector2((float)Resolution.SafeAreaXOffset, (float)(Resolution.SafeAreaYOffset + 30));
		entity = EntityFactory.CreateUIButton("Inventory", inSheet, UIHelper.ButtonToTextureName(buttonFace), pos, "       Back", buttonFace, keyFace, BackToGame, true, Color.White, FontType.Small, Temp.Vector2(0, -3));
		entity.UiState = UiState.Action;
		entity.FadeIn(100);
		entityManager.Add(entity);
	}

	/// <summary>
	/// Adds one line per item held, in the fixed order of the checks below. Items that get used up
	/// are hidden once the action that consumes them is present. For example, the front door key
	/// drops out after found_ground_floor_lobby, and the horns drop out after
	/// study_bookshelf_unlocked. With no items the body reads "Nothing.", and the heading is always
	/// put in front.
	/// </summary>
	string GetInventoryText(List<Action> actions) {
		string text = string.Empty;
		if (actions.Contains(Action.found_map)) {
			text += "A map\n";
		}

		int piecesOfPentangle = num_pentangle_pieces(actions);
		// Shown as a count. For example, holding the first and third pieces gives "2 piece(s) of a
		// pentangle", and zero pieces adds no line.
		if (piecesOfPentangle != 0) {
			string numberOfPieces = piecesOfPentangle + " piece(s) of a pentangle\n";
			text += numberOfPieces;
		}

		if (actions.Contains(Action.found_ring)) {
			text += "A ring with an inscription of a pentangle on it\n";
		}

		if (!actions.Contains(Action.study_bookshelf_unlocked)) {
			// Holding both horns gives one plural line instead of two single ones.
			if (actions.Contains(Action.found_first_horn) && actions.Contains(Action.found_second_horn)) {
				text += "Two ivory horns\n";
			}
			else if (actions.Contains(Action.found_first_horn) || actions.Contains(Action.found_second_horn)) {
				text += "An ivory horn\n";
			}
		}

		if (actions.Contains(Action.found_knife)) {
			text += "A rusty old knife\n";
		}
		if (actions.Contains(Action.found_rope)) {
			text += "A length of rope\n";
		}
		if (actions.Contains(Action.found_meat)) {
			text += "A slab of steak\n";
		}
		if (actions.Contains(Action.found_wine_bottle)) {
			text += "A wine bottle containing acid\n";
		}
		if (actions.Contains(Action.found_toy_soldier)) {
			text += "A plastic toy soldier\n";
		}
		if (actions.Contains(Action.found_candle)) {
			text += "A candle\n";
		}
		if (actions.Contains(Action.found_matches)) {
			text += "A box of matches\n";
		}
		// The sword line disappears once unlocked_dungeon is present. Likewise, the sketch and
		// chapel key below drop out after found_crypt.
		if (actions.Contains(Action.found_sword) && !actions.Contains(Action.unlocked_dungeon)) {
			text += "A longsword\n";
		}
		if (actions.Contains(Action.found_crypt_seat_number) && !actions.Contains(Action.found_crypt)) {
			text += "A sketch of a figure kneeling against a bench in a chapel\n";
		}

		if (actions.Contains(Action.found_house_front_door_key) && !actions.Contains(Action.found_ground_floor_lobby)) {
			text += "A key for the front door of the house\n";
		}
		if (actions.Contains(Action.found_first_floor_key) && !actions.Contains(Action.found_first_floor_lobby)) {
			text += "A key to the first floor of the house\n";
		}
		if (actions.Contains(Action.found_second_floor_key) && !actions.Contains(Action.found_second_floor_lobby)) {
			text += "A key to the second floor of the house\n";
		}
		if (actions.Contains(Action.found_iron_maiden_key) && !actions.Contains(Action.found_ring)) {
			text += "A strange looking key, perhaps not to a door\n";
		}
		if (actions.Contains(Action.found_chapel_key) && !actions.Contains(Action.found_crypt)) {
			text += "A bronze key that has been exposed to the elements\n";
		}
		if (actions.Contains(Action.found_serum)) {
			text += "A bottle containing a serum\n";
		}
		if (actions.Contains(Action.found_syringe)) {
			text += "An old (but working) syringe\n";
		}
		// The axe has two descriptions, chosen by whether sharpened_axe is also present.
		if (actions.Contains(Action.found_axe)) {
			if (actions.Contains(Action.sharpened_axe)) {
				text += "An axe with a sharp edge\n";
			} else {
				text += "An axe with a blunt edge\n";
			}
		}
		if (actions.Contains(Action.found_lockpick)) {
			text += "A rusty lockpick\n";
		}
		if (actions.Contains(Action.found_vampire_lair_key)) {
			text += "A strange key\n";
		}
		if (actions.Contains(Action.found_flashlight)) {
			text += "A flashlight\n";
		}
		if (actions.Contains(Action.found_silver_goblet)) {
			text += "A valuable silver goblet\n";
		}

		if (actions.Contains(Action.found_silver_cross)) {
			text += "A silver cross\n";
		}
		if (text == string.Empty) {
			text += "Nothing.";
		}

		return "You are carrying the following ...\n\n" + text;
	}

	/// <summary>
	/// Counts which of the five pentangle actions appear, giving 0 to 5. Because Contains is used,
	/// a repeated entry is counted only once.
	/// </summary>
	public int num_pentangle_pieces(List<Action> actions) {
		int numberOwned = 0;
		numberOwned += actions.Contains(Action.found_first_pentangle) ? 1 : 0;
		numberOwned += actions.Contains(Action.found_second_pentangle) ? 1 : 0;
		numberOwned += actions.Contains(Action.found_third_pentangle) ? 1 : 0;
		numberOwned += actions.Contains(Action.found_fourth_pentangle) ? 1 : 0;
		numberOwned += actions.Contains(Action.found_fifth_pentangle) ? 1 : 0;
		return numberOwned;
	}

	void InitMenu()
	{
	}

	//******************************************************************
	public override void LoadContent()
	{
		base.LoadContent();
	}

	//******************************************************************
	void BackToGame(object sender, System.EventArgs e)
	{
		GameBase.ptr.RemoveScreen(this);
	}

	//******************************************************************
	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);
		entityManager.Update(gameTime);
	}

	//******************************************************************
	public override void Draw(SpriteBatch spriteBatch)
	{
		base.Draw(spriteBatch);

		entityManager.Draw(spriteBatch);
	}

	//******************************************************************
	public override bool HandleInput(InputState input)
	{
		// A or B closes the popup. Input is still passed on to the entities, and their result is
		// what this method returns.
		if (input.IsNewButtonPress(Buttons.B) || input.IsNewButtonPress(Buttons.A))
		{
			GameBase.ptr.RemoveScreen(this);
		}

		return entityManager.HandleInput(input);
	}

	//******************************************************************
	public override ScreenType Type()
	{
		return ScreenType.MainMenu;
	}

	//******************************************************************
	public override bool IsPopup() {
		return true;
	}
}

}
