/*
 * Shows a popup message at the end of a campaign. The constructor picks the text from
 * campaign.state, adds it as a text entity, and plays "Victory" or "Defeat" music. Input passes to
 * the base screen and the entities first; A or Enter then closes the popup. Its own content
 * manager is unloaded with the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using _Core;

namespace _Game
{
  internal class DwCampaignResultScreen : GameScreen
  {
    EntityManager entityManager = new EntityManager();
    ContentManager contentManager;

    public DwCampaignResultScreen(Campaign campaign)
    {
      contentManager = new ContentManager(GameBase.ptr.Services, GameBase.ptr.Content.RootDirectory);

      string text;
      switch (campaign.state)
      {
        case CampaignState.PlayerWon:
          text = "Well done, you have won!\n Press the A button";
          break;
        case CampaignState.PlayerDead:
          text = "Hard luck, you have starved!\n Press the A button";
          break;
        case CampaignState.PlayerAborted:
          text = "Campaign aborted\n Press the A button";
          break;
        // Any state not listed gets the error text, still with the prompt to press A.
        default:
          text = "Error : unknown campaign state\n Press the A button";
          break;
      }

      Entity entity = EntityFactory.CreateText("results text", FontType.Large, Temp.Vector2(10, 20), text, Color.Black, Vector2.Zero);
      entityManager.Add(entity);

      // Only PlayerWon plays Victory; dead, aborted and unknown states all play Defeat.
      GameBase.ptr.AudioManager.PlayMusic((campaign.state == CampaignState.PlayerWon) ? "Victory" : "Defeat");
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

    public override bool HandleInput(InputState input)
    {
      if (base.HandleInput(input))
        return true;
      if (entityManager.HandleInput(input))
        return true;

      // Reached only when neither the base screen nor the entities consumed the input.
      if (input.IsSelectA() || input.IsSelectEnter())
      {
        GameBase.ptr.RemoveScreen(this);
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
      return ScreenType.ChristmasCarnageCampaignResult;
    }
  }
}
