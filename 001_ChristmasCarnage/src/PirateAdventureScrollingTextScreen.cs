/*
 * Shows a block of narrative text over a named background, fading it in while it slides up, and
 * after a short delay adds a Continue button that closes the screen. Update counts elapsed time
 * until it creates that button, which happens once. HandleInput passes clicks to the entity
 * manager that holds both the text and the button.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using _Core;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace _Game
{
	class PirateAdventureScrollingTextScreen : GameScreen
	{
		EntityManager entityManagerUnderlayBackground = new EntityManager();
		EntityManager entityManager = new EntityManager();
		/// <summary>
		/// Milliseconds counted across updates; counting stops once the button exists.
		/// </summary>
		int timeUntilClickThrough = 0;
		int canClickThroughTime = 1000;
		bool createdClickThroughIcon = false;
		SpriteSheet spriteSheet;

		public PirateAdventureScrollingTextScreen(string text, string backgroundName)
		{
			Entity backgroundEntity = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get("textures/backgrounds/" + backgroundName));
			entityManagerUnderlayBackground.Add(backgroundEntity);

			GameBase.ptr.Resolution.SetBackgroundColor(Color.Blue);

			spriteSheet = GameBase.ptr.Database.Get(SpriteSheetDB.key).Get("default");

			FontType fontType = FontType.Consolas;
			Color textColor = Color.Black;

			// Wrapped at 70 characters; the block starts at y 500 and moves up to 100 below the
			// safe-area top while fading in.
			text = StringHelper.Wrap(text, 70);
			Vector2 position = new Vector2(200, 500);
			Entity entity = EntityFactory.CreateText("Intro", fontType, position, text, textColor, Vector2.Zero, TextProperties.Shadow);
			entity.FadeIn(9000);
			entity.MoveToTrivial(20, Temp.Vector2(position.X, Resolution.SafeAreaYOffset + 100));
			entityManager.Add(entity);
		}

		public override void LoadContent()
		{
			base.LoadContent();
		}

		public override void UnloadContent()
		{
			base.UnloadContent();
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			entityManagerUnderlayBackground.Update(gameTime);
			entityManager.Update(gameTime);

			if (!createdClickThroughIcon)
			{
				timeUntilClickThrough += gameTime.ElapsedGameTime.Milliseconds;

				// The comparison is strict, so the button appears on the first update after more
				// than 1000 ms have passed.
				if (timeUntilClickThrough > canClickThroughTime)
				{
					createdClickThroughIcon = true;

					Entity entity = EntityFactory.CreateUIButton("start", spriteSheet, UIHelper.ButtonToTextureName(Buttons.A), Temp.Vector2(Resolution.WidthHalf + 300, Resolution.Height - Resolution.SafeAreaYOffset - 70), "       Continue", Buttons.A, Keys.A, new EventHandler(OnStartGame), false, Color.Black, FontType.Consolas);
					entity.UiState = UiState.Hidden;
					entity.FadeIn(250);
					entityManager.Add(entity);
				}
			}
		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
			entityManagerUnderlayBackground.Draw(spriteBatch);
			entityManager.Draw(spriteBatch);
		}

		public void OnStartGame(Object sender, EventArgs args)
		{
			GameBase.ptr.RemoveScreen(this);
		}

		public override bool HandleInput(InputState input)
		{
			// Base input handling gets first claim; the button only sees input the base did not
			// consume.
			if (base.HandleInput(input)) { return true; }
			if (entityManager.HandleInput(input)) { return true; }
			return false;
		}

		public override bool IsPopup()
		{
			// Not a popup, unlike the battle screen.
			return false;
		}

		public override ScreenType Type()
		{
			return ScreenType.PirateAdventureText;
		}
	}
}
