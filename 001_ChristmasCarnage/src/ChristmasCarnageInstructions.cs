/*
 * Builds an instructions screen that shows a background, a controller picture, a sliding Continue
 * button, a power-up legend and a block of game text. The constructor creates every entity once
 * and puts it in a private entity manager. Update and Draw run the base screen first and then pass
 * through to that manager. Pressing A removes the screen, and the base input handling still runs
 * afterwards.
 */
using System;
using _Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _Game
{
	internal class ChristmasCarnageInstructions : GameScreen
	{
		/// <summary>
		/// Owns every sprite and text entity on this screen, so those entities are updated and
		/// drawn only through this manager.
		/// </summary>
		private EntityManager entityManager = new EntityManager();

		public ChristmasCarnageInstructions()
		{
			Entity entity = EntityFactory.CreateSprite("background", GameBase.ptr.TextureManager.Get( "textures/backgrounds/background_snowflakes"));
			entityManager.Add(entity);

			entity = EntityFactory.CreateSprite("controller", GameBase.ptr.TextureManager.Get("textures/backgrounds/controller_1"), Temp.Vector2(150f, 320f), Vector2.Zero);
			entity.FadeIn(250);
			entityManager.Add(entity);

			SpriteSheet spriteSheet = (GameBase.ptr.Database.Get(SpriteSheetDB.key) as SpriteSheetDB).Get("default");

			int time = 250;			

			// back
			Vector2 _from = Temp.Vector2(Resolution.WidthHalf, Resolution.Height + 50);
			// The button starts 50 px below the bottom edge and moves over `time` ms to 50 px
			// above the bottom safe-area margin.
			entity = EntityFactory.CreateSprite("back", spriteSheet, UIHelper.ButtonToTextureName(Buttons.A), _from, 0.0f);
			Vector2 _to = Temp.Vector2(Resolution.WidthHalf, Resolution.Height - Resolution.SafeAreaYOffset - 50);
			entity.MoveToInterpolate(_to, time);
			entity.FadeIn(250);
			entityManager.Add(entity);

			// back text
			Vector2 _to2 = new Vector2(_to.X + 40, _to.Y - 4);
			Vector2 _from2 = new Vector2(_to.X + 40, Resolution.Height + 50);
			entity = EntityFactory.CreateText("text", FontType.Heading24Font, _from2, "Continue", Color.Black, Vector2.Zero, TextProperties.NONE);
			entity.MoveToInterpolate(_to2, time);
			entity.FadeIn(250);
			entityManager.Add(entity);

			string text = "";

			// power ups
			for(int i = 0; i < 8; i++) 
			{
				PowerUp powerUp = (PowerUp) i;

				_to = Temp.Vector2(900, 150 + (i * 50));
				// The sprite frame name is "PowerUp" followed by the enum member's name, so sheet
				// frames must follow that naming.
				entity = EntityFactory.CreateSprite(powerUp.ToString(), spriteSheet, "PowerUp" + powerUp.ToString(), _to, 0.0f);
				entityManager.Add(entity);
				entity = EntityFactory.CreateText("text", FontType.Heading24Font, Temp.Vector2(_to.X + 55, _to.Y + 3), PowerUpHelper.PowerUpToString(powerUp), Color.Black, Vector2.Zero, TextProperties.NONE);
				entityManager.Add(entity);
			}

			text = "Destroy everything that is rubbish about\nChristmas by blowing it away with your\nfairy dust! If successful you will discover\nthe TRUE meaning of Christmas, and\n           unlock new game modes!";	

			// text
			entity = EntityFactory.CreateText("text", FontType.Heading24Font, Temp.Vector2(Resolution.SafeAreaXOffset + 50, Resolution.SafeAreaYOffset + 50), text, Color.Black, Vector2.Zero, TextProperties.NONE);
			entityManager.Add(entity);

		}

		public override void LoadContent()
		{
			base.LoadContent();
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
			if ( input.IsSelectA() )
			{
				// The screen removes itself, but the call still falls through so the base class
				// sees the same input.
				GameBase.ptr.RemoveScreen(this);
			}

			return (base.HandleInput(input));
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		public override void OnEnter()
		{
			base.OnEnter();
		}

		public override ScreenType Type()
		{
			return (ScreenType.SecondLayer);
		}
	}

	public class PowerUpHelper
	{
		/// <summary>
		/// Maps each power-up to its display label. Any value not listed returns an empty string,
		/// which would leave that legend row without text.
		/// </summary>
		public static string PowerUpToString(PowerUp powerUp)
		{
			switch(powerUp)
			{
				case PowerUp.RapidFire: return "Rapid fire";
				case PowerUp.TripleFire: return "Triple fire";
				case PowerUp.LaserFire: return "Laser";
				case PowerUp.RocketFire: return "Rocket";
				case PowerUp.BigShot: return "Big shot";
				case PowerUp.Invincible: return "Invincible";
				case PowerUp.SmartBomb: return "Smart bomb";
				case PowerUp.ExtraLife: return "Extra life";
			}

			return string.Empty;
		}
	}
}
