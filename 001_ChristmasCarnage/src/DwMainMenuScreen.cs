/*
 * Builds the main menu as a UIMenu whose entries push campaign, options or credits screens onto
 * GameBase, open the purchase screen, or exit the game. Update, Draw and HandleInput pass each
 * call to the base screen first and then to the menu. The Continue Campaign entry is kept in a
 * field so OnEnter can enable or disable it, depending on whether the campaign save file exists in
 * storage.
 */
using System;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace _Game
{
	class DwMainMenuScreen : GameScreen
	{
		Entity continueCampaignMenuEntry;
		UIMenu menu;

		/// <summary>
		/// The menu is built here, so its entries exist before OnEnter reads
		/// continueCampaignMenuEntry. InitMenu then sets the background to the UI grey, which
		/// replaces the white set on the line above.
		/// </summary>
		public DwMainMenuScreen()
		{
			GameBase.ptr.Resolution.SetBackgroundColor(Color.White);
			InitMenu();
		}

		void InitMenu()
		{
			GameBase.ptr.Resolution.SetBackgroundColor(GameBase.ptr.GetUiColor(UiColor.Grey));
			menu = new UIMenu(true, TextProperties.LargeMenuEntry,
				Temp.Vector2(Resolution.SafeAreaXOffset + 200, Resolution.SafeAreaYOffset + 150));
			// A single 250x30 white texture is created once and passed to every entry.
			Texture2D item3Img = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, 250, 30, Color.White);
			continueCampaignMenuEntry = menu.Add("Continue Campaign", continueCampaignMenuEntrySelected, item3Img, FontType.Outline);
			menu.Add("New Campaign", newCampaignMenuEntrySelected, item3Img, FontType.Outline);
			// The Purchase entry is added only if Purchase reports that the active player can buy
			// the game. This check runs once, when the menu is built.
			if (Purchase.CanPlayerBuyGame(GameBase.ptr.InputState.ActivePlayerIndex()))
			{
				menu.Add("Purchase", PurchaseMenuEntrySelected, item3Img, FontType.Outline);
			}
			menu.Add("Options", OptionsMenuEntrySelected, item3Img, FontType.Outline);
			menu.Add("Credits", CreditsMenuEntrySelected, item3Img, FontType.Outline);
			menu.Add("Exit", ExitMenuEntrySelected, item3Img, FontType.Outline);
			menu.Initialise();
		}

		public override void LoadContent()
		{
			base.LoadContent();
		}

		/// <summary>
		/// Both campaign entries open a DwCampaignScreen for "Campaign0". The boolean is true here
		/// to continue and false in the New Campaign handler.
		/// </summary>
		void continueCampaignMenuEntrySelected(object sender, EventArgs e)
		{
			//  start campaign where left off
			GameBase.ptr.AddScreen(new DwCampaignScreen("Campaign0", true));
		}

		void newCampaignMenuEntrySelected(object sender, EventArgs e)
		{
			//  start new campaign
			GameBase.ptr.AddScreen(new DwCampaignScreen("Campaign0", false));
		}
		void OptionsMenuEntrySelected(object sender, EventArgs e)
		{
			GameBase.ptr.AddScreen(new DwOptionsScreen(Type(), null));
		}
		void PurchaseMenuEntrySelected(object sender, EventArgs e)
		{
			Purchase.ShowPurchaseScreen(GameBase.ptr.InputState.ActivePlayerIndex());
		}
		void CreditsMenuEntrySelected(object sender, EventArgs e)
		{
			GameBase.ptr.AddScreen(new DwCreditsScreen());
		}

		void ExitMenuEntrySelected(object sender, EventArgs e)
		{
			GameBase.ptr.Exit();
		}

		void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
		{
			GameBase.ptr.Exit();
		}
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			menu.Update(gameTime);
		}
		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
			menu.Draw(spriteBatch);
		}
		public override bool HandleInput(InputState input)
		{
			// The base screen gets the input first; when it returns true, the menu never sees that
			// input.
			if (base.HandleInput(input)){ return true; }
			return menu.HandleInput(input);
		}

		public override void OnEnter()
		{
			base.OnEnter();
			// Runs each time the screen is entered. Continue Campaign can be selected only while
			// the campaign save file exists; otherwise it is disabled.
			continueCampaignMenuEntry.UiState = GameBase.ptr.Storage.FileExists(Campaign.FileName()) ? UiState.Unhighlighted : UiState.Disabled;
		}
		public override ScreenType Type()
		{
			return ScreenType.DwMainMenuScreen;
		}
	}
}
