/*
 * Shows a modal message over the current screen: a white panel covering 80% of the screen, a
 * centred picture, a line of large black text and one or two buttons. All of these are entities in
 * a private entity manager, which this screen updates, draws and passes input to. The
 * three-argument constructor gives a single "Ok" button. The constructor that takes a handler adds
 * "Yes" and "No" buttons, and "Yes" runs the caller's handler and also OnBack. Every button calls
 * OnBack on click, which removes the screen from the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using _Core;

namespace _Game
{
	//
	class DwCampaignEventScreen : GameScreen
	{
		#region members
		ContentManager contentManager;
		/// <summary>
		/// Holds every entity of this popup, and Update, Draw and HandleInput all delegate to it.
		/// </summary>
		EntityManager entityManager = new EntityManager();
		Campaign campaign;
		#endregion

		#region ctor

		public DwCampaignEventScreen(Campaign _campaign, string pictureName, string text, string backButtonText, Vector2 backButtonPosition)
			: base()
		{
			campaign = _campaign;

			// A content manager created per screen and unloaded in UnloadContent, separate from
			// the game's own Content.
			contentManager = new ContentManager(GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory);

			float MessageWidthRatio = 0.8f;
			float MessageHeightRatio = 0.8f;
			// For example, at 1280x720 the panel is 1024x576 and its top-left corner lands at
			// (128, 72), which centres it.
			float messageWidth = Resolution.Width * MessageWidthRatio;
			float messageHeight = Resolution.Height * MessageHeightRatio;

			// A solid white texture the size of the panel serves as the background, and its zero
			// origin makes the position its top-left corner.
			Texture2D panel = TextureHelper.CreateTexture(GameBase.ptr.GraphicsDevice, (int)messageWidth, (int)messageHeight, Color.White);
			Entity e = EntityFactory.CreateSprite("ui_panel",
				panel,
				Temp.Vector2((Resolution.Width - messageWidth) * 0.5f, (Resolution.Height - messageHeight) * 0.5f),
				Vector2.Zero);
			entityManager.Add(e);

			Texture2D picture = GameBase.ptr.TextureManager.Get(pictureName);
			// With the origin at the picture's centre, placing it at the screen centre centres the
			// picture whatever its size.
			e = EntityFactory.CreateSprite("ui_panel",
				picture,
				Temp.Vector2(Resolution.Width / 2, Resolution.Height / 2),
				new Vector2(picture.Width / 2f, picture.Height / 2f));
			entityManager.Add(e);

			// The text position is a fixed pixel offset and does not scale with the resolution.
			e = EntityFactory.CreateText("text", FontType.FontLarge,
				Temp.Vector2(10, 20),
				text,
				Color.Black);
			entityManager.Add(e);

			// get the spritesheet to use
			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

			// back button
			Buttons hotkeyButton = Buttons.B;
			Keys hotkeyKey = Keys.B;
			// Bound to B on both gamepad and keyboard, with its icon texture derived from the
			// gamepad button, and clicking it calls OnBack.
			e = EntityFactory.CreateUIButton("ui_back", spriteSheet,
				UIHelper.ButtonToTextureName(hotkeyButton),
				backButtonPosition,
				backButtonText,
				hotkeyButton,
				hotkeyKey,
				new EventHandler(OnBack),
				false,
				Color.Black,
				FontType.FontSmall);
			e.UiState = UiState.Hidden;
			entityManager.Add(e);
		}


		/// <summary>
		/// Single-button form with "Ok" centred horizontally at 60% of the screen height.
		/// </summary>
		public DwCampaignEventScreen(Campaign campaign, string pictureName, string text)
			: this(campaign, pictureName, text, "Ok", Temp.Vector2(Resolution.Width / 2f, Resolution.Height * 0.6f))
		{
		}

		/// <summary>
		/// Yes/No form: the chained constructor's back button becomes "No" at 60% width, and a
		/// "Yes" button is added at the mirrored 30% width.
		/// </summary>
		public DwCampaignEventScreen(Campaign campaign, string pictureName, string text, EventHandler eventHandler)
			: this(campaign, pictureName, text, "No", Temp.Vector2(Resolution.Width * 0.6f, Resolution.Height * 0.6f))
		{
			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

			// yes button
			Buttons hotkeyButton = Buttons.A;
			Keys hotkeyKey = Keys.A;
			Entity e = EntityFactory.CreateUIButton("ui_yes", spriteSheet,
				UIHelper.ButtonToTextureName(hotkeyButton),
				Temp.Vector2(Resolution.Width * 0.3f, Resolution.Height * 0.6f),
				"Yes",
				hotkeyButton,
				hotkeyKey,
				eventHandler,
				false,
				Color.Black,
				FontType.FontSmall);
			e.UiState = UiState.Hidden;
			// A second click handler, so "Yes" runs the caller's handler and also closes the
			// popup.
			e.AddEvent( Event.OnClick, new EventHandler(OnBack) );
			entityManager.Add(e);
		}


		#endregion

		#region GameScreen overrides

		public override void LoadContent()
		{
			base.LoadContent();
		}

		public override void UnloadContent()
		{
			base.UnloadContent();
			// Runs after the base unload and releases what this screen's own content manager
			// loaded.
			contentManager.Unload();
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			entityManager.Update(gameTime);
		}


		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);

			entityManager.Draw(spriteBatch);
		}

		public override bool HandleInput(InputState input)
		{
			// The base screen sees input first, and returning true reports the input as consumed
			// so the buttons do not also handle it.
			if (base.HandleInput(input))
				return true;

			if (entityManager.HandleInput(input))
				return true;

			return false;
		}

		#endregion

		#region Events
		public void OnBack(object sender, EventArgs args)
		{
			// Closing the popup removes it from the game's screens, and both the Yes and No paths
			// end here.
			GameBase.ptr.RemoveScreen(this);
		}
		#endregion

		public override bool IsPopup()
		{
			return true;
		}

		public override ScreenType Type()
		{
			return ScreenType.DwCampaignEvent;
		}
	}
}
