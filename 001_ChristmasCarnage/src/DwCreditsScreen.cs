/*
 * Shows a pop-up credits screen that holds its own EntityManager with a block of credit text and a
 * back button. Update, Draw and HandleInput each call the base screen first and then pass on to
 * the entities. Pressing the button's pad button B or the Escape key calls OnBack, which removes
 * this screen from the game.
 */
namespace _Game
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using _Core;

	class DwCreditsScreen : GameScreen
	{
        EntityManager entityManager = new EntityManager();
		ContentManager contentManager;

		public DwCreditsScreen()
		{
			// Built from the game's services and content root; UnloadContent unloads it when the
			// screen is taken down.
			contentManager = new ContentManager(GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory);

			{
				Entity ent = EntityFactory.CreateText("Credits", FontType.ButtonText, Temp.Vector2(10, 20), 
								"Dead War\n(c) MelveDor 2012\n\nDesign and Coding : Sam Porter\n\nOriginal Music : Alex Morgan",
								Color.Black, Vector2.Zero, TextProperties.RightAlignTopLeft);
				entityManager.Add(ent);
			}

			SpriteSheet spriteSheet = ((SpriteSheetDB)GameBase.ptr.Database.Get(SpriteSheetDB.key)).Get("default");

			{
				string backTexture = UIHelper.ButtonToTextureName(Buttons.B);
				// The button is centred across the screen and placed 20 units above the screen
				// height less the safe-area offset.
				Entity ent = EntityFactory.CreateUIButton(
											"ui_back", 
											spriteSheet, 
											backTexture, 
											Temp.Vector2(Resolution.WidthHalf, Resolution.Height - Resolution.SafeAreaYOffset-20),
											"     Start", 
											Buttons.B, 
											Keys.Escape,
											OnBack,
											false,
											Color.Black
										);
				ent.UiState = UiState.Deactivated;
				entityManager.Add(ent);
			}
		}

		public override void LoadContent()
		{
			base.LoadContent();
		}

		public override void UnloadContent()
		{
			base.UnloadContent();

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

		public void OnBack(object sender, EventArgs args)
		{	
			GameBase.ptr.RemoveScreen(this);
		}

		public override bool HandleInput(InputState input)
		{
			// Input reaches the entities only when the base screen has not already handled it;
			// returning true reports the input as used.
			if(base.HandleInput(input) == true)
			{
				return true;
			}

			if(entityManager.HandleInput(input) == true)
			{
				return true;
			}
			
			return false;
		}

		public override bool IsPopup()
		{
			return true;
		}

		public override ScreenType Type()
		{
			return ScreenType.Credits;
		}
	}
}
